using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// One parameter mapping: for the categories listed, the value goes from the local parameter
    /// to the remote one (FromLocal) or back, and in a group it is summed or copied to the group's
    /// elements.
    /// </summary>
    public class ParameterMapItemVM : SimpleItemVM
    {
        private bool fromLocal;

        public ParameterMapItemVM(List<SimpleItemVM> categories, CRevParameterItemVM localParameter, CRevParameterItemVM remoteParameter, bool sumGroupValue, bool copyValueToGroupElements, bool fromLocal)
        {
            Categories = categories ?? new List<SimpleItemVM>();
            LocalParameter = localParameter;
            RemoteParameter = remoteParameter;
            SumGroupValue = sumGroupValue;
            CopyValueToGroupElements = copyValueToGroupElements;
            this.fromLocal = fromLocal;
        }

        /// <summary>
        /// A new mapping with nothing chosen, from local to remote.
        /// </summary>
        public static ParameterMapItemVM Empty => new ParameterMapItemVM(new List<SimpleItemVM>(), null, null, false, false, true);

        public event EventHandler DirectionChanged;

        public List<SimpleItemVM> Categories { get; private set; }

        public string CategoryNames => string.Join(", ", Categories.Select(c => c.Text1).OrderBy(n => n));

        public CRevParameterItemVM LocalParameter
        {
            get => PropertyValue(() => LocalParameter);
            set => SetPropertyValue(() => LocalParameter, value);
        }

        public CRevParameterItemVM RemoteParameter
        {
            get => PropertyValue(() => RemoteParameter);
            set => SetPropertyValue(() => RemoteParameter, value);
        }

        public bool FromLocal
        {
            get => fromLocal;
            set
            {
                if (fromLocal == value)
                    return;
                fromLocal = value;
                OnPropertyChanged();
                DirectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool SumGroupValue
        {
            get => PropertyValue(() => SumGroupValue);
            set => SetPropertyValue(() => SumGroupValue, value);
        }

        public bool CopyValueToGroupElements
        {
            get => PropertyValue(() => CopyValueToGroupElements);
            set => SetPropertyValue(() => CopyValueToGroupElements, value);
        }

        /// <summary>
        /// Adds the category unless the mapping has it already.
        /// </summary>
        public void AddCategory(SimpleItemVM category)
        {
            if (Categories.Any(c => c.Id == category.Id))
                return;
            Categories.Add(category);
            OnPropertyChanged(nameof(CategoryNames));
        }

        /// <summary>
        /// Whether the two mappings share a category.
        /// </summary>
        public bool HasCategoryMatch(ParameterMapItemVM other)
        {
            return Categories.Any(c => other.Categories.Any(o => o.Id == c.Id));
        }

        /// <summary>
        /// The identifiers of the parameter the value is read from and of the one it is written to.
        /// </summary>
        public void GetParameterIds(out string sourceId, out string targetId)
        {
            string local = LocalParameter?.IdentifierString;
            string remote = RemoteParameter?.IdentifierString;
            sourceId = FromLocal ? local : remote;
            targetId = FromLocal ? remote : local;
        }

        /// <summary>
        /// Takes the other mapping's categories, parameters, direction and group flags.
        /// </summary>
        public void CopyFrom(ParameterMapItemVM other)
        {
            Categories = new List<SimpleItemVM>(other.Categories);
            LocalParameter = other.LocalParameter;
            RemoteParameter = other.RemoteParameter;
            SumGroupValue = other.SumGroupValue;
            CopyValueToGroupElements = other.CopyValueToGroupElements;
            FromLocal = other.FromLocal;
            OnPropertyChanged(nameof(CategoryNames));
        }

        public override object Clone()
        {
            var copy = new ParameterMapItemVM(new List<SimpleItemVM>(Categories), LocalParameter, RemoteParameter, SumGroupValue, CopyValueToGroupElements, FromLocal);
            CloneTo(copy);
            return copy;
        }
    }
}
