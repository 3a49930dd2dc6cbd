using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// One row of the generic selection filter: the properties of an element's type and of the
    /// element (level, system, codes, size) that the filter tree groups by.
    /// </summary>
    public class SelectionFilterItem
    {
        public SelectionFilterItem(CRevDetailedElement typeElement)
        {
            Product = typeElement;
            Type = typeElement?.element as ElementType;
            Category = Type?.Category;
            string userCode = null;
            UserCode = Type != null && CElementParameters.tryGetValue(Type, CSharedParamId.bsmUsercode, ref userCode) ? userCode : string.Empty;
        }

        public CRevDetailedElement Product { get; }

        public ElementType Type { get; }

        public Category Category { get; }

        public string CategoryName => Category?.Name ?? string.Empty;

        public string TypeName => Type?.Name ?? string.Empty;

        public string Family { get; set; }

        /// <summary>The element's level, or its owner view on a schematic.</summary>
        public Element Level { get; set; }

        public string LevelName => Level?.Name ?? string.Empty;

        public ElementId LevelId => Level?.Id ?? ElementId.InvalidElementId;

        public string SystemCode { get; set; }

        public string ProductClass { get; set; }

        public string Size { get; set; }

        public string System { get; set; }

        public string UserCode { get; set; }

        public SelectionFilterItem Clone()
        {
            return (SelectionFilterItem)MemberwiseClone();
        }

        /// <summary>
        /// Rows are equal when every property the filter shows is equal.
        /// </summary>
        public class SelectionEqualityComparer : IEqualityComparer<SelectionFilterItem>
        {
            public bool Equals(SelectionFilterItem x, SelectionFilterItem y)
            {
                if (x == null || y == null)
                {
                    return x == y;
                }
                return Key(x) == Key(y);
            }

            public int GetHashCode(SelectionFilterItem item)
            {
                return Key(item).GetHashCode();
            }

            private static string Key(SelectionFilterItem i)
            {
                return string.Join("\u0001", i.CategoryName, i.Family, i.TypeName, i.Level?.Id?.ToString(), i.SystemCode, i.ProductClass, i.Size, i.System, i.UserCode);
            }
        }
    }
}
