/*
 * Numbers the elements of duct and pipe networks and leaves turning a number into text to the
 * DoNumbering override. Elements can be numbered one by one in network order. They can also be
 * grouped with ProductEqualityComparer, so that every element of a group gets the same number,
 * either per network or across all networks together. A predicate filters the elements; rejected
 * ones are neither numbered nor counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Product;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Features.Common
{
    public abstract class PartNumberBase
    {
        /// <summary>
        /// Numbers each network in turn and returns the numbered parts in order. When
        /// eachNetworkStartWithGivenIndex is false, numbering carries on across networks: with
        /// start 1 and a first network of three allowed elements, they get 1, 2 and 3, and the next
        /// network starts at 4.
        /// </summary>
        public List<MEPPart> ElementByNetworks(List<CRevNetworkNew> revNetWks, int startPysicalRunningIndex, bool eachNetworkStartWithGivenIndex, System.Predicate<Autodesk.Revit.DB.Element> allowedElm)
        {
            var retVal = new List<MEPPart>();

            var startindex = startPysicalRunningIndex;
            foreach (var network in revNetWks)
            {
                int lastUsed = 0;

                retVal.AddRange(ElementByNetwork(network, startindex, out lastUsed, allowedElm));

                // Each network starts indexing with the given startPhysicalIndex.
                if (eachNetworkStartWithGivenIndex)
                {
                    startindex = startPysicalRunningIndex;
                }
                else
                {
                    startindex = lastUsed;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gives consecutive numbers to the allowed elements in the network's element order.
        /// endPysicalRunningIndex reports the next unused number, which equals the start when no
        /// element was allowed.
        /// </summary>
        public List<MEPPart> ElementByNetwork(CRevNetworkNew revNetWk, int startPysicalRunningIndex, out int endPysicalRunningIndex, System.Predicate<Autodesk.Revit.DB.Element> allowedElm)
        {
            var retVal = new List<MEPPart>();

            var index = startPysicalRunningIndex;
            foreach (var element in revNetWk.revElements)
            {
                if (allowedElm(element.ApiElement))
                {
                    DoNumbering(element.PartData, index);
                    retVal.Add(element.PartData);
                    index++;
                }
            }

            endPysicalRunningIndex = index;

            return retVal;
        }

        /// <summary>
        /// Pools the elements of all networks before grouping, so identical elements in different
        /// networks share one number. The final index from AddNumberByGroups is discarded.
        /// </summary>
        public void ElementGroupWithAllNetworks(List<CRevNetworkNew> revNetWks, int startPysicalRunningIndex, System.Predicate<Autodesk.Revit.DB.Element> allowedElm)
        {
            var elements = new List<CRevDetailedElement>();
            foreach (var network in revNetWks)
            {
                elements.AddRange(network.revElements);
            }

            IEqualityComparer<CRevDetailedElement> comparer = new ProductEqualityComparer();
            int lastUsedIndex;
            AddNumberByGroups(GroupByCompositeKey(elements, comparer), startPysicalRunningIndex, out lastUsedIndex, allowedElm);
        }

        /// <summary>
        /// Groups and numbers each network on its own. Every network restarts at
        /// startPysicalRunningIndex, so the same numbers recur across networks.
        /// </summary>
        public void ElementGroupWithNetwork(List<CRevNetworkNew> revNetWks, int startPysicalRunningIndex, System.Predicate<Autodesk.Revit.DB.Element> allowedElm)
        {
            var elements = new List<CRevDetailedElement>();
            foreach (var network in revNetWks)
            {
                int lastUsed = startPysicalRunningIndex;
                IEqualityComparer<CRevDetailedElement> comparer = new ProductEqualityComparer();
                AddNumberByGroups(GroupByCompositeKey(network.revElements, comparer), startPysicalRunningIndex, out lastUsed, allowedElm);
                elements.AddRange(network.revElements);
            }
        }

        //Elements that the comparer considers identical are grouped together
        //and get the same number
        private IEnumerable<IGrouping<CRevDetailedElement, CRevDetailedElement>> GroupByCompositeKey(
            List<CRevDetailedElement> mepParts, IEqualityComparer<CRevDetailedElement> comparer)
        {
            // GroupBy keeps groups in the order each key first appears, so numbers follow the
            // element order of the list.
            var query = mepParts.GroupBy(mepPart => mepPart, comparer);
            return query;
        }

        /// <summary>
        /// Each group takes the next number, but only a group with at least one allowed element
        /// uses one up. For example, start 10 with groups of 2, 0 and 1 allowed elements gives 10,
        /// nothing, then 11, and lastUsedIndex ends at 12.
        /// </summary>
        private void AddNumberByGroups(IEnumerable<IGrouping<CRevDetailedElement, CRevDetailedElement>> groups, int startindex, out int lastUsedIndex, System.Predicate<Autodesk.Revit.DB.Element> allowedElm)
        {
            var retVal = new List<MEPPart>();

            var currentIndex = startindex;
            foreach (var item in groups)
            {
                if (AddNumberByGroup(item, currentIndex, allowedElm))
                {
                    currentIndex++;
                }
            }

            lastUsedIndex = currentIndex;
        }

        /// <summary>
        /// Every allowed element in the group gets the same number. The return value tells the
        /// caller whether that number was used.
        /// </summary>
        private bool AddNumberByGroup(IGrouping<CRevDetailedElement, CRevDetailedElement> group, int startindex, System.Predicate<Autodesk.Revit.DB.Element> allowedElm)
        {
            var retVal = new List<MEPPart>();

            var currentIndex = startindex;
            var isNewIndexUsed = false;
            foreach (var item in group)
            {
                if (allowedElm(item.ApiElement))
                {
                    DoNumbering(item.PartData, currentIndex);
                    retVal.Add(item.PartData);

                    isNewIndexUsed = true;

                }
            }

            return isNewIndexUsed;
        }

        protected abstract void DoNumbering(MEPPart part, int partNumber);
    }
}
