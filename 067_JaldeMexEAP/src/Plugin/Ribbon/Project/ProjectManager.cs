/*
 * Handles the project commands behind the ribbon panel: saving, creating and opening projects,
 * migrating an older project drawing into the active one, and zipping the project files. Every
 * command works on the shared project held by ProjectHelper.Instance and hands file work to
 * PluginManager's interface adapter. Migration reads the old project file, loads its single-line
 * drawing into a separate database, builds a topology from it and writes that into the working
 * drawing under a document lock. Zipping calls Call_SaveProject first, so the archive holds the
 * saved state of both the project file and its drawing.
 */
using System;
using System.Windows;
using System.Web;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using System.IO;
using JaldeMex.EAP.Plugin.PluginProjectMigrator;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using System.IO.Compression;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.ComponentModel;
using System.Linq;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Foliotage;

namespace JaldeMex.EAP.Plugin.Ribbon.Project
{
    /// <summary>
    /// Command handler for the project panel; it keeps the panel it was created with.
    /// </summary>
    internal class ProjectManager
    {
        /// <summary>
        /// Gets the project ribbon.
        /// </summary>
        /// <value>
        /// The project ribbon.
        /// </value>
        internal ProjectPanel ProjectRibbon { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectManager"/> class.
        /// </summary>
        /// <param name="pr">The pr.</param>
        public ProjectManager(ProjectPanel pr)
        {
            this.ProjectRibbon = pr;
        }

        /// <summary>
        /// Calls the save project.
        /// </summary>
        public void Call_SaveProject()
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // The match is a substring test on the active document's name: if the name holds the
            // foliotage report file name, the report is saved under that name; any other drawing,
            // including an unnamed one, is saved as the project's SLD file.
            if(document.Name.Contains(ProjectHelper.Instance.Project.AssociatedFileInfo.FoliotageReportFileName))
            {
                PluginManager.Instance.AdapterManager.InterfaceAdapter.Save(ProjectHelper.Instance.Project.AssociatedFileInfo.FoliotageReportFileName);
            }
            else
            {
                PluginManager.Instance.AdapterManager.InterfaceAdapter.Save(ProjectHelper.Instance.Project.AssociatedFileInfo.SldFileName);
            }
        }

        /// <summary>
        /// Calls the new project.
        /// </summary>
        public void Call_NewProject()
        {
            PluginManager.Instance.AdapterManager.InterfaceAdapter.New();
        }

        /// <summary>
        /// Calls the open plugin project.
        /// </summary>
        public void Call_OpenPluginProject()
        {
            PluginManager.Instance.AdapterManager.InterfaceAdapter.Open();
        }
        /// <summary>
        /// Calls the migrate project.
        /// </summary>
        public void Call_MigrateProject()
        {

            string projectFileFullName = string.Empty;
            // The adapter fills projectFileFullName with the chosen project file; a false result
            // ends the command before any timing is logged or any file is read.
            bool b = PluginManager.Instance.AdapterManager.InterfaceAdapter.GetEAPFileToMigrate("ECODIAL_PLUGIN_LAST_EAP_FILE_PATH", out projectFileFullName);
            if (b == false)
            {
                return;
            }
            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.MigrateProject, PluginManager.PerformanceMeasureAction.Start);

            PluginProject oldproject = ProjectHelper.Instance.ReadProject(projectFileFullName);
            // A stored version of 17 is the one the message treats as already current, so the user
            // is told to open it normally and nothing is migrated.
            if (oldproject.Version == 17)
            {
                string msg = string.Format(Resources.CompositeApplicationResource.resTheProjectIsAlreadyStoredWithCurrentVersionOfEcodialPluginUseTheEcodialOpenProjectOptionToWorkWith, oldproject.ProjectName);
                Views.CalculationError calcError = new Views.CalculationError(msg, Views.MsgType.Information, "Project Migration Alert");
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(calcError);
                return;
            }

            string oldDir = Path.GetDirectoryName(projectFileFullName);
            // The old SLD drawing is looked up by its stored file name in the folder of the chosen
            // project file, so both files must sit side by side.
            string oldSldFullFileName = System.IO.Path.Combine(oldDir, oldproject.AssociatedFileInfo.SldFileName);
            if (!System.IO.File.Exists(oldSldFullFileName))
            {
                string msg = string.Format(Resources.CompositeApplicationResource.resDwgFile0DoesNotExits, oldSldFullFileName);
                Views.CalculationError calcError = new Views.CalculationError(msg, Views.MsgType.Error, "Project Migration Alert");
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(calcError);
                return;
            }

