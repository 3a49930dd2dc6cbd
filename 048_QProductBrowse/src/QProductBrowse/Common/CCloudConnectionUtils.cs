/*
 * Fills cloud product-search arguments from the browser settings and from process-wide state in
 * CBrowserModule and CUnits.current, and tests a search's part class. initByBrowserSettings reads
 * that static state when it is called, so module setup and unit changes must come first to take
 * effect.
 */
using System;
using MagiQpdSrv;
using RenriRix.Args;
using RenriRix.Data;
using RenriRix.Interfaces;
using RenriRix;
using RenriRix.Data.Cloud;

namespace QProductBrowse.Common
{
    /// <summary>
    /// Extension methods for cloud stuff dependent on product browser (common) code.
    /// </summary>
    internal static class CCloudConnectionUtils
    {
        /// <summary>
        /// Initializes cloud search products arguments by Browser settings data.
        /// </summary>
        /// <param name="info">Cloud search args</param>
        /// <param name="settings">Browser settings.</param>
        public static void initByBrowserSettings(
            this DalneNexSearchProductsArgs info, CBrowseSettings settings)
        {
            // A null or empty symbol, which is what CBrowserModule holds until initModule runs,
            // falls back to a fixed default.
            info.AppVersion = String.IsNullOrEmpty(CBrowserModule.applicationSymbol) ?
                "MCREV170" : CBrowserModule.applicationSymbol;
            info.Application = "belvilix";
            // Only the first entry of partClassIds is used, both here and on the next line; an
            // empty list throws.
            info.Discipline = CProductSearch.disciplineOfPartClass((MagiQpdSrv.partClassId)settings.partClassIds[0]);
            info.PartClass = (MagiQpdSrv.partClassId)settings.partClassIds[0];
            info.MarketArea = String.IsNullOrEmpty(settings.marketArea) ? "All" : settings.marketArea; 
            info.Language = CCommonUtils.getLanguageCode(settings.languageId);
            info.PluginVersion = null;
            info.Platform = CBrowserModule.clientPlatform;
            // Units come from the global unit set at call time, not from the browser settings.
            info.VentilationUnits = new RenriRix.Data.PresentationUnits
            {
                qvUnit = CUnits.current.airQvUnitId,
                DpUnit = CUnits.current.airDpUnitId,
                VeUnit = CUnits.current.airVeUnitId
            };

            info.PipingUnits = new RenriRix.Data.PresentationUnits
            {
                qvUnit = CUnits.current.liqQvUnitId,
                DpUnit = CUnits.current.liqDpUnitId,
                VeUnit = CUnits.current.liqVeUnitId
            };

            info.RadiatorUnits = new RenriRix.Data.RadiatorPresentationUnits
            {
                MassUnit = CUnits.current.massUnitId,
                PowerUnit = CUnits.current.powerUnitId,
                TempUnit = CUnits.current.tempUnitId,
                VolUnit = CUnits.current.volUnitId
            };

            info.ManufacturerFilter = settings.manufacturerFilter;

            // Exactly one database kind is requested: family, unless only size selection is
            // allowed. For example, familySelectionAllowed false with sizeSelectionAllowed true
            // gives family false and size true; every other combination gives family true.
            info.CreateFamilyDatabase = (settings.familySelectionAllowed || !settings.sizeSelectionAllowed);
            info.CreateSizeDatabase = !info.CreateFamilyDatabase;
            RenriRix.Data.Cloud.BelviLixDatasetInfo ds = new RenriRix.Data.Cloud.BelviLixDatasetInfo();
            // qpdStream must be valid Base64; a null or malformed value throws here.
            ds.DatasetStream = new System.IO.MemoryStream(System.Convert.FromBase64String(settings.qpdStream));
            info.DatasetInfo = ds;
        }

        /// <summary>
        /// Does the dalneNexSearchProductsArgs target Segmented Series part class.
        /// </summary>
        /// <param name="info">Search arguments to check.</param>
        /// <returns>True if targeted. False otherwise.</returns>
        public static Boolean targetsSegmentSeries(this DalneNexSearchProductsArgs info)
        {
            // Compares the raw numeric part class id, so only these three values count as a match.
            switch((int)info.PartClass)
            {
                case 213:
                case 333:
                case 371:
                    return true;
                default: return false;
            }
        }
    }
}
