/*
 * Declares the range option enums, a delegate taking a RegionInfo, and the P/Invoke entry point
 * for StrCmpLogicalW in shlwapi.dll that NaturalStringOrderComparer calls.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Clash.UI.Controls;
using BelviLix.Plugins.Clash.UI.ViewModels;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MessageBox=System.Windows.MessageBox;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
  #region === ENUMS ===

  public enum ClearanceRangeEnum
  {
    /// <summary>
    /// Values are 0, 1 and 2 in declaration order.
    /// </summary>
    SelectObjects = 0, CurrentView, LastSelected
  }
  public enum RangeEnum
  {
    SelectObjects = 0, CurrentView, SelectedObjects, SelectProjects, SelectLevels
  }
  #endregion ENUMS

  #region === DELEGATE DEFINE ===

  public delegate void ExpectHeightDelegate(RegionInfo regionInfo);
  #endregion DELEGATE DEFINE

  #region === NATIVE METHODS ===

  /// <summary>
  /// Skips the code access security stack walk on each call into the native function.
  /// </summary>
  [SuppressUnmanagedCodeSecurity]
  public static class SafeNativeMethods
  {
    /// <summary>
    /// Unicode marshals the strings as UTF-16 for the wide-character function. The result is
    /// negative, zero or positive, as with other comparers.
    /// </summary>
    [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, PreserveSig = true)]
    public static extern int StrCmpLogicalW(string psz1, string psz2);
  }
  #endregion NATIVE METHODS
}
