/*
 * Tests QpdUtils.ApplyModifications, which rewrites the JSON dataset in ProductData.QpdStream, and
 * ProductData.FillCloudData. ApplyModifications applies each EntryModification to the entry with
 * the matching OriginalID. A NewID renames the entry, and the test expects that rename to reach
 * the family's variant list and data.VariantID too. Named attributes are set, and an empty Value
 * removes one. A value that cannot be parsed throws and leaves the stream's bytes unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RenriRix.Data;
using RenriRix.Extensions;
using Xunit;

namespace RenriRix.Tests
{
    public class QpdTests
    {
        // A family (sizing mode 3) listing two variants, and one of the variants.
        private const string Qpd = @"[
            { ""ClassId"": 2001, ""Id"": ""FAM-1"", ""Attributes"": { ""1150"": 3, ""1503"": ""Acme"", ""1554"": ""A-1"", ""1604"": [ ""V-1"", ""V-2"" ] } },
            { ""ClassId"": 2001, ""Id"": ""V-1"", ""Attributes"": { ""1150"": 3, ""1503"": ""Acme"" } } ]";

        [Fact]
        public void ApplyModificationsRenamesSetsAndRemovesAttributes()
        {
            // The stream is read back after the call, so the result must end up in data.QpdStream.
            var data = new ProductData
            {
                ProductID = "FAM-1",
                VariantID = "V-1",
                QpdStream = new MemoryStream(Encoding.UTF8.GetBytes(Qpd)),
                Modifications = new List<EntryModification>
                {
                    new EntryModification { OriginalID = "V-1", NewID = "V-1X" },
                    new EntryModification
                    {
                        OriginalID = "FAM-1",
                        ProductAttributes = new List<ModifiedQpdAttribute>
                        {
                            new ModifiedQpdAttribute { Name = "Manufacturer", Value = "Beta" },
                            new ModifiedQpdAttribute { Name = "ManufacturerArticleNumber", Value = "" },
                        },
                    },
                },
            };

            // Two modifications in one call: a rename of the variant and attribute edits on the
            // family.
            QpdUtils.ApplyModifications(data);

            Assert.Equal("V-1X", data.VariantID);
            var entries = QpdUtils.GetDatasetEntryList(data.QpdStream).ToDictionary(e => e.ProductId);
            Assert.Equal(new[] { "FAM-1", "V-1X" }, entries.Keys.OrderBy(k => k));
            Assert.Equal("Beta", entries["FAM-1"].ManufacturerName);
            // Only V-1 was renamed; V-2 keeps its id and its place in the list.
            Assert.Equal(new[] { "V-1X", "V-2" }, entries["FAM-1"].VariantIds);
            // The renamed entry keeps its own attributes; the manufacturer change applied only to
            // FAM-1.
            Assert.Equal("Acme", entries["V-1X"].ManufacturerName);
            // An empty Value counts as removal; this is checked on the raw serialized text rather
            // than through the parsed entries.
            Assert.DoesNotContain("1554", Encoding.UTF8.GetString(data.QpdStream.ToArray()));
        }

        [Fact]
        public void ANumericAttributeFromTextThatDoesNotParseFailsAndKeepsTheStream()
        {
            var data = new ProductData
            {
                ProductID = "FAM-1",
                QpdStream = new MemoryStream(Encoding.UTF8.GetBytes(Qpd)),
                Modifications = new List<EntryModification>
                {
                    new EntryModification { OriginalID = "FAM-1", ProductAttributes = new List<ModifiedQpdAttribute> { new ModifiedQpdAttribute { Name = "SizingMode", Value = "three" } } },
                },
            };

            // "three" does not parse as a number, so the call throws FormatException instead of
            // writing the value.
            Assert.Throws<System.FormatException>(() => QpdUtils.ApplyModifications(data));
            // Comparing byte for byte shows that a failed call writes nothing back.
            Assert.Equal(Qpd, Encoding.UTF8.GetString(data.QpdStream.ToArray()));
        }

        [Fact]
        public void CloudDataOfTheVariantFillsTheVariantCode()
        {
            var data = new ProductData { ProductReference = "aa-11", VariantReference = "bb-22" };

            // The ReferenceGuid differs from VariantReference only in letter case and the hyphen,
            // and the variant still matches.
            data.FillCloudData(new RenriRix.Data.PartnerApi.GetProductDataProduct { ReferenceGuid = "BB22", DalneNexProductCode = "V-CODE" });

            Assert.Equal("V-CODE", data.VariantCode);
            // ProductReference does not match the GUID, so ProductCode is left unset.
            Assert.Null(data.ProductCode);
        }
    }
}
