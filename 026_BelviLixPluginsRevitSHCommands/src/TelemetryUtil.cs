/*
 * Builds and sends usage telemetry for the supports-and-hangers commands. Most Send methods share
 * one sequence. They return early when SHTelemetrySettings.sTelemetryFlag is 0, then fetch the
 * stored notice and serial ids from SHCommonLogic. Next they send an event carrying the session
 * hash and SHTelemetrySettings.CurrentCommandName, then a command record through
 * SendMCREVCommandTelemetry with the same ids, and finally clear the stored data. Several methods
 * first require the command's getTelemetryStr() to return a specific info type and do nothing at
 * all otherwise. The help and launch methods follow shorter paths.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using ZalveZo;
using AldaZa;
using BrabeRex;
using AlveVia;
using BelviLix.Plugins.SH.UI;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    internal class TelemetryUtil
    {
        /// <summary>
        /// Fills a TelemetryData record from global settings and the given ids and sends it under
        /// TelemetryData.McRevCommandId. Any exception while building or sending is swallowed, so
        /// telemetry never disturbs the calling command.
        /// </summary>
        public static void SendMCREVCommandTelemetry(CommandId cmdId, string notice, string serial)
        {
            // A flag of 0 turns this method off even when a caller reaches it directly.
            if (SHTelemetrySettings.sTelemetryFlag == 0)
            {
                return;
            }

            try
            {
                TelemetryData telemetryData = new TelemetryData();
                telemetryData.Application = "Supports & Hangers";
                string version = SHTelemetrySettings.sVersion;
                telemetryData.Version = version;
                // The Revit version enum is printed by its numeric value, so a value of N gives
                // "Revit N".
                string platform = string.Format("Revit {0}", ((short)SHInteractionManager.GetInstance().RevitVer).ToString());
                telemetryData.Platform = platform;
                // Any language not matched below is reported as English.
                string locale = "English";
                if (SHCommonSettings.CurrentLanguage == Language.zh_CHS)
                {
                    locale = "Chinese";
                }
                else if (SHCommonSettings.CurrentLanguage == Language.fr_FR)
                {
                    locale = "French";
                }
                else if (SHCommonSettings.CurrentLanguage == Language.de_DE)
                {
                    locale = "German";
                }
                else if (SHCommonSettings.CurrentLanguage == Language.ru_RU)
                {
                    locale = "Russian";
                }
                else if (SHCommonSettings.CurrentLanguage == Language.es_ES)
                {
                    locale = "Spanish";
                }
                else if (SHCommonSettings.CurrentLanguage == Language.it_IT)
                {
                    locale = "Italian";
                }

                telemetryData.Locale = locale;
                // Command carries the numeric id; CommandName comes from the member's XmlEnum
                // attribute.
                telemetryData.Command = ((short)cmdId).ToString();

                // Reflection looks up the enum member by name and takes its first
                // XmlEnumAttribute. A member without one makes the [0] index throw; the catch
                // below absorbs it, and no record is sent.
                string commandName = ((XmlEnumAttribute)typeof(CommandId).GetMember(cmdId.ToString())[0].GetCustomAttributes(typeof(XmlEnumAttribute), false)[0]).Name;
                telemetryData.CommandName = commandName;

                // Note the pairing: serial is stored as ActivationID and notice as ProductID.
                telemetryData.ActivationID = serial;
                telemetryData.ProductID = notice;
                telemetryData.MarketArea = "all";

                SHCommonLogic.SendBelviLixTelemetry(TelemetryData.McRevCommandId, telemetryData);

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Install events need an InstallSHTelemetryInfo from the command. Any other result means
        /// nothing is sent and the stored notice and serial are left uncleared.
        /// </summary>
        public static void SendInstallSHInformation(SHBaseCommand cmd, CommandId cmdId)
        {
            if (SHTelemetrySettings.sTelemetryFlag == 0)
            {
                return;
            }

            string eventName = SHTelemetryEventName.Install_SH_Event;
            if (cmd.getTelemetryStr() is InstallSHTelemetryInfo shInfo)
            {
                // Ten fixed slots feed SteelSpec through SteelSpec9. The loop stops at whichever
                // comes first, the list length or MAX_SPEC_NUM. With 3 specs, slots 0 to 2 are
                // filled and SteelSpec3 to SteelSpec9 are sent as empty strings; with 12 specs,
                // the last two are dropped.
                string[] steelSpecs = new string[] { "", "", "", "", "", "", "", "", "", "" };
                SHCommandName shCommandName = SHTelemetrySettings.CurrentCommandName;
                for (int i = 0; i < shInfo.SteelSpecs.Count && i < MAX_SPEC_NUM; i++)
                {
                    steelSpecs[i] = shInfo.SteelSpecs[i];
                }

                string notice;
                string serial;
                // Fetched once so that the SH event and the command record below carry the same
                // notice and serial.
                SHCommonLogic.getLatestCommandTelemetryData(out notice, out serial);
                SHCommonLogic.SendSHTelemetry(eventName, new { SessionID = SHTelemetrySettings.sMACHashCode, NoticeID = notice, SerialID = serial, CommandName = shCommandName.ToString(), MEPSystem = shInfo.MEPSystem, MEPShape = shInfo.MEPShape, MEPSize = shInfo.MEPSize, ManufacturerCode = shInfo.ManufacturerCode, FamilyName = shInfo.FamilyName, SymbolName = shInfo.SymbolName, SteelSpec = steelSpecs[0], SteelSpec1 = steelSpecs[1], SteelSpec2 = steelSpecs[2], SteelSpec3 = steelSpecs[3], SteelSpec4 = steelSpecs[4], SteelSpec5 = steelSpecs[5], SteelSpec6 = steelSpecs[6], SteelSpec7 = steelSpecs[7], SteelSpec8 = steelSpecs[8], SteelSpec9 = steelSpecs[9] });

                SendMCREVCommandTelemetry(cmdId, notice, serial);

                // Cleared only after both sends have used the pair.
                SHCommonLogic.clearCommandTelemetryData();
            }
        }

        /// <summary>
        /// Same sequence as the install event, gated on ReportBOMTelemetryInfo and adding only
        /// BOMType.
        /// </summary>
        public static void SendBOMInformation(SHBaseCommand cmd, CommandId cmdId)
        {
            if (SHTelemetrySettings.sTelemetryFlag == 0)
            {
                return;
            }

            string eventName = SHTelemetryEventName.Report_BOM_Event;
            if (cmd.getTelemetryStr() is ReportBOMTelemetryInfo bomInfo)
            {
                SHCommandName shCommandName = SHTelemetrySettings.CurrentCommandName;

                string notice;
                string serial;
                SHCommonLogic.getLatestCommandTelemetryData(out notice, out serial);
                SHCommonLogic.SendSHTelemetry(eventName, new { SessionID = SHTelemetrySettings.sMACHashCode, NoticeID = notice, SerialID = serial, CommandName = shCommandName.ToString(), BOMType = bomInfo.BOMType });

                SendMCREVCommandTelemetry(cmdId, notice, serial);

                SHCommonLogic.clearCommandTelemetryData();
            }
        }

        /// <summary>
        /// Takes the command name as an argument instead of reading CurrentCommandName. It has no
        /// info-type gate, so it sends whenever the flag is nonzero.
        /// </summary>
        public static void SendModifySHInformation(SHCommandName curCmdName, CommandId cmdId)
        {
            if (SHTelemetrySettings.sTelemetryFlag == 0)
            {
                return;
            }

            string eventName = SHTelemetryEventName.Modify_SH_Event;

            string notice;
            string serial;
            SHCommonLogic.getLatestCommandTelemetryData(out notice, out serial);
            SHCommonLogic.SendSHTelemetry(eventName, new { SessionID = SHTelemetrySettings.sMACHashCode, NoticeID = notice, SerialID = serial, CommandName = curCmdName.ToString() });

            SendMCREVCommandTelemetry(cmdId, notice, serial);

            SHCommonLogic.clearCommandTelemetryData();
        }

        public static void SendDetailedSHInformation(SHBaseCommand cmd, CommandId cmdId, bool beSuccessful)
        {
            if (SHTelemetrySettings.sTelemetryFlag == 0)
            {
                return;
            }

            // Detailed results are sent under the same Modify_SH_Event name as
            // SendModifySHInformation, told apart by IsSuccess, HDFamilyCount and CostTime.
            string eventName = SHTelemetryEventName.Modify_SH_Event;
            if (cmd.getTelemetryStr() is DetailedSHTelemetryInfo detailedInfo)
            {
                SHCommandName shCommandName = SHTelemetrySettings.CurrentCommandName;

                string notice;
                string serial;
                SHCommonLogic.getLatestCommandTelemetryData(out notice, out serial);
                SHCommonLogic.SendSHTelemetry(eventName, new { SessionID = SHTelemetrySettings.sMACHashCode, NoticeID = notice, SerialID = serial, CommandName = shCommandName.ToString(), IsSuccess = beSuccessful, HDFamilyCount = detailedInfo.HDFamilyCount, CostTime = detailedInfo.CostTime });

                SendMCREVCommandTelemetry(cmdId, notice, serial);

                SHCommonLogic.clearCommandTelemetryData();
            }
        }

        /// <summary>
        /// Gated by sLaunchCommand rather than sTelemetryFlag. It sends only the session hash and
        /// version, with no notice or serial lookup, no command record and no clearing.
        /// </summary>
        public static void SendLaunchCommandInformation()
        {
            if( SHTelemetrySettings.sLaunchCommand)
            {
                SHCommonLogic.SendSHTelemetry(SHTelemetryEventName.SH_Launch_Event, new { SessionID = SHTelemetrySettings.sMACHashCode, Version = SHTelemetrySettings.sVersion});
            }
        }

        /// <summary>
        /// The cmd argument is not read here; the event is sent for any command, using whatever
        /// name CurrentCommandName holds.
        /// </summary>
        public static void SendDXFExportInformation(SHBaseCommand cmd, CommandId cmdId)
        {
            if (SHTelemetrySettings.sTelemetryFlag == 0)
            {
                return;
            }

            string eventName = SHTelemetryEventName.DXF_Export_Event;
            SHCommandName shCommandName = SHTelemetrySettings.CurrentCommandName;

            string notice;
            string serial;
            SHCommonLogic.getLatestCommandTelemetryData(out notice, out serial);
            SHCommonLogic.SendSHTelemetry(eventName, new { SessionID = SHTelemetrySettings.sMACHashCode, NoticeID = notice, SerialID = serial, CommandName = shCommandName.ToString() });

            SendMCREVCommandTelemetry(cmdId, notice, serial);

            SHCommonLogic.clearCommandTelemetryData();
        }

        /// <summary>
        /// Same shape as the DXF export event, with the IFC exchanger event name.
        /// </summary>
        public static void SendIFCExchangerInformation(SHBaseCommand cmd, CommandId cmdId)
        {
            if (SHTelemetrySettings.sTelemetryFlag == 0)
            {
                return;
            }

            string eventName = SHTelemetryEventName.IFC_Exchanger_Event;
            SHCommandName shCommandName = SHTelemetrySettings.CurrentCommandName;
            string notice;
            string serial;
            SHCommonLogic.getLatestCommandTelemetryData(out notice, out serial);
            SHCommonLogic.SendSHTelemetry(eventName, new { SessionID = SHTelemetrySettings.sMACHashCode, NoticeID = notice, SerialID = serial, CommandName = shCommandName.ToString() });

            SendMCREVCommandTelemetry(cmdId, notice, serial);

            SHCommonLogic.clearCommandTelemetryData();
        }

        /// <summary>
        /// Export of install points follows the DXF pattern: no info-type gate and no use of cmd.
        /// </summary>
        public static void SendExportInstallPointsInformation(SHBaseCommand cmd, CommandId cmdId)
        {
            if (SHTelemetrySettings.sTelemetryFlag == 0)
            {
                return;
            }

            string notice;
            string serial;
            SHCommonLogic.getLatestCommandTelemetryData(out notice, out serial);
            string eventName = SHTelemetryEventName.ExportInstallPoints_Event;
            SHCommandName shCommandName = SHTelemetrySettings.CurrentCommandName;
            SHCommonLogic.SendSHTelemetry(eventName, new { SessionID = SHTelemetrySettings.sMACHashCode, NoticeID = notice, SerialID = serial, CommandName = shCommandName.ToString() });

            SendMCREVCommandTelemetry(cmdId, notice, serial);

            SHCommonLogic.clearCommandTelemetryData();
        }

        /// <summary>
        /// Help events go through SHTelemetryManager for their payload and skip the command record,
        /// so the stored notice and serial are neither read nor cleared.
        /// </summary>
        public static void SendSHHelpInformation(SHBaseCommand cmd)
        {
            if (SHTelemetrySettings.sTelemetryFlag == 0)
            {
                return;
            }

            SHTelemetryManager manager =
                new SHTelemetryManager(SHTelemetryEventName.HelpDocument_Event, SHTelemetrySettings.CurrentCommandName.ToString(), SHTelemetrySettings.sMACHashCode);
            SHCommonLogic.SendSHTelemetry(manager.EventName, manager.GetTelemetryObject());
        }

        /// <summary>
        /// Sends the calculation settings only when the command supplies CalculateSHTelemetryInfo.
        /// </summary>
        public static void SendCalculateInformation(SHBaseCommand cmd, CommandId cmdId)
        {
            if (SHTelemetrySettings.sTelemetryFlag == 0)
            {
                return;
            }

            if(cmd.getTelemetryStr() is CalculateSHTelemetryInfo calSHInfo)
            {
                string notice;
                string serial;
                SHCommonLogic.getLatestCommandTelemetryData(out notice, out serial);

                string eventName = SHTelemetryEventName.Calculate_Event;
                SHCommandName shCommandName = SHTelemetrySettings.CurrentCommandName;

                // Numbers are sent as strings: F2 keeps two decimals and F0 rounds to a whole
                // number. A factor of 1.5 becomes "1.50" and a slenderness of 150.6 becomes "151",
                // with the decimal separator following the current culture.
                SHCommonLogic.SendSHTelemetry(eventName, new { SessionID = SHTelemetrySettings.sMACHashCode, NoticeID = notice, SerialID = serial, CommandName = shCommandName.ToString(), ModelName = calSHInfo.Code, VendorID = calSHInfo.ManufactureID, ConstantLoadFactor = calSHInfo.ConstantLoadFactor.ToString("F2"), JointCoeff = calSHInfo.JointCoeff.ToString("F2"), SlenderValuePull = calSHInfo.SlenderValuePull.ToString("F0"), SlenderValuePush = calSHInfo.SlenderValuePush.ToString("F0"), DeflectionValue = calSHInfo.DeflectionValue.ToString("F0"), SafetyFactor = calSHInfo.SafetyFactor.ToString("F2"), StrengthReductFactor = calSHInfo.StrengthReductFactor.ToString("F2"), NetSectCoeff = calSHInfo.NetSectCoeff.ToString("F2") });

                SendMCREVCommandTelemetry(cmdId, notice, serial);

                SHCommonLogic.clearCommandTelemetryData();
            }
        }

        /// <summary>
        /// Shares the CalculateSHTelemetryInfo gate and the Calculate_Event name with
        /// SendCalculateInformation, but reports only SHCommonSettings.CloudUserID beyond the
        /// common fields.
        /// </summary>
        public static void SendCloudCalculateInformation(SHBaseCommand cmd, CommandId cmdId)
        {
            if (SHTelemetrySettings.sTelemetryFlag == 0)
            {
                return;
            }

            if (cmd.getTelemetryStr() is CalculateSHTelemetryInfo calSHInfo)
            {
                string notice;
                string serial;
                SHCommonLogic.getLatestCommandTelemetryData(out notice, out serial);

                string eventName = SHTelemetryEventName.Calculate_Event;
                SHCommandName shCommandName = SHTelemetrySettings.CurrentCommandName;

                SHCommonLogic.SendSHTelemetry(eventName, new { SessionID = SHTelemetrySettings.sMACHashCode, NoticeID = notice, SerialID = serial, CommandName = shCommandName.ToString(), CloudUserID = SHCommonSettings.CloudUserID });

                SendMCREVCommandTelemetry(cmdId, notice, serial);

                SHCommonLogic.clearCommandTelemetryData();
            }
        }

        private const int TELEMETRY_FLAG = 1;
        /// <summary>
        /// Must not exceed the ten slots of the steelSpecs array in SendInstallSHInformation, or
        /// the copy loop would index past its end.
        /// </summary>
        private const int MAX_SPEC_NUM = 10;
    }
}
