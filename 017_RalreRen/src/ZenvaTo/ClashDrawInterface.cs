/*
 * Keeps three named Revit analysis display styles in a document: solid-color hard and soft clash
 * result styles, and a green-to-red gradient clash element style. It also draws, recolors and
 * clears clash results through the DirectContext3D render business. Each style is located with
 * AnalysisDisplayStyle.FindByName on the static name fields, so those names are the shared key
 * between creating, resetting, drawing and reading back colors. Create methods return an existing
 * style untouched or build a new one, while Reset methods overwrite an existing style's colors
 * from ConfigureData and fall back to Create. Both change the document and need an open
 * transaction: the InTransaction variants open their own, and other callers must already be inside
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using RalreRen;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using RalreRen.Dc3dRender;
using RalreRen.Dc3dRender.Clash;

namespace ZenvaTo
{
    public class ClashDrawInterface
    {
        /// <summary>
        /// Styles are found by these exact names; changing a name makes FindByName miss styles
        /// already saved in existing projects, so a second style would be created under the new
        /// name while views keep referencing the old one.
        /// </summary>
        public static string HardClashResultAVFStyleName = "BelviLix Hard Clash Style";
        public static string SoftClashResultAVFStyleName = "BelviLix Soft Clash Style";
        public static string ClashElementAVFStyleName = "MC Clash Element";

        public static bool IsCheckDuctInsulation = false;
        public static bool IsCheckPipeInsulation = false;

        /// <summary>
        /// Create an AnalysisDisplayStyle for the hard clash result.
        /// </summary>
        public static ElementId CreateHardClashResultDisplayStyle(Document doc, ConfigureData globalConfig)
        {
            // An existing style is returned as is, so colors in globalConfig are ignored here once
            // the style exists; ResetHardClashResultDisplayStyle is the path that applies new
            // colors to it.
            ElementId analysisDisplayStyleId = AnalysisDisplayStyle.FindByName(doc, HardClashResultAVFStyleName);
            if (!analysisDisplayStyleId.IsNullOrInvalid())
            {
                return analysisDisplayStyleId;
            }

            // Pure red is the fallback when no configuration is supplied; otherwise the configured
            // RGB components replace it.
            Color color = new Color(0xFF, 0x00, 0x00);
            if (globalConfig != null)
            {
                color = new Color(globalConfig.m_hardClashColorR, globalConfig.m_hardClashColorG, globalConfig.m_hardClashColorB);
            }

            AnalysisDisplayColoredSurfaceSettings AVFColorSettings = new AnalysisDisplayColoredSurfaceSettings();
            {
                // turn off grid lines
                AVFColorSettings.ShowGridLines = false;

                // turn on contours
                AVFColorSettings.ShowContourLines = true;

                AVFColorSettings.GridColor = color;
            }

            AnalysisDisplayColorSettings AVFLegendSettings = new AnalysisDisplayColorSettings();
            {
                // With SolidColorRanges and the same color at both ends, every analysis value
                // renders in that one color, so the result shows only where a clash surface is,
                // not any magnitude.
                AVFLegendSettings.ColorSettingsType = AnalysisDisplayStyleColorSettingsType.SolidColorRanges;
                AVFLegendSettings.MinColor = color;
                AVFLegendSettings.MaxColor = color;
            }

            AnalysisDisplayLegendSettings AVFLegendDisplayStyle = new AnalysisDisplayLegendSettings();
            {
                // do not show the legend
                AVFLegendDisplayStyle.ShowLegend = false;
            }

            AnalysisDisplayStyle analysisDisplayStyle = null;
            try
            {
                // Any exception from creation, such as one raised when no transaction is open, is
                // swallowed and the method falls through to return null, so callers get null
                // instead of an exception.
                analysisDisplayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, HardClashResultAVFStyleName,
                                                                            AVFColorSettings, AVFLegendSettings, AVFLegendDisplayStyle);
                return analysisDisplayStyle.Id;
            }
            catch (Exception e)
            {
            }

            return null;
        }

        /// <summary>
        /// Create an AnalysisDisplayStyle for the soft clash result.
        /// </summary>
        public static ElementId CreateSoftClashResultDisplayStyle(Document doc, ConfigureData globalConfig)
        {
            // Same flow as the hard clash style, but under the soft clash name and with pure green
            // as the fallback color.
            ElementId analysisDisplayStyleId = AnalysisDisplayStyle.FindByName(doc, SoftClashResultAVFStyleName);
            if (!analysisDisplayStyleId.IsNullOrInvalid())
            {
                return analysisDisplayStyleId;
            }

            Color color = new Color(0x00, 0xFF, 0x00);
            if (globalConfig != null)
            {
                color = new Color(globalConfig.m_softClashColorR, globalConfig.m_softClashColorG, globalConfig.m_softClashColorB);
            }

            AnalysisDisplayColoredSurfaceSettings AVFColorSettings = new AnalysisDisplayColoredSurfaceSettings();
            {
                // turn off grid lines
                AVFColorSettings.ShowGridLines = false;

                // turn on contours
                AVFColorSettings.ShowContourLines = true;

                AVFColorSettings.GridColor = color;
            }

            AnalysisDisplayColorSettings AVFLegendSettings = new AnalysisDisplayColorSettings();
            {
                AVFLegendSettings.ColorSettingsType = AnalysisDisplayStyleColorSettingsType.SolidColorRanges;
                AVFLegendSettings.MinColor = color;
                AVFLegendSettings.MaxColor = color;
            }

            AnalysisDisplayLegendSettings AVFLegendDisplayStyle = new AnalysisDisplayLegendSettings();
            {
                // do not show the legend
                AVFLegendDisplayStyle.ShowLegend = false;
            }
            AnalysisDisplayStyle analysisDisplayStyle = null;
            try
            {
                analysisDisplayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, SoftClashResultAVFStyleName,
                                                                            AVFColorSettings, AVFLegendSettings, AVFLegendDisplayStyle);
                return analysisDisplayStyle.Id;
            }
            catch (Exception e)
            {
            }

            return null;
        }

        /// <summary>
        /// 创建碰撞图元引用样式
        /// </summary>
        /// <param name="doc">project document</param>
        /// <returns>ElementId for AnalysisDisplayStyle</returns>
        public static ElementId CreateClashElementAVFDisplayStyle(Document doc)
        {
            // Unlike the result styles, this one takes no configuration, so its colors are fixed
            // and an existing style is returned unchanged.
            ElementId analysisDisplayStyleId = AnalysisDisplayStyle.FindByName(doc, ClashElementAVFStyleName);
            if (!analysisDisplayStyleId.IsNullOrInvalid())
            {
                return analysisDisplayStyleId;
            }

            Color redColor = new Color(0xFF, 0x00, 0x00);
            Color greenColor = new Color(0x00, 0xFF, 0x00);
            Color blueColor = new Color(0x00, 0x00, 0xFF);

            AnalysisDisplayColoredSurfaceSettings AVFColorSettings = new AnalysisDisplayColoredSurfaceSettings();
            {
                // turn on grid lines
                AVFColorSettings.ShowGridLines = true;

                // turn on contours
                AVFColorSettings.ShowContourLines = true;

                // Grid lines are shown here, colored green, whereas both clash result styles hide
                // them.
                AVFColorSettings.GridColor = greenColor;
            }

            AnalysisDisplayColorSettings AVFLegendSettings = new AnalysisDisplayColorSettings();
            {
                // GradientColor blends from green at the minimum analysis value to red at the
                // maximum, so this style, unlike the solid result styles, shows the size of the
                // values.
                AVFLegendSettings.ColorSettingsType = AnalysisDisplayStyleColorSettingsType.GradientColor;
                AVFLegendSettings.MinColor = greenColor;
                AVFLegendSettings.MaxColor = redColor;
            }

            AnalysisDisplayLegendSettings AVFLegendDisplayStyle = new AnalysisDisplayLegendSettings();
            {
                // do not show the legend
                AVFLegendDisplayStyle.ShowLegend = false;
            }

            try
            {
                AnalysisDisplayStyle analysisDisplayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, ClashElementAVFStyleName,
                                                                            AVFColorSettings, AVFLegendSettings, AVFLegendDisplayStyle);
                return analysisDisplayStyle.Id;
            }
            catch (Exception e)
            {
            }

            return null;
        }
        
        /// <summary>
        /// Returns null for a null document, delegates to CreateHardClashResultDisplayStyle when
        /// the style is missing, and otherwise returns the existing id after optionally recoloring
        /// it.
        /// </summary>
        public static ElementId ResetHardClashResultDisplayStyle(Document doc, ConfigureData globalConfig)
        {
            if (doc == null)
            {
                return null;
            }

            ElementId analysisDisplayStyleId = AnalysisDisplayStyle.FindByName(doc, HardClashResultAVFStyleName);
            if (analysisDisplayStyleId.IsNullOrInvalid())
            {
                return CreateHardClashResultDisplayStyle(doc, globalConfig);
            }

            // With a null configuration the existing style is left exactly as it is and its id is
            // still returned.
            if (globalConfig != null)
            {
                Color color = new Color(globalConfig.m_hardClashColorR, globalConfig.m_hardClashColorG, globalConfig.m_hardClashColorB);

                // The style is modified in place rather than deleted and recreated, so views that
                // already reference this id keep it.
                AnalysisDisplayStyle AVFColor = doc.GetElement(analysisDisplayStyleId) as AnalysisDisplayStyle;
                if (AVFColor != null)
                {
                    // Modify AnalysisDisplayColoredSurfaceSettings 
                    AnalysisDisplayColoredSurfaceSettings AVFColorSettings = new AnalysisDisplayColoredSurfaceSettings();
                    AVFColorSettings.ShowGridLines = false;             // No grid lines
                    AVFColorSettings.ShowContourLines = true;           // Show contours
                    AVFColorSettings.GridColor = color;                 // modify grid lines color
                    // The settings objects are built fresh and applied whole, using the same
                    // values as creation, so a reset style matches a newly created one apart from
                    // the color.
                    AVFColor.SetColoredSurfaceSettings(AVFColorSettings);

                    AnalysisDisplayColorSettings AVFLegendSettings = new AnalysisDisplayColorSettings();
                    AVFLegendSettings.ColorSettingsType = AnalysisDisplayStyleColorSettingsType.SolidColorRanges;
                    AVFLegendSettings.MinColor = color;
                    AVFLegendSettings.MaxColor = color;
                    // Legend settings are not touched, so the legend hidden at creation stays
                    // hidden.
                    AVFColor.SetColorSettings(AVFLegendSettings);
                }
            }

            return analysisDisplayStyleId;
        }

        /// <summary>
        /// Soft clash counterpart of ResetHardClashResultDisplayStyle, reading the soft color
        /// components from the configuration.
        /// </summary>
        public static ElementId ResetSoftClashResultDisplayStyle(Document doc, ConfigureData globalConfig)
        {
            if (doc == null)
            {
                return null;
            }

            ElementId analysisDisplayStyleId = AnalysisDisplayStyle.FindByName(doc, SoftClashResultAVFStyleName);
            if (analysisDisplayStyleId.IsNullOrInvalid())
            {
                return CreateSoftClashResultDisplayStyle(doc, globalConfig);
            }

            if (globalConfig != null)
            {
                Color color = new Color(globalConfig.m_softClashColorR, globalConfig.m_softClashColorG, globalConfig.m_softClashColorB);

                AnalysisDisplayStyle AVFColor = doc.GetElement(analysisDisplayStyleId) as AnalysisDisplayStyle;
                if (AVFColor != null)
                {
                    // Modify AnalysisDisplayColoredSurfaceSettings 
                    AnalysisDisplayColoredSurfaceSettings AVFColorSettings = new AnalysisDisplayColoredSurfaceSettings();
                    AVFColorSettings.ShowGridLines = false;             // No grid lines
                    AVFColorSettings.ShowContourLines = true;           // Show contours
                    AVFColorSettings.GridColor = color;                 // modify grid lines color
                    AVFColor.SetColoredSurfaceSettings(AVFColorSettings);

                    AnalysisDisplayColorSettings AVFLegendSettings = new AnalysisDisplayColorSettings();
                    AVFLegendSettings.ColorSettingsType = AnalysisDisplayStyleColorSettingsType.SolidColorRanges;
                    AVFLegendSettings.MinColor = color;
                    AVFLegendSettings.MaxColor = color;
                    AVFColor.SetColorSettings(AVFLegendSettings);
                }
            }

            return analysisDisplayStyleId;
        }

        /// <summary>
        /// Pushes the configured soft and hard colors to the DirectContext3D render servers
        /// registered for this document; does nothing if no clash render business exists for it.
        /// </summary>
        public static void ResetClashResultConfiguration(Document doc, ConfigureData cfg)
        {
            ClashResultDirectContext3DRenderBusiness db = DirectContext3DServerManager.Instance.GetOrDefaultRenderBusiness<ClashResultDirectContext3DRenderBusiness>(doc, ClashResultDirectContext3DRenderBusiness.Id);
            if (db == null) return;

            foreach (var r in db.RenderServers)
            {
                // Only servers implementing IClashResultConfiguration are recolored, each rebuilt
                // right after its color changes; cfg must be non-null whenever such a server is
                // present.
                var v = r as IClashResultConfiguration;
                if (v != null)
                {
                    v.SetColor(cfg.ColorSoft, cfg.ColorHard);
                    r.Rebuild();
                }
            }

            // A single regeneration after the loop refreshes the display once for all rebuilt
            // servers rather than once per server.
            db.Regeneration();
        }

        /// <summary>
        /// Reset the AnalysisDisplayStyle for the clash result in a Transaction
        /// </summary>
        public static void ResetClashResultDisplayStyleInTransaction(Document doc, ConfigureData globalConfig)
        {
            // Hard style, soft style and render colors are reset inside one transaction named Draw
            // Clash, so they are committed together; if Start does not return Started, nothing is
            // reset.
            Transaction trans = new Transaction(doc);

            if (trans.Start("Draw Clash") == TransactionStatus.Started)
            {
                ResetHardClashResultDisplayStyle(doc, globalConfig);
                ResetSoftClashResultDisplayStyle(doc, globalConfig);
                ResetClashResultConfiguration(doc, globalConfig);
                trans.Commit();
            }
        }
        /// <summary>
        /// Init the clash result drawing style, if it is needed.
        /// </summary>
        public static void InitClashResultDrawStyleInTransaction(Document doc, ConfigureData globalConfig)
        {
            // Both lookups run first so a transaction is opened only when at least one style is
            // missing; when both exist the document is not touched.
            ElementId hardClashResultStyleId = AnalysisDisplayStyle.FindByName(doc, HardClashResultAVFStyleName);
            ElementId softClashResultStyleId = AnalysisDisplayStyle.FindByName(doc, SoftClashResultAVFStyleName);
            if (hardClashResultStyleId.IsNullOrInvalid() || softClashResultStyleId.IsNullOrInvalid())
            {
                Transaction trans = new Transaction(doc);

                if (trans.Start("Draw Clash") == TransactionStatus.Started)
                {
                    // Both create calls run, but each returns early for a style that already
                    // exists, so only the missing one is created.
                    CreateHardClashResultDisplayStyle(doc, globalConfig);
                    CreateSoftClashResultDisplayStyle(doc, globalConfig);
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Creates any missing result styles without opening a transaction, so the caller must
        /// already have one open on doc.
        /// </summary>
        public static void InitClashResultDrawStyle(Document doc, ConfigureData globalConfig)
        {
            CreateHardClashResultDisplayStyle(doc, globalConfig);
            CreateSoftClashResultDisplayStyle(doc, globalConfig);
        }
        /// <summary>
        /// Returns an empty list for a null document rather than null, so callers can iterate the
        /// result directly.
        /// </summary>
        public static List<View> GetAvailableViews(Document doc)
        {
            List<View> avaialbeViews = new List<View>();

            if (doc == null)
            {
                return avaialbeViews;
            }

            // Collect all views in the current document

            List<ElementFilter> list = new List<ElementFilter>();
            list.Add(new ElementClassFilter(typeof(View3D)));
            list.Add(new ElementClassFilter(typeof(ViewPlan)));
            list.Add(new ElementClassFilter(typeof(ViewSection)));
            // The class filter narrows the collector to View3D, ViewPlan and ViewSection elements;
            // the ViewType test below then keeps only floor plans, ceiling plans, 3D views and
            // sections, dropping other plan kinds and section-class views such as elevations.
            LogicalOrFilter filter = new LogicalOrFilter(list);
            List<Element> allViews = new FilteredElementCollector(doc).WherePasses(filter).ToElements().ToList();
            foreach (Element e in allViews)
            {
                View view = e as View;
                if (view != null && (view.ViewType == ViewType.FloorPlan || view.ViewType == ViewType.CeilingPlan
                    || view.ViewType == ViewType.ThreeD || view.ViewType == ViewType.Section))
                {
                    avaialbeViews.Add(view);
                }
            }

            return avaialbeViews;
        }
        /// <summary>
        /// set the AnalysisDisplayStyle for the specified View.
        /// </summary>
        public static bool UpdateViewAVFStyle(View view, ElementId displayStyleId)
        {
            // Returns false when the view or style id is unusable or the view lacks the analysis
            // style parameter; otherwise returns the result of setting VIEWER_ANALYSIS_STYLE to
            // the style id.
            if (view != null && !displayStyleId.IsNullOrInvalid())
            {
                Parameter para = view.get_Parameter(BuiltInParameter.VIEWER_ANALYSIS_STYLE);
                if (para != null)
                {
                    if (!displayStyleId.IsNullOrInvalid())
                    {
                        return para.Set(displayStyleId);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// set the AnalysisDisplayStyle for the specified Views.
        /// </summary>
        public static bool UpdateAllViewsDisplayStyle(Document doc, List<View> views, ElementId displayStyleId)
        {
            // Returns true whenever the document, id and a non-empty view list are given, whether
            // or not each view accepted the style; a failing view's exception is swallowed so the
            // remaining views are still updated.
            if (doc != null && !displayStyleId.IsNullOrInvalid())
            {
                if (views != null && views.Count != 0)
                {
                    foreach (View view in views)
                    {
                        try
                        {
                            UpdateViewAVFStyle(view, displayStyleId);
                        }
                        catch (Exception e)
                        {
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears clash drawings only in the views returned by GetAvailableViews, so views of other
        /// types keep any drawing they have.
        /// </summary>
        public static void RemoveAllClashDraw(Document doc)
        {
            View view = null;
            IClashResultRenderManager v = null;

            if (doc != null)
            {
                // update all views in the current document after removing the color.
                List<View> avaialbeViews = GetAvailableViews(doc);
                for (int i = 0; i < avaialbeViews.Count; ++i)
                {
                    try
                    {
                        view = avaialbeViews[i];
                        v = null;

                        // The view's clash render manager is looked up per view; a null result
                        // means nothing to clear, and exceptions are swallowed so one failing view
                        // does not stop the rest.
                        v = ClashResultDirectContext3DRenderBusiness.GetSpatialFieldManager(view);
                        if (v != null)
                        {
                            v.Clear();
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }

                // The render business is regenerated once after all views are cleared, and only if
                // there was at least one view.
                if (avaialbeViews.Count > 0)
                {
                    ClashResultDirectContext3DRenderBusiness db = DirectContext3DServerManager.Instance.GetOrDefaultRenderBusiness<ClashResultDirectContext3DRenderBusiness>(doc, ClashResultDirectContext3DRenderBusiness.Id);
                    if (db != null)
                        db.Regeneration();
                }
            }
        }

        public static IClashResultRenderManager GetClashResultRenderMgr(View view)
        {
            return ClashResultDirectContext3DRenderBusiness.GetSpatialFieldManager(view);
        }
        /// <summary>
        /// Paints the faces of one solid in a view as a hard or soft clash, as chosen by bHard, and
        /// returns silently on a null document, solid or view.
        /// </summary>
        public static void DrawElementSolid(Document doc, View view, Solid solid, bool bHard, ClashSettingData settings)
        {
            if (doc == null || solid == null || view == null)
            {
                return;
            }

            ElementId softId = AnalysisDisplayStyle.FindByName(doc, SoftClashResultAVFStyleName);
            ElementId hardId = AnalysisDisplayStyle.FindByName(doc, HardClashResultAVFStyleName);
            // Drawing proceeds only when both style lookups return an id, so the result styles
            // need to be created beforehand, for example with
            // InitClashResultDrawStyleInTransaction.
            if (hardId != null && softId != null)
            {
                // Colors come from the per-document configuration held in settings, keyed by the
                // document's hash code, and are passed to ClashDrawInView together with both style
                // ids.
                var cfg = settings.GetConfigureData(doc.GetHashCode());
                ClashDrawInView drawMgr = new ClashDrawInView(view, hardId, softId, cfg.ColorSoft, cfg.ColorHard);
                var ids = drawMgr.PaintSolidInView(solid.Faces, 0, bHard);
                // The render business is rebuilt and regenerated only when painting returned at
                // least one id; a null or empty result leaves the display as it was.
                if (ids != null && ids.Count > 0)
                {
                    ClashResultDirectContext3DRenderBusiness db = DirectContext3DServerManager.Instance.GetOrDefaultRenderBusiness<ClashResultDirectContext3DRenderBusiness>(doc, ClashResultDirectContext3DRenderBusiness.Id);
                    if (db != null)
                    {
                        db.Rebuild();
                        db.Regeneration();
                    }
                }
            }
        }
        /// <summary>
        /// Reads back the colors stored in the two result styles; each ref argument keeps its
        /// incoming value when its style or color cannot be read.
        /// </summary>
        public static bool GetExistedClashResultDisplayColor(Document doc, ref Color hardColor, ref Color softColor)
        {
            if (doc == null)
            {
                return false;
            }

            ElementId hardClashResultStyleId = AnalysisDisplayStyle.FindByName(doc, HardClashResultAVFStyleName);
            ElementId softClashResultStyleId = AnalysisDisplayStyle.FindByName(doc, SoftClashResultAVFStyleName);
            // True is returned as soon as both ids are non-null, even if neither color could be
            // read.
            if (hardClashResultStyleId != null && softClashResultStyleId != null)
            {
                AnalysisDisplayStyle style = doc.GetElement(hardClashResultStyleId) as AnalysisDisplayStyle;
                if (style != null)
                {
                    AnalysisDisplayColorSettings colorSettings = style.GetColorSettings();
                    if (colorSettings != null)
                    {
                        // MaxColor is taken because the result styles are created and reset with
                        // MinColor equal to MaxColor, so either end gives the style's color; a new
                        // Color is built from its components so the caller gets its own object.
                        Color color = colorSettings.MaxColor;
                        if (color != null)
                        {
                            hardColor = new Color(color.Red, color.Green, color.Blue);
                        }
                    }
                }

                style = doc.GetElement(softClashResultStyleId) as AnalysisDisplayStyle;
                if (style != null)
                {
                    AnalysisDisplayColorSettings colorSettings = style.GetColorSettings();
                    if (colorSettings != null)
                    {
                        Color color = colorSettings.MaxColor;
                        if (color != null)
                        {
                            softColor = new Color(color.Red, color.Green, color.Blue);
                        }
                    }
                }

                return true;
            }

            return false;
        }
    }
}
