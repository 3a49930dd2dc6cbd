/*
 * Provides a natural-order string comparer that calls the Windows StrCmpLogicalW function, so
 * digit runs compare by number and "View 9" sorts before "View 10".
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Clash.UI.Controls;
using BelviLix.Plugins.Clash.UI.ViewModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MessageBox=System.Windows.MessageBox;

#region === DELEGATE DEFINE ===

/// <summary>
/// Callback for a check box change on a named level; the handler may write a new value into
/// newTopLevel through the ref argument.
/// </summary>
public delegate void DHandleCheckBoxChange(string levelName, bool isChecked , ref string newTopLevel);
#endregion DELEGATE DEFINE

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
  #region === COMPARERS ===

  public sealed class NaturalStringOrderComparer : IComparer<string>, System.Collections.IComparer
  {
    /// <summary>
    /// Descending reverses the order returned by the instance Compare overloads.
    /// </summary>
    public ListSortDirection SortDirection { get; set; }

    /// <summary>
    /// Ignores SortDirection and always returns ascending order.
    /// </summary>
    public static int CompareNatural(string a, string b)
    {
      return SafeNativeMethods.StrCmpLogicalW(a, b);
    }

    public int Compare(string a, string b)
    {
      int result = SafeNativeMethods.StrCmpLogicalW(a, b);
      // Negating the result flips the order for Descending; Ascending, the default value, keeps
      // it.
      return SortDirection == ListSortDirection.Descending ? -result : result;
    }

    /// <summary>
    /// Non-generic overload for collections sorted through IComparer; compares the ToString text of
    /// both objects.
    /// </summary>
    public int Compare(object a, object b)
    {
      return Compare(a.ToString(), b.ToString());
    }
  }
  #endregion COMPARERS
}
