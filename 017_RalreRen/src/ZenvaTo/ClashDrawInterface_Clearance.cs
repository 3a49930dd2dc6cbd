/*
 * Maintains the single solid-color analysis display style used for clearance results, found by the
 * fixed name in ClearanceResultAVFStyleName and colored from ClearanceConfigureData. Creating
 * returns an existing style untouched or builds one with red as the fallback color, while
 * resetting recolors an existing style in place or falls back to creating it. Both change the
 * document, so InitClearanceResultDrawStyleInTransaction opens its own transaction, and only when
 * the style is missing, while InitClearanceResultDrawStyle relies on the caller's.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using RalreRen;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using RalreRen.Dc3dRender;
using RalreRen.Dc3dRender.Clash;

namespace ZenvaTo
{
    public class ClashDrawInterface_Clearance
    {
        /// <summary>
        /// Lookup key for the style; renaming it makes projects that already hold the old style get
        /// a second one under the new name.
        /// </summary>
        public static string ClearanceResultAVFStyleName = "BelviLix Clearance Style";

        /// <summary>
        /// Create an AnalysisDisplayStyle for the clearance result.
        /// </summary>
        public static ElementId CreateClearanceResultDisplayStyle(Document doc, ClearanceConfigureData globalConfig)
        {
            // Once the style exists its colors are not changed here, even if globalConfig differs;
            // ResetClearanceResultDisplayStyle is what applies new colors.
            ElementId analysisDisplayStyleId = AnalysisDisplayStyle.FindByName(doc, ClearanceResultAVFStyleName);
            if (!analysisDisplayStyleId.IsNullOrInvalid())
            {
                return analysisDisplayStyleId;
            }

            Color color = new Color(0xFF, 0x00, 0x00);
            if (globalConfig != null)
            {
                color = new Color(globalConfig.m_clearanceColorR, globalConfig.m_clearanceColorG, globalConfig.m_clearanceColorB);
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
                // Minimum and maximum share one color, so every clearance value renders in that
                // color regardless of its size.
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
                // Exceptions from creation, for example outside a transaction, are swallowed and
                // null is returned instead.
                analysisDisplayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, ClearanceResultAVFStyleName,
                                                                            AVFColorSettings, AVFLegendSettings, AVFLegendDisplayStyle);

                return analysisDisplayStyle.Id;
            }
            catch (Exception e)
            {
            }

            return null;
        }
        
        /// <summary>
        /// A null document gives null and a missing style is created from globalConfig; otherwise
        /// the existing id is returned, recolored only when globalConfig is non-null.
        /// </summary>
        public static ElementId ResetClearanceResultDisplayStyle(Document doc, ClearanceConfigureData globalConfig)
        {
            if (doc == null)
            {
                return null;
            }

            ElementId analysisDisplayStyleId = AnalysisDisplayStyle.FindByName(doc, ClearanceResultAVFStyleName);
            if (analysisDisplayStyleId.IsNullOrInvalid())
            {
                return CreateClearanceResultDisplayStyle(doc, globalConfig);
            }

            if (globalConfig != null)
            {
                Color color = new Color(globalConfig.m_clearanceColorR, globalConfig.m_clearanceColorG, globalConfig.m_clearanceColorB);

                // Surface and color settings are replaced on the existing element, keeping its id,
                // while its legend settings stay as created.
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
        /// Init the clearance result drawing style, if it is needed.
        /// </summary>
        public static void InitClearanceResultDrawStyleInTransaction(Document doc, ClearanceConfigureData globalConfig)
        {
            // The transaction named Draw Clearance is opened only when the lookup finds no valid
            // style, so repeated calls on a prepared document change nothing.
            ElementId clearanceResultStyleId = AnalysisDisplayStyle.FindByName(doc, ClearanceResultAVFStyleName);
            if (clearanceResultStyleId.IsNullOrInvalid())
            {
                Transaction trans = new Transaction(doc);

                if (trans.Start("Draw Clearance") == TransactionStatus.Started)
                {
                    CreateClearanceResultDisplayStyle(doc, globalConfig);
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Opens no transaction, so it must run inside one the caller started; an existing style is
        /// returned unchanged by the create call.
        /// </summary>
        public static void InitClearanceResultDrawStyle(Document doc, ClearanceConfigureData globalConfig)
        {
            CreateClearanceResultDisplayStyle(doc, globalConfig);
        }
    }
}
