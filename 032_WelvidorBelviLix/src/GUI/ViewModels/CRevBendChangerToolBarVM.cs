/*
 * Toolbar view model for the bend changer. It passes the title and template name to CRevToolBarVM
 * and holds the same two validated integer fields as the settings dialog, plus a reference to that
 * dialog's view model.
 */
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.ViewModels
{
  public class CRevBendChangerToolBarVM : CRevToolBarVM
  {
    public  CRevBendChangerToolBarVM( string title,
                                      string templateName,
                                      int    pipeLength,
                                      int    pipeLengthThreshold,
                                      string inputFormatError ) : base( title, templateName )
    {
      PipeLength          = new InputFieldVM<int>( inputFormatError, ValidatePipeLength, pipeLength );
      PipeLengthThreshold = new InputFieldVM<int>( inputFormatError, ValidatePipeLengthThreshold, pipeLengthThreshold );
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

    /// <summary>
    /// The constructor does not assign this, so it holds whatever the caller sets.
    /// </summary>
    public CRevBendChangerSettingToolBarVM SettingsDlg
    {
      get { return PropertyValue( () => SettingsDlg ); }
      set { SetPropertyValue( () => SettingsDlg, value ); }
    }

    /// <summary>
    /// Inclusive range 3..1000: 3 and 1000 pass with an empty message, while 1001 fails with the
    /// range text as the message.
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
    /// Matches the settings dialog's validator, so a value accepted here is also accepted there.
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
