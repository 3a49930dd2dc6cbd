/*
 * Abstract base for commands, whose subclasses supply execute and getTelemetryStr. Constructing
 * any command fills the shared manufacturer and steel lookup tables in SHCommonSettings if they
 * are still null, then clears the telemetry data left by the previous command. The class also
 * wraps the shared culture switch and restore calls, and it can refuse documents whose path ends
 * in .rte.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using ZalveZo;
using BrabeRex;
using AlveVia;

namespace AldaZa
{
    public abstract class SHBaseCommand
    {

        protected TelemetryBaseInfo m_telemetryInfo = null;    

        public abstract bool execute();
        public abstract TelemetryBaseInfo getTelemetryStr();
       
       
        public SHBaseCommand()
        {
            // The lookup tables are static, so once they are non-null, later commands reuse them
            // instead of loading them again.
            initManufacturerNameList();
            SHCommonLogic.clearCommandTelemetryData();

        }
        public void setRevitUICulture()
        {
            SHCommonSettings.setCurrentCulture();
        }

        public void restoreRevitUICulture()
        {
            SHCommonSettings.restoreOldCulture();
        }

        public void initManufacturerNameList()
        {
            // Only the first dictionary of each pair is tested for null, and the second is filled
            // alongside it.
            if (SHCommonSettings.ManuCodeToManufacturerData == null)
            {
                SHCommonSettings.ManuCodeToManufacturerData = SHCommonLogic.getSHManuCodeToManuDataList();
                SHCommonSettings.LocalManufacturerToCode = SHCommonLogic.getSHCurLocalFactoryNameList();
            }

            if (SHCommonSettings.SteelManuCodeToQSTLName == null)
            {
                SHCommonSettings.SteelManuCodeToQSTLName = SHCommonLogic.getSteelManuCodeToQSTLFileList();
                SHCommonSettings.SteelManuCodeToName = SHCommonLogic.getSteelManuCodeToNameList();
            }


        }

       
        public bool checkDocumentValid()
        {
            var path = AlveVia.SHInteractionManager.GetInstance().SHInteraction.GetDocumentPathName();
            // The suffix test ignores case, so ".RTE" also matches. A null or empty path is
            // treated as valid and returns true.
            if (! String.IsNullOrEmpty(path) && path.EndsWith(".rte", StringComparison.OrdinalIgnoreCase))
            {
                var resMgr = SHCommonSettings.SHResourceManager;
                MessageBox.Show(resMgr.GetString("UI_WaringRteFile"), resMgr.GetString("UI_WaringTitle"));
                return false;
            }

            return true;
        }
        

    }
}
