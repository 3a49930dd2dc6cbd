/*
 * Development commands: two pass steel-data work to SteelDataDev, and two drive automated runs
 * over test projects under an AutoTest folder beside the parent of the product data folder.
 * DevAutoTestCommand maps project names to files, lets a settings dialog choose projects and
 * options, clears the dated report and install-point CSV folders, then opens each chosen project,
 * reads its supports and element ids from the matching sample file and runs SHAutoTestLogic.
 * DevCreateSap84FileCommand opens each chosen sample project, clears its output folders and writes
 * sample files from the supports in the open document. None of the four reports telemetry.
 */
using System;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BrabeRex;
using ZalveZo;
using AlveVia;
using BelviLix.Plugins.SH.UI;
using System.Collections.Generic;

 
namespace AldaZa
{
    public class SHDevConvertRFACommand : SHBaseCommand
    {
        public SHDevConvertRFACommand()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        override public bool execute()
        {
            // Whatever the output call does, the command returns true.
            SteelDataDev.OutputSteelDatas();
            return true;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }

    public class DevUpdateQPDPreviewCommand : SHBaseCommand
    {
        public DevUpdateQPDPreviewCommand()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        override public bool execute()
        {
            // As above, the update call's outcome is not checked and the result is true.
            SteelDataDev.UpdateSteelDatas();
            return true;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }   

    public class DevAutoTestCommand : SHBaseCommand
    {
        public DevAutoTestCommand()
        {

        }

