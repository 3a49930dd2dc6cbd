/*
 * Fills two DataTables from a SpaceValidationModel for a dialog that shows which spaces can be
 * exported and which spaces or rooms failed to match. The constructor must run InitData before
 * DataToTable, since the tables and their columns are created there, and only then wraps each
 * table in a DataView for the grids. Valid spaces and rooms are paired by list position, while
 * unmatched spaces and rooms become error rows with a reason text. Selecting a row passes its
 * stored Revit element to CRevZoomManager so it is shown in the model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.WPFAPI.ViewModels;

using System.Data;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// ViewModel for the space/room duplicate validation dialog.
    /// </summary>
    public class SpaceValidationVM : WindowVM
    {
        private SpaceValidationModel model;
        /// <summary>
        /// Rows for valid space/room pairs; the "elem" column holds the Space itself so a selected
        /// row can be traced back to the model.
        /// </summary>
        private DataTable elemDataVar;
        /// <summary>
        /// Rows for unmatched spaces and rooms, with the same "elem" convention as elemDataVar.
        /// </summary>
        private DataTable errorDataVar;

        public SpaceValidationVM(SpaceValidationModel model)
        {
            this.model = model;

            //Init Data
            InitData();
            InitColumns();

            DataToTable();

            //Init Views
            ValidElemDataView = new DataView(elemDataVar);
            // The views are live over their tables, and no further rows are added after this
            // point.
            ErrorDataView = new DataView(errorDataVar);

            
            // Counts every entry of both invalid lists, including null entries that DataToTable
            // skips, so this number can exceed the number of rows in the error grid.
            int invalidSpaceCount = this.model.InvalidSpaces.Count + this.model.InvalidRooms.Count;
            ChangedElemInfo = string.Format("{0} {1}", 
                CRevString.localStr(25172, "Valid spaces to export:"),
                this.model.ValidSpaces.Count);
            ErrorInfo = string.Empty;
            UnchangedElemInfo = string.Format("{0} {1}", CRevString.localStr(25174, "Invalid elements:"),
                invalidSpaceCount);

            //Switch to error-tab
            if (invalidSpaceCount > 0)
            {
                // Tab index 1 is the error list, opened first when any invalid entry exists; with
                // none, tab 0 shows the valid pairs.
                SelectedTab = 1;
            }
            else
            {
                SelectedTab = 0;
            }
        }

        /// <summary>
        /// Information for elements which are able to export.
        /// </summary>
        public string ChangedElemInfo
        {
            get { return PropertyValue(() => ChangedElemInfo); }
            set { SetPropertyValue(() => ChangedElemInfo, value); }
        }

        /// <summary>
        /// Information for elements which are not able to export.
        /// </summary>
        public string UnchangedElemInfo
        {
            get { return PropertyValue(() => UnchangedElemInfo); }
            set { SetPropertyValue(() => UnchangedElemInfo, value); }
        }

        public string ErrorInfo
        {
            get { return PropertyValue(() => ErrorInfo); }
            set { SetPropertyValue(() => ErrorInfo, value); }
        }

        /// <summary>
        /// Collections of elements which were able to export.
        /// </summary>
        public DataView ValidElemDataView
        {
            get { return PropertyValue(() => ValidElemDataView); }
            set { SetPropertyValue(() => ValidElemDataView, value); }
        }

        /// <summary>
        /// Collection of elements which were not able to export.
        /// </summary>
        public DataView ErrorDataView
        {
            get { return PropertyValue(() => ErrorDataView); }
            set { SetPropertyValue(() => ErrorDataView, value); }
        }

        /// <summary>
        /// Column definitions of the valid-model tab.
        /// </summary>
        public ObservableCollection<SpaceGridColumnVM> ColumnDefinitions { get; private set; }
        /// <summary>
        /// Column definitions of the valid+error-model tab.
        /// </summary>
        public ObservableCollection<SpaceGridColumnVM> ColumnDefinitionsAll { get; private set; }
        /// <summary>
        /// Column definitions of the error-tab.
        /// </summary>
        public ObservableCollection<SpaceGridColumnVM> ErrorColumnDefinitions { get; private set; }

        /// <summary>
        /// Returns manually selected element through revit element viewer.
        /// </summary>
        public DataRowView SelectedRowData
        {
            get
            {
                return PropertyValue(() => SelectedRowData);
            }
            set
            {
                SetPropertyValue(() => SelectedRowData, value);
                // Each new selection immediately triggers ShowRowItem, so binding the grid's
                // selected row is enough to navigate to the element.
                ShowRowItem(value);
            }
        }

        public bool IsAcceptEnabled { get; set; }

        public int SelectedTab { get; set; }

        /// <summary>
        /// Only elements that are still valid and belong to a non-linked document are passed on; a
        /// null row, a cell that is not an Element or a stale element is ignored without notice.
        /// </summary>
        private void ShowRowItem(DataRowView value)
        {
            if (value == null)
            {
                return;
            }


            Element selectedElement = value["elem"] as Element;
            if (selectedElement != null && selectedElement.IsValidObject && selectedElement.Document != null &&
                !selectedElement.Document.IsLinked)
            {
                CRevZoomManager.showElementsAndChangeDocumentOnDemand(selectedElement, true);
            }
        }

        /// <summary>
        /// Init Data tables.
        /// </summary>
        private void InitData()
        {
            elemDataVar = new DataTable();
            // Column names here are the keys used by DataToTable and by the bindings in
            // InitColumns; renaming one requires changing all three places.
            elemDataVar.Columns.Add("elem", typeof(Element));
            elemDataVar.Columns.Add("elemIndex", typeof(int));
            elemDataVar.Columns.Add("spaceName", typeof(string));
            elemDataVar.Columns.Add("spaceNumber", typeof(string));
            elemDataVar.Columns.Add("roomName", typeof(string));
            elemDataVar.Columns.Add("roomNumber", typeof(string));
            elemDataVar.Columns.Add("area", typeof(string));
            elemDataVar.Columns.Add("perimeter", typeof(string));
            elemDataVar.Columns.Add("synch_param_isSchematicObject", typeof(bool));

            errorDataVar = new DataTable();
            errorDataVar.Columns.Add("elem", typeof(Element));
            errorDataVar.Columns.Add("elemIndex", typeof(int));
            // Spaces and rooms share these columns because the error grid lists both kinds
            // together.
            errorDataVar.Columns.Add("spaceRoomName", typeof(string));
            errorDataVar.Columns.Add("spaceRoomNumber", typeof(string));
            errorDataVar.Columns.Add("error", typeof(string));
            errorDataVar.Columns.Add("synch_param_isSchematicObject", typeof(bool));
        }

        /// <summary>
        /// Init columns for grids.
        /// </summary>
        private void InitColumns()
        {
            // Each SpaceGridColumnVM pairs a header text with the name of the DataTable column it
            // shows.
            ColumnDefinitions = new ObservableCollection<SpaceGridColumnVM>();
            ColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25146, "Space Number"), "spaceNumber"));
            ColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25148, "Space Name"), "spaceName"));
            ColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25146, "Room Number"), "roomNumber"));
            ColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25148, "Room Name"), "roomName"));
            ColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25168, "Area"), "area"));
            ColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25170, "Perimeter"), "perimeter"));

            ErrorColumnDefinitions = new ObservableCollection<SpaceGridColumnVM>();
            ErrorColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25146, "Number"), "spaceRoomNumber"));
            ErrorColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25148, "Name"), "spaceRoomName"));
            ErrorColumnDefinitions.Add(new SpaceGridColumnVM(CRevString.localStr(25158, "Error Message"), "error"));
        }
        
        /// <summary>
        /// Cuts the name at the last occurrence of the number, also drops the character before it
        /// as a separator, then trims trailing blanks: "Office 101" with "101" finds index 7, keeps
        /// Substring(0, 6) and returns "Office". A name equal to the number gives an empty string,
        /// and a name without the number is returned unchanged.
        /// </summary>
        private string SanitizeName(string nameIn, string numberIn)
        {
            var i = nameIn.LastIndexOf(numberIn);
            if (i >= 0) // remove number (also separator space) from the end of the name
            {
                // Math.Max keeps the length at 0 when the number starts at index 0, where i - 1
                // would be negative and Substring would throw.
                return nameIn.Substring(0, Math.Max(i - 1, 0)).TrimEnd();
            }
            
            return nameIn;
        }

        /// <summary>
        /// Transform dataitems into tables.
        /// </summary>
        private void DataToTable()
        {
            List<Space> elems = model.ValidSpaces;
            List<Room> rooms = model.ValidRooms;

            // Spaces and rooms are paired by position, so the loop stops at the shorter list; for
            // example, 5 spaces and 4 rooms yield at most 4 rows.
            for (int i = 0; i < elems.Count && i < rooms.Count; i++)
            {
                Space item = elems[i];
                Room room = rooms[i];
                // A pair with a null on either side is skipped, but elemIndex still records i, so
                // the stored indexes can have gaps.
                if (item != null && room != null)
                {
                    DataRow row = elemDataVar.NewRow();
                    row["synch_param_isSchematicObject"] = false;
                    row["elemIndex"] = i;
                    // Only the Space is stored as the row's element, so selecting a valid row
                    // zooms to the space, not the room.
                    row["elem"] = item;
                    row["spaceName"] = string.Format("{0}", SanitizeName(item.Name, item.Number));
                    row["spaceNumber"] = string.Format("{0}", item.Number);
                    row["roomName"] = string.Format("{0}", SanitizeName(room.Name, room.Number));
                    row["roomNumber"] = string.Format("{0}", room.Number);
                    elemDataVar.Rows.Add(row);
                }
            }

            List<Space> invalidSpaces = model.InvalidSpaces;
            List<Room> invalidRooms = model.InvalidRooms;


            for (int i = 0; i < invalidSpaces.Count; i++)
            {
                Space item = invalidSpaces[i];
                if (item != null)
                {
                    DataRow row = errorDataVar.NewRow();
                    row["synch_param_isSchematicObject"] = false;
                    row["elemIndex"] = i;
                    row["elem"] = item;
                    row["spaceRoomName"] = string.Format("{0}", SanitizeName(item.Name, item.Number));
                    row["spaceRoomNumber"] = string.Format("{0}", item.Number);
                    row["error"] = CRevString.localStr(25176, "Space has no matching room");
                    errorDataVar.Rows.Add(row);
                }
            }

            // Rooms use their own counter, so elemIndex restarts at 0 and may repeat indexes
            // already used by space rows; the error text tells the two kinds apart.
            for (int i = 0; i < invalidRooms.Count; i++)
            {
                Room item = invalidRooms[i];
                if (item != null)
                {
                    DataRow row = errorDataVar.NewRow();
                    row["synch_param_isSchematicObject"] = false;
                    row["elemIndex"] = i;
                    row["elem"] = item;
                    row["spaceRoomName"] = string.Format("{0}", SanitizeName(item.Name, item.Number));
                    row["spaceRoomNumber"] = string.Format("{0}", item.Number);
                    row["error"] = CRevString.localStr(25178, "Room has no matching space");
                    errorDataVar.Rows.Add(row);
                }
            }
        }
    }
}
