// BelviLix element and calculation layer (Welvidor.BelviLix): the data rows of a switchboard schematic sheet, in their order, and moving them.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static partial class CRevSwbSchematicSheets
    {
        /// <summary>DataRow for an instance of a data row family, else None.</summary>
        public static CRevSwbSchematicRowType rowType(Element element)
        {
            string family = (element as FamilyInstance)?.Symbol?.FamilyName;
            return family == CRevSwitchBoardSchematic.RowFamilyIdentifier || family == CRevSwitchBoardSchematic.DataRowFamilyIdentifier
                ? CRevSwbSchematicRowType.DataRow
                : CRevSwbSchematicRowType.None;
        }

        /// <summary>The data rows drawn on the sheet, in their order: from left to right, and from the top down where they stand one above another.</summary>
        public static List<FamilyInstance> getDataRowsInSheet(ViewSheet sheet)
        {
            return new FilteredElementCollector(sheet.Document, sheet.Id).OfCategory(BuiltInCategory.OST_DetailComponents)
                .OfType<FamilyInstance>()
                .Where(f => rowType(f) == CRevSwbSchematicRowType.DataRow && f.Location is LocationPoint)
                .OrderBy(f => System.Math.Round(((LocationPoint)f.Location).Point.X, 6))
                .ThenByDescending(f => ((LocationPoint)f.Location).Point.Y)
                .ToList();
        }

        /// <summary>
        /// Moves the count rows from the start index so that they take the place of the target
        /// row, and the rows between shift over to fill the gap; each row keeps to the places the
        /// rows stood in. False (nothing moved) when the indexes are out of range or the target is
        /// among the moved rows.
        /// </summary>
        public static bool moveRows(Document document, List<ViewSheet> sheets, List<CRevSwbSchematicRow> rows, int start, int target, int count)
        {
            if (count < 1 || start < 0 || start + count > rows.Count || target < 0 || target >= rows.Count || (target >= start && target < start + count))
                return false;
            List<XYZ> places = rows.Select(r => r.location).ToList();
            List<CRevSwbSchematicRow> block = rows.GetRange(start, count);
            List<CRevSwbSchematicRow> order = rows.Where((r, i) => i < start || i >= start + count).ToList();
            order.InsertRange(target < start ? target : target - count + 1, block);
            using (Transaction transaction = new Transaction(document, "Move circuits"))
            {
                transaction.Start();
                for (int i = 0; i < order.Count; i++)
                {
                    XYZ move = places[i] - order[i].location;
                    if (!move.IsZeroLength())
                        ElementTransformUtils.MoveElement(document, order[i].instance.Id, move);
                }
                transaction.Commit();
            }
            return true;
        }
    }
}
