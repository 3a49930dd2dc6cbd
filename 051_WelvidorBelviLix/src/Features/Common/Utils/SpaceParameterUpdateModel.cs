using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Linq;

namespace Welvidor.BelviLix.Features.Common.Utils
{
    /// <summary>
    /// Holds the model spaces, the imported spaces and how they are paired, and writes the chosen
    /// values back to the model in one undoable step.
    /// </summary>
    public class SpaceParameterUpdateModel
    {
        /// <summary>
        /// One grid row. Space is null for a row found only in the import, and Sri is null for a
        /// row found only in the model. Error blocks the update of the row; Note is only a warning
        /// shown to the user.
        /// </summary>
        public struct ModelIfcMapping
        {
            public ModelIfcMapping(Space s, CRevSpaceRoomInformation ri, SpaceChangeColumns changes, string error, string note = "")
            {
                Space = s;
                Sri = ri;
                Sc = changes;
                Error = error;
                Note = note;
            }

            public Space Space { get; set; }
            public CRevSpaceRoomInformation Sri { get; set; }
            public SpaceChangeColumns Sc { get; set; }
            public string Error { get; set; }
            public string Note { get; set; }
        }

        public SpaceParameterUpdateModel(Document doc)
        {
            modelSpaces = new List<Space>();
            spacesOnlyInModel = new List<Space>();
            allSpaces = new List<ModelIfcMapping>();
            columnsToUpdate = new SpaceChangeColumns();
            dokki = doc;
            linkedRoomGuids = new Dictionary<string, string>();
            haveLinkedRoomGuids = false;
            // Matches imported identifiers that begin with a run of digits followed by
            // "_elementid_". Such identifiers are remapped to the identifiers of rooms in linked
            // models.
            guidRe = new Regex("\\d+_elementid_");
            isFromDesignBuilder = false;
            // This stays true until AnalyzeSpaces runs, which means until the matching has been
            // done.
            IsGUIDControlled = true;
        }
        public SpaceChangeColumns ChangeColumns { set { columnsToUpdate = value; } }
        public List<ModelIfcMapping> AllSpaces { get { return allSpaces; } }

        public bool IsGUIDControlled { get; set; }

        /**
	     * Return space name without space number
	     */
        public static string SanitizeName(string nameIn, string numberIn)
        {
            // An empty number would make LastIndexOf return 0, so the name is returned unchanged.
            if (numberIn.Length < 1)
            {
                return nameIn;
            }

            // BelviLix needs to enforce that space name has space number also (which Revit doesn't)
            int pos = nameIn.LastIndexOf(numberIn);
            // The check is pos > 0, not >= 0, so a name that starts with the number is kept whole.
            // Without it, pos - 1 would be -1 and Substring would throw.
            if (pos > 0)
            {
                // Drops the number and the one separator before it. For example, "Office 101" with
                // "101" gives pos 7, and Substring(0, 6) gives "Office".
                return nameIn.Substring(0, pos - 1).TrimEnd((char[])null); // Remove number and following space
            }
            return nameIn;
        }

        /**
	     * Index for the spaceIndex is based on allSpaces vector index
	     * The items indexed is removed from the allSpaces vector.
	     * Having this weird index thing because of UI grid manipulation
	     * Method should be called with the lowest index first if many to one mapping is performed
	     */
        public void MapRoomToSpace(int spaceIndex, int roomIndex)
        {
            // Both indexes refer to allSpaces as it is before the removal. Removing roomIndex
            // shifts every later row down by one, so when one space takes several rooms, call with
            // the lowest index first.
            Space s = allSpaces[spaceIndex].Space;
            CRevSpaceRoomInformation sri = allSpaces[roomIndex].Sri;
            // The changes and the area warning are recomputed for the new pair. Error is cleared,
            // so the row can be updated even if it carried an error before.
            allSpaces[spaceIndex] = new ModelIfcMapping(s, sri, GetChanges(s, sri), string.Empty, CheckForRoomError(s, sri));
            allSpaces.RemoveAt(roomIndex);
        }

