/*
 * Revit external command that imports a hood product. StartPreOperation initializes the shared
 * product selection from the command data and, only on success, caches the active document's
 * ventilation, heating and cooling systems in a field. StartOperation hands that cached list to
 * ImportHood, and StartPostOperation has nothing left to do. Info reads and writes the static
 * FeatureInfo, so every instance shares the feature settings that AppSettings assigns at startup.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Common.Product;
using DalneNex.Connect.Revit.Commands;
using DalneNex.Connect.Revit.Bratano.Settings;

namespace DalneNex.Connect.Revit.Bratano.Commands
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class Import : InsertCommandBase, IExternalCommand, IConnectFeature
    {
        protected override string AppName => MCCApp.AllSettings.AppName;
        /// <summary>
        /// Static so AppSettings can assign it before any command instance exists; each instance's
        /// Info reads the same value.
        /// </summary>
        public static ConnectFeatureInfo FeatureInfo { set; get; }
        public override ConnectFeatureInfo Info
        {
            set { FeatureInfo = value; }
            get { return FeatureInfo; }
        }
        private List<BelviLixProjectSystem> systems;
        public Import()
        {
            // Info is read here, so the selection gets whatever FeatureInfo holds at construction
            // time, or null if settings have not run yet.
            productSelection = new ProductSelection(MCCApp.AllSettings, Info);
            InvokeOnFeatureCreated();
        }

        public override bool StartPreOperation(params object[] parameters)
        {
            var commandData = parameters[0] as ExternalCommandData;
            var isInitialized = productSelection.Initialize(commandData);
            if (isInitialized) {
                // commandData?. means a parameter that is not ExternalCommandData yields a null
                // document here rather than an exception at this point.
                this.systems = BelviLix.Plugins.Revit.RevitSystemsService.GetVentilationAndHeatingAndCoolingSystems(commandData?.Application.ActiveUIDocument, null);
            }
            return isInitialized;
        }

        public override bool StartOperation(params object[] parameters)
        {
            // Uses the list cached by StartPreOperation; if that step failed or was skipped,
            // systems is still null or left from an earlier run.
            productSelection.ImportHood(this.systems);
            return true;
        }

        public override bool StartPostOperation(params object[] parameters)
        {
            return true;
        }

        [System.Obsolete]
        public Result Execute_OLD(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Returns Cancelled when the feature is disabled; otherwise any exception is written
            // to the console and Succeeded is still returned.
            if (!IsEnabled) {
                return Result.Cancelled;
            }

            try {
                if (productSelection.Initialize(commandData)) {
                    var systems = BelviLix.Plugins.Revit.RevitSystemsService.GetVentilationAndHeatingAndCoolingSystems(commandData.Application.ActiveUIDocument, null);
                    productSelection.ImportHood(systems);
                }
            } catch (Exception ex) {
                Console.Write(ex);
            }
            return Result.Succeeded;
        }

        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Explicit interface implementation that forwards Revit's call to the inherited
            // Execute.
            return Execute(commandData, ref message, elements);
        }
    }
}
