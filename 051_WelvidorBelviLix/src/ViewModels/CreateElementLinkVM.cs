using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Utils;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Base of the window that creates links between pairs of elements: a cell the user edits is
    /// filled by a pick in Revit, and once both ends of a row hold an element the link is made
    /// and a new empty row offered. The subclass picks, links, unlinks and imports.
    /// </summary>
    internal abstract class CreateElementLinkVM : ElementLinkVM
    {
        protected abstract LinkedElementItemVM PickElement(UIDocument uiDoc, LinkedElementPairItemVM pairItem);

        protected abstract bool CreateLink(LinkedElementPairItemVM pairItem);

        protected abstract void Unlink(LinkedElementItemVM item);

        protected abstract void ImportElement(object obj);

        protected abstract void AcceptSystem(object obj);

        protected CreateElementLinkVM(UIApplication uiApp, List<LinkedElementPairItemVM> preSelectedElems, ISet<int> existingLinkIds, ILinkErrorTextTranslator translator)
            : base(translator)
        {
            UiApp = uiApp;
            ExistingLinkIds = existingLinkIds ?? new HashSet<int>();
            NewParamIds = new List<int>();
            SelectedItems = preSelectedElems ?? new List<LinkedElementPairItemVM>();
            SelectedItemsLcv = new ListCollectionView(SelectedItems);
            UnlinkCmd = new RelayCommand(param => Unlink(param as LinkedElementItemVM));
            ImportCmd = new RelayCommand(ImportElement);
            AcceptSystemCmd = new RelayCommand(AcceptSystem);
            if (!SelectedItems.Any(IsWaitingForPick))
                StartNewLink(uiApp?.ActiveUIDocument);
        }

        protected UIApplication UiApp { get; }

        /// <summary>
        /// The link ids already used in the project.
        /// </summary>
        public ISet<int> ExistingLinkIds { get; }

        /// <summary>
        /// The link ids of the links made in this window.
        /// </summary>
        public List<int> NewParamIds { get; }

        public List<LinkedElementPairItemVM> SelectedItems { get; }

        public ListCollectionView SelectedItemsLcv { get; }

        /// <summary>
        /// The view the second end was picked in.
        /// </summary>
        public View SecondSelectedView { get; set; }

        /// <summary>
        /// Set while a cell is being edited (its pick runs).
        /// </summary>
        public bool IsEdited { get; private set; }

        public RelayCommand UnlinkCmd { get; }

        public RelayCommand ImportCmd { get; }

        public RelayCommand AcceptSystemCmd { get; }

        /// <summary>
        /// Picks the element of the cell; when both ends of its row then hold an element, links
        /// them. A cancelled pick leaves the row as it was.
        /// </summary>
        public void EditLink(LinkedElementItemVM item)
        {
            LinkedElementPairItemVM pair = LinkedElementPairItemVM.FindPair(SelectedItems, item);
            if (pair == null)
                return;
            IsEdited = true;
            IsWindowEnabled = false;
            try
            {
                LinkedElementItemVM picked = PickElement(UiApp.ActiveUIDocument, pair);
                if (picked == null)
                    return;
                if (ReferenceEquals(item, pair.FirstLinkItem))
                    pair.FirstLinkItem = picked;
                else
                    pair.SecondLinkItem = picked;
                if (pair.FirstLinkItem?.Element != null && pair.SecondLinkItem?.Element != null && CreateLink(pair))
                {
                    pair.IsLinked = true;
                    if (!SelectedItems.Any(IsWaitingForPick))
                        StartNewLink(UiApp.ActiveUIDocument);
                }
            }
            finally
            {
                IsWindowEnabled = true;
                IsEdited = false;
            }
        }

        /// <summary>
        /// Adds an empty row whose ends wait for a pick.
        /// </summary>
        protected void StartNewLink(UIDocument uiDoc)
        {
            var pair = new LinkedElementPairItemVM
            {
                FirstLinkItem = new LinkedElementItemVM(),
                SecondLinkItem = new LinkedElementItemVM()
            };
            pair.SetCellStatus(LinkedCellStatus.linkElement);
            SelectedItems.Add(pair);
            SelectedItemsLcv.Refresh();
        }

        protected void RemovePair(LinkedElementPairItemVM pair)
        {
            if (SelectedItems.Remove(pair))
                SelectedItemsLcv.Refresh();
        }

        private static bool IsWaitingForPick(LinkedElementPairItemVM pair)
        {
            return pair.FirstLinkItem?.GetCellStatus() == LinkedCellStatus.linkElement
                || pair.SecondLinkItem?.GetCellStatus() == LinkedCellStatus.linkElement;
        }
    }
}
