using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit.Commands;

namespace DalneNex.Connect.Revit.Welvidor.Commands
{
    /// <summary>
    /// A ribbon button that opens its feature's page (its button's landing page) in the web
    /// dialog, with nothing to insert.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public abstract class PageCommand : CommandBase, IExternalCommand, IConnectFeature
    {
        protected override string AppName => MCCApp.AllSettings.AppName;

        protected PageCommand()
        {
            productSelection = new ProductSelection(MCCApp.AllSettings, Info);
            InvokeOnFeatureCreated();
        }

        public override bool StartPreOperation(params object[] parameters) =>
            productSelection.Initialize(parameters[0] as ExternalCommandData);

        public override bool StartOperation(params object[] parameters) => productSelection.BrowseCustom();

        public override bool StartPostOperation(params object[] parameters) => true;

        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements) =>
            Execute(commandData, ref message, elements);
    }
}
