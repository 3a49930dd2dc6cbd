/*
 * Configures the shared view-creation view model for drafting views and turns the selected view
 * family types into proposed view names. The constructor sets the view type and family before
 * calling InitAbstractDatas, which fills the window titles and then runs InitCommonDatas. Results
 * reads viewFamilyTypes and AdditionalName and asks RepeatNamePredicate whether each name is
 * taken.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Documents;

using Autodesk.Revit.DB;

using Newtonsoft.Json;

using NorroVan.Models;

namespace NorroVan.ViewModels.ViewManager
{
    public class CreateDraftingViewVm : CreateViewVm
    {
        public CreateDraftingViewVm()
        {
            ViewType = Autodesk.Revit.DB.ViewType.DraftingView;
            ViewFamily = Autodesk.Revit.DB.ViewFamily.Drafting;
            InitAbstractDatas();
        }

        public override System.Windows.Visibility VisibilityLevel => System.Windows.Visibility.Collapsed;
        public override System.Windows.Visibility VisibilityScopeBox => System.Windows.Visibility.Collapsed;

        public override void InitAbstractDatas()
        {
            WindowTitle = NorroVanRes.UI_Title_DraftingViews_Create;
            SelectTitle = NorroVanRes.UI_Title_DraftingViews_SelectType;
            NamingTitle = NorroVanRes.UI_Title_DraftingViews_Naming;

            InitCommonDatas();
        }

        public override List<ResultInfo> Results()
        {
            var result = new List<ResultInfo>();

            // Result
            foreach (var item in viewFamilyTypes)
            {
                if (item.IsSelected)
                {
                    // A type with a null name gives an empty base, so with AdditionalName "A" the
                    // name becomes " - A".
                    string name = item.Data.Name ?? "";

                    if (!string.IsNullOrEmpty(AdditionalName))
                    {
                        name += $" - {AdditionalName}";
                    }

                    // With no predicate set, IsRepeat is false, so every name counts as new.
                    result.Add(new ResultInfo()
                    {
                        Name = name,
                        IsRepeat = RepeatNamePredicate?.Invoke(name) ?? false
                    });
                }
            }

            return result;
        }
    }
}
