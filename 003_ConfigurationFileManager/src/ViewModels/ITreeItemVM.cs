using System.Collections.Generic;

using ConfigurationFileManager.Models;

namespace ConfigurationFileManager.ViewModels
{
  /// <summary>
  /// A node of a content tree as the tree, its parent nodes and the view see it.
  /// </summary>
  public interface ITreeItemVM
  {
    IXmlObject Model { get; }

    ITreeItemVM Parent { get; }

    List<ITreeItemVM> Nodes { get; }

    bool IsExpanded { get; set; }

    int ApplyFilter(string filterStr);

    void RefreshNodes();

    bool OnDoubleClick();
  }
}
