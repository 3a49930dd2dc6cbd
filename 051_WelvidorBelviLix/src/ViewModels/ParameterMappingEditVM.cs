using System;
using System.Linq;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The editor of one parameter mapping: its categories, its local and remote parameters, its
    /// direction and group flags. OK hands the mapping to CommitFunc, which may refuse it (the
    /// editor then stays open); cancel closes it.
    /// </summary>
    public class ParameterMappingEditVM : VMBase
    {
        private readonly Func<bool, ParameterMapItemVM> itemOnEdit;

        public ParameterMappingEditVM(CRevMultiSelListCollectionView<SimpleItemVM> categoryList, ParameterSelectionVM localSelection, ParameterSelectionVM remoteSelection, Func<bool, ParameterMapItemVM> itemOnEdit)
        {
            CategoryList = categoryList;
            LocalSelection = localSelection;
            RemoteSelection = remoteSelection;
            this.itemOnEdit = itemOnEdit;
            OkCommand = new RelayCommand(param => Commit(true), param => CanCommit());
            CancelCommand = new RelayCommand(param => Commit(false));
        }

        public CRevMultiSelListCollectionView<SimpleItemVM> CategoryList { get; }

        public ParameterSelectionVM LocalSelection { get; }

        public ParameterSelectionVM RemoteSelection { get; }

        public Func<bool, bool> CommitFunc { get; set; }

        public RelayCommand OkCommand { get; }

        public RelayCommand CancelCommand { get; }

        public MapItemEditMode Mode
        {
            get => PropertyValue(() => Mode);
            private set => SetPropertyValue(() => Mode, value);
        }

        public bool IsEdit => Mode == MapItemEditMode.Edit;

        public bool IsOpen
        {
            get => PropertyValue(() => IsOpen);
            private set => SetPropertyValue(() => IsOpen, value);
        }

        /// <summary>
        /// The mapping being edited.
        /// </summary>
        public ParameterMapItemVM Mapping
        {
            get => PropertyValue(() => Mapping);
            private set => SetPropertyValue(() => Mapping, value);
        }

        public void Reset()
        {
            Mapping = null;
            IsOpen = false;
            CategoryList.SetSelectedItems(new SimpleItemVM[0], false);
            LocalSelection.SelectedParameter = null;
            RemoteSelection.SelectedParameter = null;
        }

        /// <summary>
        /// Opens the editor on the current mapping (Edit) or on a new one, showing its choices.
        /// </summary>
        public void Open(MapItemEditMode mode)
        {
            Mode = mode;
            Mapping = itemOnEdit(mode == MapItemEditMode.Edit);
            CategoryList.SetSelectedItems(Mapping.Categories, false);
            LocalSelection.SelectedParameter = Mapping.LocalParameter;
            RemoteSelection.SelectedParameter = Mapping.RemoteParameter;
            IsOpen = true;
        }

        /// <summary>
        /// Takes an imported mapping as a new one, without opening the editor.
        /// </summary>
        public void ImportMap(ParameterMapItemVM mapping)
        {
            Mode = MapItemEditMode.New;
            Mapping = mapping;
        }

        private bool CanCommit()
        {
            return CategoryList.SelectedCount > 0 && LocalSelection.SelectedParameter != null && RemoteSelection.SelectedParameter != null;
        }

        private void Commit(bool accepted)
        {
            if (Mapping == null)
                return;
            if (accepted)
            {
                Mapping.Categories.Clear();
                foreach (SimpleItemVM category in CategoryList.SelectedItems)
                    Mapping.AddCategory(category);
                Mapping.LocalParameter = LocalSelection.SelectedParameter;
                Mapping.RemoteParameter = RemoteSelection.SelectedParameter;
            }
            if (CommitFunc == null || CommitFunc(accepted) || !accepted)
                IsOpen = false;
        }
    }
}
