/*
 * WPF helpers for parsing a typed number and for walking element trees. The downward searches go
 * depth-first through VisualTreeHelper or LogicalTreeHelper, checking a child and then its subtree
 * before moving to the next sibling, and return the first match or null. The upward searches climb
 * visual parents, optionally falling back to logical parents, to find an ancestor of a given type
 * or the containing Window.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace NorroVan.Utils
{
    public class StaticDialogUtils
    {
        /// <summary>
        /// Accepts either a comma or a point as the decimal mark by turning commas into points and
        /// parsing with the invariant culture. Only a decimal point and a leading sign are allowed,
        /// so "-3,5" gives -3.5, while "1,000.5", " 2", "1e3" and a null input give null.
        /// </summary>
        public static double? DoubleFromString(string strNum)
        {
            if (strNum!=null)
            {
                double value = 0.0;
                strNum = strNum.Replace(',', '.');
                NumberStyles style = NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign;
                if (double.TryParse(strNum, style, CultureInfo.InvariantCulture, out value))
                {
                    return value;
                }
            }
            return null;
        }




        /// <summary>
        /// A child of the wanted type is returned without searching inside it; otherwise its
        /// subtree is searched before the next sibling.
        /// </summary>
        public static childItemType FindVisualChild<childItemType>(DependencyObject obj)
                where childItemType : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItemType)
                    return (childItemType)child;
                else
                {
                    childItemType childOfChild = FindVisualChild<childItemType>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Only FrameworkElement children are descended. A child of the wanted type whose Name
        /// differs is not searched inside, so a matching name nested under such an element is not
        /// found.
        /// </summary>
        public static childItemType FindVisualChild<childItemType>(FrameworkElement obj, string name)
               where childItemType : FrameworkElement
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItemType)
                {
                    FrameworkElement ele = child as FrameworkElement;
                    if (ele.Name == name)
                        return (childItemType)child;
                }
                else
                if (child != null && child is FrameworkElement)
                {
                    childItemType childOfChild = FindVisualChild<childItemType>(child as FrameworkElement,name);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }
        /// <summary>
        /// Collects matches in tree order. The descendants of a match are not searched, so matches
        /// nested under a match are left out.
        /// </summary>
        public static List<childItemType> FindVisualChildren<childItemType>(DependencyObject obj)
    where childItemType : DependencyObject
        {
            List<childItemType> list = new List<childItemType>();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                var ofType = child as childItemType;
                if (ofType != null)
                {
                    list.Add(ofType);  //返回查找到的子节点
                }
                else
                {
                    list.AddRange(FindVisualChildren<childItemType>(child));  //递归判断子节点
                }
            }
            return list;
        }
        public static childItemType FindLogicalChild<childItemType>(DependencyObject obj) where childItemType : DependencyObject
        {
            //因为递归时会遍历到obj的所有子节点，
            //因此在此处只需遍历obj下面的一级节点
            foreach (object logicalChild in LogicalTreeHelper.GetChildren(obj))
            {
                // Logical children can be non-DependencyObject content such as strings; these are
                // skipped.
                DependencyObject child = logicalChild as DependencyObject;
                if (child == null)
                    continue;
                //判断此节点是否是目标节点
                childItemType item = child as childItemType;
                if (item != null)
                {
                    return item;
                }
                //否则就在它的子节点再找
                else
                {
                    childItemType childOfChildren = FindLogicalChild<childItemType>(child);
                    if (childOfChildren != null)
                    {
                        return childOfChildren;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The search starts from the parent, so child itself is never returned; null comes back at
        /// the root.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            //we’ve reached the end of the tree
            if (parentObject == null) return null;
            //check if the parent matches the type we’re looking for
            T parent = parentObject as T;
            if (parent != null)
                return parent;
            else
                return FindVisualParent<T>(parentObject);
        }

        /// <summary>
        /// source itself is checked first. Each step prefers the visual parent and uses the logical
        /// parent when the element is not a Visual or Visual3D or has no visual parent. The result
        /// is null when the chain ends without a match.
        /// </summary>
        public static T FindVisualParentThroughVisualOrLogical<T>(DependencyObject source) where T : DependencyObject
        {
            var current = source;
            while (current != null && !(current is T))
            {
                DependencyObject tmp=null;
                //设计阶Logical树与Visual树并不一致，无法通过VisualTreeHelper.GetParent获取元素
                if (current is Visual || current is Visual3D)
                {
                    tmp = VisualTreeHelper.GetParent(current);
                }
                if (tmp == null)
                {
                    current = LogicalTreeHelper.GetParent(current);
                }
                else
                {
                    current = tmp;
                }
            }
            return current as T;
        }

        /// <summary>
        /// Climbs the logical Parent chain while it is a FrameworkElement, then searches visual
        /// parents from the last element reached. Returns null when no Window is found.
        /// </summary>
        public static Window GetParentWindow(FrameworkElement current)
        {
            if (current is Window)
                return current as Window;
            else if (current.Parent is FrameworkElement)
                return GetParentWindow(current.Parent as FrameworkElement);
            else
            {
                return FindVisualParent<Window>(current);
            }
        }
    }
}
