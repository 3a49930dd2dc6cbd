/*
 * Adds product parameters to third-party Revit family (.rfa) files, fills in their values and
 * saves each result into a target folder tree that mirrors its relative path. updateRfa runs
 * CFamilyDocumentManger.addParamsToRfa and then updateParameterValues, saves, closes the source
 * document and checks that the output file exists. addmissingRfaParameters adds extra geometry
 * parameters for some part classes, then writes parameters and formulas in one transaction, while
 * createType adds a type named after the document. Every outcome goes into the shared
 * m_logMessageSB, and writeLogFile dumps it to a timestamped text file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;

using System.IO;
using Grabb = System.Windows.Forms.FolderBrowserDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.BelviLix.ViewModels;
using System.Data.OleDb;
using Autodesk.Revit.Exceptions;


namespace Welvidor.BelviLix.Developer
{
    [Journaling(JournalingMode.NoCommandData)]

    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    public class CExt3rdPartyRfaEditingTool : CExtBaseCommand
    {
        /// <summary>
        /// Static and assigned once by the static constructor, so all instances share one GUID
        /// string.
        /// </summary>
        private static string m_VmId;

        /// <summary>
        /// The log buffer shared by every helper that reports results. It starts null, so it has to
        /// be assigned before updateRfa, updateParameterValues, addmissingRfaParameters or
        /// writeLogFile runs, or the first Append throws NullReferenceException.
        /// </summary>
        StringBuilder m_logMessageSB = null;

        /// <summary>
        /// Returns the chosen .rfa path, or an empty string when the dialog is cancelled, so
        /// callers test for empty rather than null.
        /// </summary>
        private string showOpenFileDialog()
        {

            OpenFileDialog openFileDialog = null;

            openFileDialog = new OpenFileDialog();

            openFileDialog.Title = "Select 3rd party rfa files";
            openFileDialog.CheckFileExists = true;

            openFileDialog.Filter = "rfa files (*.rfa)|*.rfa";
            // The WPF ShowDialog returns a nullable bool, and comparing it with true treats both
            // false and null as cancel.
            if (openFileDialog.ShowDialog() == true)
            {
                string result = openFileDialog.FileName;
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                GC.KeepAlive(this);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the selected folder only when the dialog ends with OK. Any other result gives an
        /// empty string.
        /// </summary>
        private string showFolderBrowserDialog(string description)
        {
            Grabb grabb = null;

            grabb = new Grabb();
            grabb.Description = description;

            if (grabb.ShowDialog() == DialogResult.OK)
            {
                string result = grabb.SelectedPath;
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                GC.KeepAlive(this);
                return string.Empty;
            }
        }

        /// <summary>
        /// Directory.CreateDirectory also creates missing parent folders, so a deep relative path
        /// works in one call. The input is returned unchanged so the caller can append a file name
        /// to it.
        /// </summary>
        private string createDirectory(string location)
        {
            if (!Directory.Exists(location))
            {

                Directory.CreateDirectory(location);
            }

            GC.KeepAlive(this);
            return location;
        }

        private void writeLogFile(string targetFolder)
        {
            StreamWriter sw;
            string fileName = null;

            sw = null;

            DateTime dt = DateTime.Now;

            // The name starts with a backslash so it can be appended straight to a folder path
            // without a trailing separator. Time has one-second resolution, and StreamWriter
            // overwrites an existing file, so two logs written in the same second end up as one
            // file.
            fileName = String.Format("\\3rdPartyRfaLog-{0:yyyy-MM-dd_HH-mm-ss}.txt", dt);
            sw = new StreamWriter(targetFolder + fileName);
            sw.Write(m_logMessageSB.ToString());
            sw.Close();

            GC.KeepAlive(this);

        }

        /// <summary>
        /// For each family type in turn, sets whichever of the known parameters exist in the family
        /// and skips the missing ones. All types are written inside one transaction. Any exception
        /// lands in the catch, which logs it, and the transaction is disposed without a commit, so
        /// Revit rolls back every type's changes.
        /// </summary>
        private void updateParameterValues(Document familyDoc, Dictionary<string, string> familyTypes, string sourceFolder, CRev3rdPartyRfaDataVM rfaMod)
        {
            FamilyParameter famPara;
            Transaction t = null;

            famPara = null;
            string productName;

            try
            {
                int partClass;

                Guid guid;

                CSharedParamDef sp = null;
                productName = null;

                string versionMajorDate = null;
                DateTime versionDate;

                // Converted once and reused for every type.
                partClass = QpdUtils.partClassNameToId(rfaMod.partClass);

                t = new Transaction(familyDoc, @"update Parameters values");
                using (t)
                {

                    t.Start();

                    foreach (FamilyType familyType in familyDoc.FamilyManager.Types)
                    {
                        // FamilyManager.Set writes only to the current type, so each type has to
                        // be made current before its values are set.
                        familyDoc.FamilyManager.CurrentType = familyType;

                        famPara = familyDoc.FamilyManager.get_Parameter("magiProductFamilyId");
                        if (famPara != null)
                        {
                            familyDoc.FamilyManager.Set(famPara, rfaMod.objectID);
                        }

                        famPara = familyDoc.FamilyManager.get_Parameter("magiPartTypeId");
                        if (famPara != null)
                        {
                            familyDoc.FamilyManager.Set(famPara, partClass);
                        }

                        // update parameter value for part description.
                        sp = BelviLixforRevit.instance.paramDefinitions.definition(CSharedParamId.magiPartTypeDescription);
                        // This parameter is found by its shared-parameter GUID rather than by
                        // name, and it receives the type's own name as its value.
                        guid = sp.guid;

                        famPara = familyDoc.FamilyManager.get_Parameter(guid);
                        if (famPara != null)
                        {
                            familyDoc.FamilyManager.Set(famPara, familyType.Name);
                        }

                        famPara = familyDoc.FamilyManager.get_Parameter("magiProductId");
                        if (famPara != null)
                        {
                            productName = "";
                            // The product id is written only when familyTypes holds a non-blank
                            // entry for this type's name. For example, with {"Type A": "X1"}, Type
                            // A gets X1 and Type B keeps whatever value it had.
                            if (familyTypes.TryGetValue(familyType.Name, out productName))
                            {
                                if (!String.IsNullOrWhiteSpace(productName))
                                {
                                    familyDoc.FamilyManager.Set(famPara, productName);
                                }
                            }
                        }

                        famPara = familyDoc.FamilyManager.get_Parameter("VersionID");
                        if (famPara != null)
                        {
                            versionDate = DateTime.Today;
                            // Stored as text in day.month.year form, so every type gets the same
                            // date string on a given day.
                            versionMajorDate = String.Format("{0:dd.MM.yyyy}", versionDate);

                            familyDoc.FamilyManager.Set(famPara, versionMajorDate);
                        }
                        
                    }

                    // Reached only after every type has been written, so a failure on any type
                    // loses the updates to all of them.
                    t.Commit();
                }//using
            }
            catch (Exception ex)
            {
                m_logMessageSB.Append("Failed ");
                m_logMessageSB.Append(sourceFolder + rfaMod.rfaName);
                m_logMessageSB.AppendLine();
                // No line break follows the message, so the next log entry continues on the same
                // line.
                m_logMessageSB.Append(ex.Message);

            }
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Returns true only when the saved file exists afterwards. A null doc, a null result from
        /// addParamsToRfa, or a missing output file each give false, and every path except the
        /// missing-file one adds a line to the log.
        /// </summary>
        private bool updateRfa(Document doc, CRev3rdPartyRfaDataVM rfaMod, Dictionary<string,string> familyTypes, string sourceFolder, string targetFolder)
        {
            bool status = false;
            SaveAsOptions sao;
            Document newFamilyDoc = null;
            string targetFolderPath = null;

            string modifiedFileName = null;
            string relativeRfaPath = null;
            
            string emptyString = null;

            sao = null;

            if (doc != null)
            {
                // The owning family's category and the part class decide which parameters
                // addParamsToRfa adds.
                BuiltInCategory currentFamilyCategory = ElemId.GetCategoryValue(doc.OwnerFamily.FamilyCategory.Id);
                emptyString = "";
                int partClass;
                partClass = QpdUtils.partClassNameToId(rfaMod.partClass);
                // emptyString is passed by ref and appended to the log later, so any text
                // addParamsToRfa puts into it ends up in the log.
                newFamilyDoc = CFamilyDocumentManger.addParamsToRfa(doc, currentFamilyCategory, partClass, 0, 1, ref emptyString);


                // family document with magi parameters
                if (newFamilyDoc != null)
                {
                    updateParameterValues(newFamilyDoc, familyTypes, sourceFolder, rfaMod);


                    // Saving the family document

                    modifiedFileName = rfaMod.rfaName.Substring(rfaMod.rfaName.LastIndexOf('\\') + 1, rfaMod.rfaName.Length - 1 - rfaMod.rfaName.LastIndexOf('\\'));
                    // rfaName is treated as a backslash-separated relative path. For
                    // "\Valves\Gate.rfa", LastIndexOf gives 7, the file name is "Gate.rfa", the
                    // relative folder is "\Valves", and the output is
                    // targetFolder\Valves\Gate.rfa. A name with no backslash makes Substring(0,
                    // -1) throw ArgumentOutOfRangeException.
                    relativeRfaPath = rfaMod.rfaName.Substring(0, rfaMod.rfaName.LastIndexOf('\\'));


                    // Creates the mirrored subfolder before SaveAs, which needs an existing
                    // directory.
                    targetFolderPath = createDirectory(targetFolder + relativeRfaPath);
                    targetFolderPath = targetFolderPath + "\\" + modifiedFileName;

                    sao = new SaveAsOptions();

                    // Lets a rerun replace earlier outputs instead of failing on an existing file.
                    sao.OverwriteExistingFile = true;

                    doc.SaveAs(targetFolderPath, sao);
                    
                    // Closes without saving again, so doc can no longer be used after this.
                    doc.Close(false);

                    // Success is judged only by whether the output file exists on disk.
                    if (System.IO.File.Exists(targetFolderPath))
                    {
                        m_logMessageSB.Append("Success ");
                        m_logMessageSB.Append(sourceFolder + rfaMod.rfaName);
                        m_logMessageSB.AppendLine();
                        m_logMessageSB.Append(emptyString);
                        GC.KeepAlive(this);
                        return true;
                    }
                    else
                    {
                        // Falls through to the final return with false and writes no log entry.
                        status = false;
                    }
                }
                else
                {
                        m_logMessageSB.Append("Failed ");
                        m_logMessageSB.Append(sourceFolder + rfaMod.rfaName);
                        m_logMessageSB.AppendLine();
                        m_logMessageSB.Append(emptyString);

                        GC.KeepAlive(this);
                    return false;
                }

            }

            else
            {
                m_logMessageSB.Append("Failed ");
                m_logMessageSB.Append(sourceFolder + rfaMod.rfaName);
                m_logMessageSB.AppendLine();
                GC.KeepAlive(this);
                return false;
                
            }

            return status;
        }


        /// <summary>
        /// Adds a family type named after the document title with ".rfa" removed, so "Gate.rfa"
        /// gives "Gate". This runs in its own transaction.
        /// </summary>
        private void createType(Document doc)
        {
            Transaction t = null;

            string typeName = null;


            t = new Transaction(doc, "create type");
            using (t)
            {
                t.Start();

                typeName = doc.Title.Replace(".rfa", "");
                doc.FamilyManager.NewType(typeName);
                t.Commit();
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Queues extra parameter definitions for some part classes, then adds all parameters and
        /// formulas in one transaction. Returns true only if both steps report success.
        /// </summary>
        private bool addmissingRfaParameters(Document doc, int partClass, string rfaName)
        {

            bool statusPart = true;

            CFamilyParamDef fp, fp1;

            CFamilyDocument familyParamsInFamilyDoc = null;

            fp1 = null;

            bool status;
            BuiltInCategory currentFamilyCategory;

            CPartClassBinding cf;

            CPartClassBinding cf1 = null;

            fp = null;

            cf = null;

            Transaction t = null;


            familyParamsInFamilyDoc = new CFamilyDocument(doc.Application, doc);

            currentFamilyCategory = ElemId.GetCategoryValue(doc.OwnerFamily.FamilyCategory.Id);

            status = true;


            // && binds tighter than ||, so part class 204 matches only for duct accessories, while
            // 203, 205 and 206 match for any category.
            if ((((long)currentFamilyCategory == (long)BuiltInCategory.OST_DuctAccessory) && (partClass == 204)) || (partClass == 203) || (partClass == 205) || (partClass == 206))
            {
                //adding missing family parameters
                fp = new CFamilyParamDef("ang2D", FParameterType.GetId("Angle"), FBuiltInParameterGroup.GetId("PG_GEOMETRY"));
                cf = new CPartClassBinding(partClass, true, false, "", "");
                fp.partClassBindings.Add(cf);
                familyParamsInFamilyDoc.FamilyParams.Add(fp.name, fp);

                fp = new CFamilyParamDef("W2D", FParameterType.GetId("Length"), FBuiltInParameterGroup.GetId("PG_GEOMETRY"));//h/w dimensions
                cf = new CPartClassBinding(partClass, false, false, "10", "");
                fp.partClassBindings.Add(cf);
                familyParamsInFamilyDoc.FamilyParams.Add(fp.name, fp);

                fp = new CFamilyParamDef("L2D", FParameterType.GetId("Length"), FBuiltInParameterGroup.GetId("PG_GEOMETRY"));//latitude/length
                cf = new CPartClassBinding(partClass, false, false, "10", "");
                fp.partClassBindings.Add(cf);
                familyParamsInFamilyDoc.FamilyParams.Add(fp.name, fp);

                fp = new CFamilyParamDef("H2D", FParameterType.GetId("Length"), FBuiltInParameterGroup.GetId("PG_GEOMETRY"));//h/w dimensions
                cf = new CPartClassBinding(partClass, false, false, "10", "");
                fp.partClassBindings.Add(cf);
                familyParamsInFamilyDoc.FamilyParams.Add(fp.name, fp);

                // status is still true here, so this line leaves statusPart unchanged.
                statusPart = statusPart && status;
                
            }
            else
            {
                // Part class 307 matches only for pipe accessories, while 303 to 306 match for any
                // category. This branch adds L2D_Min and a Yes/No "Use Minimum Symbol Size" on top
                // of the four parameters used for ducts.
                if ((((long)currentFamilyCategory == (long)BuiltInCategory.OST_PipeAccessory) && (partClass == 307)) || (partClass == 303) || (partClass == 304) || (partClass == 305) || (partClass == 306))
                {
                    //adding missing family parameters
                    fp1 = new CFamilyParamDef("ang2D", FParameterType.GetId("Angle"), FBuiltInParameterGroup.GetId("PG_GEOMETRY"));

                    cf1 = new CPartClassBinding(partClass, true, false, "", "");
                    fp1.partClassBindings.Add(cf1);
                    familyParamsInFamilyDoc.FamilyParams.Add(fp1.name, fp1);

                    fp1 = new CFamilyParamDef("W2D", FParameterType.GetId("Length"), FBuiltInParameterGroup.GetId("PG_GEOMETRY"));//h/w dimensions

                    cf1 = new CPartClassBinding(partClass, false, false, "10", "");
                    fp1.partClassBindings.Add(cf1);
                    familyParamsInFamilyDoc.FamilyParams.Add(fp1.name, fp1);

                    fp1 = new CFamilyParamDef("L2D", FParameterType.GetId("Length"), FBuiltInParameterGroup.GetId("PG_GEOMETRY"));//latitude/length

                    cf1 = new CPartClassBinding(partClass, false, false, "10", "");
                    fp1.partClassBindings.Add(cf1);
                    familyParamsInFamilyDoc.FamilyParams.Add(fp1.name, fp1);

                    fp1 = new CFamilyParamDef("L2D_Min", FParameterType.GetId("Length"), FBuiltInParameterGroup.GetId("PG_GEOMETRY"));//latitude/length

                    cf1 = new CPartClassBinding(partClass, false, false, "10", "");
                    fp1.partClassBindings.Add(cf1);
                    familyParamsInFamilyDoc.FamilyParams.Add(fp1.name, fp1);


                    fp1 = new CFamilyParamDef("Use Minimum Symbol Size", FParameterType.GetId("YesNo"), FBuiltInParameterGroup.GetId("PG_GRAPHICS"));

                    cf1 = new CPartClassBinding(partClass, true, false, "", "");
                    fp1.partClassBindings.Add(cf1);
                    familyParamsInFamilyDoc.FamilyParams.Add(fp1.name, fp1);

                    statusPart = statusPart && status;
                }
            }

            // Parameters are added first and formulas second, inside the same transaction.
            t = new Transaction(doc, "Add Parameters and formula's");
            using (t)
            {
                t.Start();

                status = familyParamsInFamilyDoc.addParameters(currentFamilyCategory, partClass);
                statusPart = statusPart && status;

                status = familyParamsInFamilyDoc.addFormulaToFamilyParameters(currentFamilyCategory, partClass);
                statusPart = statusPart && status;

                t.Commit();

                // Errors are logged only when errCount is above zero and both steps still returned
                // true.
                if ((familyParamsInFamilyDoc.errCount > 0) && statusPart)
                {
                    m_logMessageSB.Append("Adding missing parameters ");
                    m_logMessageSB.Append(rfaName);
                    m_logMessageSB.AppendLine();
                    m_logMessageSB.Append(familyParamsInFamilyDoc.errInfo);
                }




            }//using

            GC.KeepAlive(this);
            return statusPart;
        }
        #region Protected Methods
        #endregion

        /// <summary>
        /// Runs once, before the class is first used, and gives m_VmId its value.
        /// </summary>
        static CExt3rdPartyRfaEditingTool()
        {
            Guid guid;
            guid = Guid.NewGuid();

            m_VmId = guid.ToString();


        }

    }
}
