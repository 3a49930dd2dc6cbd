/*
 * Holds one node of a classification tree that is read from and written to XML. Each node keeps
 * its child nodes in Classifications. Part class and category ids are held as integer lists but
 * serialized as comma-separated strings through PartClassStr and CatIdStr. Root, Parent and Level
 * are not serialized, so after loading they must be rebuilt by calling UpdateParentAndRoot from
 * the top node, and CodePrefix and Code depend on them. The static helpers walk the tree
 * recursively to check code uniqueness, and the sorting methods renumber or reorder children by
 * SortPriority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Welvidor.RevitCommonUtils.Trace;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  public class Classification : ICloneable
  {
    /// <summary>
    /// Leaves the node detached with Level 0; the other constructors and UpdateParentAndRoot set
    /// Root, Parent and Level.
    /// </summary>
    public Classification()
    {
      CodePostFix    = string.Empty;
      Abbreviation   = string.Empty;
      Description    = string.Empty;
      Guid           = string.Empty;
      PartClasses    = new List<int>();
      CategoryIds    = new List<int>();
      Classifications = new List<Classification>();
      Parent         = null;
      Root           = null;
      Level          = 0;
    }

    public Classification(ClassificationRoot root, Classification parent) : this()
    {
      Parent = parent;
      Root   = root;
      SetLevelBasedOnParent();
    }

    /// <summary>
    /// Takes Root from the parent; a null parent gives a null Root and, as a root item, Level 1.
    /// </summary>
    public Classification(Classification parent) : this()
    {
      Parent = parent;
      Root   = parent?.Root;
      SetLevelBasedOnParent();
    }

    //Public attrs
    [XmlAttribute(AttributeName = "code")]
    public string CodePostFix { set; get; }

    [XmlAttribute(AttributeName = "abbrev")]
    public string Abbreviation { set; get; }

    [XmlAttribute(AttributeName = "desc")]
    public string Description { set; get; }

    [XmlAttribute(AttributeName = "guid")]
    public string Guid { set; get; }

    [XmlIgnore()]
    public List<int> PartClasses { get; set; }

    [XmlElement(ElementName = "pcIds", IsNullable = false)]
    public string PartClassStr
    {
      get
      {
        var strout = string.Empty;
        if (PartClasses != null)
        {
          strout = string.Join(",", PartClasses);
        }
        return strout;
      }
      set
      {
        try
        {
          if (!string.IsNullOrEmpty(value))
          {
            // Replaces the list only when every comma-separated token parses, so "3,7,12" gives
            // [3, 7, 12], while "3,x" logs the error and leaves the previous list in place.
            PartClasses = value.Split(',').ToList().Select(int.Parse).ToList();
          }
        }
        catch (Exception e)
        {
          MTrace.WriteLine(MTrace.Error, "Classification/PartClassStr parse failed: " + e.Message);
        }
        finally
        {
          if (PartClasses == null)
          {
            PartClasses = new List<int>();
          }
        }
      }
    }

    [XmlIgnore()]
    public List<int> CategoryIds { get; set; }

    [XmlElement(ElementName = "catIds", IsNullable = false)]
    public string CatIdStr
    {
      get
      {
        var strout = string.Empty;
        if (CategoryIds != null)
        {
          strout = string.Join(",", CategoryIds);
        }
        return strout;
      }
      set
      {
        try
        {
          if (!string.IsNullOrEmpty(value))
          {
            // Same rule as PartClassStr: a null or empty string leaves the current list unchanged
            // rather than clearing it.
            CategoryIds = value.Split(',').ToList().Select(int.Parse).ToList();
          }
        }
        catch (Exception e)
        {
          MTrace.WriteLine(MTrace.Error, "ClassificationBase/CatIdStr parse failed: " + e.Message);
        }
        finally
        {
          if (CategoryIds == null)
          {
            CategoryIds = new List<int>();
          }
        }
      }
    }

    [XmlElement(ElementName = "classif", IsNullable = false)]
    public List<Classification> Classifications { get; set; }

    // Derived attributes, computed when ClassificationRoot is (de)serialized and / or modified.

    [XmlIgnore()]
    public string CodePrefix
    {
      get
      {
                        string prefix = string.Empty;
                        // Without Parent and Root there is no prefix, so a detached node's Code is
                        // just its CodePostFix. A direct child of the root classification also
                        // gets no prefix, while deeper nodes take the parent's full Code: with
                        // root code A, child B and grandchild 001, the codes are A, B and B001.
                        if (Parent!=null && Root!=null)
                        {
                            // if the parent is the root item, then we should return empty prefix string to avoid having classification code in format of e.g. A-A-001
                            if (!Parent.Guid.Equals(Root.RootClassification?.Guid))
                            {
                                prefix = Parent.Code;
                            }
                        }
                        return prefix;
                    }
                }

    [XmlIgnore()]
    public bool IsRootItem
    {
      get
      {
        return (Parent == null);
      }
    }

    [XmlIgnore()]
    public string Code
    {
      get
      {
        return (CodePrefix + CodePostFix);
      }
    }

    [XmlIgnore()]
    public ClassificationRoot Root { set; get; }    // Transient, not serialized

    [XmlIgnore()]
    public Classification Parent { get; set; }  // Transient, not serialized

    [XmlIgnore()]
    public int Level { get; set; } // Transient, not serialized. Root item Level is 1

    [XmlIgnore()]
    public int SortPriority { get; set; }

    [XmlIgnore()]
    public bool IsMapped { get; set; } // Transient, not serialized

    [XmlIgnore()]
    public bool MappedTypeFound { get; set; } // Transient, not serialized

    /// <summary>
    /// Walks the subtree under classicif and fails on any node whose Code equals code, skipping the
    /// node whose Guid equals guid so an item being edited does not clash with itself; with an
    /// empty guid no node is skipped, and a null start node counts as unique.
    /// </summary>
    public static bool IsUniqueCode(Classification classicif, string guid, string code)
    {
      bool returnValue = true;

      if (classicif != null)
      {
        if (string.IsNullOrEmpty(guid) || !classicif.Guid.Equals(guid))
        {
          // Different guid and same code, validation failed
          if (classicif.Code.Equals(code))
          {
            return false;
          }
        }

        returnValue = !classicif.Classifications.Exists(item => !IsUniqueCode(item, guid, code));
      }

      return returnValue;
    }

    // True if the item has no child items.
    public static bool NoChilren(Classification item)
    {
      return (item.Classifications.Count < 1);
    }

    public static bool MappedTypeNotFound(Classification item)
    {
      return item.MappedTypeFound == false;
    }

    // Compares SortPriority, used in sorting child items of a classification.
    public static int CompareClassifications(Classification c1, Classification c2)
    {
      // Null items sort before non-null ones; equal priorities return 0.
      if (c1 == null && c2 == null)
      {
        return 0;
      }

      if (c1 == null || c2 == null)
      {
        return c1 != null ? 1 : -1;
      }

      if (c1.SortPriority < c2.SortPriority)
      {
        return -1;
      }

      return c1.SortPriority > c2.SortPriority ? 1 : 0;
    }

    public override string ToString()
    {
      return Code + " " + Abbreviation + " " + Description;
    }

    public void SetValues(string codePostFix, string shortText, string longText)
    {
      CodePostFix  = codePostFix;
      Abbreviation = shortText;
      Description  = longText;
    }

    /// <summary>
    /// Recurses top down so each child's Level is computed after its parent's.
    /// </summary>
    public void UpdateParentAndRoot(ClassificationRoot root, Classification parent)
    {
      Root   = root;
      Parent = parent;
      SetLevelBasedOnParent();

      Classifications.ForEach(item => item.UpdateParentAndRoot(root, this));
    }

    /// <summary>
    /// Recurses into each child first, then numbers the children 0, 1, 2 in their current list
    /// order; the numbering comes from the captured sortIndex counter.
    /// </summary>
    public void ApplySorting()
    {
      int sortIndex = 0;
      Classifications.Aggregate(sortIndex, (current, cla) =>
      {
        cla.ApplySorting();
        cla.SortPriority = sortIndex++;
        return sortIndex;
      });
    }

    /// <summary>
    /// Reorders each level's children by SortPriority, deepest levels first; ApplySorting gives
    /// distinct priorities per level, so sorting right after it keeps the existing order.
    /// </summary>
    public void SortChildren()
    {
      if (this != null && Classifications.Any())
      {
        Classifications.ForEach((c) => { c.SortChildren(); });
        Classifications.Sort(CompareClassifications);
      }
    }

    // Clone whole tree under this item.
    public object Clone()
    {
      // The clone starts with the same Root and Parent, so its Level matches this node's.
      var clone = new Classification(Root, Parent);
      CloneTo(clone);
      return clone;
    }

    public void CloneTo(Classification targetItem)
    {
      if (targetItem != null)
      {
        // Clone target root and parent are unchanged.
        targetItem.CodePostFix = CodePostFix;
        targetItem.Abbreviation = Abbreviation;
        targetItem.Description = Description;
        targetItem.Guid = Guid;
        targetItem.MappedTypeFound = MappedTypeFound;
        targetItem.IsMapped = IsMapped;
        targetItem.SortPriority = SortPriority;
        // AddRange appends to the target's lists, so ids already on the target stay in front.
        targetItem.PartClasses.AddRange(PartClasses);
        targetItem.CategoryIds.AddRange(CategoryIds);

        Classifications.ForEach(item =>
        {
          // Each child is cloned under its original parent, which fixes its Level, and is then
          // re-parented to the target.
          var newItem = item.Clone() as Classification;
          newItem.Parent = targetItem;
          targetItem.Classifications.Add(newItem);
        });
      }
    }

    // Private methods

    private void SetLevelBasedOnParent()
    {
      if (IsRootItem)
      {
        Level = 1;
      }
      else
      {
        Level  = Parent.Level + 1;
      }
    }
  }
}
