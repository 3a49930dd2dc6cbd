using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.Models;
using NorroVan.Models;

namespace NorroVan.ViewModels.ViewManager
{
    /// <summary>
    /// Base of the create-view dialogs: the view types of one view family to choose from, a name suffix, and the
    /// names of the views to create. A subclass sets ViewType and ViewFamily, then calls InitAbstractDatas.
    /// </summary>
    public abstract class CreateViewVm : NotifyPropertyChanged
    {
        protected List<SimpleItemData<ViewFamilyType>> viewFamilyTypes = new List<SimpleItemData<ViewFamilyType>>();
        private string m_additionalName = "";

        public ViewType ViewType { get; set; }

        public ViewFamily ViewFamily { get; set; }

        public string WindowTitle { get; set; }

        public string SelectTitle { get; set; }

        public string NamingTitle { get; set; }

        /// <summary>
        /// The view types of this view family, each selectable.
        /// </summary>
        public List<SimpleItemData<ViewFamilyType>> ViewFamilyTypes => viewFamilyTypes;

        /// <summary>
        /// Added to each view's name.
        /// </summary>
        public string AdditionalName
        {
            get => m_additionalName;
            set
            {
                m_additionalName = value;
                OnPropertyChanged(nameof(AdditionalName));
            }
        }

        /// <summary>
        /// True when a view of that name already stands in the document.
        /// </summary>
        public Func<string, bool> RepeatNamePredicate { get; set; }

        public virtual Visibility VisibilityLevel => Visibility.Visible;

        public virtual Visibility VisibilityScopeBox => Visibility.Visible;

        public abstract void InitAbstractDatas();

        /// <summary>
        /// The views to create, one for each selected type.
        /// </summary>
        public abstract List<ResultInfo> Results();

        /// <summary>
        /// Lists the document's view types (StaticData.ViewTypes) of this view family, none selected.
        /// </summary>
        protected void InitCommonDatas()
        {
            viewFamilyTypes = (StaticData.ViewTypes ?? new List<SimpleItemData<ViewFamilyType>>())
                .Where(t => t.Data != null && t.Data.ViewFamily == ViewFamily)
                .Select(t => new SimpleItemData<ViewFamilyType>(t.Data) { Text1 = t.Data.Name })
                .ToList();
            AdditionalName = "";
        }
    }
}
