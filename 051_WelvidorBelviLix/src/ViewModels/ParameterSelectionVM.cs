/*
 * Holds one list of parameters for the user to pick one from, built by a factory either over given
 * local parameters or over a remote source's parameters, which are fetched through a delegate each
 * time SelectedSource changes. Every new list goes through SetParameters, which replaces the view,
 * clears the selection and reapplies the common filter once EnableCommonFilter has stored its
 * provider and categories. The filter then keeps a parameter only when the provider finds it for
 * each checked category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A list of parameters to choose one from: the local (model) parameters, or the parameters
    /// of the remote source chosen from a list of sources.
    /// </summary>
    public class ParameterSelectionVM : VMBase
    {
        /// <summary>
        /// Maps a source's Id to its parameters; null for the local selection, so setting
        /// SelectedSource then only records the choice.
        /// </summary>
        private readonly Func<long, List<CRevParameterItemVM>> remoteParameters;
        /// <summary>
        /// This and the next field stay null until EnableCommonFilter, and while either is null
        /// IsCommonParameter passes every item.
        /// </summary>
        private CRevParameterDataProvider commonFilterProvider;
        private CRevMultiSelListCollectionView<SimpleItemVM> commonFilterCategories;

        private ParameterSelectionVM(List<CRevParameterItemVM> parameters, List<SimpleItemVM> sources, Func<long, List<CRevParameterItemVM>> remoteParameters)
        {
            this.remoteParameters = remoteParameters;
            Sources = sources;
            SetParameters(parameters ?? new List<CRevParameterItemVM>());
        }

        public static ParameterSelectionVM LocalParameterSelection(List<CRevParameterItemVM> parameters)
        {
            return new ParameterSelectionVM(parameters, null, null);
        }

        /// <summary>
        /// The parameters of the first source are listed until another source is chosen.
        /// </summary>
        public static ParameterSelectionVM RemoteParameterSelection(List<SimpleItemVM> sources, Func<long, List<CRevParameterItemVM>> remoteParameters)
        {
            var vm = new ParameterSelectionVM(null, sources, remoteParameters);
            // Assigning through the property loads the first source's parameters; with no sources
            // the empty list from the constructor remains.
            vm.SelectedSource = sources?.FirstOrDefault();
            return vm;
        }

        /// <summary>
        /// The remote sources; null for the local parameters.
        /// </summary>
        public List<SimpleItemVM> Sources { get; }

        public SimpleItemVM SelectedSource
        {
            get => PropertyValue(() => SelectedSource);
            set
            {
                SetPropertyValue(() => SelectedSource, value);
                if (value != null && remoteParameters != null)
                    SetParameters(remoteParameters(value.Id) ?? new List<CRevParameterItemVM>());
            }
        }

        public List<CRevParameterItemVM> ParameterList { get; private set; }

        public ListCollectionView Parameters
        {
            get => PropertyValue(() => Parameters);
            private set => SetPropertyValue(() => Parameters, value);
        }

        public CRevParameterItemVM SelectedParameter
        {
            get => PropertyValue(() => SelectedParameter);
            set => SetPropertyValue(() => SelectedParameter, value);
        }

        /// <summary>
        /// The listed parameter with the reference's identifier; null where none is listed.
        /// </summary>
        public CRevParameterItemVM FindParameter(ParameterReference reference)
        {
            if (reference == null)
                return null;
            // The comparison is ordinal, so identifiers differing only in case do not match.
            return ParameterList.FirstOrDefault(p => string.Equals(p.IdentifierString, reference.IdentifierString, StringComparison.Ordinal));
        }

        /// <summary>
        /// From now on, lists only the parameters that every checked category has.
        /// </summary>
        public void EnableCommonFilter(CRevParameterDataProvider provider, CRevMultiSelListCollectionView<SimpleItemVM> categories)
        {
            commonFilterProvider = provider;
            commonFilterCategories = categories;
            Parameters.Filter = IsCommonParameter;
            // The handler reads Parameters when it runs, so after a source change it refreshes the
            // new view, not the one filtered here.
            categories.SelectionChanged += (sender, args) => Parameters.Refresh();
        }

        private bool IsCommonParameter(object item)
        {
            if (!(item is CRevParameterItemVM parameter) || commonFilterProvider == null || commonFilterCategories == null)
                return true;
            // All is true over no checked categories, so with none checked every parameter is
            // listed; with two checked, a parameter stays only if ParameterOfCategory returns
            // non-null for both.
            return commonFilterCategories.SelectedItems.All(cat => commonFilterProvider.ParameterOfCategory(parameter.IdentifierString, (BuiltInCategory)cat.Id) != null);
        }

        private void SetParameters(List<CRevParameterItemVM> parameters)
        {
            ParameterList = parameters;
            // A fresh view carries no filter, which is why the filter is set again on the next
            // line.
            Parameters = new ListCollectionView(parameters);
            if (commonFilterProvider != null)
                Parameters.Filter = IsCommonParameter;
            // Cleared because the earlier choice need not be in the new list.
            SelectedParameter = null;
        }
    }
}