        [return: MarshalAs(UnmanagedType.U1)]
        override public bool execute()
        {
            // Two parent steps up from the product data path, then AutoTest: for a product path
            // X\\A\\B this gives X\\AutoTest.
            string manuFilePath = Directory.GetParent(Directory.GetParent(SHCommonSettings.SHDataProductPath).FullName) + "\\AutoTest";
            string[] rvtFilePathArray = Directory.GetFiles(manuFilePath + "\\Test File", "*" + ".rvt");

            #region Clean＋Get DicNameToPath
            Dictionary<string, string> dicNameToPath = new Dictionary<string, string>();
            int indexNum = 0;
            if (indexNum < rvtFilePathArray.Length)
            {
                do
                {
                    string strFullString = rvtFilePathArray[indexNum];
                    // The project name is the text between the last backslash and the last ".rvt",
                    // so ...\\Test File\\Pipe.rvt gives Pipe.
                    int apostive = strFullString.LastIndexOf("\\");
                    int position = strFullString.LastIndexOf(".rvt");
                    string projectName = strFullString.Substring(apostive + 1, position - apostive - 1);
                    // A name that still holds a dot, such as Pipe.1 from Pipe.1.rvt, is not listed
                    // and its file is deleted, so only plain names reach the dialog.
                    if (!projectName.Contains("."))
                    {
                        dicNameToPath.Add(projectName, strFullString);
                    }
                    else
                    {
                        File.Delete(strFullString);
                    }
                    ++indexNum;
                } while (indexNum < rvtFilePathArray.Length);
            }
            #endregion

            AutoTestSettingDirector autoTestSettingDirector = new AutoTestSettingDirector();

            bool bRes = autoTestSettingDirector.showDialog(dicNameToPath);

            // Cancelling the dialog ends the command with false before any folder is changed.
            if (!bRes)
            {
                return false;
            }

            // The delete option removes each .rfa file in the family folder; an IOException stops
            // the deletion at that file and is only written to the console.
            if (autoTestSettingDirector.DeleteRFAChecked)
            {
                string[] file = Directory.GetFiles(SHCommonSettings.SHFamilyRFAPath, "*" + ".rfa");
                try
                {
                    foreach (string f in file)
                    {
                        File.Delete(f);
                    }
                }
                catch (IOException e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            // From here on the map holds only what the dialog returns, so projects not chosen
            // there are skipped below.
            dicNameToPath = autoTestSettingDirector.retDicNameToPath;

            bool bSwitchSpecChecked = autoTestSettingDirector.SwitchSpecChecked;
            string strDataCSVFilePath = null;
            string strReportCSVFilePath = null;
            string strInstallCSVFilePath = null;

            DateTime dtNow = DateTime.Now;
            // Month and day are not zero-padded, so month 3 and day 5 give a folder name ending in
            // -3-5.
            string strDate = dtNow.Year + "-" + dtNow.Month + "-" + dtNow.Day;
            strReportCSVFilePath = manuFilePath + "\\Test report\\" + strDate;
            strInstallCSVFilePath = manuFilePath + "\\InstallPoints\\" + strDate;

            // An existing report folder for the same day has its CSV files deleted, so a new run
            // replaces that day's earlier reports.
            if (!Directory.Exists(strReportCSVFilePath))
                Directory.CreateDirectory(strReportCSVFilePath);
            else
            {
                string[] file = Directory.GetFiles(strReportCSVFilePath, "*" + ".csv");
                int indexNum2 = 0;
                if (indexNum2 < file.Length)
                {
                    do
                    {
                        File.Delete(file[indexNum2]);
                        ++indexNum2;
                    } while (indexNum2 < file.Length);
                }
            }

            // The install-point folder is created or emptied of CSV files in the same way.
            if (!Directory.Exists(strInstallCSVFilePath))
                Directory.CreateDirectory(strInstallCSVFilePath);
            else
            {
                string[] file = Directory.GetFiles(strInstallCSVFilePath, "*" + ".csv");
                int indexNum2 = 0;
                if (indexNum2 < file.Length)
                {
                    do
                    {
                        File.Delete(file[indexNum2]);
                        ++indexNum2;
                    } while (indexNum2 < file.Length);
                }
            }

            #region Build Test Project File Path Dictionary 
            // The Sample file folder supplies the files the supports are read from, and both
            // arrays now refer to this list.
            string[] testFilePathArray = rvtFilePathArray = Directory.GetFiles(manuFilePath + "\\Sample file", "*" + ".rvt");
            Dictionary<string, string> projectProdPathDic = new Dictionary<string, string>();
            Dictionary<string, string> projecReportPathDict = new Dictionary<string, string>();
            Dictionary<string, string> projecInstallPathDict = new Dictionary<string, string>();

            int indexSelectedNum = 0;
            if (indexSelectedNum < testFilePathArray.Length)
            {
                do
                {
                    string strFullString = testFilePathArray[indexSelectedNum];
                    int apostive = strFullString.LastIndexOf("\\");
                    int position = strFullString.LastIndexOf(".rvt");
                    string projectName = strFullString.Substring(apostive + 1, position - apostive - 1);
                    // As with the test files, dotted names are deleted instead of used.
                    if (projectName.Contains("."))
                    {
                        File.Delete(strFullString);
                    }
                    else
                    {
                        // Only sample projects whose names the dialog kept are run. Each key in
                        // the three maps is that project's Test File path, so opening, reading and
                        // reporting stay matched.
                        if (dicNameToPath.ContainsKey(projectName))
                        {
                            projectProdPathDic.Add(dicNameToPath[projectName], strFullString);
                            // The CSVs are named after the project, so Pipe gives Pipe.csv in the
                            // day's Test report folder and in the day's InstallPoints folder.
                            strDataCSVFilePath = strReportCSVFilePath + "\\" + projectName + ".csv";
                            projecReportPathDict.Add(dicNameToPath[projectName], strDataCSVFilePath);
                            strDataCSVFilePath = strInstallCSVFilePath + "\\" + projectName + ".csv";
                            projecInstallPathDict.Add(dicNameToPath[projectName], strDataCSVFilePath);
                        }
                    }
                    ++indexSelectedNum;
                } while (indexSelectedNum < testFilePathArray.Length);
            }
            #endregion

            try
            {
                ISHInteraction shInterface = SHInteractionManager.GetInstance().SHInteraction;

                foreach (var shProject in projectProdPathDic)
                {
                    try
                    {
                        // The Test File project is opened, while supports and element ids are read
                        // from the matching sample file path.
                        shInterface.OpenProjectForTest(shProject.Key);
                        //Get All Inst Infos And EleID Infos;
                        Dictionary<string, SHInstance> outInfo = new Dictionary<string, SHInstance>();
                        Dictionary<string, long> outEleId = new Dictionary<string, long>();

                        // A failed read returns false from the whole command and skips the
                        // remaining projects, whereas an exception only skips the current one.
                        if (!shInterface.GetAllSHFromRvtFile(shProject.Value, ref outInfo))
                        {
                            return false;
                        }

                        if (!shInterface.GetAllSHEleIDFromRvtFile(shProject.Value, ref outEleId))
                        {
                            return false;
                        }
                        //for running the autotest logic class. 
                        SHAutoTestLogic autoTestLogic = new SHAutoTestLogic(outInfo, outEleId, projecReportPathDict[shProject.Key], projecInstallPathDict[shProject.Key]);

                        // The dialog's switch-spec option is passed to each test run.
                        autoTestLogic.TestSH(bSwitchSpecChecked);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }
            catch (Exception)
            {
            }

            // The result is true even when some projects threw and were skipped.
            return true;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }

    public class DevCreateSap84FileCommand : SHBaseCommand
    {
        public DevCreateSap84FileCommand()
        {

        }

        //Use the below Function for Creating Test Sample File for each SH// 
        [return: MarshalAs(UnmanagedType.U1)]
        override public bool execute()
        {
            try
            {
                string productPath = SHCommonSettings.SHDataProductPath;
                DirectoryInfo productPathDirectory = Directory.GetParent(productPath);
                // The same AutoTest location as in DevAutoTestCommand, found two parent steps
                // above the product data path.
                string autoTestPath = Directory.GetParent(productPathDirectory.FullName) + "\\AutoTest";
                string[] rvtFilePathArray = Directory.GetFiles(autoTestPath + "\\Sample file", "*" + ".rvt");
                Dictionary<string, string> dicNameToPath = new Dictionary<string, string>();

                foreach (var single in rvtFilePathArray)
                {
                    string strFullString = single;
                    int apostive = strFullString.LastIndexOf("\\");
                    int position = strFullString.LastIndexOf(".rvt");
                    string projectName = strFullString.Substring(apostive + 1, position - apostive - 1);
                    // Dotted names are skipped here but not deleted, and a repeated name keeps its
                    // first path.
                    if (projectName.Contains("."))
                    {
                        continue;
                    }
                    if (!dicNameToPath.ContainsKey(projectName))
                    {
                        dicNameToPath.Add(projectName, strFullString);
                    }
                }

                AutoTestSettingDirector autoTestSettingDirector = new AutoTestSettingDirector();

                bool bRes = autoTestSettingDirector.showDialog(dicNameToPath);

                if (!bRes)
                {
                    // A cancelled dialog counts as success for this command.
                    return true;
                }

                dicNameToPath = autoTestSettingDirector.retDicNameToPath;

                // A missing or empty selection ends the command with false.
                if (dicNameToPath == null || dicNameToPath.Count < 1)
                {
                    return false;
                }
                else
                {
                    foreach (var item in dicNameToPath)
                    {
                        string testProjName = item.Key;

                        // Each project's outputs go in a folder named after it inside Sample file,
                        // for example ...\\Sample file\\Pipe.
                        string sampleFilesPath = autoTestPath + "\\Sample file" + "\\" + testProjName;
                        // Clearing first makes sure the three output folders exist and hold no
                        // earlier files before new sample files are written.
                        deleteSampleFiles(sampleFilesPath);

                        ISHInteraction shInterface = SHInteractionManager.GetInstance().SHInteraction;
                        shInterface.OpenProjectForTest(item.Value);
                        //Get All Inst Infos And EleID Infos;
                        Dictionary<string, SHInstance> outInfo = null;
                        Dictionary<string, long> outEleId = null;

                        // Supports come from the document just opened. On failure the command
                        // returns false, and CloseProjectForTest is not reached for that project.
                        if (!shInterface.GetAllSHFromCurRvtFile(ref outInfo, ref outEleId))
                        {
                            return false;
                        }

                        //for running the autotest logic class. 
                        SHAutoTestLogic.CreateSampleFiles(outInfo, outEleId, sampleFilesPath);
                        // Each project is closed after its sample files are written and before the
                        // next one opens.
                        shInterface.CloseProjectForTest();
                    }
                }

            }
            catch (Exception)
            {
            }
            // Any exception ends the loop without a message, and the command still returns true.
            return true;
        }

        #region Helper function
        [return: MarshalAs(UnmanagedType.U1)]
        public bool deleteSampleFiles(string strManuFilePath)
        {
            if (String.IsNullOrWhiteSpace(strManuFilePath)) { return false; }

            List<string> deleFolderVec = new List<string>();
            deleFolderVec.Add("\\Sap84in\\");
            deleFolderVec.Add("\\SHModel\\");
            deleFolderVec.Add("\\CalculationModel\\");
            foreach (string temp in deleFolderVec)
            {
                string fileFullPath = strManuFilePath + temp;
                if (!Directory.Exists(fileFullPath))
                    Directory.CreateDirectory(fileFullPath);
                else
                {
                    string[] file = Directory.GetFiles(fileFullPath);
                    int indexNum2 = 0;
                    if (indexNum2 < file.Length)
                    {
                        do
                        {
                            File.Delete(file[indexNum2]);
                            ++indexNum2;
                        } while (indexNum2 < file.Length);
                    }
                }

            }
            return true;
        }
        #endregion

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }

}
