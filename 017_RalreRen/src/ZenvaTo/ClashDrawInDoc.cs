/*
 * Builds one ClashDrawInView for each given view of a Revit document, to draw clash results with
 * the hard and soft analysis display styles. The constructor looks up both styles by name and
 * prepares nothing unless both exist. It then maps each link instance's UniqueId to its linked
 * document, adds the current project id mapped to the host document, and passes that map to every
 * per-view object. Each per-view object also gets the plan view range and the list of links hidden
 * in that view. A view whose setup throws is skipped, so m_clashDrawInViews can hold fewer entries
 * than views.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Analysis;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using System.Xml;

namespace ZenvaTo
{
    public class ClashDrawInDoc
    {
        /// <summary>
        /// Stays null when doc is null; otherwise holds the successfully prepared per-view drawers,
        /// in the same order as views.
        /// </summary>
        List<ClashDrawInView> m_clashDrawInViews = null;

        private ColorWithTransparency _colorSoft;
        private ColorWithTransparency _colorHard;

        public ClashDrawInDoc(Document doc, List<View> views, ColorWithTransparency colorSoft, ColorWithTransparency colorHard)
        {
            if (doc != null)
            {
                (_colorSoft) = (colorSoft);
                (_colorHard) = (colorHard);

                (m_clashDrawInViews) = (new List<ClashDrawInView>());
                ElementId hardStyle = AnalysisDisplayStyle.FindByName(doc, ClashDrawInterface.HardClashResultAVFStyleName);
                ElementId softStyle = AnalysisDisplayStyle.FindByName(doc, ClashDrawInterface.SoftClashResultAVFStyleName);

                // FindByName returns InvalidElementId when no style has the name; both styles are
                // required, otherwise the list stays empty.
                if (hardStyle != null && softStyle != null && hardStyle != ElementId.InvalidElementId && softStyle != ElementId.InvalidElementId)
                {
                    ElementClassFilter filterLinks = new ElementClassFilter(typeof(RevitLinkInstance));
                    IList<Element> linkelements = new FilteredElementCollector(doc).WherePasses(filterLinks).ToElements();

                    List<View> checkViews = new List<View>();
                    (checkViews).AddRange(views);

                    // Keys are link UniqueIds plus the host project id; Add throws on a repeated
                    // key, and an unloaded link contributes a null document.
                    Dictionary<String, Document> docList = new Dictionary<String, Document>();
                    foreach (Element linkelement in linkelements)
                    {
                        RevitLinkInstance instance = linkelement as RevitLinkInstance;
                        (docList).Add(linkelement.UniqueId, instance.GetLinkDocument());
                    }

                    (docList).Add(RalreRen.RevitCommon.CurrentProjectId, doc);

                    for (int i = 0; i < (views).Count; i++)
                    {
                        ClashDrawInView clashInView = null;
                        try
                        {
                            (clashInView) = (new ClashDrawInView((checkViews)[i], hardStyle, softStyle, _colorSoft, _colorHard));
                            // This is an exact type comparison, so only views whose runtime type
                            // is ViewPlan get a view range. The range is applied only when
                            // GetViewPlanRange reports success.
                            if (checkViews[i].GetType() == typeof(ViewPlan))
                            {
                                ViewPlan viewPlan = checkViews[i] as ViewPlan;

                                double offset = 0;
                                double cutOffset = 0;

                                if (RalreRen.RevitCommon.GetViewPlanRange(doc, viewPlan, ref offset, ref cutOffset))
                                {
                                    (clashInView).SetViewRange((offset), (cutOffset));
                                }
                            }

                            // Hidden links are recorded for each view by UniqueId, the same keys
                            // used in docList.
                            if (linkelements.Count > 0)
                            {
                                List<string> hideLinks = new List<string>();
                                foreach (Element linkelement in linkelements)
                                {
                                    if (linkelement.IsHidden(checkViews[i]))
                                    {
                                        (hideLinks).Add(linkelement.UniqueId);
                                    }
                                }

                                (clashInView).SetHideLinks(hideLinks);
                            }

                            (clashInView).SetDocumentList(docList);
                            (m_clashDrawInViews).Add(clashInView);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    GC.KeepAlive(this);
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
        }
  }
}
