using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using SelvaLin;

// Revit calls its add-ins on one thread; the tests drive the same API one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SelvaLin.Tests
{
    /// <summary>Opens a model in the host runner's stand-in, as the runner does; answers the next picks; stores unit data on an instance.</summary>
    internal static class Model
    {
        public static Document Load(params string[] lines)
        {
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return RevitHost.ModelFile.Load(application, path);
        }

        /// <summary>The ids the stand-in's next picks answer with, as the runner's --pick list gives them.</summary>
        public static void Picks(params long[] ids)
        {
            var picks = (Queue<ElementId>)typeof(Autodesk.Revit.UI.Selection.Selection).GetField("Picks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            picks.Clear();
            foreach (long id in ids) picks.Enqueue(new ElementId(id));
        }

        /// <summary>The unit's data on the instance, in the unit schema's one byte-array field.</summary>
        public static void StoreUnit(Element instance, GenericAHUData data)
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, data);
            Schema schema = GAHUSchemaUtility.getInstanceSchema();
            var entity = new Entity(schema);
            entity.Set<IList<byte>>(schema.GetField("Data"), new List<byte>(stream.ToArray()));
            using (var transaction = new Transaction(instance.Document, "store unit"))
            {
                transaction.Start();
                instance.SetEntity(entity);
                transaction.Commit();
            }
        }
    }
}
