/*
 * Checks that StorageEntity tracks pending changes by comparing values. A schema with a simple, an
 * array and a map field is built, values are saved to a level inside a transaction, and setting
 * equal values afterwards leaves nothing pending.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.RevitAPI.ExtStorage;
using Xunit;

namespace WelvidorRevitAPI.Tests
{
    public class StorageEntityTests
    {
        [Fact]
        public void Only_changed_field_values_are_written_back_to_the_element()
        {
            var builder = new SchemaBuilder(Guid.NewGuid());
            builder.SetSchemaName("StorageEntityTest");
            builder.AddSimpleField("Name", typeof(string));
            builder.AddArrayField("Ids", typeof(int));
            builder.AddMapField("Values", typeof(string), typeof(string));
            var schema = builder.Finish();
            // The document holds a single level with id 1, which is fetched next as the save
            // target.
            var doc = Model.Load("1 Level name=\"Level 1\" category=OST_Levels elevation=0");
            var level = doc.GetElement(new ElementId(1));

            var storage = StorageEntity.FromEntity(new Entity(schema));
            storage.SetFieldValue("Name", "first");
            storage.SetFieldValue<IList<int>>("Ids", new List<int> { 1, 2 });
            storage.SetFieldValue<IDictionary<string, string>>("Values", new Dictionary<string, string> { { "a", "1" } });
            Assert.True(storage.ChangesPending);
            // SaveTo changes the element, so it runs inside a started transaction that is
            // committed before the value is read back.
            using (var t = new Transaction(doc, "save"))
            {
                t.Start();
                storage.SaveTo(level);
                t.Commit();
            }
            Assert.Equal("first", level.GetEntity(schema).Get<string>("Name"));

            // Reassigning the saved values, with new list and dictionary objects of equal content,
            // leaves ChangesPending false, so the comparison is by content and not by reference.
            storage.SetFieldValue("Name", "first");
            storage.SetFieldValue<IList<int>>("Ids", new List<int> { 1, 2 });
            storage.SetFieldValue<IDictionary<string, string>>("Values", new Dictionary<string, string> { { "a", "1" } });
            Assert.False(storage.ChangesPending);

            // The same ids in a different order count as a change, so the list comparison follows
            // order.
            storage.SetFieldValue<IList<int>>("Ids", new List<int> { 2, 1 });
            Assert.True(storage.ChangesPending);
        }
    }
}
