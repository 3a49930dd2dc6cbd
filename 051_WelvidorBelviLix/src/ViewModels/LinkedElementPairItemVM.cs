/*
 * Models a row pairing two linked-element items, either of which may be missing, with flags for
 * whether the pair is linked and whether to show an import button. The static FindPair and
 * FindPairs helpers search a list of pairs using the item's Equals. A match therefore means the
 * same row object, or the same live element in the same project. SetCellStatus pushes a status
 * down to both items, skipping items that already hold element data.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class LinkedElementPairItemVM : SimpleItemVM
    {
        public LinkedElementPairItemVM() : base()
        {
            // Each pair gets a fresh Guid when created, independent of its items' elements.
            UniqueId = Guid.NewGuid();
        }

        public Domain Discipline
        {
            get
            {
                // Takes the domain from the first end connector of whichever element is present,
                // first item preferred; an element with no end connectors has an undefined domain.
                Element elem = this?.FirstLinkItem?.Element ?? this?.SecondLinkItem?.Element;
                if (elem != null)
                {
                    CRevElement el = new CRevElement(elem);
                    return el.endConnectors.connectorAt(0)?.connector.Domain ?? Domain.Undefined;
                }

                return Domain.Undefined;
            }
        }

        #region VM Data
        public LinkedElementItemVM FirstLinkItem
        {
            get { return PropertyValue(() => FirstLinkItem); }
            set { SetPropertyValue(() => FirstLinkItem, value); }
        }

        public LinkedElementItemVM SecondLinkItem
        {
            get { return PropertyValue(() => SecondLinkItem); }
            set { SetPropertyValue(() => SecondLinkItem, value); }
        }

        public bool IsLinked
        {
            get { return PropertyValue(() => IsLinked); }
            set { SetPropertyValue(() => IsLinked, value); }
        }

        public bool ShowImportButton
        {
            get { return PropertyValue(() => ShowImportButton); }
            set { SetPropertyValue(() => ShowImportButton, value); }
        }

        // Check if link creation allow creating link link between two link items.Element
        public bool IsLinkCreationAllowed
        {
            get
            {
                // Both items and both of their elements must be present; any null gives false.
                if (FirstLinkItem != null && FirstLinkItem.Element != null
                 && SecondLinkItem != null && SecondLinkItem.Element != null)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion //VM Data

        #region Logic
        public static LinkedElementPairItemVM FindPair(List<LinkedElementPairItemVM> pairs, LinkedElementItemVM item)
        {
            // Returns the first pair holding the item on either side, or null when pairs is null
            // or nothing matches. A null item matches nothing, since the typed Equals returns
            // false for null.
            LinkedElementPairItemVM foundPair = pairs?
                .Where(i => i.FirstLinkItem?.Equals(item) == true || i.SecondLinkItem?.Equals(item) == true)
                .FirstOrDefault();

            return foundPair;
        }

        public static List<LinkedElementPairItemVM> FindPairs(List<LinkedElementPairItemVM> pairs, LinkedElementItemVM item)
        {
            // Same match as FindPair but returns every hit: null when pairs is null, and an empty
            // list when nothing matches.
            List<LinkedElementPairItemVM> foundPairs = pairs?
                .Where(i => i.FirstLinkItem?.Equals(item) == true || i.SecondLinkItem?.Equals(item) == true)
                .ToList();

            return foundPairs;
        }

        public void SetCellStatus(LinkedCellStatus status)
        {
            if (status == LinkedCellStatus.linkElement)
            {
                // Before setting cell status in Link Checker:
                // hide "Import DATA" button when:
                // - MC DATA exists (row contains an element) and,
                // - MC_Connection_Id has a value. 
                ShowImportButton = false;
                // Example: if the first item has elementData and the second has another status,
                // the button shows; if both have elementData it stays hidden. Any status other
                // than linkElement leaves ShowImportButton untouched.
                if ((FirstLinkItem?.GetCellStatus() == LinkedCellStatus.elementData) ||
                    (SecondLinkItem?.GetCellStatus() == LinkedCellStatus.elementData))
                {
                    if ((FirstLinkItem != null && FirstLinkItem.GetCellStatus() != LinkedCellStatus.elementData) ||
                        (SecondLinkItem != null && SecondLinkItem.GetCellStatus() != LinkedCellStatus.elementData))
                        {
                        ShowImportButton = true;
                    }
                }
            }

            // Writes Role directly instead of calling the item's own SetCellStatus, so the guard
            // here is the elementData status, not Role 1.
            if (FirstLinkItem != null && FirstLinkItem.GetCellStatus() != LinkedCellStatus.elementData)
            {
                FirstLinkItem.Role = (int)status;
            }

            if (SecondLinkItem != null && SecondLinkItem.GetCellStatus() != LinkedCellStatus.elementData)
            {
                SecondLinkItem.Role = (int)status;
            }
        }
        #endregion //Logic
    }
}
