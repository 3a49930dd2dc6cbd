/*
 * Compares list rows for WPF custom sorting. Rows are grouped first as new, update, then
 * installed, and the chosen column sorts only within each group. The group is found by matching
 * the row's localized PluginType text.
 */
using System;
using System.Collections;
using BelviLix.PluginManager.PluginManagerWPF.Models;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
  public class PackageSorter : IComparer
  {
    private enum SortMemberPathEnums
    {
      Name,

      Description,

      Date
    }

    private readonly SortMemberPathEnums sortMemberPath;

    private readonly bool useAscending;

    /// <summary>
    /// Any member path other than "Name" or "Description", including null, sorts by Date.
    /// </summary>
    public PackageSorter(string sortMemberPath, bool useAscending)
    {
      if (sortMemberPath == "Name")
      {
        this.sortMemberPath = SortMemberPathEnums.Name;
      }
      else if (sortMemberPath == "Description")
      {
        this.sortMemberPath = SortMemberPathEnums.Description;
      }
      else
      {
        this.sortMemberPath = SortMemberPathEnums.Date;
      }

      this.useAscending = useAscending;
    }

    public int Compare(object x, object y)
    {
      PluginLocalizDisplayModel package1 = (PluginLocalizDisplayModel)x;
      PluginLocalizDisplayModel package2 = (PluginLocalizDisplayModel)y;

      if (package1 == null || package2 == null)
      {
        // A null on either side counts as equal instead of throwing.
        return 0;
      }

      // Reorder by the plugin type at first instance
      int pluginType1 = this.GetPluginTypePriorityIndex(package1.PluginType);
      int pluginType2 = this.GetPluginTypePriorityIndex(package2.PluginType);
      // Group order ignores useAscending: a new plugin (1) always comes before an installed one
      // (3).
      if (pluginType1 > pluginType2)
      {
        return 1;
      }
      else if (pluginType1 < pluginType2)
      {
        return -1;
      }

      switch (this.sortMemberPath)
      {
        case SortMemberPathEnums.Name:
          // The arguments are reversed, so with useAscending true "Beta" sorts before "Alpha", and
          // false gives A to Z.
          return string.Compare(package2.Name, package1.Name, StringComparison.InvariantCultureIgnoreCase) * (this.useAscending ? 1 : -1);
        case SortMemberPathEnums.Description:
          return string.Compare(package2.Description, package1.Description, StringComparison.InvariantCultureIgnoreCase) * (this.useAscending ? 1 : -1);
        case SortMemberPathEnums.Date:
          // Date holds a short date string. Convert.ToDateTime reads it with the current culture,
          // the same culture that produced it.
          DateTime dtPackage1 = Convert.ToDateTime(package1.Date);
          DateTime dtPackage2 = Convert.ToDateTime(package2.Date);
          // Like the text cases this is reversed: with useAscending true, newer dates come first.
          return dtPackage2.CompareTo(dtPackage1) * (this.useAscending ? 1 : -1);
      }

      return 0;
    }

    private int GetPluginTypePriorityIndex(string localizedPluginType)
    {
      // Matching works only while these keys match the ones PluginUpdates used to set PluginType.
      if (localizedPluginType == LocalString.Get("NewPlugins"))
      {
        return 1;
      }
      else if (localizedPluginType == LocalString.Get("PluginUpdates"))
      {
        return 2;
      }
      else
      {
        // Any unrecognized text, including null, falls into the installed group.
        return 3; // Installed plugins
      }
    }
  }
}
