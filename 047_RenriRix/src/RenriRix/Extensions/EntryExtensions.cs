/*
 * Converts an Entry into a DatasetEntry by copying its ID and class ID and reading numbered
 * attributes. Each lookup is null-conditional, so a missing attribute leaves its field null, and
 * market areas are upper-cased.
 */
using System;
using System.Linq;
using RenriRix.Data;
using RenriRix.Utils.QPD.Data;
using MagiQpdSrv;

namespace RenriRix.Extensions
{
    public static class EntryExtensions
    {
        public static DatasetEntry ToDatasetEntry(this Entry entry)
        {
            var datasetEntry = new DatasetEntry()
            {
                ProductId = entry.ID,
                ClassId = entry.ClassID,
                DeviceType = entry.GetAttribute(1517)?.GetValue<string>(),
                SizingMode = entry.GetAttribute(1150)?.GetValue<short>(),
                VariantIds = entry.GetAttribute(1604)?.GetValue<string[]>()?.ToList(),
                VersionId = entry.GetAttribute(1504)?.GetValue<string>(),
                ManufacturerName = entry.GetAttribute(1503)?.GetValue<string>(),
                ManufacturerAbbreviation = entry.GetAttribute(1555)?.GetValue<string>(),
                MarketAreas = entry.GetAttribute(1512)?.GetValue<string>()?.ToUpper(),
                ProductCode = entry.GetAttribute(1505)?.GetValue<string>(),
                ProductCodeALL = entry.GetAttribute(1562)?.GetValue<string>(),
            };

            // Runs after the initializer because it needs ClassId; the server's
            // class-to-part-class mapping is cast to UInt32.
            datasetEntry.PartClassId = (UInt32)QpdSrv.qpdClassIdToPcId(datasetEntry.ClassId);

            return datasetEntry;
        }
    }
}
