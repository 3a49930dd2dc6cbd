/*
 * Keeps a GenericAHUData object on a Revit family instance through extensible storage, as
 * binary-serialized bytes in the "Data" field of the schema from
 * GAHUSchemaUtility.getInstanceSchema. storeDataInInstance serializes the object and attaches a
 * new entity holding those bytes. getDataInInstance reads the entity back, deserializes it through
 * AHUDataBinder and casts the result. While deserializing, a temporary AssemblyResolve handler
 * answers assembly requests with assemblies that are already loaded.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.IO;
using System;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace SelvaLin
{
    class GAHUDataSchemaUtility
    {
        public static void storeDataInInstance(FamilyInstance instance, GenericAHUData inData)
        {
            Schema schema = GAHUSchemaUtility.getInstanceSchema();
            Entity entity = new Entity(schema);
            List<byte> bytesToStore = serializeObject(inData);
            Field fieldToStore = schema.GetField("Data");
            entity.Set<IList<byte>>(fieldToStore, bytesToStore);
            instance.SetEntity(entity);
        }

        public static GenericAHUData getDataInInstance(FamilyInstance instance)
        {
            Schema schema = GAHUSchemaUtility.getInstanceSchema();
            object ahuData = getDataInEntity(instance, schema);
            // The as-cast gives null when nothing was stored or the deserialized object is some
            // other type.
            GenericAHUData inData = ahuData as GenericAHUData;
            return inData;
        }

        private static List<byte> serializeObject(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            var memstr = new MemoryStream();
            var binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            binFormatter.Serialize(memstr, obj);
            // The stream is rewound so that Read copies the whole buffer, which was sized from the
            // stream's full length.
            memstr.Position = 0;
            var ret = new byte[memstr.Length];
            memstr.Read(ret, 0, ret.Length);
            memstr.Close();
            return new List<byte>(ret);
        }

        /// <summary>
        /// Only an exact FullName match counts, so a request for a different version of a loaded
        /// assembly gets null.
        /// </summary>
        private static System.Reflection.Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            System.Reflection.Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (System.Reflection.Assembly loadedAssembly in loadedAssemblies)
            {
                if (loadedAssembly.FullName == args.Name)
                {
                    return loadedAssembly;
                }
            }
            return null;
        }

        private static Object deserializeObject(List<byte> bytes)
        {
            object obj = null;

            if (bytes == null)
            {
                return obj;
            }

            ResolveEventHandler handler = new ResolveEventHandler(MyResolveEventHandler);
            // The handler is attached only around this one Deserialize call and is detached again
            // at the end of the method.
            AppDomain.CurrentDomain.AssemblyResolve += handler;
            MemoryStream memstr = new MemoryStream(bytes.ToArray());
            memstr.Position = 0;
            var binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // With this binder set, every type name in the stream passes through BindToType before
            // any object is built.
            binFormatter.Binder = new AHUDataBinder();
            obj = binFormatter.Deserialize(memstr);
            memstr.Close(); // 关闭内存流

            AppDomain.CurrentDomain.AssemblyResolve -= handler;
            return obj;
        }

        private static object getDataInEntity(Element ele, Schema schema)
        {
            Entity entity = ele.GetEntity(schema);
            IList<byte> ahuData = entity.Get<IList<byte>>(schema.GetField("Data"));
            // If the stored list is not a List<byte>, the cast yields null and deserializeObject
            // returns null without reading anything.
            return deserializeObject(ahuData as List<byte>);
        }

        /// <summary>
        /// The stored bytes may name only the unit data's own types; any other type throws
        /// SerializationException. The assembly name is not compared, so data saved by another
        /// build still reads.
        /// </summary>
        private sealed class AHUDataBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Every type in the serialized graph must appear here, enums included, or reading
            /// fails.
            /// </summary>
            private static readonly Type[] allowedTypes = { typeof(GenericAHUData), typeof(GenericAHUConnectionData), typeof(GenericAHUCommonData), typeof(AHUSystemEnum), typeof(AHUSideEnum), typeof(FlowUnitEnum) };

            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in allowedTypes)
                {
                    if (type.FullName == typeName)
                    {
                        return type;
                    }
                }
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in unit data: " + typeName);
            }
        }
    }
}
