/*
 * Provides the Revit command that shows the properties page of a selected product family. Before
 * the operation starts, it reads the family's permalink and builds the page query from the host's
 * version and UI language. It then browses, and it succeeds only when the browse result is an
 * external one.
 */
using Autodesk.Revit.Attributes;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit.Commands;
using DalneNex.Connect.Revit.Welvidor.Properties;
using RenriRix.Enums;
using Autodesk.Revit.UI;
using RenriRix;
using RenriRix.Handlers;

namespace DalneNex.Connect.Revit.Welvidor
{
    [Transaction(TransactionMode.Manual)]
    public class ShowProperties : CommandBase, IExternalCommand, IConnectFeature
    {
        protected override string AppName => MCCApp.AllSettings.AppName;

        public static ConnectFeatureInfo FeatureInfo { get; set; }

        public override ConnectFeatureInfo Info
        {
            get { return FeatureInfo; }
            set { FeatureInfo = value; }
        }

        public ShowProperties()
        {
            productSelection = new ProductSelection(MCCApp.AllSettings, Info);
            InvokeOnFeatureCreated();
        }

        public override bool StartPreOperation(params object[] parameters)
        {
            // This stays false unless initialization succeeds and a permalink is read.
            bool success = false;
            var commandData = parameters[0] as ExternalCommandData;
            if (productSelection.Initialize(commandData))
            {
                success = productSelection.SelectFamilyAndReadPermalink();
                // The host application from commandData supplies both the version number and the
                // language, so the query is only built when commandData is not null.
                if (success && commandData != null)
                {
                    bool isBelviLix = MCCRevitUtils.IsBelviLixLoaded(commandData.Application.Application.VersionNumber);
                    // Builds the query for the properties page, e.g. "?app=belvilix&lang=…" when
                    // that add-in is loaded and "?app=revit&lang=…" otherwise. The language comes
                    // from the host's UI language.
                    productSelection.Settings.ActiveButton.ConnInfo.SubPage = $"?app={(isBelviLix ? "belvilix" : "revit")}&lang={MCCRevitUtils.GetRevitUILang(commandData.Application.Application.Language)}";
                }
                else
                {
                    // This runs when the permalink read fails, and also whenever commandData is
                    // null.
                    ErrorUtils.ShowWarningMessage(Resources.PermalinkIsMissing);
                }
            }
            return success;
        }

        /// <summary>
        /// An embed result is turned into External, so both kinds count as success. Any other type,
        /// or a null BrowseResult, makes the method return false.
        /// </summary>
        public override bool StartOperation(params object[] parameters)
        {
            productSelection.BrowseCustom();
            if (productSelection.BrowseResult?.Type == BrowseResultType.UrlToEmbed)
            {
                productSelection.BrowseResult.Type = BrowseResultType.External;
            }
            return productSelection.BrowseResult?.Type == BrowseResultType.External;
        }

        /// <summary>
        /// Revit calls this explicit implementation, which hands off to the inherited Execute.
        /// </summary>
        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            return Execute(commandData, ref message, elements);
        }
    }
}