        /**
	     * Accumulates all the space data changes into one set, If some model space
	     * is same based on Guid, but has different space name than ifc name lists no update,
	     * but guid also nullified!
	     */
        public SpaceChangeColumns GetChangedColumns()
        {
            SpaceChangeColumns retVal;
            retVal = new SpaceChangeColumns();
            foreach (ModelIfcMapping m in allSpaces)
            {
                retVal.ChangedSupply = retVal.ChangedSupply || m.Sc.ChangedSupply;
                retVal.ChangedReturn = retVal.ChangedReturn || m.Sc.ChangedReturn;
                retVal.ChangedHeat = retVal.ChangedHeat || m.Sc.ChangedHeat;
                retVal.ChangedCool = retVal.ChangedCool || m.Sc.ChangedCool;
                retVal.ChangedExhaust = retVal.ChangedExhaust || m.Sc.ChangedExhaust;
                retVal.ChangedHeatDry = retVal.ChangedHeatDry || m.Sc.ChangedHeatDry;
                retVal.ChangedCoolDry = retVal.ChangedCoolDry || m.Sc.ChangedCoolDry;
                retVal.ChangedTotSensible = retVal.ChangedTotSensible || m.Sc.ChangedTotSensible;
                retVal.ChangedSupplyAirDry = retVal.ChangedSupplyAirDry || m.Sc.ChangedSupplyAirDry;
                // UseDB is taken from the last row visited. It is not merged with the other rows.
                retVal.UseDB = m.Sc.UseDB;
                // Once every column is flagged, the remaining rows cannot change the result.
                if (retVal.IsFull)
                {
                    break;
                }
            }
            return retVal;
        }

        public bool Fill()
        {
            // Search the spaces in the model
            if (!FindSpaces())
            {
                CRevUIUtils.errMsg(25122, "No spaces found to be updated!");
                return false;
            }

            // Need matching spaces also in the ifc file
            SpaceIfcExecuter executer = new SpaceIfcExecuter();
            // The spaces are imported only after the model has at least one space, so the user is
            // not asked for a file when there is nothing to update.
            ImportResult result = executer.ImportSpaces();
            if (result == ImportResult.UserCanceled)
            {
                return false;
            }

            // Check the import for error situations
            if (result != ImportResult.Ok)
            {
                CRevUIUtils.errMsg(25124, "No spaces imported!");
                return false;
            }
            importedSpaces = executer.Spaces;

            // The order matters. Identifiers are remapped first, and empty names and numbers are
            // filled in next, because AnalyzeSpaces matches on both.
            ChangeGuids();
            CheckNameAndNumber();
            AnalyzeSpaces();
            return true;
        }

        public bool Update()
        {
            if (!columnsToUpdate.HasSome) // Nothing to update
            {
                return false;
            }
            int countUpdates;
            // Each space is changed in its own transaction. The group merges them into one undo
            // step through Assimilate. If the group is disposed without Assimilate, the changes
            // made inside it are rolled back.
            using (var tg = new TransactionGroup(dokki, CRevString.localStr(25164, "Update spaces")))
            {
                tg.Start();
                if (UpdateSpaces(out countUpdates) == false)
                {
                    // At least one space was changed, so those changes are kept and reported as a
                    // partial update.
                    if (countUpdates > 0)
                    {
                        CRevUIUtils.errMsg(default(CommonTxtId), string.Format("{0} {1}", CRevString.localStr(25126, "Only some spaces updated:"), countUpdates));
                        tg.Assimilate();
                    }
                    else
                    {
                        CRevUIUtils.errMsg(25128, "Could't update spaces");
                    }
                    return false;
                }
                CRevUIUtils.errMsg(default(CommonTxtId), string.Format("{0} {1}", CRevString.localStr(25130, "Number of spaces updated:"), countUpdates));
                tg.Assimilate();
                return true;
            }
        }

