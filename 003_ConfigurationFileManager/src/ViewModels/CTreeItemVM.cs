/*
 * The abstract base for nodes in a content tree view. Each node holds its model object, a parent,
 * and the tree that owns it, and it keeps that tree's SelectedItem in step with its own IsSelected
 * flag. Child nodes are built lazily from the model by the abstract NodesFromModel the first time
 * Nodes is read, and are rebuilt after RefreshNodes. Whole-subtree work, such as the expand and
 * collapse commands, walks every node with an explicit stack, and lookup by code searches the
 * children depth-first.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using ConfigurationFileManager.Models;
using ConfigurationFileManager.Utils;

namespace ConfigurationFileManager.ViewModels
{
  public abstract class CTreeItemVM : CVMBase, ITreeItemVM
  {
    /// <summary>
    /// The child takes its owner tree from the parent, then records the parent itself.
    /// </summary>
    public CTreeItemVM(CTreeItemVM parent, IXmlObject model)
      : this(parent.OwnerTree, model)
    {
      this.Parent = parent;
    }

    public CTreeItemVM(CContentTreeVM ownerTree, IXmlObject model)
      : this(ownerTree)
    {
      this.Model = model;
    }

    protected CTreeItemVM(CContentTreeVM ownerTree)
    {
      // Every node must belong to a tree, because selection changes are written to OwnerTree.
      if (ownerTree == null)
      {
        throw new System.ArgumentNullException("ownerTree");
      }

      this.OwnerTree = ownerTree;
      this.IsSelected = false;
      this.Parent = null;
      this.Visible = true;

      this.ExpandCmd = new CRelayCommand(param => ExpandCmdExecute());
      this.CollapseCmd = new CRelayCommand(param => CollapseCmdExecute());
    }

    public virtual string Code
    {
      get
      {
        return string.Empty;
      }
    }

    public bool IsExpanded
    {
      get { return PropertyValue(() => IsExpanded); }
      set { SetPropertyValue(() => IsExpanded, value); }
    }

    public bool IsSelected
    {
      get
      {
        return PropertyValue(() => IsSelected);
      }
      set
      {
        SetPropertyValue(() => IsSelected, value);
        // Selecting a node makes it the tree's selection. Deselecting clears the tree's selection
        // only if this node still holds it, so deselecting an old node does not undo a newer
        // selection.
        if (this.IsSelected)
        {
          this.OwnerTree.SelectedItem = this;
        }
        else if (this.OwnerTree.SelectedItem != null && this.OwnerTree.SelectedItem.Equals(this))
        {
          this.OwnerTree.SelectedItem = null;
        }
      }
    }

    public IXmlObject Model
    {
      get;
      set;
    }

    public ITreeItemVM Parent
    {
      get;
      set;
    }

    public CContentTreeVM OwnerTree
    {
      get;
      set;
    }

    public List<ITreeItemVM> Nodes
    {
      get
      {
        List<ITreeItemVM> nodes = PropertyValue(() => Nodes);
        if (nodes == null)
        {
          // NodesFromModel is called with a null owner. The result is cached, so later reads reuse
          // the same list until RefreshNodes clears it.
          this.Nodes = nodes = this.NodesFromModel(null, this, this.Model);
        }

        return nodes;
      }

      set
      {
        SetPropertyValue(() => Nodes, value);
      }
    }

    public bool Visible
    {
      get
      {
        return PropertyValue(() => Visible);
      }
      set
      {
        SetPropertyValue(() => Visible, value);
      }
    }

    public CRelayCommand ExpandCmd { get; set; }
    public CRelayCommand CollapseCmd { get; set; }

    // is able to apply the filter recursively
    public virtual int ApplyFilter(string filterStr)
    {
      return 0;
    }

    // make a certain action recursevely from top to bottom
    public void ApplyActionToAllItems(System.Action<CTreeItemVM> itemAction)
    {
      var stack = new Stack<CTreeItemVM>();
      stack.Push(this);
      while (stack.Count != 0)
      {
        CTreeItemVM item = stack.Pop();

        itemAction(item);

        foreach (CTreeItemVM child in item.Nodes)
        {
          stack.Push(child);
        }
      }
    }

    public CTreeItemVM FindNodeByCode(string code, bool recursive)
    {
      return FindNodeByCode(code, this, recursive);
    }

    public virtual bool OnDoubleClick()
    {
      return false;
    }

    public void RefreshNodes()
    {
      this.Nodes = null;
    }

    public abstract List<ITreeItemVM> NodesFromModel(CContentTreeVM owner, CTreeItemVM parent, IXmlObject model);


    /// <summary>
    /// Before testing a node's own code, the search goes into that node's children. If node X and
    /// its child both had code "K", the child would be returned. When recursive is false, only
    /// direct children are checked and null means no match.
    /// </summary>
    private static CTreeItemVM FindNodeByCode(string code, CTreeItemVM fromNode, bool recursive)
    {
      foreach (CTreeItemVM node in fromNode.Nodes)
      {
        if (recursive && (node.Nodes.Count > 0))
        {
          CTreeItemVM tmp = FindNodeByCode(code, node, recursive);
          if (tmp != null)
          {
            return tmp;
          }
        }

        if (node.Code == code)
          return node;
      }

      return null;
    }

    private void ExpandCmdExecute()
    {
      this.ApplyActionToAllItems((CTreeItemVM item) => { item.IsExpanded = true; });
    }

    private void CollapseCmdExecute()
    {
      this.ApplyActionToAllItems((CTreeItemVM item) => { item.IsExpanded = false; });
    }

    private bool CanExpandCommandExecute()
    {
      return true;
    }
  }
}
