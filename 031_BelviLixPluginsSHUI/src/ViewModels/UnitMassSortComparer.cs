/*
 * Sorts unit-mass items by Width ascending and, when widths are equal, by Height ascending. Items
 * equal in both compare as 0.
 */
using System.Collections.Generic;
using QuanoZo;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class UnitMassSortComparer : IComparer<XMLElectricalUnitMassItem>
    {
        public virtual int Compare(XMLElectricalUnitMassItem a, XMLElectricalUnitMassItem b)
        {
             if (a.Width == b.Width)
            {
                return a.Height < b.Height ? -1 : (a.Height > b.Height ? 1 : 0);
            }
             return a.Width < b.Width ? -1 : 1;
        }
    }
}
