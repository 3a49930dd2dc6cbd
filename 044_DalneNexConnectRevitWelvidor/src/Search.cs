/*
 * Provides the Revit command that opens product search and allows several products to be inserted
 * in one session. Its feature info is static, so every instance shares it. Construction needs
 * MCCApp.AllSettings to be loaded.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit.Commands;
using RenriRix;
using RenriRix.Handlers;

namespace DalneNex.Connect.Revit.Welvidor
{
    [Transaction(TransactionMode.Manual)]
    public class Search : InsertCommandBase, IExternalCommand, IConnectFeature
    {
        protected override string AppName => MCCApp.AllSettings.AppName;

        /// <summary>
        /// Shared by all instances; Info below only reads and writes this static value.
        /// </summary>
        public static ConnectFeatureInfo FeatureInfo { get; set; }

        public override ConnectFeatureInfo Info
        {
            get { return FeatureInfo; }
            set { FeatureInfo = value; }
        }

        public Search()
        {
            // Reads AllSettings and the static feature info, so both must be set before Revit
            // creates this command.
            productSelection = new ProductSelection(MCCApp.AllSettings, Info);
            InvokeOnFeatureCreated();
        }

        public override bool StartPreOperation(params object[] parameters)
        {
            // If the first argument is not ExternalCommandData, the as cast gives null, and that
            // null is passed on to Initialize.
            var commandData = parameters[0] as ExternalCommandData;
            bool success = productSelection.Initialize(commandData);
            // When initialization fails, neither multi-insert nor the handler is set, and false is
            // returned.
            if (success)
            {
                productSelection.Settings.ActiveButton.ConnInfo.AllowMultiInsert = true;
                InsertWithoutClosingHandler.InsertProductHandler = InsertProductWithoutClosingHandler;
            }
            return success;
        }

        /// <summary>
        /// Revit calls this explicit implementation, which hands off to the inherited Execute.
        /// </summary>
        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Execute(commandData, ref message, elements);
        }
    }
}
