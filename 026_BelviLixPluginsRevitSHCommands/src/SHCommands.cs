/*
 * Defines the Revit external commands of the S&H plugin: user commands for IFC exchange, local and
 * cloud calculation and numbering, plus developer tools. Almost every Execute calls
 * PluginInit.Init first and throws when it returns false, then creates a command object and calls
 * its execute method. Most commands catch SHNoGenericLicenseException and show its message in a
 * box, and catch SHLicenseException silently; both return Result.Succeeded. Any other exception
 * copies its text into message and returns Result.Failed, and many commands also reset
 * SHTelemetrySettings.CurrentCommandName to NULLCOMMAND. DevUpgradeRFA does its work inline,
 * re-saving every family file under the family folder into a mirrored Result folder.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BrabeRex;
using AldaZa;
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using WF = System.Windows.Forms;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    #region User
    /// <summary>
    /// Unlike the other commands, ExchangeIfc opens its own transaction around the whole command,
    /// and every return path commits it or rolls it back.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    public class ExchangeIfc : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            Document revitDocument = revit.Application.ActiveUIDocument.Document;
            ResourceManager rm = SHCommonSettings.SHResourceManager;
            // The transaction starts before PluginInit.Init, so the catch blocks can roll it back
            // even when initialisation fails. Its name comes from the resource string
            // TRANSACTION_ExchangeIFC.
            Transaction trans = new Transaction(revitDocument, rm.GetString("TRANSACTION_ExchangeIFC"));
            trans.Start();
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                ExchangeIfcCommand command = new ExchangeIfcCommand();
                // start eexchange .
                if (command.execute())
                {
                    // The model is regenerated before the commit, and telemetry is sent only after
                    // a successful commit.
                    revitDocument.Regenerate();
                    trans.Commit();

                    // Send Telemetry Info
                    TelemetryUtil.SendIFCExchangerInformation(command, CommandId.ExchangeIfcSH);
                    SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;
                }
                else
                {
                    // If execute returns false, the changes are discarded but the command still
                    // reports Succeeded.
                    trans.RollBack();
                }
                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException ex)
            {
                trans.RollBack();
                WF.MessageBox.Show(ex.Message, SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;

            }
            catch (SHLicenseException)
            {
                trans.RollBack();
                return Result.Succeeded;    // just do nothing.
            }
            catch (Exception ex)
            {
                trans.RollBack();
                // Only this general failure path clears the telemetry command name; the two
                // license paths leave it as it is.
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
    #endregion User

    #region Calculate

    /// <summary>
    /// CalculateSH starts no transaction here. The result of execute decides only whether telemetry
    /// is sent.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    public class CalculateSH : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            Document revitDocument = revit.Application.ActiveUIDocument.Document;
            ResourceManager rm = SHCommonSettings.SHResourceManager;
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                CalculateSHCommand command = new CalculateSHCommand();
                // start  calculate sh.
                if (command.execute())
                {
                    // Send Telemetry Info
                    TelemetryUtil.SendCalculateInformation(command, CommandId.CalculateSH);
                }
                // The command name is reset whether execute returned true or false.
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException ex)
            {
                WF.MessageBox.Show(ex.Message, SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;

            }
            catch (SHLicenseException)
            {
                return Result.Succeeded;    // just do nothing.
            }
            catch (SHPluginException)
            {
                // Do nothing.
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;
                message = ex.Message;
                return Result.Failed;
            }
        }
    }

    /// <summary>
    /// CloudCalculateSH follows CalculateSH except for cloud telemetry and the message box shown on
    /// SHPluginException.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    public class CloudCalculateSH : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            Document revitDocument = revit.Application.ActiveUIDocument.Document;
            ResourceManager rm = SHCommonSettings.SHResourceManager;
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                CloudCalculateSHCommand command = new CloudCalculateSHCommand();
                // start  calculate sh.
                if (command.execute())
                {
                    // Send Telemetry Info
                    TelemetryUtil.SendCloudCalculateInformation(command, CommandId.CloudCalculateSH);
                }
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException ex)
            {
                WF.MessageBox.Show(ex.Message, SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;

            }
            catch (SHLicenseException)
            {
                return Result.Succeeded;    // just do nothing.
            }
            catch (SHPluginException ex)
            {
                WF.MessageBox.Show(ex.Message, SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;
                message = ex.Message;
                return Result.Failed;
            }
        }
    }


    /// <summary>
    /// NumberingSH reports telemetry under the Numbering command name. It also catches
    /// SHActiveViewException and turns it into a warning that a model view must be active.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    public class NumberingSH : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            ResourceManager rm = SHCommonSettings.SHResourceManager;
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                SHNumberingCommand command = new SHNumberingCommand();
                // start sh numbering.
                if (command.execute())
                {
                    // Send Telemetry Info
                    TelemetryUtil.SendModifySHInformation(SHCommandName.Numbering, CommandId.NumberingSH);
                }

                SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;
                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException ex)
            {
                WF.MessageBox.Show(ex.Message, SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;

            }
            catch (SHLicenseException)
            {
                return Result.Succeeded;    // just do nothing.
            }
            catch (SHActiveViewException)
            {
                // Both the text and the title of this warning come from the resource manager read
                // at the start of Execute.
                WF.MessageBox.Show(rm.GetString("Warning_ModelViewNotActive"), rm.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
    #endregion Calculate

    #region Developer
    /// <summary>
    /// The developer commands below have no license handling: any exception, including a license
    /// one, returns Result.Failed with its message.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    public class DevConvertRFA : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                string caption = "It will Convert all current product families to RFA file, it may take a long time, Continue?";
                string title = "Warning";
                MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                var result = System.Windows.Forms.MessageBox.Show(caption, title, buttons);
                // A YesNo box returns only Yes or No. No ends the command with Succeeded before
                // any conversion work, and Yes falls through to the conversion.
                switch (result)
                {
                    case DialogResult.Yes:
                        break;
                    case DialogResult.No:
                        return Result.Succeeded;
                }

                // The return value of execute is ignored; the command reports Succeeded either
                // way.
                SHDevConvertRFACommand command = new SHDevConvertRFACommand();
                command.execute();
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }
    }

    /// <summary>
    /// DevUpgradeRFA asks for confirmation, then loads each .rfa under
    /// SHCommonSettings.SHFamilyRFAPath and saves it again under a Result subfolder, mirroring the
    /// folder tree. Files that fail are written to UpgradeRFA.txt.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    public class DevUpgradeRFA : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                string caption = "It will Upgrade all current RFA files, it may take a long time, Continue?";
                string title = "Warning";
                MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                var result = System.Windows.Forms.MessageBox.Show(caption, title, buttons);
                switch (result)
                {
                    case DialogResult.Yes:
                        break;
                    case DialogResult.No:
                        return Result.Succeeded;
                }

                Document revitDocument = null;
                if (revit != null)
                {
                    revitDocument = revit.Application.ActiveUIDocument.Document;
                }
                // The paths are built by plain concatenation, so SHFamilyRFAPath must end with a
                // separator. For example, "C:\\Fam\\" gives OutDir "C:\\Fam\\Result\\".
                string OutFolderName = "Result";
                string OutPath = SHCommonSettings.SHFamilyRFAPath;
                string OutDir = OutPath + OutFolderName + "\\";
                List<String> pathList = new List<string>(); //存储SH构件下的所有文件夹
                Queue<string> queue = new Queue<string>(); //存储SH构件下的所有文件夹

                // Breadth-first walk: pathList receives the root first, then each level of
                // subfolders in queue order.
                queue.Enqueue(OutPath);//将root先放进队列/栈中

                while (queue.Count > 0)
                {
                    string fatherPath = queue.Dequeue();//获取队列中的首个文件夹
                    pathList.Add(fatherPath);//将文件夹放入List

                    string[] dirPathList = System.IO.Directory.GetDirectories(fatherPath);//获取该文件夹下的所有路径
                    foreach (string dirPath in dirPathList)   //依次将下一层的所有路径放入queue
                    {
                        // Any folder whose full path contains "Result" is skipped. This keeps the
                        // output tree out of the input, but it also skips a folder such as
                        // "C:\\Fam\\ResultsOld".
                        if (!dirPath.Contains(OutFolderName))
                        {
                            queue.Enqueue(dirPath);
                        }
                    }
                }

                string txtpath = OutDir + "UpgradeRFA.txt";
                FileStream sw = null;
                StreamWriter fs = null;
                try
                {
                    if (!System.IO.Directory.Exists(OutDir))
                    {
                        System.IO.Directory.CreateDirectory(OutDir);
                    }
                    // FileMode.Create truncates the log left by an earlier run.
                    sw = new FileStream(txtpath, FileMode.Create, FileAccess.Write);
                    //调用StreamWriter来往文件里写内容的方法

                    fs = new StreamWriter(sw);

                    int sum = 0;

                    foreach (string dirpath in pathList)
                    {
                        string dirOutPath = dirpath + "\\";
                        // Mirrors the source folder into the output tree. For example,
                        // "C:\\Fam\\Pipes\\" becomes "C:\\Fam\\Result\\Pipes\\", and that folder
                        // is created if missing.
                        dirOutPath = dirOutPath.Replace(OutPath, OutDir);   //要写入的路径

                        if (!System.IO.Directory.Exists(dirOutPath))
                        {
                            System.IO.Directory.CreateDirectory(dirOutPath);
                        }
                        string[] dirPaths = System.IO.Directory.GetFiles(dirpath, "*.rfa");
                        if (sw != null)
                        {
                            // sum counts every .rfa file found, not only the files that were
                            // upgraded.
                            sum = sum + dirPaths.Length;
                            foreach (string path in dirPaths)   //依次将下一层的所有路径放入queue
                            {
                                bool bSuccess = false;
                                //先Load这个RFA文件进来
                                Family family = null;
                                // Each family is loaded into the active document in its own short
                                // transaction, because LoadFamily changes the document.
                                Transaction tran = new Transaction(revitDocument);
                                if (tran.Start("Load S&H Family") == TransactionStatus.Started)
                                {
                                    revitDocument.LoadFamily(path, out family);
                                }
                                tran.Commit();

                                // A file that does not load leaves family null and is logged as
                                // failed.
                                if (family != null)
                                {
                                    // The copy is named after the loaded family's name, which may
                                    // differ from the source file name.
                                    string strOutPath = dirOutPath + family.Name + ".rfa";
                                    Document editdoc = revitDocument.EditFamily(family);    //编辑这个Family
                                    if (editdoc == null)
                                    {
                                        // 文件打开失败，很可能是版本过低，不支持，直接跳过
                                        bSuccess = false;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            if (System.IO.File.Exists(strOutPath))
                                            {
                                                // An existing output file is deleted first, so
                                                // SaveAs can write to the same path on a rerun.
                                                System.IO.File.Delete(strOutPath);
                                            }
                                            editdoc.SaveAs(strOutPath);  //另存为这个Family
                                            bSuccess = true;
                                        }
                                        catch (Exception ex)
                                        {
                                            bSuccess = false;
                                        }
                                        finally
                                        {
                                            // The family document is closed without saving in
                                            // finally, so it is released even when SaveAs throws.
                                            editdoc.Close(false);
                                        }
                                    }
                                }
                                if (!bSuccess)
                                {
                                    // Failure lines join the path and "Failed" with no space
                                    // between them.
                                    fs.WriteLine("---- " + path + "Failed");
                                }
                            }
                        }
                    }

                    if (sw != null)
                    {
                        // The last line of the log gives the total number of .rfa files scanned.
                        fs.WriteLine("Sum: " + sum);
                    }
                }
                finally
                {
                    // The writer is closed before the underlying stream. Both exist whenever fs
                    // was created, because sw is assigned first.
                    if (fs != null)
                    {
                        fs.Close();
                        sw.Close();
                    }
                }

                // The finish box is shown even when some files failed; those are listed only in
                // the log.
                System.Windows.Forms.MessageBox.Show("Upgrade Finish!");

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }
    }

    [TransactionAttribute(TransactionMode.Manual)]
    public class DevUpdateQPDPreview : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                // Typed as SHBaseCommand, so only the base execute method is called; its result is
                // ignored.
                SHBaseCommand command = new DevUpdateQPDPreviewCommand();
                command.execute();

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }
    }

    [TransactionAttribute(TransactionMode.Manual)]
    public class DevAutoTest : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                // Same shape as DevUpdateQPDPreview: initialise, run the test command, and report
                // Failed only on an exception.
                SHBaseCommand command = new DevAutoTestCommand();
                command.execute();

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
    [TransactionAttribute(TransactionMode.Manual)]
    public class DevCreateSap84Files : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                // The command class name differs from the external command name
                // (DevCreateSap84FileCommand, singular).
                SHBaseCommand command = new DevCreateSap84FileCommand();
                command.execute();

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
    [TransactionAttribute(TransactionMode.Manual)]
    public class DevPreviewAutoTestPicture : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                // Runs the preview picture command with the same initialise-then-execute pattern.
                SHBaseCommand command = new DevPreviewAutoTestPictureCommand();
                command.execute();

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
    /// <summary>
    /// SHTest uses the same license handling as the user commands, not the bare handling of the
    /// other developer tools.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    public class SHTest : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                SHBaseCommand command = new SHTestCommand();
                command.execute();

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException ex)
            {
                WF.MessageBox.Show(ex.Message, SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;

            }
            catch (SHLicenseException)
            {
                return Result.Succeeded;    // just do nothing.
            }
            catch (Exception ex)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;
                message = ex.Message;
                return Result.Failed;
            }
        }
    }

    [TransactionAttribute(TransactionMode.Manual)]
    public class DevOutPutRfaWxsInfo : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                // Catches license exceptions the same way as SHTest.
                SHBaseCommand command = new DevOutPutRfaWxsInfoCommand();
                command.execute();

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException ex)
            {
                WF.MessageBox.Show(ex.Message, SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;

            }
            catch (SHLicenseException)
            {
                return Result.Succeeded;    // just do nothing.
            }
            catch (Exception ex)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;
                message = ex.Message;
                return Result.Failed;
            }
        }
    }

    [TransactionAttribute(TransactionMode.Manual)]
    public class DevSearchFamilyByID : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                // The command object is DevSearchSHByIDCommand, although the external command is
                // named DevSearchFamilyByID.
                SHBaseCommand command = new DevSearchSHByIDCommand();
                command.execute();

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException ex)
            {
                WF.MessageBox.Show(ex.Message, SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;

            }
            catch (SHLicenseException)
            {
                return Result.Succeeded;    // just do nothing.
            }
            catch (Exception ex)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;
                message = ex.Message;
                return Result.Failed;
            }
        }
    }

    [TransactionAttribute(TransactionMode.Manual)]
    public class DevGroupRFAByManufacture : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            try
            {
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }

                // Runs the grouping command after initialisation. License failures return
                // Succeeded and other exceptions return Failed, as in SHTest.
                SHBaseCommand command = new DevGroupRFAByManufactureCommand();
                command.execute();

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException ex)
            {
                WF.MessageBox.Show(ex.Message, SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;

            }
            catch (SHLicenseException)
            {
                return Result.Succeeded;    // just do nothing.
            }
            catch (Exception ex)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NULLCOMMAND;
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
    #endregion Developer    
}