        private static bool DoublesDifferent(double a, double b)
        {
            // Values count as different only when they differ by more than 0.0001 in the compared
            // units. This keeps unit conversion noise from flagging every row.
            return Math.Abs(a - b) > 0.0001;
        }

        /**
	     * Search all spaces in the model
	     * @return True if at least one space found in the model
	     */
        private bool FindSpaces()
        {
            var spaces = new FilteredElementCollector(dokki).WherePasses(new SpaceFilter());
            // The filter returns Element objects. Cast and the null filter keep only Space
            // instances.
            var spacesNotNull = spaces.Cast<Space>().Where(s => s != null);
            modelSpaces.AddRange(spacesNotNull);
            return modelSpaces.Any();
        }

        private bool FindImportedSpace(string guid, out CRevSpaceRoomInformation ri)
        {
            // This returns the first imported space with this identifier. Any later duplicates are
            // ignored.
            ri = importedSpaces.Find(x => x.guid == guid);
            return ri != null;
        }

        /**
	     * Address one selected space and compare if it needs update for given attributes
	     */
        private SpaceChangeColumns GetChanges(Space s, CRevSpaceRoomInformation sri)
        {
            SpaceChangeColumns retVal;
            retVal = new SpaceChangeColumns();
            // UseDB decides which set of imported airflow fields is compared. The same choice is
            // made when writing in UpdateSpaces.
            retVal.UseDB = sri.useDB;

            if (sri.useDB)
            {
                if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignSupplyAirflow, UnitTypeId.LitersPerSecond), sri.specifiedSupplyAirflowDB))
                {
                    retVal.ChangedSupply = true;
                }
                if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignReturnAirflow, UnitTypeId.LitersPerSecond), sri.specifiedReturnAirflowDB))
                {
                    retVal.ChangedReturn = true;
                }
                if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignExhaustAirflow, UnitTypeId.LitersPerSecond), sri.specifiedExhaustAirflowDB))
                {
                    retVal.ChangedExhaust = true;
                }
            }
            else
            {
                if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignSupplyAirflow, UnitTypeId.LitersPerSecond), sri.specifiedSupplyAirflowESBO))
                {
                    retVal.ChangedSupply = true;
                }
                if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignReturnAirflow, UnitTypeId.LitersPerSecond), sri.specifiedReturnAirflowESBO))
                {
                    retVal.ChangedReturn = true;
                }

                double valueTSENSIBLE = 0;
                // A missing shared parameter is read as 0. An imported value of 0 therefore counts
                // as unchanged for such a space.
                if (!CElementParameters.tryGetValue<double>(s, SpaceSharedParam.TSENSIBLE_SPACE, ref valueTSENSIBLE))
                {
                    valueTSENSIBLE = 0;
                }
                if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(valueTSENSIBLE, UnitTypeId.Watts), sri.specifiedTotSensibleESBO))
                {
                    retVal.ChangedTotSensible = true;
                }

                double valueSAD = 0;
                if (!CElementParameters.tryGetValue<double>(s, SpaceSharedParam.SAD_SPACE, ref valueSAD))
                {
                    valueSAD = 0;
                }
                if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(valueSAD, UnitTypeId.Celsius), sri.specifiedSupplyAirDryESBO))
                {
                    retVal.ChangedSupplyAirDry = true;
                }
            }

            double valueHD = 0;
            if (!CElementParameters.tryGetValue<double>(s, SpaceSharedParam.HEAT_DRY_SPACE, ref valueHD))
            {
                valueHD = 0;
            }
            if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(valueHD, UnitTypeId.Celsius), sri.specifiedHeatDry))
            {
                retVal.ChangedHeatDry = true;
            }

            double valueCD = 0;
            if (!CElementParameters.tryGetValue<double>(s, SpaceSharedParam.COOL_DRY_SPACE, ref valueCD))
            {
                valueCD = 0;
            }
            if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(valueCD, UnitTypeId.Celsius), sri.specifiedCoolDry))
            {
                retVal.ChangedCoolDry = true;
            }
            if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignHeatingLoad, UnitTypeId.Watts), sri.designHeatLoad))
            {
                retVal.ChangedHeat = true;
            }
            if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignCoolingLoad, UnitTypeId.Watts), sri.designCoolingLoad))
            {
                retVal.ChangedCool = true;
            }
            return retVal;
        }

        /**
	     * Some fields can have changed, which are not allowed to be updated when the space information is updated.
	     * The thinking is that if the data changes, it is important that the changed space is not used for calculation
	     * as is. Space name changed is allowed, since space name can have a lot of non visible variables inside of it
	     * (usually from ISFC data). For example space number might not be the only information inside space name.
	     * We suspect that space name can have changed by accident also.
	     * @return Empty string if no errors found, otherwise error message of first error found.
	     */
        private string CheckForError(Space s)
        {
            // The stored original geometry is the reference. A space that keeps none has nothing
            // to compare against, so it is not blocked.
            if (!SpaceData.GetSpaceOriginalData(s, out var originalArea, out var originalPerimeter, out var originalVolume))
            {
                return string.Empty;
            }
            // These values are compared in Revit internal units, as stored.
            if (DoublesDifferent(s.Area, originalArea))
            {
                return CRevString.localStr(25134, "Space area has changed!");
            }
            if (DoublesDifferent(s.Perimeter, originalPerimeter))
            {
                return CRevString.localStr(25136, "Space perimeter has changed!");
            }
            if (DoublesDifferent(s.Volume, originalVolume))
            {
                return CRevString.localStr(25138, "Space volume has changed!");
            }
            return string.Empty;
        }

        /**
		 * Check rooms for error situation, if we need to warn the user that something looks off.
		 */
        private string CheckForRoomError(Space s, CRevSpaceRoomInformation r)
        {
            // The room area is read in square millimetres. When it is missing or tiny, the space
            // area from the import is used instead, and that value is compared without conversion.
            double roomArea = r.area;
            if (double.IsNaN(roomArea) || roomArea < 0.1)
            {
                roomArea = r.spaceArea;
            }
            else
            {
                roomArea = UnitUtils.Convert(roomArea, UnitTypeId.SquareMillimeters, UnitTypeId.SquareMeters);
            }
            // Below 0.1 the relative difference would divide by almost nothing, so no warning is
            // produced.
            if (double.IsNaN(roomArea) || roomArea < 0.1)
            {
                return string.Empty;
            }

            double areaOfSpace = s.Area;
            double areaWrote = UnitUtils.ConvertFromInternalUnits(areaOfSpace, UnitTypeId.SquareMeters);
            // This is the relative difference against the room. For example, a 23 m² space against
            // a 20 m² room gives 0.15, which is over 0.1 and produces the warning.
            double prosentual = (areaWrote - roomArea) / roomArea;
            if (Math.Abs(prosentual) > 0.1)
            {
                return CRevString.localStr(25222, "Area difference is over 10%!");
            }
            return string.Empty;
        }

        private bool UniqueSpace(string number, string name)
        {
            // This uses the raw name, including the number, as stored in the model. Spaces with
            // the same name and number are left unmatched.
            var foundSpaces = modelSpaces.FindAll(s => s.Number == number && s.Name == name);
            return foundSpaces.Count == 1;
        }

        /**
	     * Use this match name id user data matching does not match
	     * return false if no match or multiple matches found
	     */
        private bool FindImportedSpace(string number, string name, out CRevSpaceRoomInformation ri)
        {
            ri = null;
            bool retVal = false;
            foreach (CRevSpaceRoomInformation r in importedSpaces)
            {
                bool found = false;
                // When the import has no separate number, the number is expected as a prefix of
                // the name, followed by one space. For example, number "101" and name "Office"
                // match "101 Office".
                if (r.number.Length > 0)
                {
                    found = r.number == number && r.name == name;
                }
                else
                {
                    string fullName = number + " " + name; // Separator needs to be same as one in SpaceExprter.cpp in mcad-rvt
                    found = r.name == fullName;
                }
                // A second hit makes the match ambiguous. The method returns false with ri still
                // set to the first hit, and the caller must ignore ri in that case.
                if (found && retVal)
                {
                    return false;
                }
                if (found)
                {
                    retVal = true;
                    ri = r;
                }
            }
            return retVal;
        }

        private void AnalyzeSpaces()
        {
            // From this point, GUID-based matching is off, and pairing is done by name and number.
            IsGUIDControlled = false; // GUID matching is already done
            var vecNotMatchingModelSpaces = new HashSet<CRevSpaceRoomInformation>();
            allSpaces = new List<ModelIfcMapping>(); // Removes items pushed to vector, also deletes all items, but resets UI selection to items automatically
            foreach (Space s in modelSpaces)
            {
                string name = SanitizeName(s.Name, s.Number);
                // UniqueSpace is checked first, so a space with duplicates is never paired even
                // when an imported space would match it.
                if (!UniqueSpace(s.Number, s.Name) || !FindImportedSpace(s.Number, name, out CRevSpaceRoomInformation ri))
                {
                    spacesOnlyInModel.Add(s);
                    allSpaces.Add(new ModelIfcMapping(s, null, new SpaceChangeColumns(), string.Empty));
                    continue;
                }
                // These are the imported spaces that were paired. Whatever is left over becomes
                // rows with no model space.
                vecNotMatchingModelSpaces.Add(ri);
                allSpaces.Add(new ModelIfcMapping(s, ri, GetChanges(s, ri), CheckForError(s), CheckForRoomError(s, ri)));
            }

            // A set is used so that an imported space paired with several model spaces is removed
            // only once.
            HashSet<CRevSpaceRoomInformation> rset = new HashSet<CRevSpaceRoomInformation>(importedSpaces);
            rset.ExceptWith(vecNotMatchingModelSpaces);
            spacesOnlyInIFC = new List<CRevSpaceRoomInformation>(rset);
            foreach (CRevSpaceRoomInformation r in spacesOnlyInIFC)
            {
                allSpaces.Add(new ModelIfcMapping(null, r, new SpaceChangeColumns(), string.Empty));
            }
        }

        /**
	     * Loop the updates to the spaces
	     * user transaction grouping on top of this
	     */
        private bool UpdateSpaces(out int countUpdates)
        {
            countUpdates = 0;
            bool retVal = true;
            string toBeUpdated = string.Format("Found rooms:\n");
            var thread = Thread.CurrentThread;
            var culturePair = thread.CurrentCulture;
            try
            {
                // The culture is forced to en-US while writing and restored in finally, even if a
                // write throws.
                thread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

                foreach (ModelIfcMapping m in allSpaces)
                {
                    if (m.Space == null)
                    {
                        continue;
                    }
                    if (m.Sri == null)
                    {
                        continue;
                    }
                    // Rows whose geometry check failed are never written.
                    if (m.Error.Length > 0) // Space model data has been changed over default by user
                    {
                        continue;
                    }
                    // A row is written only if it has a change in some column. It is then written
                    // for every column the user chose, not just its own changed columns.
                    if (m.Sc.HasSome == false) // Nothing to update
                    {
                        continue;
                    }
                    var space = m.Sri;
                    using (var t = new Transaction(dokki, "Update a space"))
                    {
                        t.Start();

                        Space s = m.Space;
                        // The count is raised before the writes, so it counts every space whose
                        // transaction was started.
                        countUpdates++;

                        if (columnsToUpdate.ChangedHeat)
                        {
                            s.DesignHeatingLoad = UnitUtils.ConvertToInternalUnits(space.designHeatLoad, UnitTypeId.Watts);
                        }
                        if (columnsToUpdate.ChangedCool)
                        {
                            s.DesignCoolingLoad = UnitUtils.ConvertToInternalUnits(space.designCoolingLoad, UnitTypeId.Watts);
                        }

                        if (columnsToUpdate.ChangedHeatDry)
                        {
                            CElementParameters.setValue<double>(s, SpaceSharedParam.HEAT_DRY_SPACE, UnitUtils.ConvertToInternalUnits(space.specifiedHeatDry, UnitTypeId.Celsius));
                        }

                        if (columnsToUpdate.ChangedCoolDry)
                        {
                            CElementParameters.setValue<double>(s, SpaceSharedParam.COOL_DRY_SPACE, UnitUtils.ConvertToInternalUnits(space.specifiedCoolDry, UnitTypeId.Celsius));
                        }

                        if (space.useDB)
                        {
                            if (columnsToUpdate.ChangedSupply)
                            {
                                s.DesignSupplyAirflow = UnitUtils.ConvertToInternalUnits(space.specifiedSupplyAirflowDB, UnitTypeId.LitersPerSecond);
                            }
                            if (columnsToUpdate.ChangedReturn)
                            {
                                try
                                {
                                    // The return type is set to Specified first, so that the
                                    // design return value is the one used. Any failure here is
                                    // swallowed, so the other values of the space are still
                                    // committed.
                                    s.ReturnAirflow = ReturnAirflowType.Specified;
                                    s.DesignReturnAirflow = UnitUtils.ConvertToInternalUnits(space.specifiedReturnAirflowDB, UnitTypeId.LitersPerSecond);
                                }
                                catch
                                {
                                }
                            }
                            if (columnsToUpdate.ChangedExhaust)
                            {
                                s.DesignExhaustAirflow = UnitUtils.ConvertToInternalUnits(space.specifiedExhaustAirflowDB, UnitTypeId.LitersPerSecond);
                            }
                        }
                        else
                        {
                            if (columnsToUpdate.ChangedSupply)
                            {
                                s.DesignSupplyAirflow = UnitUtils.ConvertToInternalUnits(space.specifiedSupplyAirflowESBO, UnitTypeId.LitersPerSecond);
                            }
                            if (columnsToUpdate.ChangedReturn)
                            {
                                try
                                {
                                    s.ReturnAirflow = ReturnAirflowType.Specified;
                                    s.DesignReturnAirflow = UnitUtils.ConvertToInternalUnits(space.specifiedReturnAirflowESBO, UnitTypeId.LitersPerSecond);
                                }
                                catch
                                {
                                }
                            }
                            if (columnsToUpdate.ChangedTotSensible)
                            {
                                CElementParameters.setValue<double>(s, SpaceSharedParam.TSENSIBLE_SPACE, UnitUtils.ConvertToInternalUnits(space.specifiedTotSensibleESBO, UnitTypeId.Watts));
                            }
                            if (columnsToUpdate.ChangedSupplyAirDry)
                            {
                                CElementParameters.setValue<double>(s, SpaceSharedParam.SAD_SPACE, UnitUtils.ConvertToInternalUnits(space.specifiedSupplyAirDryESBO, UnitTypeId.Celsius));
                            }
                        }
                        t.Commit();
                        toBeUpdated += string.Format("Space: {0}\n", space.name);
                    }
                }
            }
            finally
            {
                thread.CurrentCulture = culturePair;
            }
            return retVal;
        }

        /**
	     * This function comes paired with creation of unique value for CRevSpaceRoomInformation
	     * so that linkedRoomGuids can be addressed
	     */
        private string NumPart(string numGuid)
        {
            // "123_elementid_x" gives "123". A string without '_' gives an empty key, which finds
            // nothing in linkedRoomGuids.
            int pos = numGuid.IndexOf('_');
            if (pos == -1)
            {
                return string.Empty;
            }
            return (numGuid.Substring(0, pos));
        }

        /**
	     * Rooms that are placed with DesignBuilder should be searched from links
	     */
        private void ChangeGuids()
        {
            foreach (CRevSpaceRoomInformation s in importedSpaces)
            {
                // A single matching identifier marks the whole import as DesignBuilder, and every
                // imported space then uses the DB airflow fields.
                if (guidRe.IsMatch(s.guid))
                {
                    isFromDesignBuilder = true;
                    GetLinkedRoomGuids();
                    string linkedGuid = null;
                    // Identifiers with no linked room keep their imported value. They will then
                    // match nothing by GUID.
                    if (linkedRoomGuids.TryGetValue(NumPart(s.guid), out linkedGuid))
                    {
                        s.guid = linkedGuid;
                    }
                }
            }
            if (isFromDesignBuilder == true)
            {
                foreach (CRevSpaceRoomInformation s in importedSpaces)
                {
                    s.useDB = true;
                }
            }
        }

        /**
	     * Project export is expected to have all space IDs
	     * Linking doesn't always have them, so we need to tell user something is wrong.
	     */
        private void CheckNameAndNumber()
        {
            int index = 1;
            string undefinedName = CRevString.localStr(25234, "* Name not defined");
            bool found = false;
            foreach (CRevSpaceRoomInformation s in importedSpaces)
            {
                // Only spaces missing both name and number are filled. They get numbers 1, 2, 3
                // and so on in import order, so that matching by name and number can still pair
                // them.
                if (s.name.Length == 0 && s.number.Length == 0)
                {
                    found = true;
                    s.number = string.Format("{0}", index);
                    ++index;
                    s.name = undefinedName;
                }
            }
            if (found == true)
            {
                // Here if imports of Rooms becomes allowed and the message need to point out Room stuff
                CRevUIUtils.errMsg(25236, "IFC file does not contain space number and name information. Please contact the sender and ask to upgrade the software version.");
            }
        }

        private string RoomNumberFromString(string strIn)
        {
            if (strIn.Length < 2)
            {
                return string.Empty;
            }
            int pos = strIn.IndexOf(" ");
            if (pos > 0)
            {
                return strIn.Substring(0, pos).TrimEnd((char[])null); // Remove number and following space
            }
            return string.Empty;
        }

        /**
	     * Collect unique name to guid pairs from links to project
	     * About URM-385: This could also be done after import has happened
	     */
        private void GetLinkedRoomGuids()
        {
            // The links are scanned at most once per model, however many imported identifiers need
            // remapping.
            if (haveLinkedRoomGuids)
            {
                return;
            }
            haveLinkedRoomGuids = true;
            List<Element> links = ElementIter.ElementInstances(dokki, BuiltInCategory.OST_RvtLinks); // Find space IFC guids from the links
            foreach (Element el in links)
            {
                // This loop also found IFC exported spaces, that we did not want, so we need to discriminate them away
                if (el is RevitLinkInstance rlink)
                {
                    Document doc = rlink.GetLinkDocument();
                    if (doc != null)
                    {
                        List<Element> sps = ElementIter.ElementInstances(doc, BuiltInCategory.OST_Rooms);
                        foreach (Element s in sps)
                        {
                            // The key is the element id as text, which is the same form NumPart
                            // takes from the imported identifier. The value is the IFC GUID of the
                            // linked room.
                            string key = ElemId.ValueToStr(s.Id);
                            if (!linkedRoomGuids.ContainsKey(key))
                            {
                                linkedRoomGuids.Add(key, IfcGuid.IfcGUID(s));
                            }
                        }
                    }
                }
            }
        }

        private List<Space> modelSpaces;

        private List<CRevSpaceRoomInformation> importedSpaces;

        private List<Space> spacesOnlyInModel;

        private List<CRevSpaceRoomInformation> spacesOnlyInIFC;

        private List<ModelIfcMapping> allSpaces;

        private Document dokki;

        /**
         * Keep track of what to udpdate
         */
        private SpaceChangeColumns columnsToUpdate;

        /**
	     * These are links that have rooms
	     */
        private Dictionary<string, string> linkedRoomGuids;

        /**
         * Do query for linked room guids only once
         */
        private bool haveLinkedRoomGuids;
        private readonly Regex guidRe;

        /**
	     * Once some IFC Guid will match ^\d+_elementid_ set this
	     */
        private bool isFromDesignBuilder;

    }
}
