/*
 * The base view model for modal dialogs bound to a view. Exposes a message, a title, an open flag
 * and two commands, one for OK and one for close. Both commands close the dialog by clearing
 * IsOpen after recording a numeric result: 1 for OK, 2 for close, and 0 while the dialog is open.
 * Derived classes change closing behaviour and command availability by overriding the protected
 * virtual Execute and CanExecute methods, which the private command callbacks forward to.
 */
using System.Windows;

using ConfigurationFileManager.Utils;

namespace ConfigurationFileManager.ViewModels
{
  // Presenter defines the methods on Model which 
  // make sure that the View knows about changes.
  public class CModalDlgVM : CVMBase
  {
    public CModalDlgVM()
    {
      this.CloseCommand = new CRelayCommand(
                            ( param) => this.CloseCommandExecute(),
                            ( p) => this.CanCloseCommandExecute() );
      this.CloseOKCommand = new CRelayCommand(
                            ( param) => this.OKCloseCommandExecute(),
                            ( p) => this.CanOKCloseCommandExecute() );
    }

    public string Message
    {
      get
      {
        return PropertyValue(() => Message);
      }
      set
      {
        SetPropertyValue(() => Message, value);
      }
    }

    public string Tittle
    {
      get
      {
        return PropertyValue(() => Tittle);
      }
      set
      {
        SetPropertyValue(() => Tittle, value);
      }
    }

    /// <summary>
    /// 0 means no button has been chosen yet, 1 means OK and 2 means close.
    /// </summary>
    public int DialogResult
    {
      get;
      set;
    }

    public bool IsOpen
    {
      get
      {
        return PropertyValue(() => IsOpen);
      }
      set
      {
        // The result is reset to 0 only when the dialog goes from closed to open. Setting true
        // again while already open keeps the current result.
        if (!IsOpen)
          if (value)
            this.DialogResult = 0;

        SetPropertyValue(() => IsOpen, value);
      }
    }

    public System.Windows.Window HostWindow
    {
      get;
      set;
    }

    public CRelayCommand CloseCommand
    {
      get;
      set;
    }

    public CRelayCommand CloseOKCommand
    {
      get;
      set;
    }

    protected virtual void ExecuteOKCloseCommand()
    {
      // The result is set before closing, so anything reacting to IsOpen becoming false already
      // sees the final value.
      this.DialogResult = 1;
      this.IsOpen = false;
    }

    protected virtual void ExecuteCloseCommand()
    {
      this.DialogResult = 2;
      this.IsOpen = false;
    }

    protected virtual bool CanExecuteOKCloseCommand()
    {
      return true;
    }

    protected virtual bool CanExecuteCloseCommand()
    {
      return true;
    }


    private void CloseCommandExecute()
    {
      this.ExecuteCloseCommand();
    }

    private void OKCloseCommandExecute()
    {
      this.ExecuteOKCloseCommand();
    }
    private bool CanCloseCommandExecute()
    {
      return this.CanExecuteCloseCommand();
    }
    private bool CanOKCloseCommandExecute()
    {
      return this.CanExecuteOKCloseCommand();
    }
  }
}
