/*
 * Prepares product selection for one manual provision-for-void tied to one chosen MEP element.
 * StartPreOperation accepts a preselected provision or a single picked provision for which the
 * reader finds no related elements. It then asks whether to pick in the current or a linked
 * document, takes exactly one MEP element from pipe, duct, cable tray and conduit categories, and
 * attaches that element to the provision's data before serializing it. The document choice lives
 * in static fields, so later runs reuse it without the dialog unless the user asked to see it
 * again. StartOperation and StartPostOperation check the returned product data and install it as
 * Insert does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Models.Provision;
using BelviLix.Plugins.Revit;
using BelviLix.Plugins.Revit.Filters;
using BelviLix.Plugins.Revit.ProvisionForVoid;
using BelviLix.Plugins.Revit.Updater.Sendback;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enum;
using DalneNex.Connect.Revit.Commands;
using DalneNex.Connect.Json;
using DalneNex.Connect.Json.Data;
using DalneNex.Connect.Revit;
using RenriRix.Data;
using Environment = System.Environment;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using DialogResult = System.Windows.Forms.DialogResult;
using Newtonsoft.Json;

namespace DalneNex.Connect.Revit.ELTEZA.Commands
{
    /// <summary>
    /// Manual mode lets the shared product installation open its own transactions.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public sealed class InsertForVoid : InsertCommandBase, IExternalCommand
    {
        /// <summary>
        /// Static fields keep the document choice for the rest of the session across command
        /// instances; objectType starts as ObjectType.Nothing.
        /// </summary>
        private static ObjectType objectType;
        private static bool initialShowDocumentSelection = true;
        private static bool showDocumentSelection;
        /// <summary>
        /// Set in StartPreOperation and used by StartPostOperation.
        /// </summary>
        private UIDocument revitUiDoc;

        public InsertForVoid() : base()
        {
            var settings = (ApplicationSettings)MCCApp.AllSettings;
            productSelection = new ProductSelection(settings, Info);
            Info.CollectObjectHandles = false;
            InvokeOnFeatureCreated();
        }

        public static ConnectFeatureInfo FeatureInfo { get; set; }
        public override ConnectFeatureInfo Info { get => FeatureInfo; set => FeatureInfo = value; }

        public ProvisionForVoids ProvisionForVoids { get; set; }

        protected override string AppName => ((CommonSettings)MCCApp.AllSettings).AppName;

        public override bool StartPreOperation(params object[] parameters)
        {
            try
            {
                // Only the first parameter is used; a non-ExternalCommandData value becomes null
                // and stops the command.
                var commandData = (parameters != null && parameters.Length > 0) ? parameters.First() as ExternalCommandData : null;

                if (commandData?.Application.ActiveUIDocument == null || !productSelection.Initialize(commandData))
                {
                    return false;
                }

                revitUiDoc = commandData.Application.ActiveUIDocument;

                ProvisionReader provisionReader = new ProvisionReader(commandData.Application);
                bool begin = provisionReader.PreSelectedInstances(out var provisionForVoidInstances);

                if (!begin)
                {
                    List<Element> elements = RevitUtils.SelectSingleOrMultiple(
                        revitUiDoc,
                        new ProvisionFilter(),
                        AppName,
                        "Select single manual provision for void instance for product selection. Cancel selection with ESC button.",
                        out bool selectionCanceled,
                        ObjectType.Element);

                    // Esc ends the command without a message.
                    if (selectionCanceled)
                    {
                        return false;
                    }
                    else if (elements != null && elements.Count == 1 &&
                        !provisionReader.GetProvisionForVoidRelatedElementsIds(elements.First() as FamilyInstance, out List<string> connectedMepInstanceKeys, out List<string> connectedOpeningKeys))
                    {
                        // Reached only when exactly one element was picked and
                        // GetProvisionForVoidRelatedElementsIds returned false for it; a true
                        // result, or zero or several picks, falls to the message below.
                        provisionForVoidInstances.AddRange(elements.Select(element => element as FamilyInstance));
                    }
                    else
                    {
                        MessageBox.Show("Select only single manual provision for void element for structure void product selection.", AppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return false;
                    }
                }

                if (provisionForVoidInstances != null && provisionForVoidInstances.Any())
                {
                    // This first read feeds no later step directly, because the data is read again
                    // after the MEP pick.
                    ProvisionForVoids = provisionReader.ReadProvisionData(provisionForVoidInstances);

                    // The dialog shows until the user first confirms a document, and later only if
                    // the user asked to see it again.
                    if (initialShowDocumentSelection || showDocumentSelection)
                    {
                        DocumentSelectionForm documentSelectionForm = new DocumentSelectionForm(AppName, showDocumentSelection);

                        // If the dialog is cancelled, objectType keeps its previous value, which
                        // is Nothing until a document is first confirmed, so the command stops.
                        if (documentSelectionForm.ShowDialog() == DialogResult.OK)
                        {
                            initialShowDocumentSelection = false;
                            // A confirmed choice maps to picking in the current document or in a
                            // linked one; any other value leaves objectType as Nothing, which
                            // stops the command below.
                            switch (documentSelectionForm.DocumentSelection)
                            {
                                case DocumentSelection.Current:
                                    objectType = ObjectType.Element;
                                    break;
                                case DocumentSelection.Linked:
                                    objectType = ObjectType.LinkedElement;
                                    break;
                                default:
                                    objectType = ObjectType.Nothing;
                                    break;
                            }
                        }
                        // Stored even when the dialog is cancelled, so the next run shows the
                        // dialog again if this box was set.
                        showDocumentSelection = documentSelectionForm.ShowDialogAgain;
                    }

                    if (objectType == ObjectType.Nothing)
                    {
                        return false;
                    }

                    // Category ids for flexible and rigid pipes and ducts, cable trays and
                    // conduits, plus one category given by its raw number.
                    List<long> builtInCategoriesId = new List<long>
                            {
                                (long)BuiltInCategory.OST_FlexPipeCurves,
                                (long)BuiltInCategory.OST_PipeCurves,
                                (long)BuiltInCategory.OST_FlexDuctCurves,
                                (long)BuiltInCategory.OST_DuctCurves,
                                -2001240L,
                                (long)BuiltInCategory.OST_CableTray,
                                (long)BuiltInCategory.OST_Conduit
                            };

                    // Picks from the current or a linked document, following objectType.
                    List<Element> mepElements = RevitUtils.SelectSingleOrMultiple(
                        revitUiDoc,
                        new BuiltInCategoriesFilter(builtInCategoriesId),
                        AppName,
                        "Select single MEP instance for product selection. Cancel selection with ESC button.",
                        out bool selectionCanceled,
                        objectType);

                    if (selectionCanceled)
                    {
                        return false;
                    }
                    else if (mepElements == null || mepElements.Count != 1)
                    {
                        // A null result, an empty pick and a multiple pick each get their own
                        // message.
                        string errorMessage = string.Empty;
                        if (mepElements == null)
                            errorMessage = "Selection was not successful. Try again.";
                        else if (mepElements.Count == 0)
                            errorMessage = "Single MEP element needs to be selected for structure void product selection.";
                        else if (mepElements.Count > 1)
                            errorMessage = "Select only single MEP element for structure void product selection.";

                        MessageBox.Show(
                            errorMessage,
                            AppName,
                            MessageBoxButton.OK,
                            MessageBoxImage.Asterisk);

                        return false;
                    }

                    // Re-reads the provision data, takes its first and only entry, and adds the
                    // chosen MEP element's data to it by reference. The list is then reset to hold
                    // just that entry, so exactly one provision is serialized.
                    ProvisionForVoids = provisionReader.ReadProvisionData(provisionForVoidInstances);
                    ProvisionForVoid provisionForVoid = ProvisionForVoids.First();
                    provisionReader.AddMepElements(revitUiDoc.Document, mepElements.Select(e => e.UniqueId).ToList(), ref provisionForVoid);
                    ProvisionForVoids.Clear();
                    ProvisionForVoids.Add(provisionForVoid);

                    string operationData = JsonConvert.SerializeObject(ProvisionForVoids);
                    productSelection.OperationData = operationData;

                    return true;
                }

                // No provision instances were found, so the command stops without a message.
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Calls the base operation and succeeds only if product data came back and the first
        /// product has CustomData.
        /// </summary>
        public override bool StartOperation(params object[] parameters)
        {
            try
            {
                base.StartOperation(parameters);
                return productSelection.ProductDataSet != null
                    && productSelection.ProductDataSet.HasProductDatas()
                    && productSelection.ProductDataSet.ProductDataList.First().CustomData != null;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Installs using the document and the single provision set during the pre-operation.
        /// </summary>
        public override bool StartPostOperation(params object[] parameters)
        {
            try
            {
                ProductInstaller productInstaller = new ProductInstaller(revitUiDoc, AppName, productSelection.ProductDataSet, ProvisionForVoids);
                return productInstaller.Install(typeof(InsertForVoid));
            }
            catch
            {
                return false;
            }
        }
    }
}
