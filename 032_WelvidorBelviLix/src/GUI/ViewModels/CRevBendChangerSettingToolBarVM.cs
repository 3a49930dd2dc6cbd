/*
 * Edits two integer settings, a pipe length and its threshold, in a modal dialog. Each value sits
 * in an InputFieldVM built from the shared format-error text, a validator and the starting value.
 * The OK command is allowed only while both fields report valid values.
 */
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.ViewModels
{
  public class  CRevBendChangerSettingToolBarVM : ModalDlgVM, IRevBendChangerSettingsUC
  {
    public  CRevBendChangerSettingToolBarVM( int pipeLength, int pipeLenthThreshold, string inputFormatError )
    {
      PipeLength          = new InputFieldVM<int>( inputFormatError, ValidatePipeLength, pipeLength );
      PipeLengthThreshold = new InputFieldVM<int>( inputFormatError, ValidatePipeLengthThreshold, pipeLenthThreshold );
    }

    public InputFieldVM<int> PipeLength
    {
      get { return PropertyValue( () => PipeLength ); }
      set { SetPropertyValue( () => PipeLength, value ); }
    }

    public InputFieldVM<int> PipeLengthThreshold
    {
      get { return PropertyValue( () => PipeLengthThreshold ); }
      set { SetPropertyValue( () => PipeLengthThreshold, value ); }
    }

    public bool OkEnabled
    {
      get { return PropertyValue( () => OkEnabled ); }
      set { SetPropertyValue( () => OkEnabled, value ); }
    }

    /// <summary>
    /// OK stays disabled until both PipeLength and PipeLengthThreshold are valid, so one bad field
    /// is enough to block it.
    /// </summary>
    protected override bool CanExecuteOKCloseCOmmand()
    {
      if( PipeLength.IsValueValid && PipeLengthThreshold.IsValueValid )
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Accepts 3 to 1000 inclusive and clears the message. For example, 2 or 1001 fails and sets
    /// the message to the range text.
    /// </summary>
    private bool ValidatePipeLength( int val, out string str )
    {
      if( val >= 3 && val <= 1000 )
      {
        str = "";
        return true;
      }
      str = "3 ... 1000";
      return false;
    }

    /// <summary>
    /// Uses the same inclusive 3..1000 rule as the pipe length. The two values are checked
    /// independently, so nothing here requires the threshold to be below the length.
    /// </summary>
    private bool ValidatePipeLengthThreshold( int val, out string str )
    {
      if( val >= 3 && val <= 1000 )
      {
        str = "";
        return true;
      }
      str = "3 ... 1000";
      return false;
    }
  }
}
