using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

// Revit calls its add-ins on one thread; the tests drive the same API one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BelviLix.Tests
{
    /// <summary>Opens a model in the host runner's stand-in, as the runner does, and sets what its model file cannot say.</summary>
    internal static class Model
    {
        public static Document Load(params string[] lines)
        {
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return RevitHost.ModelFile.Load(application, path);
        }

        /// <summary>A property that the host sets and add-ins only read.</summary>
        public static void SetHostProperty(object target, string name, object value)
        {
            target.GetType().GetProperty(name).GetSetMethod(true).Invoke(target, new[] { value });
        }

        /// <summary>A duct connector on an equipment instance, as the host reads it from the instance's family.</summary>
        public static void AddDuctConnector(FamilyInstance instance, Autodesk.Revit.DB.Mechanical.DuctSystemType system, FlowDirectionType direction, double width, double height, double radius)
        {
            const BindingFlags Inner = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
            if (instance.MEPModel == null)
            {
                var model = (MEPModel)Activator.CreateInstance(typeof(MechanicalEquipment), true);
                typeof(MEPModel).GetField("owner", Inner).SetValue(model, instance);
                SetHostProperty(instance, "MEPModel", model);
            }
            object manager = typeof(FamilyInstance).GetField("connectors", Inner).GetValue(instance);
            var connector = (Connector)manager.GetType().GetMethod("Add", Inner).Invoke(manager, new object[] { Domain.DomainHvac, XYZ.Zero, XYZ.BasisX });
            SetHostProperty(connector, "DuctSystemType", system);
            SetHostProperty(connector, "Direction", direction);
            SetHostProperty(connector, "Shape", radius > 0 ? ConnectorProfileType.Round : ConnectorProfileType.Rectangular);
            connector.Width = width;
            connector.Height = height;
            connector.Radius = radius;
        }

        public static T InTransaction<T>(Document doc, Func<T> change)
        {
            using (var t = new Transaction(doc, "test"))
            {
                t.Start();
                var result = change();
                t.Commit();
                return result;
            }
        }
    }
}
