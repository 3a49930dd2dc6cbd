/*
 * Creates or updates a generic AHU family instance in the active Revit project from data entered
 * in a dialog. runCommand shows the dialog through GenericAHUDirector, keeps its GenericAHUData in
 * _GAHUData, and then calls installAHU, which does all its work inside one transaction group.
 * installAHU either renames the family and type of an existing instance found by RevitID, or loads
 * the template .rfa into a new uniquely named family, sizes it and asks the user to place it. It
 * then writes the dimensions and stored data on the instance and queues a classification update
 * through an external event, passing it data through two static fields. Finally the group is
 * assimilated into a single undo step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using System.Runtime.InteropServices;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Structure.StructuralSections;
using Autodesk.Revit.DB.ExtensibleStorage;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;

using Autodesk.Windows;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.ApplicationServices;

//MCREV specific usings
using SelvaLin;
using BelviLix.Plugins.Features1.UI;
using NorroVan.Utils;

namespace Welvidor.BelviLix.Features1
{
    public partial class GAHUInterface
    {

        /// <summary>
        /// These are captured once in the constructor, and every transaction below targets _doc,
        /// the document that was active when this object was built.
        /// </summary>
        UIApplication _uiApp;
        UIDocument _uiDoc;
        Document _doc;
        /// <summary>
        /// This is set only when the dialog is confirmed in showUI, and installAHU and the helpers
        /// it calls read it, so runCommand must pass through showUI first.
        /// </summary>
        GenericAHUData _GAHUData;
        string _templateRfaPath;
        string _excelTemplate;
        ExternalEventHelper _externalEventHelper;

        public GAHUInterface(string templateRfaPath, string excelTemplate, UIApplication uiApp)
        {
            _uiApp = uiApp;
            _uiDoc = uiApp.ActiveUIDocument;
            _doc = _uiDoc.Document;
            _externalEventHelper = new ExternalEventHelper(_uiApp);
            _templateRfaPath = templateRfaPath;
            _excelTemplate = excelTemplate;
        }

        /// <summary>
        /// Returns null when the dialog is cancelled; otherwise it returns whatever installAHU
        /// returns, which is null on any failure.
        /// </summary>
        public FamilyInstance runCommand()
        {

            if (!showUI())
                return null;

            return installAHU();
        }

        private bool showUI()
        {
            bool result = false;
            // The Revit main window handle is passed so the dialog opens owned by it.
            IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;

            GenericAHUDirector director = new GenericAHUDirector(_uiDoc, _excelTemplate, _externalEventHelper);
            result = director.showDialog(handle);
            // On cancel, _GAHUData keeps its previous value, which is null for a fresh object.
            if (result)
                _GAHUData = director.GetGenericAHUData();

            return result;
        }

        /// <summary>
        /// Writes the dialog's sizes onto the instance's own parameters and stores the full data on
        /// it in one transaction. On failure it rolls back and rethrows, so installAHU can roll
        /// back the whole group.
        /// </summary>
        private void UpdateGAHUInstanceData(FamilyInstance fi)
        {
            Transaction transaction = new Transaction(_doc);
            Exception exception = null;
            try
            {
                if (transaction.Start("Create Instance") == TransactionStatus.Started)
                {
                    // Each dimension is divided by CRevConstants.feetToMM before it is set,
                    // because Revit holds lengths internally in feet, so the dialog values are
                    // treated as millimetres.
                    RevitCommon.SetValue<Double>(fi, GAHUPredefined.AHULengthStr, _GAHUData.Length / CRevConstants.feetToMM);
                    RevitCommon.SetValue<Double>(fi, GAHUPredefined.AHUWidthStr, _GAHUData.Width / CRevConstants.feetToMM);
                    RevitCommon.SetValue<Double>(fi, GAHUPredefined.AHUHeightStr, _GAHUData.Height / CRevConstants.feetToMM);
                    // Regenerating here applies the new sizes to the element before its data is
                    // saved.
                    fi.Document.Regenerate();
                    /* Save GenericAHUData */
                    GAHUDataUtility.SaveGenericAHUData(fi, _GAHUData);
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                /* Roll Back transaction */
                if(transaction.HasStarted())
                    transaction.RollBack();
                throw exception;
            }
        }

        /// <summary>
        /// Loads the template .rfa as a new family called familyName, picks one of its types and
        /// renames that type from the unit name and size. It then opens the family, sets its
        /// length, width and height parameters, and loads it back over the project copy. Returns
        /// the type, or null when no type was found.
        /// </summary>
        private FamilySymbol CreateGAHUSymbol(string familyName)
        {
            FamilySymbol selectedFamilySymbol = null;
            
            Family f = null;
            string symbol_name = null;

            /* Load .rfa file. Create-Symbol and generic-AHU-rule update */
            Transaction transaction_create_rfa = new Transaction(_doc);
            Exception exception = null;
            ElementId id = null; Element elem = null; 
            try
            {
                if (transaction_create_rfa.Start("Create Symbol") == TransactionStatus.Started)
                {
                    /* Load Rfa */
                    f = null;
                    _doc.LoadFamily(_templateRfaPath, out f);
                    f.Name = familyName;

                    // The type named Size1 (in any case) is preferred; without it, the loop ends
                    // holding the element for the last id, so some other type is used.
                    foreach (var symbolId in f.GetFamilySymbolIds())
                    {
                        id = symbolId;
                        elem = _doc.GetElement(id);
                        selectedFamilySymbol = elem as FamilySymbol;
                        if (selectedFamilySymbol != null && selectedFamilySymbol.Name.Equals("Size1", StringComparison.OrdinalIgnoreCase))
                            break;
                    }
                    if (selectedFamilySymbol != null)
                    {

                        RevitCommon.SetValue<int>(selectedFamilySymbol, "magiPartTypeId", 210);

                        /* Update generic AHU paramater */
                        selectedFamilySymbol.Activate();
                        // For example, UnitName AHU1 with sizes 2000, 1000 and 1500 gives
                        // AHU1_2000x1000x1500.
                        symbol_name = String.Format("{0}_{1}x{2}x{3}", _GAHUData.UnitName, _GAHUData.Length.ToString(), _GAHUData.Width.ToString(), _GAHUData.Height.ToString());
                        selectedFamilySymbol.Name = symbol_name;

                        transaction_create_rfa.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                if (transaction_create_rfa.HasStarted())
                    transaction_create_rfa.RollBack();
                // The exception is rethrown so installAHU rolls back its transaction group.
                throw exception;
            }

            /* Update family dimension. We need to update Length, Widht, Height */
            if (selectedFamilySymbol != null)
            {
                try
                {

                    // EditFamily is called only after the project transaction above is committed,
                    // since Revit does not allow it while a transaction is open in the project
                    // document.
                    Document familyDoc = _doc.EditFamily(selectedFamilySymbol.Family);
                    using (Transaction transaction = new Transaction(familyDoc, "Update Family Parameters"))
                    {
                        FamilyParameter paramLength, paramWidth, paramHeight;

                        transaction.Start();
                        paramLength = familyDoc.FamilyManager.get_Parameter(GAHUPredefined.AHULengthStr);
                        paramWidth = familyDoc.FamilyManager.get_Parameter(GAHUPredefined.AHUWidthStr);
                        paramHeight = familyDoc.FamilyManager.get_Parameter(GAHUPredefined.AHUHeightStr);
                        // The family parameters get the same converted sizes that
                        // UpdateGAHUInstanceData later puts on the instance, so the family
                        // defaults and the instance values agree.
                        familyDoc.FamilyManager.Set(paramLength, _GAHUData.Length / CRevConstants.feetToMM);
                        familyDoc.FamilyManager.Set(paramWidth, _GAHUData.Width / CRevConstants.feetToMM);
                        familyDoc.FamilyManager.Set(paramHeight, _GAHUData.Height / CRevConstants.feetToMM);
                        transaction.Commit();

                        /* Overwrite orgin family document */
                        RevitCommon.LoadFamilyDocument(familyDoc, _doc, true, true);
                    }
                }
                catch (Exception ex)
                {

                }
            }

            return selectedFamilySymbol;
        }

        /// <summary>
        /// Returns the placed or updated instance. It returns null if the template file is missing,
        /// if the group does not start, or if any step throws; an exception also rolls back every
        /// transaction made inside the group.
        /// </summary>
        private FamilyInstance installAHU()
        {
            FamilyInstance fi = null;


            // This check runs even on the update path, which does not use the template.
            if (!File.Exists(_templateRfaPath))
                return null;

            TransactionGroup transactionGroup = new TransactionGroup(_doc);
            try
            {
                fi = null;
                if (transactionGroup.Start("Generic AHU") == TransactionStatus.Started)
                {
                    // A positive RevitID selects the update path for the element with that id;
                    // zero or less creates and places a new family.
                    long revitID = _GAHUData.RevitID;

                    if (revitID > 0)
                    {

                        Element elem = _doc.GetElement(Welvidor.RevitAPI.Element.ElemId.Create(revitID));

                        fi = elem as FamilyInstance;
                        FamilySymbol fs = fi.Symbol;
                        Family f = fs.Family;

                        /* Update Family Name */
                        Transaction transaction = new Transaction(_doc);
                        Exception exception = null;
                        try
                        {
                            if (transaction.Start("Update Symbol") == TransactionStatus.Started)
                            {
                                /* Check the name of family.*/
                                if (f.Name.Contains(_GAHUData.UnitName) == false)
                                    f.Name = generateFamilyName(_GAHUData.UnitName);

                                /* Set the name of symbol. */
                                string symbol_name = String.Format("{0}_{1}x{2}x{3}", _GAHUData.UnitName, _GAHUData.Length.ToString(), _GAHUData.Width.ToString(), _GAHUData.Height.ToString());
                                fs.Name = symbol_name;

                                transaction.Commit();
                            }
                        }
                        catch (Exception ex)
                        {
                            exception = ex;
                            if (transaction.HasStarted())
                                transaction.RollBack();
                            throw exception;
                        }
                    }
                    else
                    {
                        string familyName = generateFamilyName(_GAHUData.UnitName);
                        FamilySymbol selectedFamilySymbol = CreateGAHUSymbol(familyName);
                        // Throwing here, and for a null instance below, sends control to the
                        // catch, so the group is rolled back and null is returned.
                        if (selectedFamilySymbol == null)
                            throw new Exception();

                        /*Notify Placing Elements*/
                        RevitPlaceInstanceWrapper placer = new RevitPlaceInstanceWrapper(_uiApp);
                        // The user places one instance of the new type interactively.
                        fi = placer.PromptForSingleFamilyInstancePlacement(selectedFamilySymbol);
                    }

                    if (fi == null)
                        throw new Exception();

                    /* Update Classification */
                    if (_GAHUData.ClassificationGuid != null)
                    {
                        // UpdateClassification receives only a UIApplication, so the instance and
                        // data are handed over through these static fields, which it reads when
                        // the external event runs.
                        _fi = fi;
                        _GAHUData_bak = _GAHUData;
                        Action<UIApplication> postAction = UpdateClassification;
                        _externalEventHelper.Invoke(postAction, "");
                    }

                    /* Update GenericAHUData */
                    UpdateGAHUInstanceData(fi);

                    /* Update HVAC Information */
                    UpdateGAHUInstanceConnector(fi);

                    /* Add to Undo-Stack */
                    transactionGroup.Assimilate();
                }
                // This returns null only when the group failed to start.
                return fi;
            }
            catch (Exception ex)
            {
                if (transactionGroup.HasStarted())
                    transactionGroup.RollBack();
            }

            return null;
        }

        /// <summary>
        /// These are shared by every GAHUInterface object, and each install that has a
        /// ClassificationGuid overwrites them.
        /// </summary>
        static FamilyInstance _fi = null;
        static GenericAHUData _GAHUData_bak = null;

        /// <summary>
        /// Runs through ExternalEventHelper and works on the active document of the UIApplication
        /// it is given, not on _doc. It updates the classification parameters on the instance's
        /// type, then saves the stored data again in its own transaction.
        /// </summary>
        static private void UpdateClassification(UIApplication uiApp)
        {
            Exception exception = null;
            Document doc = uiApp.ActiveUIDocument.Document;
            CRevDocument revDoc = CRevDocument.get(doc);
        

            List<FamilySymbol> familySymbols = new List<FamilySymbol>();
            // Only the placed instance's type is passed, so the classification lands on the type
            // and is shared by all instances of it.
            familySymbols.Add(_fi.Symbol);
            CRevClassificationHandler.updateClassificationParameters(revDoc, 
                                                                     familySymbols, 
                                                                     _GAHUData_bak.PartClassId, 
                                                                     _GAHUData_bak.ClassificationGuid, 
                                                                     true,
                                                                     CRevClassificationHandler.AdditionalPropsId.UniclassCode | CRevClassificationHandler.AdditionalPropsId.UniclassTitle,
                                                                     true,
                                                                     null,
                                                                     true);

            /* Save NCC at last. Because updateParameter function is also update NCC. */
            Transaction transactionSaveNCC = new Transaction(doc);
            try
            {
                if (transactionSaveNCC.Start("Update NCC") == TransactionStatus.Started)
                {
                    GAHUDataUtility.SaveGenericAHUData(_fi, _GAHUData_bak);
                    transactionSaveNCC.Commit();
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                if (transactionSaveNCC.HasStarted())
                    transactionSaveNCC.RollBack();
                throw exception;
            }
        }

        /// <summary>
        /// Returns name plus "_" plus the smallest counter from 0 to 999 whose result is not
        /// already a family name. For example, it gives AHU1_2 when AHU1_0 and AHU1_1 exist. If all
        /// 1000 names are taken, the result stays empty.
        /// </summary>
        string generateFamilyName(string name)
        {
            int counter = 0;
            string result = string.Empty;

            List<string> existedNames = new List<string>();
            FilteredElementCollector collector = new FilteredElementCollector(_doc);
            // Names are gathered only from the families of mechanical equipment types.
            collector.OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_MechanicalEquipment);
            foreach(Element elem in collector)
            {
                FamilySymbol fs = elem as FamilySymbol;
                if (!existedNames.Contains(fs.Family.Name))
                    existedNames.Add(fs.Family.Name);
            }
            result = string.Empty;

            counter = 0;
            if (string.IsNullOrEmpty(result))
            {
                while (counter < 1000)
                {
                    string s = name + "_" + counter;
                    if (!existedNames.Contains(s))
                        result = s;

                    counter++;
                    // The loop stops at the first free name.
                    if (!string.IsNullOrEmpty(result))
                        break;
                }
            }

            return result;
        }
    }
}
