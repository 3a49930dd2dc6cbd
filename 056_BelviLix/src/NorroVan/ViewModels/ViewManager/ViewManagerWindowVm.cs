/*
 * Sorts view manager rows. FloorPlanComparer orders rows by a text key made from the row's name,
 * with the parent's name and three spaces placed in front when a parent exists. DependencyComparer
 * builds on that key so that dependent views follow their parent: a dependent is compared through
 * its parent, and a view with children sorts after one without. Both classes implement the generic
 * and non-generic IComparer so they can be used wherever either interface is expected.
 */
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI;
using BelviLix.Plugins.Features1.UI.Models;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.Models;
using NorroVan.Models.ViewManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace NorroVan.ViewModels.ViewManager
{
    public class FloorPlanComparer : IComparer<ViewManagerBaseModel>, IComparer
    {
        public int Compare(ViewManagerBaseModel a, ViewManagerBaseModel b)
        {
            // A null on either side counts as equal, so the comparison does not throw but leaves
            // those entries unordered.
            if (a == null || b == null)
            {
                return 0;
            }

            string a1 = a.Name.Data;
            if (a.Parent != null)
            {
                // Example: parent "Level 1" with child "Plan A" gives the key "Level 1   Plan A".
                // Because "Level 1" is a prefix of that key, the parent sorts before its children.
                a1 = a.Parent.Name.Data + "   " + a.Name.Data;
            }


            string b1 = b.Name.Data;
            if (b.Parent != null)

            {
                b1 = b.Parent.Name.Data + "   " + b.Name.Data;
            }
            // string.CompareTo is culture-sensitive, so the order follows the current culture's
            // rules rather than ordinal code points.
            return a1.CompareTo(b1);
        }

        public int Compare(object x, object y)
        {
            // Arguments that are not ViewManagerBaseModel become null through as, so they compare
            // as equal.
            return Compare(x as ViewManagerBaseModel, y as ViewManagerBaseModel);
        }
    }
    public class DependencyComparer : IComparer<ViewManagerBaseModel>, IComparer
    {
        public int Compare(ViewManagerBaseModel a, ViewManagerBaseModel b)
        {
            FloorPlanComparer comparer = new FloorPlanComparer();

            if (a == null || b == null)
            {
                return 0;
            }
            //Child Child
            if (a.DuplicateOption == ViewDuplicateOption.AsDependent && b.DuplicateOption == ViewDuplicateOption.AsDependent)
            {
                // Siblings of the same parent are ordered by their own keys. Dependents of
                // different parents are ordered by their parents, which keeps each sibling group
                // together.
                if (a.Parent.Id == b.Parent.Id)
                {
                    return comparer.Compare(a, b);
                }
                else
                {
                    return comparer.Compare(a.Parent, b.Parent);
                }
            }

            //Child Parent
            if (a.DuplicateOption == ViewDuplicateOption.AsDependent)
            {
                // If b is a's own parent, a goes after it. Otherwise a is replaced by its parent,
                // so the comparison continues at parent level.
                if (b.Id == a.Parent.Id)
                {
                    return 1;
                }
                a = a.Parent;
            }

            if (b.DuplicateOption == ViewDuplicateOption.AsDependent)
            {
                // Mirror of the case above: a parent sorts before its own dependent, and any other
                // dependent b is lifted to its parent.
                if (a.Id == b.Parent.Id)
                {
                    return -1;
                }
                b = b.Parent;
            }

            //Parent Parent
            bool aHaveDependency = a.ChildrenCount > 0;
            bool bHaveDependemcy = b.ChildrenCount > 0;

            // A view with dependents sorts after one without, whatever their names. Example: a
            // standalone "B" comes before a parent "A" that has children. Only when both have
            // children, or both have none, do the name keys decide.
            if (aHaveDependency)
            {
                //Both have Dependency true
                if (bHaveDependemcy)
                {
                    return comparer.Compare(a, b);
                }
                else
                {
                    return 1;
                }

            }
            else
            {
                if (bHaveDependemcy)
                {
                    return -1;
                }
                //Both have Dependency False
                return comparer.Compare(a, b);

            }
        }

        public int Compare(object x, object y)
        {
            return Compare(x as ViewManagerBaseModel, y as ViewManagerBaseModel);
        }
    }
}
