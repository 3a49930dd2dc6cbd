/*
 * Asks for an ID in a dialog and reports which manufacturer's data contains it. Each manufacturer
 * code is tried in turn with getAllSHSpecDatas. The first one that succeeds supplies the
 * manufacturer FileName and the family Code, which are shown in a message box.
 */
using System;

using System.Windows.Forms;

using BelviLix.Plugins.SH.UI;
using BrabeRex;
using AlveVia;
using ZalveZo;

namespace AldaZa
{
    public class DevSearchSHByIDCommand : SHBaseCommand
    {
        public DevSearchSHByIDCommand()
        {
        }

        public override Boolean execute()
        {
            //1. input shID
            TestInputDirector tid = new TestInputDirector();
            var currentHwnd = SHInteractionManager.GetInstance().RevitHwnd;
            // If the dialog returns false, the command ends with false.
            if (!tid.showDialog(currentHwnd))
            {
                return false;
            }
            string shID = tid.GetInputString();

            SHFamily shFamily = null;
            SHManufacturer shManufacturer = null;

            foreach (var shData in SHCommonSettings.ManuCodeToManufacturerData)
            {
                //1.1 get the family data (xml)
                if (SHCommonLogic.getAllSHSpecDatas(shData.Key, shID, ref shFamily))
                {
                    shManufacturer = shData.Value; 
                    // The search stops at the first match, so when several manufacturers contain
                    // the ID only the earliest in the dictionary's enumeration order is reported.
                    break;
                }
            }
            if (shManufacturer == null)
            {
                MessageBox.Show("Cannot find SH in database!");
                // An ID that is not found still returns true, after the message.
                return true;
            }
            string message="";
            message += shManufacturer.FileName;
            message += "\n";
            message += shFamily.FamilyData.Code;
            message += "\n";
            MessageBox.Show(message);

            return true;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