            //load sld nwg to SLD database
            var sldDatabase = new Database(true, true);
            sldDatabase.ReadDwgFile(oldSldFullFileName, System.IO.FileShare.Read, false, "");


            // The stored integer version is cast straight to the migrator's version enum; 0 has no
            // enum meaning of its own here and is read as OneThree.
            PPMVersionEnum pv=(PPMVersionEnum)oldproject.Version;
            if(oldproject.Version==0)
            {
                pv = PPMVersionEnum.OneThree;
            }
            PPMTopology topology = new PPMTopology(sldDatabase, pv);
            topology.Build();

            PPMMigrator m = new PPMMigrator(HostApplicationServices.WorkingDatabase);
            Document doc=Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Migrate writes into the working database of the active document, which must be
            // locked when the call comes from a ribbon action and not from a command.
            using (doc.LockDocument())
            {
                m.Migrate(topology);
            }

            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.MigrateProject, PluginManager.PerformanceMeasureAction.End);

            // Reached only after a successful migration, so the ribbon switches to its migrated
            // state only when the drawing has really been changed.
            PluginManager.Instance.RibbonResource.SetMigratedState();

        }

        /// <summary>
        /// Calls the zip project files.
        /// </summary>
        public void Call_ZipProjectFiles()
        {
            // With no open project, or one without a name, nothing can be saved or zipped, so the
            // command ends quietly.
            if(ProjectHelper.Instance.Project == null) return;
            if(string.IsNullOrEmpty(ProjectHelper.Instance.Project.ProjectName)) return;

            Call_SaveProject();

            string eapFileName = ProjectHelper.Instance.FullFileName;
            // The SLD path is built by swapping "<ProjectName>.eap" inside the project's full path
            // for the SLD file name; for a project named Alpha the result is the SLD file in the
            // same folder as Alpha.eap.
            string sldFileName = ProjectHelper.Instance.FullFileName.Replace(ProjectHelper.Instance.Project.ProjectName + ".eap", ProjectHelper.Instance.Project.AssociatedFileInfo.SldFileName);



            System.Windows.Forms.FileDialog fd = new System.Windows.Forms.SaveFileDialog();
            fd.Title = "Zip Project Files";
            fd.FileName = ProjectHelper.Instance.Project.ProjectName;
            fd.DefaultExt = ".zip";
            fd.Filter = "Project Files(*.zip)|*.zip|All Files (*.*)|*.*";
            System.Windows.Forms.DialogResult dr = fd.ShowDialog();
            if(dr != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;


            try
            {
                // ZipFile.Open in Create mode fails if the target already exists, so a file the
                // user chose to overwrite is deleted first.
                if(File.Exists(fd.FileName))
                {
                    File.Delete(fd.FileName);
                }
                string tempFolder = string.Empty;
                // A drawing that is still open can be locked against reading; in that case it is
                // copied into a "Temp" folder next to the project file and the copy is zipped
                // instead.
                if(PluginManager.Instance.IsFileLocked(sldFileName))
                {
                    tempFolder = ProjectHelper.Instance.FullFileName.Replace(ProjectHelper.Instance.Project.ProjectName + ".eap", "Temp");
                    if(!Directory.Exists(tempFolder))
                    {
                        Directory.CreateDirectory(tempFolder);
                    }

                    string tempFile= Path.Combine(tempFolder, ProjectHelper.Instance.Project.AssociatedFileInfo.SldFileName);

                    File.Copy(sldFileName,tempFile,true);

                    sldFileName = tempFile;

                }
                using(ZipArchive archive = ZipFile.Open(fd.FileName, ZipArchiveMode.Create))
                {
                    // Both entries are stored under bare file names, so the archive is flat; the
                    // project file uses default compression and the drawing uses Fastest.
                    archive.CreateEntryFromFile(eapFileName, ProjectHelper.Instance.Project.ProjectName + ".eap");
                    archive.CreateEntryFromFile(sldFileName, ProjectHelper.Instance.Project.AssociatedFileInfo.SldFileName, CompressionLevel.Fastest);
                }

                //this is only to make sure there are no lock to delete the directory
                if(!string.IsNullOrEmpty(tempFolder))
                {
                    Directory.Delete(tempFolder, true);
                }

             

            }
            catch
            {
                // Any failure in deleting, copying, zipping or cleaning up only prints this line
                // to the command line; no exception leaves the method.
                document.Editor.WriteMessage("\nError occured while .zip the file\n");
                return;
            }
        }
    }
}
