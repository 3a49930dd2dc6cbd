/*
 * Builds the connection info that the catalogue service receives. The constructor fills defaults,
 * and UpdateSettings then overwrites fields from one of two sources: the BelviLix API object when
 * one is passed, or plain Revit and the active document otherwise. The two paths change
 * LandingPageKey in opposite ways: the BelviLix path strips a trailing "Revit" and the plain path
 * appends it when a plain endpoint exists. Before any BelviLix values are read, the API is probed,
 * and a failure is rethrown as a connection error.
 */
using System;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Exceptions;
using RenriRix;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using MagiQpdSrv;
using Welvidor;
using Welvidor.BelviLix.API.V1;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;

namespace DalneNex.Connect.Revit
{
    /// <summary>
    /// Connection info sent to the catalogue service. The constructor sets defaults for when no
    /// BelviLix data is available.
    /// </summary>
    public class ConnectionSettings : DalneNexConnectionInfo
    {
        public ConnectionSettings()
        {
            this.Application = "belvilix";
            this.AppVersion = "MRV171";
            this.PluginVersion = string.Empty;
            this.Language = "en-GB";
            this.MarketArea = string.Empty;
            this.CreateFamilyDatabase = true;
            this.CreateSizeDatabase = false;
            // These placeholder units stay in effect only if UpdateSettings is never called, or if
            // the BelviLix object passed to it is not an IApiAccess; otherwise both paths replace
            // them.
            this.VentilationUnits = new PresentationUnits
            {
                DpUnit = unitId.Mp_unit,
                QvUnit = unitId.L_s_unit,
                VeUnit = unitId.m_s_unit
            };
            this.PipingUnits = new PresentationUnits
            {
                DpUnit = unitId.kPa_unit,
                QvUnit = unitId.L_s_unit,
                VeUnit = unitId.m_s_unit
            };
            // Radiator units are left null until real units are known from BelviLix or from the
            // document.
            this.RadiatorUnits = null;
            this.ManufacturerFilter = null;

            // Operation and dataset fields start out null; the plain Revit path clears DatasetInfo
            // again, while the BelviLix path leaves it as it is.
            this.OperationName = null;
            OperationData = null;
            DatasetInfo = null;
        }

        /// <summary>
        /// Both helpers change the instance passed in and return that same instance, so the
        /// caller's reference and the return value are the same object.
        /// </summary>
        public static ConnectionSettings UpdateSettings(object magiRevClient, ConnectionSettings connSettings, Autodesk.Revit.ApplicationServices.Application app, UIDocument uiDoc, CommonSettings.ApplicationType appType, bool hasPlainEndpoint)
        {
            // When the BelviLix API is present, its version, language, market area and units take
            // precedence. Otherwise values come from plain Revit and the document.
            if (magiRevClient != null)
            {
                connSettings = McRevSettings(magiRevClient, connSettings, app);
            }
            else
            {
                connSettings = PlainRevitSettings(connSettings, app, uiDoc, appType, hasPlainEndpoint);
            }

            return connSettings;
        }

        private static ConnectionSettings McRevSettings(object magiRevClient, ConnectionSettings connSettings, Autodesk.Revit.ApplicationServices.Application app)
        {
            // If the object is not an IApiAccess, nothing is changed and the settings come back
            // untouched, constructor defaults included.
            var magi = magiRevClient as IApiAccess;
            if (magi != null)
            {
                // Probing first makes an unusable API fail as an MCConnectException before any
                // field has been overwritten.
                TestAccessToDocument(magi);
                connSettings.Application = "belvilix";
                connSettings.AppVersion = "MRV" + magi.Info.BelviLixVersion;
                connSettings.Platform = $"revit_{app.VersionNumber}";
                connSettings.Language = magi.Info.UiLanguage;
                connSettings.MarketArea = magi.Info.MarketArea;
                // Example: a key "ProductsRevit" becomes "Products", which reverses what the plain
                // Revit path appends.
                if (connSettings.LandingPageKey.EndsWith("Revit"))
                {
                    // Remove the Revit from the LandingPageKey, as if it exist it does not notice that there is BelviLix availble for Revit.
                    connSettings.LandingPageKey = connSettings.LandingPageKey.Remove(connSettings.LandingPageKey.Length - "Revit".Length);
                }
                // ActiveUnits() is called separately for each group, and each unit value is cast
                // straight to unitId; the cast keeps the numeric value, so the meaning depends on
                // both enumerations numbering units the same way.
                var ventilationUnits = magi.Info.ActiveUnits().DuctingUnits;
                connSettings.VentilationUnits = new PresentationUnits
                {
                    DpUnit = (unitId)ventilationUnits.DpUnit,
                    QvUnit = (unitId)ventilationUnits.QvUnit,
                    VeUnit = (unitId)ventilationUnits.VeUnit
                };
                var pipingUnits = magi.Info.ActiveUnits().PipingUnits;
                connSettings.PipingUnits = new PresentationUnits
                {
                    DpUnit = (unitId)pipingUnits.DpUnit,
                    QvUnit = (unitId)pipingUnits.QvUnit,
                    VeUnit = (unitId)pipingUnits.VeUnit
                };
                var radiatorUnits = magi.Info.ActiveUnits().RadiatorUnits;
                connSettings.RadiatorUnits = new RadiatorPresentationUnits
                {
                    MassUnit = (unitId)radiatorUnits.MassUnit,
                    PowerUnit = (unitId)radiatorUnits.PowerUnit,
                    TempUnit = (unitId)radiatorUnits.TempUnit,
                    VolUnit = (unitId)radiatorUnits.VolUnit
                };
            }
            return connSettings;
        }

        private static void TestAccessToDocument(IApiAccess access)
        {
            try
            {
                // The value is read only to force an API call and is otherwise unused.
                var marktAr = access.Info.MarketArea;
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception, so the underlying cause
                // stays available to whoever handles this one.
                throw new MCConnectException(Common.Enums.ConnectErrorCode.ConnectionToBelviLixAPIFailed, ErrorUtils.GetDefaultErrorMessage(true) + " " + Resources.ErrorBelviLixAPICallFailed, Common.Enums.ConnectErrorLevel.High, e);
            }
        }

        /// <summary>
        /// Unlike the BelviLix path, this path does not touch MarketArea, so it keeps whatever the
        /// instance already held, which is empty from the constructor.
        /// </summary>
        private static ConnectionSettings PlainRevitSettings(ConnectionSettings connSettings, Autodesk.Revit.ApplicationServices.Application app, UIDocument uiDoc, CommonSettings.ApplicationType appType, bool hasPlainEndpoint)
        {
            connSettings.Application = "revit";
            connSettings.AppVersion = MCCRevitUtils.GetClearRevitExclude(app);
            connSettings.Platform = $"revit_{app.VersionNumber}";
            connSettings.DatasetInfo = null;
            connSettings.VentilationUnits = MCCRevitUtils.GetVentilationUnits(uiDoc);
            connSettings.PipingUnits = MCCRevitUtils.GetPipingUnits(uiDoc);
            connSettings.RadiatorUnits = MCCRevitUtils.GetRadiatorUnits(uiDoc);
            connSettings.Language = MCCRevitUtils.GetRevitUILang(app.Language);

            // The suffix is appended only once: a key that already ends in "Revit" is left alone,
            // so repeated calls never produce "…RevitRevit".
            if (hasPlainEndpoint && !connSettings.LandingPageKey.EndsWith("Revit"))
            {
                connSettings.LandingPageKey += "Revit";
            }
            return (connSettings);
        }
    }
}
