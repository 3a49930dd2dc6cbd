/*
 * Installs products, adds product data or Revit families to the active project's dataset, checks
 * whether a product is in that dataset and exports the dataset, returning a V1 to V5
 * ApiStatusCode. Each public method wraps its work in a ProductApiCommand built on the active UI
 * document and runs it through CommandExecuter.Instance.ExecuteCommand. The lambda body writes its
 * outcome into locals it captures, and the method reads them after ExecuteCommand returns. Most
 * bodies first set up a CRevMCEnvironmentManager through InitEnvironment or InitEnvironment2 and
 * stop when any of its three init steps fails. Those using InitEnvironment call finishOperation in
 * a finally block once past that check. The ref outputs newId and dataset are copied back to the
 * caller only when ExecuteCommand returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Autodesk.Revit.DB;

using Welvidor.BelviLix.API.V1;
using Welvidor.BelviLix.API.V2;
using Welvidor.BelviLix.API.V3;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Install;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.API
{
    /// <summary>
    /// A RelayCommand whose only constructor is private, so instances are created only by the
    /// static methods of this class. Each one carries the document, the body delegate and the
    /// CommandId that names the API call.
    /// </summary>
    class ProductApiCommand : RelayCommand
    {
        private ProductApiCommand(Document doc, Func<Document, bool> runFunc, CommandId cmdId) : 
            base(doc, runFunc, cmdId)
        {

        }
        
        /// <summary>
        /// Starts a product installation for the given part class, with preSel as the preselected
        /// product id. The result is Succeed when install.run returns true and Canceled otherwise,
        /// including when the environment cannot be initialised.
        /// </summary>
        public static V1.ApiStatusCode StartProductInstallation(int productClass, string preSel)
        {
            V1.ApiStatusCode apiStatus = V1.ApiStatusCode.Canceled;
            // The document is read from the active UI document when this method is called, and the
            // executor hands the same document back to the lambda through cmd.Document.
            ProductApiCommand cmd = new ProductApiCommand(RALBERENInteropModule.activeAddIn.UIApp.ActiveUIDocument.Document, (Document doc) =>
            {
                // The discipline is derived from the part class before the environment starts, and
                // it is passed to install.run.
                ViewDiscipline discipline = CRevCategory.viewDisciplineByPartClass(productClass);
                bool appInit = false, prjInit = false, operInit = false;
                
                CRevMCEnvironmentManager environment = InitEnvironment(doc, out appInit, out prjInit, out operInit);
                                       
                // If any of the three steps failed, the body returns before the try block, so
                // finishOperation is not called and apiStatus keeps its initial value.
                if (!appInit || !prjInit || !operInit)
                {
                    return false;
                }

                try
                {
                    CRevProductInstall install = new CRevProductInstall(doc);
                    install.preDefinedPartClass = productClass;
                    install.preDefinedProductId = preSel;
                    apiStatus = install.run(discipline, false) ? V1.ApiStatusCode.Succeed : V1.ApiStatusCode.Canceled;


                    // The body returns true whether the installation succeeded or was canceled.
                    // The real outcome is carried only by apiStatus.
                    return true;
                }
                finally
                {
                    // Closes the operation opened by initOperation whether install.run returns or
                    // throws.
                    environment.finishOperation();
                }
            }, CommandId.API_StartProductInstallation);
            // apiStatus is set inside the command body, so it must be read after ExecuteCommand.
            // If the body never runs or the environment fails to initialise, Canceled is returned.
            CommandExecuter.Instance.ExecuteCommand(cmd, cmd.Document);
            return apiStatus;
        }

        /// <summary>
        /// Same flow as the V1 overload, but it also preselects the variant preSel2, and a false
        /// result from install.run maps to OperationFailed instead of Canceled.
        /// </summary>
        public static V4.ApiStatusCode StartProductInstallation(int productClass, string preSel, string preSel2)
        {
            V4.ApiStatusCode apiStatus = V4.ApiStatusCode.OperationFailed;
            ProductApiCommand cmd = new ProductApiCommand(RALBERENInteropModule.activeAddIn.UIApp.ActiveUIDocument.Document, (Document doc) =>
            {
                ViewDiscipline discipline = CRevCategory.viewDisciplineByPartClass(productClass);
                bool appInit = false, prjInit = false, operInit = false;

                CRevMCEnvironmentManager environment = InitEnvironment(doc, out appInit, out prjInit, out operInit);

                if (!appInit || !prjInit || !operInit)
                {
                    return false;
                }

                try
                {
                    CRevProductInstall install = new CRevProductInstall(doc);
                    install.preDefinedPartClass = productClass;
                    install.preDefinedProductId = preSel;
                    install.preDefinedVariantId = preSel2;
                    // Set to an empty string explicitly, so this overload never passes a
                    // properties payload to the installer.
                    install.preDefinedPropertiesXML = string.Empty;
                    apiStatus = install.run(discipline, false) ? V4.ApiStatusCode.Succeed : V4.ApiStatusCode.OperationFailed;


                    return true;
                }
                finally
                {
                    environment.finishOperation();
                }
            }, CommandId.API_StartProductInstallationV4);
            CommandExecuter.Instance.ExecuteCommand(cmd, cmd.Document);
            return apiStatus;
        }

        /// <summary>
        /// Same as the V4 overload, but it forwards preDefinedProperties to the installer after
        /// checking that the XML deserialises.
        /// </summary>
        public static V5.ApiStatusCode StartProductInstallation(int productClass, string preSel, string preSel2, string preDefinedProperties)
        {
            V5.ApiStatusCode apiStatus = V5.ApiStatusCode.OperationFailed;
            // The properties XML is checked before any command is built. A malformed payload then
            // returns InvalidXMLProductData without touching the document or starting an environment.
            // Null or empty input skips the check and is passed on as is.
            if (!string.IsNullOrEmpty(preDefinedProperties))
            {
                // The deserialised object serves only as a check. The raw preDefinedProperties
                // string, not attValues, is what later reaches the installer.
                MCREVAPIProductPropertiesItemArray attValues = new MCREVAPIProductPropertiesItemArray();
                try
                {
                    attValues = CXmlSerializeUtils.DeserializeObject<MCREVAPIProductPropertiesItemArray>(preDefinedProperties, null);
                }
                catch (Exception)
                {
                    // Any exception thrown during deserialisation maps to InvalidXMLProductData,
                    // not only XML format errors.
                    apiStatus = V5.ApiStatusCode.InvalidXMLProductData;
                    return apiStatus;
                }
                // A deserialiser that returns null without throwing is treated the same as
                // malformed XML.
                if (attValues == null)
                {
                    apiStatus = V5.ApiStatusCode.InvalidXMLProductData;
                    return apiStatus;
                }

            }
            ProductApiCommand cmd = new ProductApiCommand(RALBERENInteropModule.activeAddIn.UIApp.ActiveUIDocument.Document, (Document doc) =>
            {
                ViewDiscipline discipline = CRevCategory.viewDisciplineByPartClass(productClass);
                bool appInit = false, prjInit = false, operInit = false;

                CRevMCEnvironmentManager environment = InitEnvironment(doc, out appInit, out prjInit, out operInit);

                if (!appInit || !prjInit || !operInit)
                {
                    return false;
                }

                try
                {
                    CRevProductInstall install = new CRevProductInstall(doc);
                    install.preDefinedPartClass = productClass;
                    install.preDefinedProductId = preSel;
                    install.preDefinedVariantId = preSel2;
                    // This passes the string as received. A null or empty value skipped validation
                    // above and is forwarded unchanged.
                    install.preDefinedPropertiesXML = preDefinedProperties;
                    apiStatus = install.run(discipline, false) ? V5.ApiStatusCode.Succeed : V5.ApiStatusCode.OperationFailed;


                    return true;
                }
                finally
                {
                    environment.finishOperation();
                }
            }, CommandId.API_StartProductInstallationV5);
            CommandExecuter.Instance.ExecuteCommand(cmd, cmd.Document);
            return apiStatus;
        }

        /// <summary>
        /// Adds product data to current dataset.
        /// </summary>
        /// <param name="qpdFile">Product data memory stream. Actual file type must be qpd (deviceFile: DataFileInfo)</param>
        /// <param name="productClass">Product class id</param>
        /// <param name="newId">Product id if added, unchanged if not</param>
        /// <returns>Operation status</returns>
        public static V1.ApiStatusCode AddProductToDataset(MemoryStream qpdFile, int productClass, string deviceType, ref string newId)
        {
            // Both argument checks throw before any command is built, so a null stream or an empty
            // id never reaches the dialogs.
            if (qpdFile == null) { throw new ArgumentNullException("Product data is missing."); }

            if (string.IsNullOrEmpty(newId)) { throw new ArgumentException("Product id is missing."); }

            V1.ApiStatusCode status = V1.ApiStatusCode.Canceled;
            
            // A ref parameter cannot be captured by a lambda in C#, so the id is copied into a
            // local that the dialog may change. It is copied back only after a successful run.
            string newIdLocal = newId;
            ProductApiCommand cmd = new ProductApiCommand(RALBERENInteropModule.activeAddIn.UIApp.ActiveUIDocument.Document, (Document doc) =>
            {
                // The part class is checked inside the body against the full allowed list, so
                // ProductClassNotSupported is reported only if the executor actually runs the
                // body.
                if (!CRevCategory.allowedQpdPartClasses(qpdPartClassCheckCall.all).Contains(productClass))
                {
                    status = V1.ApiStatusCode.ProductClassNotSupported;
                    return false;
                }

                bool appInit = false, prjInit = false, operInit = false;

                CRevMCEnvironmentManager environment = InitEnvironment(doc, out appInit, out prjInit, out operInit);
                    
                // On environment failure the body returns false and status stays Canceled, so the
                // caller cannot tell it apart from a user cancel.
                if (!appInit || !prjInit || !operInit)
                {
                    return false;
                }

                try
                {
                    CRevDocument document = CRevDocument.get(doc);

                    // Part classes 333 and 371 use the pipe-series dialog. That dialog does not
                    // receive deviceType or the id, so newIdLocal is still the caller's value when
                    // it is written back.
                    if (productClass == 333 || productClass == 371)
                    {
                        // A return value of -1 from the dialog is treated as a cancel, and any
                        // other value counts as success.
                        if (CRevDocumentUtil.showPipeSeriesDlg(document, productClass, qpdFile) == -1)
                        {
                            status = V1.ApiStatusCode.Canceled;
                            return false;
                        }
                    }
                    else
                    {
                        // The dataset properties dialog gets the id by ref and may replace it. For
                        // example, if the caller passes "P1" and the dialog sets "P2", the caller
                        // receives "P2" after a successful run.
                        if (CRevDocumentUtil.showDatasetPropertiesNewDlg(document, productClass, deviceType, ref newIdLocal, qpdFile) == -1)
                        {
                            status = V1.ApiStatusCode.Canceled;
                            return false;
                        }
                    }
                    status = V1.ApiStatusCode.Succeed;
                    return true;
                }
                finally
                {
                    environment.finishOperation();
                }
            }, CommandId.API_AddProductToDataset);
            // The caller's newId changes only if the body returned true. On every failure path the
            // original value is kept.
            if (CommandExecuter.Instance.ExecuteCommand(cmd, cmd.Document))
            {
                newId = newIdLocal;
            }
            return status;
        }

        /// <summary>
        /// Adds an existing project family to the dataset through the private helper. It then
        /// refreshes the family's 2D symbols, writes the product parameters onto its first symbol
        /// in a transaction, and deletes the temporary .rfa file the helper saved.
        /// </summary>
        public static V2.ApiStatusCode AddFamilyToDatasetAndReload(string familyName, int productClass, string deviceType, ref string newId)
        {
            if (String.IsNullOrEmpty(familyName))
            {
                throw new ArgumentNullException("Family name is null or empty.");
            }

            // This check uses the full allowed list, and the helper also requires the class to be
            // in the fabProNaming list, so a class must pass both.
            if (!CRevCategory.allowedQpdPartClasses(qpdPartClassCheckCall.all).Contains(productClass))
            {
                return V2.ApiStatusCode.ProductClassNotSupported;
            }

            V2.ApiStatusCode status = V2.ApiStatusCode.Canceled;
            // A null id becomes an empty string instead of raising an exception as
            // AddProductToDataset does. The dialog in the helper can fill it in.
            string newIdLocal = newId ?? string.Empty;

            ProductApiCommand cmd = new ProductApiCommand(RALBERENInteropModule.activeAddIn.UIApp.ActiveUIDocument.Document, (Document doc) =>
            {

                string thirdPartyFilename = string.Empty;

                Family familyElem = null;
                BuiltInCategory builtInCategory = BuiltInCategory.INVALID;

                // The helper fills familyElem, builtInCategory and thirdPartyFilename and may
                // update newIdLocal. It calls finishOperation before returning, so every step
                // below runs after the environment operation has ended.
                V2.ApiStatusCode statusTmpl = AddFamilyToDataset(doc, familyName, productClass, deviceType, ref newIdLocal, ref familyElem, ref builtInCategory, ref thirdPartyFilename);
                if (statusTmpl != V2.ApiStatusCode.Succeed)
                {
                    status = statusTmpl;
                    return false;
                }

                // Any symbol in the returned list aborts with OperationAborted. A null list
                // passes, because null?.Count > 0 evaluates to false.
                List<FamilySymbol> unchangableTypes = familyElem.SymbolsPermissionToEdit(false);
                if (unchangableTypes?.Count > 0)
                {
                    status = V2.ApiStatusCode.OperationAborted;
                    return false;
                }

                // reload symbol here (parameter values changed)
                FamilySymbol saveSym = familyElem.GetFamilySymbolIds().Select(id => doc.GetElement(id) as FamilySymbol).FirstOrDefault();
                // Only the first symbol id of the family is used. If that element is not a
                // FamilySymbol, the 'as' cast yields null and the call aborts.
                if (saveSym == null)
                {
                    status = V2.ApiStatusCode.OperationAborted;
                    return false;
                }

                CRevProduct product = null;
                CRevDocument document = CRevDocument.get(doc);
                // The product starts as null and is filled through ref from the dataset, looked up
                // by part class, family name, symbol name and the id the dialog returned.
                CRevProduct.fetchMrvDataFromDataset(document, ref product, productClass, familyName, saveSym.Name, newIdLocal);
                // The family is passed by ref and may be replaced, so the symbol is looked up
                // again from familyElem afterwards instead of reusing saveSym.
                product.update2DSymbols(document, productClass, ref familyElem, true, true);

                // reload symbol due to above change
                saveSym = familyElem.GetFamilySymbolIds().Select(id => doc.GetElement(id) as FamilySymbol).FirstOrDefault();
                CRevElement cElement = new CRevElement(saveSym);

                // Revit allows element parameters to be changed only inside an open Transaction,
                // so the writes are wrapped in Start and Commit.
                using (Transaction tr = new Transaction(doc, CRevString.localStr(62324, "Set Parameters")))
                {
                    tr.Start();
                    product.setSymbolParameters(cElement);
                    tr.Commit();
                }

                // The temporary .rfa path was built by the helper from the temp folder and the
                // family name. It is removed once the parameters are set.
                File.Delete(thirdPartyFilename);
                status = V2.ApiStatusCode.Succeed;
                return true;
            }, CommandId.API_AddExistingProductToDatasetAndLoadToProject);
            if (CommandExecuter.Instance.ExecuteCommand(cmd, cmd.Document))
            {
                newId = newIdLocal;
            }
            return status;
        }
        /// <summary>
        /// Runs the same helper as AddFamilyToDatasetAndReload but stops after the dataset dialog.
        /// It does not refresh symbols or set parameters.
        /// </summary>
        public static V2.ApiStatusCode AddFamilyToDataset(string familyName, int productClass, string deviceType, ref string newId)
        {
            if (String.IsNullOrEmpty(familyName))
            {
                throw new ArgumentNullException("Family name is null or empty.");
            }

            if (!CRevCategory.allowedQpdPartClasses(qpdPartClassCheckCall.all).Contains(productClass))
            {
                return V2.ApiStatusCode.ProductClassNotSupported;
            }

            V2.ApiStatusCode status = V2.ApiStatusCode.Canceled;
            string newIdLocal = newId ?? string.Empty;

            ProductApiCommand cmd = new ProductApiCommand(RALBERENInteropModule.activeAddIn.UIApp.ActiveUIDocument.Document, (Document doc) =>
            {

                string thirdPartyFilename = string.Empty;

                Family familyElem = null;
                BuiltInCategory builtInCategory = BuiltInCategory.INVALID;

                V2.ApiStatusCode statusTmpl = AddFamilyToDataset(doc, familyName, productClass, deviceType, ref newIdLocal, ref familyElem, ref builtInCategory, ref thirdPartyFilename);
                if (statusTmpl != V2.ApiStatusCode.Succeed)
                {
                    status = statusTmpl;
                    return false;
                }
                status = V2.ApiStatusCode.Succeed;
                return true;

            }, CommandId.API_AddExistingProductToDataset);
            if (CommandExecuter.Instance.ExecuteCommand(cmd, cmd.Document))
            {
                newId = newIdLocal;
            }
            return status;
        }

        /// <summary>
        /// Runs inside a command body. It checks the class against the fabProNaming list, then
        /// finds the named family in the first category allowed for the class. It saves that family
        /// to a temporary .rfa and opens the dataset properties dialog on that file, returning the
        /// family, category and file path through ref.
        /// </summary>
        private static V2.ApiStatusCode AddFamilyToDataset(Document doc, string familyName, int productClass, string deviceType, ref string newId, ref Family familyElement, ref BuiltInCategory builtInCategory, ref string thirdPartyFilename)
        {
            if (!CRevCategory.allowedQpdPartClasses(qpdPartClassCheckCall.fabProNaming).Contains(productClass))
            {
                return V2.ApiStatusCode.ProductClassNotSupported;
            }

            // The int part class is cast to MagiQpdSrv.partClassId to look up the Revit categories
            // allowed for it. An empty list means the class cannot be handled.
            List<BuiltInCategory> builtInCategories = CRevCategory.allowedCategoriesByPartClass((MagiQpdSrv.partClassId)productClass);
            if (!builtInCategories.Any())
            {
                return V2.ApiStatusCode.ProductClassNotSupported;
            }
            // The first allowed category is the one searched first and is reported back when the
            // family is found there.
            builtInCategory = builtInCategories.FirstOrDefault();

            bool appInit = false, prjInit = false, operInit = false;

            CRevMCEnvironmentManager environment = InitEnvironment(doc, out appInit, out prjInit, out operInit);

            if (!appInit || !prjInit || !operInit)
            {
                // A failed environment initialisation is reported as OperationAborted here, not as
                // Canceled. Callers only see that status code.
                return V2.ApiStatusCode.OperationAborted;
            }

            try
            {
                CRevDocument document = CRevDocument.get(doc);
                // Looks up the family by category and name, and yields null when no match exists.
                familyElement = ElementIter.Family(doc, builtInCategory, familyName);

                // For part class 210, the lookup falls back to duct accessories and then to
                // mechanical equipment, and builtInCategory follows each attempt. For example, a
                // family found only under mechanical equipment returns OST_MechanicalEquipment. If
                // none match, the category is left as mechanical equipment and NotFound is
                // returned.
                if (productClass == 210)
                {
                    if (familyElement == null)
                    {
                        familyElement = ElementIter.Family(doc, BuiltInCategory.OST_DuctAccessory, familyName);
                        builtInCategory = BuiltInCategory.OST_DuctAccessory;
                    }
                    if (familyElement == null)
                    {
                        familyElement = ElementIter.Family(doc, BuiltInCategory.OST_MechanicalEquipment, familyName);
                        builtInCategory = BuiltInCategory.OST_MechanicalEquipment;
                    }
                }

                if (familyElement == null)
                {
                    return V2.ApiStatusCode.NotFound;
                }

                string tmplPath = StaticUtils.getTempPath();
                string tmplFile = familyName + ".rfa";
                // Built before saving, so the caller receives the path even when the save fails.
                // For example, a family named "Valve" gives the temp path, a backslash, then
                // "Valve.rfa".
                thirdPartyFilename = tmplPath + "\\" + tmplFile;

                // Only a result of 1 from saveFamilyToDisk counts as success, and any other value
                // aborts.
                if (CRevUtil.saveFamilyToDisk(familyElement, tmplPath, tmplFile, true) != 1)
                {
                    return V2.ApiStatusCode.OperationAborted;
                }

                // Unlike the qpd overloads, this overload of the dialog receives the saved family
                // file path and can update newId through ref.
                if (CRevDocumentUtil.showDatasetPropertiesNewDlg(document, productClass, deviceType, ref newId, thirdPartyFilename) == -1)
                {
                    return V2.ApiStatusCode.Canceled;
                }
                return V2.ApiStatusCode.Succeed;
            }
            finally
            {
                environment.finishOperation();
            }
        }

        /// <summary>
        /// Checks whether a product id exists in the dataset for a supported class, using the
        /// smaller environment from InitEnvironment2. Succeed only means the lookup ran.
        /// </summary>
        public static V3.ApiStatusCode ProductExistsInDataset(string productId, int productClass, ref bool exists)
        {
            if (!CRevCategory.allowedQpdPartClasses(qpdPartClassCheckCall.all).Contains(productClass))
            {
                return V3.ApiStatusCode.ProductClassNotSupported;
            }

            V3.ApiStatusCode status = V3.ApiStatusCode.NotFound;
            // The chained assignment resets the caller's flag to false and seeds the local copy
            // the lambda captures, because the ref parameter itself cannot be captured.
            bool doesExists = exists = false;
            ProductApiCommand cmd = new ProductApiCommand(RALBERENInteropModule.activeAddIn.UIApp.ActiveUIDocument.Document, (Document doc) =>
            {
                bool appInit = false, prjInit = false, operInit = false;

                CRevMCEnvironmentManager environment = InitEnvironment2(doc, out appInit, out prjInit, out operInit);

                if (!appInit || !prjInit || !operInit)
                {
                    // The three flags are logged as a warning so that the failing initialisation
                    // step can be identified from the trace.
                    MTrace.WriteLine(MTrace.Warning, string.Format("Couldn't init enviroment: appInit={0}, prjInit={1}, operInit={2}", appInit, prjInit, operInit));
                    return false;
                }

                // productFoundFromDataset sets doesExists through ref, and its return value
                // becomes the command result that decides between Succeed and NotFound.
                if (CRevDatasetUtils.productFoundFromDataset(doc, productId, productClass, ref doesExists))
                {
                    return true;
                }
                return false;
            }, CommandId.API_ProductExistsInDataset);
            // Succeed means only that the lookup ran. The actual answer is in exists, and NotFound
            // covers every failure, including an environment that could not be initialised.
            if (CommandExecuter.Instance.ExecuteCommand(cmd, cmd.Document))
            {
                status = V3.ApiStatusCode.Succeed;
            }
            // This is written on every path, so a failed lookup leaves exists false.
            exists = doesExists;
            return status;
        }

        /// <summary>
        /// Get current dataset.
        /// </summary>
        /// <param name="dataset">Dataset memory stream</param>
        /// <returns>Operation status</returns>
        public static V3.ApiStatusCode GetDataset(ref MemoryStream dataset)
        {
            // Writes the current dataset into a new stream. The caller's stream is replaced only
            // on success and left untouched on every failure.
            V3.ApiStatusCode status = V3.ApiStatusCode.NotFound;
            MemoryStream ms = null;
            ProductApiCommand cmd = new ProductApiCommand(RALBERENInteropModule.activeAddIn.UIApp.ActiveUIDocument.Document, (Document doc) =>
            {
                bool appInit = false, prjInit = false, operInit = false;

                CRevMCEnvironmentManager environment = InitEnvironment2(doc, out appInit, out prjInit, out operInit);

                if (!appInit || !prjInit || !operInit)
                {
                    MTrace.WriteLine(MTrace.Warning, string.Format("Couldn't init enviroment: appInit={0}, prjInit={1}, operInit={2}", appInit, prjInit, operInit));
                    return false;
                }

                // The stream is created or filled by writeDatasetToMemoryStream through ref on the
                // captured ms, which starts as null.
                if (CRevDatasetUtils.writeDatasetToMemoryStream(doc, ref ms))
                {
                    return true;
                }
                return false;
            }, CommandId.API_GetDataset);
            if (CommandExecuter.Instance.ExecuteCommand(cmd, cmd.Document))
            {
                dataset = ms;
                status = V3.ApiStatusCode.Succeed;
            }
            return status;
        }

        /// <summary>
        /// Adds product data to current dataset.
        /// </summary>
        /// <param name="qpdFile">Product data memory stream. Actual file type must be qpd (deviceFile: DataFileInfo)</param>
        /// <param name="productClass">Product class id</param>
        /// <param name="newId">Product id if added</param>
        /// <param name="xmlAttributes">XML productAttributeValues</param>
        /// <param name="hideDialog">Hide dataset properties dialog</param>
        /// <returns>Operation status</returns>
        public static V4.ApiStatusCode AddProductToDataset(MemoryStream qpdFile, int productClass, string deviceType, ref string newId, string xmlAttributes, bool hideDialog)
        {
            // V4 form of AddProductToDataset. It can hide the dataset dialog, in which case it
            // first validates xmlAttributes according to the part class.
            if (qpdFile == null) { throw new ArgumentNullException("Product data is missing."); }

            if (string.IsNullOrEmpty(newId)) { throw new ArgumentException("Product id is missing."); }

            // OperationFailed is the starting value, so it is also returned when the environment
            // cannot be initialised.
            V4.ApiStatusCode status = V4.ApiStatusCode.OperationFailed;

            string newIdLocal = newId;
            ProductApiCommand cmd = new ProductApiCommand(RALBERENInteropModule.activeAddIn.UIApp.ActiveUIDocument.Document, (Document doc) =>
            {
                if (!CRevCategory.allowedQpdPartClasses(qpdPartClassCheckCall.all).Contains(productClass))
                {
                    status = V4.ApiStatusCode.ProductClassNotSupported;
                    return false;
                }

                bool appInit = false, prjInit = false, operInit = false;

                CRevMCEnvironmentManager environment = InitEnvironment(doc, out appInit, out prjInit, out operInit);

                if (!appInit || !prjInit || !operInit)
                {
                    return false;
                }

                try
                {
                    CRevDocument document = CRevDocument.get(doc);

                    // Pipe-series classes ignore xmlAttributes and hideDialog entirely, and a
                    // cancel in their dialog maps to OperationFailed.
                    if (productClass == 333 || productClass == 371)
                    {
                        if (CRevDocumentUtil.showPipeSeriesDlg(document, productClass, qpdFile) == -1)
                        {
                            status = V4.ApiStatusCode.OperationFailed;
                            return false;
                        }
                    }
                    else
                    {
                        // Validation runs only when the dialog is hidden. With the dialog shown,
                        // xmlAttributes is passed on without any check.
                        if (hideDialog)
                        {
                            //product validations
                            if (!string.IsNullOrEmpty(xmlAttributes))
                            {
                                // These classes need an AID_ADDITIONALSYMBOL item with a non-empty
                                // value. For example, class 202 with XML that lacks that item
                                // returns AdditionalSymbolWasNotFound before the dialog call.
                                if (productClass == 201 || productClass == 202 || productClass == 207 || productClass == 208 || productClass == 210 || productClass == 401 || productClass == 402)
                                {
                                    try
                                    {
                                        CRevDatasetAttributeItemArray attArray = new CRevDatasetAttributeItemArray();
                                        attArray = CXmlSerializeUtils.DeserializeObject<CRevDatasetAttributeItemArray>(xmlAttributes, null);

                                        bool foundAttribute = false;
                                        // If deserialisation yields null, or the item set is null,
                                        // the XML is as invalid as XML that does not deserialise.
                                        if (attArray?.datasetAttributeItemSet == null)
                                        {
                                            status = V4.ApiStatusCode.InvalidXMLProductData;
                                            return false;
                                        }
                                        foreach (CRevDatasetAttributeItem i in attArray.datasetAttributeItemSet)
                                        {
                                            // The name must match exactly, because string == in C#
                                            // is an ordinal, case-sensitive comparison. The first
                                            // match ends the search.
                                            if (i.name == "AID_ADDITIONALSYMBOL" && !string.IsNullOrEmpty(i.attributeValueString))
                                            {
                                                foundAttribute = true;
                                                break;
                                            }
                                        }
                                        if (!foundAttribute) //additionalSymbolId
                                        {
                                            status = V4.ApiStatusCode.AdditionalSymbolWasNotFound;
                                            return false;
                                        }
                                    }
                                    catch (InvalidOperationException) //invalid xml
                                    {
                                        // Only InvalidOperationException is mapped to
                                        // InvalidXMLProductData here. Other exceptions leave the
                                        // body after finishOperation runs.
                                        status = V4.ApiStatusCode.InvalidXMLProductData;
                                        return false;
                                    }
                                }
                                else if (productClass != CRevDatasetUtils.SymbolPartClass)
                                {
                                    // Every other class except SymbolPartClass needs a non-empty
                                    // AID_REF2DSYMBOL_ item, otherwise the result is
                                    // SymbolWasNotFound. SymbolPartClass with non-empty XML goes
                                    // to the dialog without any attribute check.
                                    try
                                    {
                                        CRevDatasetAttributeItemArray attArray = new CRevDatasetAttributeItemArray();
                                        attArray = CXmlSerializeUtils.DeserializeObject<CRevDatasetAttributeItemArray>(xmlAttributes, null);

                                        bool foundAttribute = false;
                                        if (attArray?.datasetAttributeItemSet == null)
                                        {
                                            status = V4.ApiStatusCode.InvalidXMLProductData;
                                            return false;
                                        }
                                        foreach (CRevDatasetAttributeItem i in attArray.datasetAttributeItemSet)
                                        {
                                            if (i.name == "AID_REF2DSYMBOL_" && !string.IsNullOrEmpty(i.attributeValueString))
                                            {
                                                foundAttribute = true;
                                                break;
                                            }
                                        }
                                        if (!foundAttribute) //refIcon
                                        {
                                            status = V4.ApiStatusCode.SymbolWasNotFound;
                                            return false;
                                        }
                                    }
                                    catch (InvalidOperationException) //invalid xml
                                    {
                                        status = V4.ApiStatusCode.InvalidXMLProductData;
                                        return false;
                                    }
                                }
                            }
                            else if (productClass != CRevDatasetUtils.SymbolPartClass)
                            {
                                // A hidden dialog with no XML is allowed only for SymbolPartClass.
                                // Every other class, including those listed above, gets
                                // InvalidXMLProductData.
                                status = V4.ApiStatusCode.InvalidXMLProductData;
                                return false;
                            }

                        }
                        
                        // xmlAttributes and hideDialog are forwarded so the dialog can apply the
                        // attributes without being shown. A return value of -1 maps to
                        // OperationFailed.
                        if (CRevDocumentUtil.showDatasetPropertiesNewDlg(document, productClass, deviceType, ref newIdLocal, qpdFile, xmlAttributes, hideDialog) == -1)
                        {
                            status = V4.ApiStatusCode.OperationFailed;
                            return false;
                        }
                    }
                    status = V4.ApiStatusCode.Succeed;
                    return true;
                }
                finally
                {
                    environment.finishOperation();
                }
            }, CommandId.API_AddProductToDatasetV4);
            if (CommandExecuter.Instance.ExecuteCommand(cmd, cmd.Document))
            {
                newId = newIdLocal;
            }
            return status;
        }
        /// <summary>
        /// Builds an environment with four demands: the dataset, a save demand with its save-needed
        /// key enabled, virtual data categories and the PROCONDITIONS property array. It then runs
        /// the application, project and operation init steps in that order. The manager is returned
        /// so the caller can call finishOperation after its work.
        /// </summary>
        private static CRevMCEnvironmentManager InitEnvironment(Document doc, out bool appInit, out bool prjInit, out bool operInit)
        {

            CRevDefaultEnvDemandProvider environmentProvider = new CRevDefaultEnvDemandProvider();
            IRevEnvironmentDemand datasetDemand = CRevDatasetDemand.create(true, false);
            CRevVirtualDataCateroryDemand virtualDemand = new CRevVirtualDataCateroryDemand();
            CRevPropertyArrayDemand propertiesDemand = new CRevPropertyArrayDemand();
            propertiesDemand.requiredArrays.Add(PropertyArrayId.PROCONDITIONS);
            CRevDatasetSaveDemand saveDemand = new CRevDatasetSaveDemand();
            saveDemand.enableSaveNeeded("12002");

            environmentProvider.environmentDemands.Add(datasetDemand);
            environmentProvider.environmentDemands.Add(saveDemand);
            environmentProvider.environmentDemands.Add(virtualDemand);
            environmentProvider.environmentDemands.Add(propertiesDemand);

            CRevMCEnvironmentManager environment = new CRevMCEnvironmentManager(doc);
            // Each step runs even when an earlier one failed. The caller receives all three flags
            // and decides what to do.
            appInit = environment.initApplication(environmentProvider);
            prjInit = environment.initProject();
            operInit = environment.initOperation(environmentProvider);
            return environment;
        }
        /// <summary>
        /// A smaller environment with only the dataset demand, enough for the read-only lookup and
        /// export. It uses the same three init steps in the same order.
        /// </summary>
        private static CRevMCEnvironmentManager InitEnvironment2(Document doc, out bool appInit, out bool prjInit, out bool operInit)
        {
            CRevDefaultEnvDemandProvider environmentProvider = new CRevDefaultEnvDemandProvider();
            IRevEnvironmentDemand datasetDemand = CRevDatasetDemand.create(true, false);
            environmentProvider.environmentDemands.Add(datasetDemand);

            CRevMCEnvironmentManager environment = new CRevMCEnvironmentManager(doc);
            appInit = environment.initApplication(environmentProvider);
            prjInit = environment.initProject();
            operInit = environment.initOperation(environmentProvider);
            return environment;
        }
    }
}
