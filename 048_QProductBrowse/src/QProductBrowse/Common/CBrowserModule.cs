using System;
using MagiQpdSrv;
using System.Windows.Forms.Integration;
using System.Windows.Controls;
using QProductBrowse.SrcProperties.ViewModels;
using RenriRix;
using System.Windows;

namespace QProductBrowse.Common
{
    /// <summary>
    /// QP4 client module setup class.
    /// </summary>
    public static class CBrowserModule
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static CBrowserModule()
        {
            // Empty strings and not null, so readers such as the cloud argument setup can test
            // with IsNullOrEmpty and no guard is needed before initModule.
            applicationSymbol = String.Empty;
            clientApplication = String.Empty;
            clientVersion = String.Empty;
            clientPlatform = String.Empty;
        }

        /// <summary>
        /// Application symbol
        /// </summary>
        public static String applicationSymbol { get; set; }

        /// <summary>
        /// Application name.
        /// </summary>
        public static String clientApplication { get; set; }

        /// <summary>
        /// Application version.
        /// </summary>
        public static String clientVersion { get; set; }

        /// <summary>
        /// Application platform
        /// </summary>
        public static String clientPlatform { get; set; }

        /// <summary>
        /// Initializes qp4 client info.
        /// </summary>
        /// <param name="app">Client application name.</param>
        /// <param name="version">Client application version</param>
        /// <param name="platform">Client platform</param>
        public static void initModule(String appSymbol, String app, String version, String platform)
        {
            #region Guard clauses

            if (appSymbol == null)
                throw new ArgumentNullException("appSymbol");

            if (app == null)
                throw new ArgumentNullException("app");

            if (platform == null)
                throw new ArgumentNullException("version");

            if (platform == null)
                throw new ArgumentNullException("platform");

            #endregion

            applicationSymbol = appSymbol;
            clientApplication = app;
            clientVersion = version;
            clientPlatform = platform;

            
        }

        /// <summary>
        /// Set units for ventilations.
        /// </summary>
        /// <param name="qvUnit">Volume flow unit.</param>
        /// <param name="dpUnit">Pressure difference unit.</param>
        /// <param name="veUnit">Face velocity unit.</param>
        public static void setVentilationPresentationUnits(unitId qvUnit, unitId dpUnit, unitId veUnit)
        {
            // The unit setters below all forward to CProcessPresentation.
            CProcessPresentation.setVentilationPresentationUnits(qvUnit, dpUnit, veUnit);
        }

        /// <summary>
        /// Set units for piping.
        /// </summary>
        /// <param name="qvUnit">Volume flow unit.</param>
        /// <param name="dpUnit">Pressure difference unit.</param>
        /// <param name="veUnit">Flow velocity unit.</param>
        public static void setPipingPresentationUnits(unitId qvUnit, unitId dpUnit, unitId veUnit)
        {
            CProcessPresentation.setPipingPresentationUnits(qvUnit, dpUnit, veUnit);
        }

        /// <summary>
        /// Set units for radiators.
        /// </summary>
        /// <param name="massUnit">Mass unit.</param>
        /// <param name="powerUnit">Power unit.</param>
        /// <param name="tempUnit">Temperature unit.</param>
        /// <param name="volUnit">Volume unit.</param>
        public static void setRadiatorPresentationUnits(unitId massUnit, unitId powerUnit, unitId tempUnit, unitId volUnit)
        {
            CProcessPresentation.setRadiatorPresentationUnits(massUnit, powerUnit, tempUnit, volUnit);
        }
    }
}
