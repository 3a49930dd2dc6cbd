/*
 * Reads an electrical network from an XML file the user picks and writes its parameter values onto
 * the matching panels and circuits in the open Revit document. Do opens the file dialog, binds
 * shared parameters in one committed transaction, then runs the import in a second transaction
 * that is committed only when the report window returns true; otherwise it is disposed uncommitted
 * and Revit rolls the changes back. ImportNetwork walks the panels recursively through
 * ImportPanel, ImportCircuit, ImportParameters and ImportParameter. These calls share a DataTable
 * keyed on element unique id plus panel number, a map from parameter id to column name, and
 * counters passed by ref. The table and counters end up in a CRevDataUpdateInfo that is shown with
 * the per-panel status list.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Electrical.ElectricalNetwork;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.GUI.Views.Windows;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Electrical.Element;
using System.Globalization;
using Welvidor.BelviLix.Features.Common;

namespace Welvidor.BelviLix.Features.Electrical
{
    public class ImportElectricalNetwork : GuiFeatureImplementationBase
    {
        /// <summary>
        /// These two hold localized column names and are only set in CreateUpdateInfoTable.
        /// AddNewRow reads them, so the table must be created before any row is added.
        /// </summary>
        private string m_elemIdColumn;
        private string m_circuitNumberColumn;
        /// <summary>
        /// Names of the fixed key and status columns; the parameter columns are added to the table
        /// later, under their own names.
        /// </summary>
        private string ELEM_UNIQ_ID = "uniqId";
        private string PANEL_NUMBER = "panelNumber";
        private string ELEMENT_STATUS = "elementStatus";
        private string INFO_TABLE_NAME = "UpdateInfo";

        /// <summary>
        /// Static, so the identifier is generated once when the type is first used and every
        /// instance returns the same value.
        /// </summary>
        private static readonly String vmId = Guid.NewGuid().ToString();

        public ImportElectricalNetwork(UIApplication uiApp) : base(uiApp) { }
        public override string MainVMIdentifier { get { return vmId; } }

        /// <summary>
        /// Returns true only when the import transaction is committed; cancelling the file dialog,
        /// a failed import or a declined report all return false.
        /// </summary>
        public override bool Do()
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                // Select file to import
                string filePath = string.Empty;
                // On cancel nothing has been written to the document yet.
                if (!ShowOpenFileDialog(ref filePath))
                {
                    return false;
                }

                // This binding is committed on its own, so it stays in the document even when the
                // import transaction below is rolled back.
                using (Transaction t = new Transaction(Document, "Bind shared parameters to built-in categories"))
                {
                    t.Start();
                    // Bind shared parameters to built-in categories
                    CRevCablePacketPart.addParameterBindings(Document);
                    t.Commit();
                }

                using (Transaction t = new Transaction(Document, CRevString.localStr(73404, "Import electrical network"))) // Import network
                {
                    t.Start();

                    // Import network
                    Dictionary<string, SimpleItemVM> panelList = new Dictionary<string, SimpleItemVM>();
                    CRevDataUpdateInfo panelsInfo;
                    // Fills panelList keyed by panel name, and panelsInfo with the counters and
                    // the row table for the report.
                    bool success = ImportNetwork(filePath, panelList, out panelsInfo);
                    if (!success)
                    {
                        // Leaving the using block without Commit disposes the started transaction,
                        // which rolls back anything written so far.
                        return false;
                    }

                    // Show report dialog
                    if (ShowReport(panelList, panelsInfo))
                    {
                        // The report window's result decides whether the imported values are kept.
                        t.Commit();
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        ///  Imports electrical network
        /// </summary>
        private bool ImportNetwork(string filePath, Dictionary<string, SimpleItemVM> panelList, out CRevDataUpdateInfo panelsInfo)
        {
            // Assigned first so the out value exists on every return path, including the failures
            // below.
            panelsInfo = new CRevDataUpdateInfo();
            ElecNetwork importNetwork = null;
            // Parse exceptions are only logged; the null result is turned into the user message
            // below.
            try
            {
                importNetwork = SerializeXmlBase.FromXmlFile<ElecNetwork>(filePath);
            }
            catch (Exception x)
            {
                MTrace.WriteLine(MTrace.Error, "Import file open failed: " + x.Message);
            }

            // File could not be parsed, show error message
            if (importNetwork == null)
            {
                CRevUIUtils.errMsg(73422, "Could not open the import file.");
                return false;
            }

            // An empty panel list is rejected here, so a report is never shown with nothing in it.
            if (importNetwork.Panels.Count == 0)
            {
                CRevUIUtils.errMsg(73421, "The import file does not contain any valid panels.");
                return false;
            }

            // Create datatable to save panels status
            DataTable updateInfoTable = CreateUpdateInfoTable();
            int changedElementCount = 0;
            int unchangedElementCount = 0;
            int errorCount = 0;
            Dictionary<string, string> ParamsAddedToTable = new Dictionary<string, string>();
            // Shared running number for every panel that is imported, sub panels included, in
            // depth-first order starting at 1. It forms the second half of each row key, so the
            // same element imported under two panels gets two rows.
            int panelNumber = 0;
            foreach (var panel in importNetwork.Panels)
            {
                // The return value is ignored; a panel skipped as a duplicate simply adds nothing.
                ImportPanel(panel, panelList, updateInfoTable, ParamsAddedToTable, ref changedElementCount, ref unchangedElementCount, ref errorCount, ref panelNumber);
            }

            panelsInfo.changedElements = changedElementCount;
            panelsInfo.unChangedElements = unchangedElementCount;
            panelsInfo.errors = errorCount;
            panelsInfo.updateInfoTable = updateInfoTable;

            return true;
        }

        /// <summary>
        ///  Imports electrical panel
        /// </summary>
        private bool ImportPanel(ElecNWPanel nwPanel, Dictionary<string, SimpleItemVM> panelList, DataTable infoTable, Dictionary<string, string> ParamsAddedToTable,
                                        ref int changedElementCount, ref int unchangedElementCount, ref int errorCount, ref int panelNumber)
        {
            // Check for duplicated panel
            if (panelList.ContainsKey(nwPanel.Name))
            {
                // The skip also drops this panel's circuits and sub panels, and panelNumber is not
                // advanced for it.
                return false;
            }
            // Incremented before use, so the first panel gets number 1.
            panelNumber++;
            // Check if panel exists in the project
            Element panelElem = Document.GetElement(nwPanel.UniqueId);
            // Role is filled in below with a PanelImportStatus value once the outcome is known.
            SimpleItemVM vm = new SimpleItemVM(nwPanel.Name, panelNumber);

            // Panel does not exist in the project
            if (panelElem == null)
            {
                // A missing panel counts one error and adds no table rows, and its sub panels are
                // not visited.
                vm.Role = (int)PanelImportStatus.NotExists;
                panelList.Add(nwPanel.Name, vm);
                errorCount++; // panel is missing
                return true;
            }

            // Panel exists in the project.
            bool isUpdated = false;
            bool hasError = false;
            // Snapshot used after the parameter pass to detect whether parameter errors occurred
            // in this panel or its circuits.
            int errorCountBackup = errorCount;
            // Keyed by element id value. An entry is added as false when an element's row is first
            // created and is set to true once any parameter on it is written.
            Dictionary<long, bool> elemsChangedstatus = new Dictionary<long, bool>();


            // Import panel parameters
            if (nwPanel.Type == PartType.SwitchBoard.ToString())
            {
                // The Type string is compared with the enum member's name to choose the
                // switchboard parameter set instead of the panel set.
                ImportParameters(panelElem, nwPanel, ElecNWParamGroup.SwitchBoard, infoTable, ParamsAddedToTable, elemsChangedstatus, ref errorCount, ref panelNumber);
            }
            else
            {
                ImportParameters(panelElem, nwPanel, ElecNWParamGroup.Panel, infoTable, ParamsAddedToTable, elemsChangedstatus, ref errorCount, ref panelNumber);
            }

            int missingCircuitsCount = 0;
            // Import circuits
            foreach (var nwCircuit in nwPanel.Circuits)
            {
                // A false result means the circuit is missing, is not an ElectricalSystem, or is
                // fed by a different panel.
                bool found = ImportCircuit(panelElem, nwCircuit, infoTable, ParamsAddedToTable, elemsChangedstatus, ref errorCount, ref panelNumber);
                // Circuit was not found in the project, increment error count and add latest circuit number to the list
                if (!found)
                {
                    // The row for a missing circuit is keyed by the unique id from the file, gets
                    // status "0", and takes its circuit number from the file because no element is
                    // passed.
                    object[] key = { nwCircuit.UniqueId, panelNumber };
                    DataRow iRow;
                    AddNewRow(key, infoTable, "0", nwCircuit.CircuitNumber, null, out iRow);
                    // Missing circuits are added to errorCount only after the comparison with
                    // errorCountBackup, so they set hasError but never isUpdated.
                    ++missingCircuitsCount;
                    if (!hasError)
                    {
                        hasError = true;
                    }
                }
            }

            // Update counters
            foreach (var elemChnagedstatus in elemsChangedstatus)
            {
                // Each element touched in this panel is counted exactly once, either as changed or
                // as unchanged.
                if (elemChnagedstatus.Value) // Is Changed
                {
                    ++changedElementCount;
                    if (!isUpdated)
                    {
                        isUpdated = true;
                    }
                }
                else
                {
                    ++unchangedElementCount;
                }
            }

            // Parameter errors also mark the panel as updated. For example, with one failed
            // parameter and no missing circuits, isUpdated is true and hasError is false, which
            // gives HasChanges. ErrorOnly and HasChangesWithErrors therefore come from missing
            // circuits.
            if (!isUpdated && errorCountBackup < errorCount)
            {
                isUpdated = true;
            }

            // Added here, after the comparison above, so missing circuits do not count toward
            // isUpdated.
            errorCount += missingCircuitsCount;

            // Set panel status
            if (isUpdated & hasError)
            {
                // Both written changes or parameter errors and at least one missing circuit.
                vm.Role = (int)PanelImportStatus.HasChangesWithErrors;
            }
            else if (hasError)
            {
                vm.Role = (int)PanelImportStatus.ErrorOnly;
            }
            else if (isUpdated)
            {
                vm.Role = (int)PanelImportStatus.HasChanges;
            }
            else
            {
                vm.Role = (int)PanelImportStatus.NoChange;
            }

            // The parent is added before its sub panels are visited, so a sub panel with the
            // parent's name is skipped as a duplicate.
            panelList.Add(nwPanel.Name, vm);

            // Import sub panels
            foreach (var nwSubPanel in nwPanel.SubPanels)
            {
                // Depth-first recursion: each sub panel takes the next panelNumber and shares the
                // same counters and table.
                ImportPanel(nwSubPanel, panelList, infoTable, ParamsAddedToTable, ref changedElementCount, ref unchangedElementCount, ref errorCount, ref panelNumber);
            }
            return true;
        }


        /// <summary>
        ///  Imports electrical circuit
        /// </summary>
        private bool ImportCircuit(Element panelElem, ElecNWCircuit nwCircuit, DataTable infoTable, Dictionary<string, string> ParamsAddedToTable, Dictionary<long, bool> elemsChangedstatus, ref int errorCount, ref int panelNumber)
        {
            Element circuitElem = Document.GetElement(nwCircuit.UniqueId);
            if (circuitElem == null)
            {
                return false;
            }

            ElectricalSystem circuitSystem = circuitElem as ElectricalSystem;
            if (circuitSystem == null)
            {
                return false;
            }

            // A circuit that exists but is fed by another panel is treated as not found, which
            // produces a missing-circuit row and error.
            if (circuitSystem.BaseEquipment == null || circuitSystem.BaseEquipment.Id != panelElem.Id)
            {
                return false;
            }

            // All three groups are written to the same circuit element. Circuit, cable and
            // protection values therefore share one row and one changed-status entry.
            ImportParameters(circuitElem, nwCircuit, ElecNWParamGroup.Circuit, infoTable, ParamsAddedToTable, elemsChangedstatus, ref errorCount, ref panelNumber);
            ImportParameters(circuitElem, nwCircuit.Cable, ElecNWParamGroup.Cable, infoTable, ParamsAddedToTable, elemsChangedstatus, ref errorCount, ref panelNumber);
            ImportParameters(circuitElem, nwCircuit.Protection, ElecNWParamGroup.Protection, infoTable, ParamsAddedToTable, elemsChangedstatus, ref errorCount, ref panelNumber);
            return true;
        }


        /// <summary>
        ///  Imports electrical parameters
        /// </summary>
        private bool ImportParameters(Element elem, ElecNWElement nwElem, ElecNWParamGroup group, DataTable infoTable, Dictionary<string, string> ParamsAddedToTable, Dictionary<long, bool> elemsChangedstatus, ref int errorCount, ref int panelNumber)
        {
            // Get element parameters
            CElementParameters elemParams = new CElementParameters(elem);
            // The configured items for this group that are marked for import; their order decides
            // the order in which parameter columns are first added to the table.
            List<ElecNWParamConfigItem> paramItems = ElecNWParamConfig.Instance.ParameterItems(group, ElecNWParamOperation.Import);

            // Get cable type
            WireType oldWireType = null;
            // The wire type is read once, before any parameter is set. Cable values are filled
            // from the type the circuit had before this import, even if the wire type parameter
            // changes later in the loop.
            if (group == ElecNWParamGroup.Cable)
            {
                oldWireType = GetWireType(elemParams);
            }

            // Import parameters
            foreach (var paramItem in paramItems)
            {
                // The result is ignored; failures are reported through errorCount and the table
                // cell instead.
                ImportParameter(elem, nwElem, infoTable, elemParams, oldWireType, paramItem, paramItems, ParamsAddedToTable, elemsChangedstatus, ref errorCount, ref panelNumber);
            }

            return true;
        }


        /// <summary>
        ///  Imports electrical parameter
        /// </summary>
        private bool ImportParameter(Autodesk.Revit.DB.Element elem, ElecNWElement nwElem, DataTable infoTable,
                                    CElementParameters elemParams, WireType oldWireType, ElecNWParamConfigItem paramItem,
                                    List<ElecNWParamConfigItem> paramItems, Dictionary<string, string> ParamsAddedToTable, Dictionary<long, bool> elemsChangedstatus, ref int errorCount, ref int panelNumber)
        {
            string errorMsg = string.Empty;

            // Get old value and param data
            string oldValue = string.Empty;
            string newValue = string.Empty;
            string paramId = string.Empty;
            bool isChanged = false;


            // Get parameter from import file
            ElecNWParam nwParam = nwElem.Parameters.Where(p => p.Name.Equals(paramItem.Name)).FirstOrDefault();
            // A parameter missing from the file is still looked up on the element, so its row
            // shows the old value next to the error text.
            if (nwParam == null)
            {
                // Import file does not contain the parameter
                errorMsg = CRevString.localStr(73436, "Error: Parameter missing from import file");
            }

            // Get parameter from the element
            CParameter param = GetParameter(elem, elemParams, paramItem, out paramId);

            // Only the first error is kept, so a parameter missing from the file is reported that
            // way even when the element also lacks it.
            if (param == null || null == param.parameter)
            {
                // Parameter does not exist in the element
                if (string.IsNullOrEmpty(errorMsg))
                {
                    errorMsg = CRevString.localStr(73438, "Error: Parameter does not exist");
                }
            }
            else
            {
                // Parameter exists in the element, get value
                oldValue = GetParameterValue(paramItem, param);
                // oldWireType is only set for the Cable group, where empty element values are
                // replaced by the wire type's own data before comparing.
                if (oldWireType != null)
                {
                    oldValue = CheckCableParams(oldWireType, paramItem.Name, oldValue);
                }

                if (nwParam != null)
                {
                    // Datasource has a value for this parameter
                    newValue = nwParam.Value;
                }
            }

            // Normalizing null to empty keeps the comparison below and the table cells free of
            // nulls.
            if (oldValue == null)
            {
                oldValue = string.Empty;
            }

            if (newValue == null)
            {
                newValue = string.Empty;
            }

            // Check validity
            if (string.IsNullOrEmpty(errorMsg) && oldValue != newValue)
            {
                if (param.isReadOnly)
                {
                    errorMsg = CRevString.localStr(73440, "Error: Parameter is read-only");
                }
                else if (!ElementBase.PermissionToEditElement(Document, elem.Id))
                {
                    errorMsg = CRevString.localStr(73428, "Error: No permission to edit element."); // No permission to edit element
                }
                else if (param.storageType != StorageType.String && string.IsNullOrEmpty(newValue))
                {
                    errorMsg = CRevString.localStr(73442, "Error: Parameter value not defined");
                }
                else
                {
                    // Set value
                    isChanged = SetValue(paramItem, param, newValue, ref errorMsg);
                }
            }

            // Every error adds one to the count, and its message replaces the new value in the
            // report cell.
            if (!string.IsNullOrEmpty(errorMsg))
            {
                ++errorCount;
                newValue = errorMsg;
            }

            // Add parameter to the table if it doesn't exist
            string paramName;
            // The column is named after the element's parameter when one was found, and after the
            // configured name otherwise.
            if (param == null)
            {
                paramName = paramItem.Name;
            }
            else
            {
                paramName = param.name;
            }

            // paramId is the shared parameter GUID or the built-in parameter number, so the same
            // parameter maps to one column pair across all elements. The configured name is used
            // when neither is available.
            if (string.IsNullOrEmpty(paramId))
            {
                paramId = paramItem.Name;
            }

            string newValueParamName;
            // The first time a parameter is seen it gets two columns: one for the old value and
            // one for the new value, with the suffix.
            if (!ParamsAddedToTable.ContainsKey(paramId))
            {
                if (infoTable.Columns.Contains(paramName)) // In case the wire type has the same name whose mapping for cable is name
                {
                    // The suffix is chosen against the names already taken in ParamsAddedToTable.
                    paramName = CRevDataAdapter.addParameterNameSuffix(paramName, ParamsAddedToTable.Values);
                }

                // Add new column for new value
                newValueParamName = paramName + CRevDataAdapter.newValueColumnSuffix;

                infoTable.Columns.Add(new DataColumn(paramName, typeof(string)));
                infoTable.Columns.Add(new DataColumn(newValueParamName, typeof(string)));
                ParamsAddedToTable.Add(paramId, paramName);
            }
            else
            {
                paramName = ParamsAddedToTable[paramId];
                newValueParamName = paramName + CRevDataAdapter.newValueColumnSuffix;
            }


            DataRow iRow;
            // The key order (unique id string, panel number int) matches the table's primary key
            // built in CreateUpdateInfoTable.
            object[] key = { elem.UniqueId.ToString(), panelNumber };
            // Status "1" marks a found element. An existing row is reused, so all parameters of
            // one element under one panel fill the same row.
            bool newRow = AddNewRow(key, infoTable, "1", string.Empty, elem, out iRow);
            if (newRow)
            {
                // The changed-status entry is created only together with a new row, starting as
                // unchanged.
                if(!elemsChangedstatus.ContainsKey(elem.Id.GetValue()))
                    elemsChangedstatus.Add(elem.Id.GetValue(), false);
            }

            iRow[paramName] = oldValue;
            iRow[newValueParamName] = newValue;

            // One successful write is enough to count the whole element as changed.
            if (isChanged)
            {
                if(elemsChangedstatus.ContainsKey(elem.Id.GetValue()))
                    elemsChangedstatus[elem.Id.GetValue()] = true;
            }
            return true;
        }

        /// <summary>
        /// filePath is left untouched unless the user confirms an existing, non-empty file name.
        /// </summary>
        private bool ShowOpenFileDialog(ref string filePath)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Title = CRevString.localStr(73448, "Select Import File");
            openFileDialog.Filter = "xml files (.xml)|*.xml";
            openFileDialog.CheckFileExists = true;

            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            if (string.IsNullOrEmpty(openFileDialog.FileName))
            {
                return false;
            }

            filePath = openFileDialog.FileName;
            return true;
        }

        /// <summary>
        /// Creates table to save import data
        /// </summary>
        private DataTable CreateUpdateInfoTable()
        {
            // These localized names are stored in fields because AddNewRow writes to these columns
            // for every new row.
            m_elemIdColumn = CRevString.localStr(33534, "Id");
            m_circuitNumberColumn = CRevString.localStr(74314, "Circuit number");
            DataTable infoTab = new DataTable(INFO_TABLE_NAME);
            // Create Columns of primary key
            DataColumn[] primaryKeyColumns = new DataColumn[2];
            primaryKeyColumns[0] = new DataColumn(ELEM_UNIQ_ID, typeof(string));
            primaryKeyColumns[1] = new DataColumn(PANEL_NUMBER, typeof(int));

            // Add columns to the info table
            infoTab.Columns.Add(primaryKeyColumns[0]);
            infoTab.Columns.Add(new DataColumn(m_elemIdColumn, typeof(string)));
            infoTab.Columns.Add(primaryKeyColumns[1]);
            infoTab.Columns.Add(new DataColumn(ELEMENT_STATUS, typeof(string)));
            infoTab.Columns.Add(new DataColumn(m_circuitNumberColumn, typeof(string)));

            infoTab.PrimaryKey = primaryKeyColumns;

            return infoTab;
        }

        /// <summary>
        /// Checks if the selected cable type has the value. If the value is null the cable value is imported instead.
        /// </summary>
        private string CheckCableParams(WireType wireType, string paramName, string paramValue)
        {
            // Each rule below only fills a missing value from the wire type and keeps a value
            // already present on the element. For the sizes and the neutral material, "0" also
            // counts as missing.
            if (wireType == null)
            {
                return paramValue;
            }

            WireTypeData wireTypeData = new WireTypeData(wireType);
            if (paramName.Equals("CableInsulation") && string.IsNullOrEmpty(paramValue))
            {
                return wireTypeData.ConductorProperties.InsulationName;
            }
            if (paramName.Equals("ConductorMaterialPhase") && string.IsNullOrEmpty(paramValue))
            {
                return wireTypeData.ConductorProperties.PhaseMaterialName;
            }
            if (paramName.Equals("ConductorMaterialPE") && string.IsNullOrEmpty(paramValue))
            {
                return wireTypeData.ConductorProperties.PEMaterialName;
            }
            if (paramName.Equals("CrossSectionalAreaPhase"))
            {
                if (string.IsNullOrEmpty(paramValue) || paramValue.Equals("0"))
                {
                    // Invariant formatting makes a size of 2.5 read "2.5" under any UI culture, so
                    // it compares against the file's text consistently.
                    return wireTypeData.PhSize.ToString(CultureInfo.InvariantCulture);
                }
            }
            if (paramName.Equals("CrossSectionalAreaPE"))
            {
                if (string.IsNullOrEmpty(paramValue) || paramValue.Equals("0"))
                {
                    return wireTypeData.PESize.ToString(CultureInfo.InvariantCulture);
                }
            }
            if (paramName.Equals("ConductorMaterialNeutral"))
            {
                if (string.IsNullOrEmpty(paramValue) || paramValue.Equals("0"))
                {
                    return wireTypeData.ConductorProperties.NeutralMaterialName;
                }
            }
            if (paramName.Equals("CrossSectionalAreaNeutral"))
            {
                if (string.IsNullOrEmpty(paramValue) || paramValue.Equals("0"))
                {
                    return wireTypeData.NSize.ToString(CultureInfo.InvariantCulture);
                }
            }

            return paramValue;
        }

        /// <summary>
        /// Returns true only when a row was created. It returns false for a key that is not a pair,
        /// for a null table, or when the key already exists; in the last case iRow is the existing
        /// row.
        /// </summary>
        private bool AddNewRow(object[] key, DataTable infoTable, string elementStatus, string circuitNumber, Element elem, out DataRow iRow)
        {
            iRow = null;
            if (key == null || key.Length != 2)
            {
                return false;
            }

            if (infoTable == null)
            {
                return false;
            }

            // Find uses the composite primary key, so the key values must be in the same order as
            // the key columns.
            iRow = infoTable.Rows.Find(key);
            if (iRow == null)
            {
                // Add new row to the table
                iRow = infoTable.NewRow();
                iRow[ELEM_UNIQ_ID] = key[0];
                iRow[PANEL_NUMBER] = key[1];
                iRow[ELEMENT_STATUS] = elementStatus;

                if (elem != null)
                {
                    // The Id column holds the numeric element id as text.
                    iRow[m_elemIdColumn] = elem.Id.GetValue().ToString();
                    // Get circuit number
                    ElectricalSystem circuitSystem = elem as ElectricalSystem;
                    if (circuitSystem != null)
                    {
                        // For circuits, the element's own circuit number replaces the passed
                        // value; panels keep the passed empty string.
                        circuitNumber = circuitSystem.CircuitNumber;
                    }
                }

                iRow[m_circuitNumberColumn] = circuitNumber;
                infoTable.Rows.Add(iRow);
                return true;
            }

            return false;
        }

        /// <summary>
        ///  Gets the cable wine type used in the element
        /// </summary>
        private WireType GetWireType(CElementParameters elemParams)
        {
            if (elemParams == null)
            {
                return null;
            }

            WireType wireType = null;
            // Get cable type. The cable type is stored as element Id
            CParameter cableTypeParam = elemParams.parameter(BuiltInParameter.RBS_ELEC_CIRCUIT_WIRE_TYPE_PARAM);
            if (cableTypeParam != null)
            {
                // Parameter type should be an Element Id
                if (cableTypeParam.storageType == StorageType.ElementId)
                {
                    Element elem = Document.GetElement(cableTypeParam.asElementId());
                    if (elem != null)
                    {
                        // Any other kind of element yields null, which disables the cable
                        // fallbacks in CheckCableParams.
                        wireType = elem as WireType;
                    }
                }
            }
            return wireType;
        }


        /// <summary>
        ///  Gets a parameter from the element
        /// </summary>
        private CParameter GetParameter(Element elem, CElementParameters elemParams, ElecNWParamConfigItem paramItem, out string paramId)
        {
            // paramId stays empty unless the parameter can be identified by GUID or built-in
            // number.
            paramId = string.Empty;
            CParameter param;
            // Get parameter from the element
            if (paramItem.IsSharedParam)
            {
                // If the shared parameter is absent, its definition is bound to the element's
                // category and the lookup is retried. This binding happens inside the import
                // transaction, so it is undone if the report is declined.
                param = elemParams.parameter(paramItem.SharedParamId);
                if (param == null || null == param.parameter)
                {
                    // Bind shared parameter and try  to get the parameter again
                    CSharedParamDef sharedParamDef = CParamDefs.instance(Application).definition(paramItem.SharedParamId);
                    if (sharedParamDef.bindToCategory(Document, elem.Category.Id.GetCategoryValue()))
                    {
                        param = elemParams.parameter(paramItem.SharedParamId);
                    }
                }

                if (param != null && param.parameter != null)
                {
                    // The GUID string identifies a shared parameter the same way on every element,
                    // so all such values share one column.
                    string paramGuid = param.parameter.GUID.ToString();
                    if (!string.IsNullOrEmpty(paramGuid))
                    {
                        paramId = paramGuid;
                    }
                }
            }
            else
            {
                param = elemParams.parameter(paramItem.BuiltInParamId);
                if (param != null)
                {
                    // INVALID maps to -1 and leaves paramId empty, so the caller falls back to the
                    // configured name.
                    int bipValue = paramItem.BuiltInParamId == BuiltInParameter.INVALID ? -1 : (int)paramItem.BuiltInParamId;
                    if (bipValue != -1)
                    {
                        paramId = bipValue.ToString();
                    }
                }
            }
            return param;
        }


        /// <summary>
        ///  Gets parameter value
        /// </summary>
        private string GetParameterValue(ElecNWParamConfigItem paramItem, CParameter param)
        {
            // A configured unit takes precedence and formats the value with that unit. Element id
            // values are shown as the referenced element's name, or empty when it cannot be found.
            // Anything else uses the plain string form.
            string oldValue = string.Empty;

            // Get value
            if (paramItem.Unit != null)
            {
                oldValue = param.asString(paramItem.Unit);
            }
            else if (param.storageType == StorageType.ElementId)
            {
                Element elementId = Document.GetElement(param.asElementId());
                if (elementId != null)
                {
                    oldValue = elementId.Name;
                }
            }
            else
            {
                oldValue = param.asString();
            }

            return oldValue;
        }


        /// <summary>
        ///  Sets value to the parameter
        /// </summary>
        private bool SetValue(ElecNWParamConfigItem paramItem, CParameter param, string newValue, ref string error)
        {
            bool isChanged = false;

            // Among element id parameters, only the wire type parameter is written. Any other
            // element id parameter leaves isChanged false and ends with the generic error below.
            if (param.storageType == StorageType.ElementId)
            {
                if (param.parameter.Id.GetValue() == (long)BuiltInParameter.RBS_ELEC_CIRCUIT_WIRE_TYPE_PARAM)
                {
                    // The wire type is resolved by name among wire element types; with several
                    // matches the first one is used.
                    ElementType cableType = ElementIter.ElementTypes(Document, BuiltInCategory.OST_Wire, newValue).FirstOrDefault();
                    if (cableType == null)
                    {
                        error = CRevString.localStr(73444, "Error: Wire type not found");
                    }
                    else
                    {
                        string value = ElemId.ValueToStr(cableType.Id);
                        isChanged = param.setValueString(value);
                    }
                }
            }
            else if (paramItem.Unit != null)
            {
                isChanged = param.setValueString(newValue, paramItem.Unit);
            }
            else
            {
                isChanged = param.setValueString(newValue);
            }

            // The generic message is set only when no more specific error, such as a missing wire
            // type, was recorded.
            if (!isChanged && string.IsNullOrEmpty(error))
            {
                error = CRevString.localStr(73446, "Error: Could not import parameter");
            }

            return isChanged;
        }

        private bool ShowReport(Dictionary<string, SimpleItemVM> panelList, CRevDataUpdateInfo panelsInfo)
        {
            // Returning false makes Do leave the import transaction uncommitted.
            if (panelList == null || panelsInfo == null)
            {
                return false;
            }

            if (panelList.Count == 0)
            {
                return false;
            }

            ElectricalImport importWindow = new ElectricalImport();
            ElectricalImportVM vmImport = new ElectricalImportVM(panelList, panelsInfo);

            // The window's result is passed straight back to Do and decides whether the
            // transaction is committed.
            bool ok = WindowManager.Instance.ShowWindow(importWindow, CreateDefaultWindowConfiguration(vmImport));
            return ok;
        }
    }
}
