/*
 * Imports a workbook into the drawing as a single-line diagram and opens the workbook template on
 * request. The parameterless Call_ImportExcel requires an open project and gets a path from the
 * interface adapter. It brackets the import with performance log entries and turns three known
 * exception types into error messages. The path overload reads the template into ModelDataInfo,
 * generates the diagram and saves the project parameters. Generation builds an ElectricalProject,
 * gives each network an origin after migrating its component properties to the standard region,
 * then draws all networks at once and propagates the result through the edit panel.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;
using JaldeMex.EAP.Adapter.XAML;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.FunctionalBlockBuilder.Adapters;
using JaldeMex.EAP.FunctionalBlockBuilder.Adapters.WebAPI.Validation;
using JaldeMex.EAP.FunctionalBlockBuilder.Template;
using JaldeMex.EAP.Plugin.SRP;
using JaldeMex.SRP.CurveAccessor.Browsing;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.ComponentModel;

namespace JaldeMex.EAP.Plugin.Ribbon.Excel
{
    class ExcelImporter
    {
        /// <summary>
        /// The ribbon reached through this panel shows the error messages and propagates the
        /// generated components.
        /// </summary>
        ExcelPanel ExcelPanel
        {
            get;
            set;
        }

        /// <summary>
        /// This name is passed to the adapter each time it is asked for the import path.
        /// </summary>
        readonly string LAST_EXCEL_FILE_PATH_VAR_NAME = "ECODIAL_PLUGIN_LAST_EXCEL_FILE_PATH";

        /// <summary>
        /// Initializes a new instance of the <see cref="JaldeMex.EAP.Plugin.Ribbon.Excel.ExcelImporter"/> class.
        /// </summary>
        /// <param name="er">Expected parameter is of type, <see cref="JaldeMex.EAP.Plugin.Ribbon.Excel.ExcelPanel"/>.</param>
        public ExcelImporter(ExcelPanel er)
        {
            ExcelPanel = er;
        }

        public void Call_DownloadTemplates()
        {
            // The template path comes from the shared PathFinder, and Process.Start opens it.
            var templatePath = JaldeMex.EAP.Common.PathFinder.Instance.ExcelTemplatePath;
            System.Diagnostics.Process.Start(templatePath);
        }

        /// <summary>
        /// Calls the import excel.
        /// </summary>
        public void Call_ImportExcel()
        {
            try
            {
                // A project must be open, because import reads the parameters from it and saves
                // them back into it.
                if (JaldeMex.EAP.Plugin.Ribbon.Project.ProjectHelper.Instance.Project == null)
                {
                    ExcelPanel.Ribbon.ShowErrorMessage(Resources.CompositeApplicationResource.resOpenTheSLDAssetAndThenImportTheExcel, Plugin.Views.MsgType.Error);
                    return;
                }
                string path = PluginManager.Instance.AdapterManager.InterfaceAdapter.GetImportExcelPath(LAST_EXCEL_FILE_PATH_VAR_NAME);
                // A null or empty path, such as a cancelled request, imports nothing and logs
                // nothing.
                if (!string.IsNullOrEmpty(path))
                {
                    // Start and End bracket the import. An exception thrown from the import skips
                    // the End entry.
                    PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ImportExcel, PluginManager.PerformanceMeasureAction.Start);
                    Call_ImportExcel(path);
                    PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ImportExcel, PluginManager.PerformanceMeasureAction.End);
                }
            }
            catch (PowerSumValidatedException exp)
            {
                // Only these three exception types are turned into messages; any other exception
                // propagates to the caller.
                ExcelPanel.Ribbon.ShowErrorMessage(string.Format(Resources.CompositeApplicationResource.Msg_PowerValidation, exp.Message), Plugin.Views.MsgType.Error);
            }
            catch (FunctionalBlockBuilder.InvalidExcelTemplateException)
            {
                ExcelPanel.Ribbon.ShowErrorMessage(Resources.CompositeApplicationResource.Msg_InvalidExcel, Plugin.Views.MsgType.Error);
            }
            catch (ExcelTemplateLockedException)
            {
                ExcelPanel.Ribbon.ShowErrorMessage(Resources.CompositeApplicationResource.Msg_ExcelbeingUsed, Plugin.Views.MsgType.Error);
            }
        }

        /// <summary>
        /// Calls the import excel.
        /// </summary>
        /// <param name="excelFileName">Excel file name.</param>
        /// <param name="origin">Origin.</param>
        public void Call_ImportExcel(string excelFileName, Autodesk.AutoCAD.Geometry.Point3d? origin = null)
        {
            // The workbook is read in full before anything is drawn. Parameters are saved only
            // after generation returns.
            ModelDataInfo modelDataInfo = ReadingExcel(excelFileName);
            GenerateSingleLineDiagram(modelDataInfo, origin);

            // ReadingExcel has just copied the project's own parameters into the result, so this
            // writes those same parameters back and saves the project file.
            if (modelDataInfo.Parameters != null)
            {
                JaldeMex.EAP.Plugin.Ribbon.Project.ProjectHelper.Instance.Project.ProjectParameters = modelDataInfo.Parameters;
                JaldeMex.EAP.Plugin.Ribbon.Project.ProjectHelper.Instance.Save(JaldeMex.EAP.Plugin.Ribbon.Project.ProjectHelper.Instance.FullFileName);
            }
        }

        /// <summary>
        /// Readings the excel.
        /// </summary>
        /// <returns>The excel.</returns>
        /// <param name="_excelPath">Excel path.</param>
        private ModelDataInfo ReadingExcel(string _excelPath)
        {
            IExcelTemplateReader excelTemplateReader = null;
            ExcelTemplateFactory excelTemplateFactory = new ExcelTemplateFactory();
            // The factory picks the reader from the given path, and ReadTemplate parses the
            // workbook.
            excelTemplateReader = excelTemplateFactory.Create(_excelPath);
            ModelDataInfo modelDataInfo = excelTemplateReader.ReadTemplate();

            // Whatever parameters the reader produced are replaced by the open project's
            // parameters.
            modelDataInfo.Parameters = JaldeMex.EAP.Plugin.Ribbon.Project.ProjectHelper.Instance.Project.ProjectParameters;

           return modelDataInfo;
        }

        /// <summary>
        /// Migrates to local.
        /// </summary>
        /// <param name="comp">NetComponent.</param>
        private void MigrateToLocal(NetComponent comp)
        {
            var propDecorator = new JaldeMex.EAP.SingleLineDiagram.PropertyDecorationImplementor(comp.GetType());

            // The two flags are combined with a bitwise OR, so both public and decorated
            // properties are returned.
            var dict = comp.GetProperties((ColumnDisplayFlag)((int)ColumnDisplayFlag.PublicProperties | (int)ColumnDisplayFlag.DecoratedProperties));

            foreach (var kvp in dict)
            {
                // Each value is first migrated to the standard region, then concatenated for that
                // region, and the final value is written back by reflection.
                var value = propDecorator.Migrate(kvp.Key, kvp.Value, RegionalTypeEnumeration.Standard);
                value = propDecorator.Concat(kvp.Key, value, RegionalTypeEnumeration.Standard, false);

                // The key must name a public property on the component's runtime type, because it
                // is looked up by that name.
                var prop = (comp.GetType()).GetProperty(kvp.Key);
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// Migrates to local.
        /// </summary>
        /// <param name="network">Distribution Bunch.</param>
        private void MigrateToLocal(DistributionBunch network)
        {
            // Visits the bunch's own components and those of its immediate upstream and downstream
            // bunches. Bunches further away are not visited by this method.
            foreach (var component in network.Components)
            {
                MigrateToLocal(component);
            }

            foreach (var down in network.Upstream)
            {
                foreach (var component in down.Components)
                {
                    MigrateToLocal(component);
                }
            }
            foreach (var up in network.Downstream)
            {
                foreach (var component in up.Components)
                {
                    MigrateToLocal(component);
                }
            }
        }

        /// <summary>
        /// Generates the single line diagram.
        /// </summary>
        /// <param name="mdi">ModelDataInfo.</param>
        /// <param name="origin">Origin.</param>
        private void GenerateSingleLineDiagram(ModelDataInfo mdi, Autodesk.AutoCAD.Geometry.Point3d? origin = null)
        {
            // Builds the electrical model from the given data
            ElectricalProject electricalProject = new ElectricalProject(mdi);
            foreach (DistributionBunch network in electricalProject.Networks)
            {
                // A given origin is used unchanged for every network. Without one, the user is
                // prompted once per network.
                Autodesk.AutoCAD.Geometry.Point3d p = origin ?? new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 0);

                // If origin is not given, user is prompted to select the origin
                if (origin == null)
                {
                    Autodesk.AutoCAD.EditorInput.PromptPointOptions promptPointOptions
                        = new Autodesk.AutoCAD.EditorInput.PromptPointOptions("\n" + Resources.CompositeApplicationResource.resNclickStartingLocationOfTheBusbar);
                    Autodesk.AutoCAD.EditorInput.Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    Autodesk.AutoCAD.EditorInput.PromptPointResult pointResult = ed.GetPoint(promptPointOptions);

                    // If user press 'ESC', stop
                    if (pointResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        // Escape ends generation at once. Networks already migrated keep their
                        // changes, and no diagram is drawn.
                        return;
                    }

                    // The busbar starts 100 units to the right of the clicked point, with Z forced
                    // to 0. For example, a click at (10, 20, 5) gives (110, 20, 0).
                    p = new Autodesk.AutoCAD.Geometry.Point3d(pointResult.Value.X + 100, pointResult.Value.Y, 0);
                }

                //SLD Generation will be based on Local region in general. Migrating from NA and IEC to Local for SLD Generation.
                MigrateToLocal(network);
                // The chosen point is stored on the network, where the generator can pick it up.
                JaldeMex.EAP.SingleLineDiagram.ExtendedProperties.SetOrigin(network, p);
            }

            // Get configurable io properties based on using io port swapping.
            Helpers.ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetPowerTransformer), new Dictionary<string, string>());

            // Generate SLD Diagram for Network 
            JaldeMex.EAP.SingleLineDiagram.SLDGenerator sldg = new JaldeMex.EAP.SingleLineDiagram.SLDGenerator(HostApplicationServices.WorkingDatabase);
            // All networks are drawn in one call, after every origin has been set.
            List<JaldeMex.EAP.SingleLineDiagram.SLDComponent> result = sldg.Generate(electricalProject,true);

            // Do any required updation to asset 
            ExcelPanel.Ribbon.EditPanel.Propogate(HostApplicationServices.WorkingDatabase, result, false);
        }
    }
}
