/*
 * Sorts duct thickness rows by Shape, then MinDiameter, then MaxDiameter, all ascending. For
 * example, with equal shapes and minimums of 100 and 50, the 50 row comes first.
 */
using System.Collections.Generic;
using QuanoZo;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class DuctThickSortComparer : IComparer<DuctThicknessData>
    {
        public virtual int Compare(DuctThicknessData a, DuctThicknessData b)
        {
            if (a.Shape == b.Shape)
            {
                if (a.MinDiameter == b.MinDiameter)
                {
                    return a.MaxDiameter < b.MaxDiameter ? -1 : (a.MaxDiameter > b.MaxDiameter ? 1 : 0);
                }
                return a.MinDiameter < b.MinDiameter ? -1 : 1;
            }
            return a.Shape < b.Shape ? -1 : 1;
        }
    }
}
