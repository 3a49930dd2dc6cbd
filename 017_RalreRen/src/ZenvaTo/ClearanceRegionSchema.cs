/*
 * Saves and reloads, through Revit extensible storage, the expected height of each clearance
 * region, keyed by region UniqueId and grouped by where the region lives: the current project or a
 * Revit link. Regions in the current project each get their own RegionData entity; all heights for
 * one link go into a single RegionDataGroup entity on that link's instance. Both payloads are
 * BinaryFormatter bytes kept in a byte-array field named "Data", built by serializeObject and read
 * back by deserializeObject. GetRegionDatasFromRevit returns the same nested dictionary shape that
 * StoreRegionDatasToRevit takes, so the two round-trip.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Runtime.Serialization.Formatters.Binary;

using RalreRen;

namespace ZenvaTo {

    class ClearanceRegionSchema {

        /// <summary>
        /// Fixed schema identities: stored data can only be found again if these match the GUIDs
        /// used when it was written.
        /// </summary>
        private static string RegionDataGUID = @"988CFC66-3639-4C27-BBF4-8927C505E30B";
        private static string RegionDataGroupGUID = @"8C7FEEC4-25D9-45E9-95C1-831825F5CE24";

        /// <summary>
        /// Built lazily by the two getters and then reused by every later call.
        /// </summary>
        private static Schema RegionDataSchema = null;
        private static Schema RegionDataGroupSchema = null;

        /// <summary>
        /// Store region datas in document
        /// </summary>
        /// <param name="doc">Input document, read to target file for store data</param>
        /// <param name="regionExpectHeights">A dictionary for region unique identifier and its data<string, Dictionary> for different folder, 
        //Dictionary<string, double> to save expected heights for rooms in link file in link, Dictionary<string, double> to save expected heights for rooms in current file in current</param>
        public static void StoreRegionDatasToRevit(Document doc, Dictionary<string, Dictionary<string, double>> regionExpectHeights) {
            // A null or empty input returns before any transaction is opened, so nothing is
            // changed.
            if (null == doc || null == regionExpectHeights || 0 == regionExpectHeights.Count) {
                return;
            }

            // Regions are resolved into elements before the transaction starts, so only known
            // elements and link instances are written.
            Dictionary<Element, RegionData> regionDatas = new Dictionary<Element, RegionData>();
            Dictionary<RevitLinkInstance, RegionDataGroup> regionDatasInLink = new Dictionary<RevitLinkInstance, RegionDataGroup>();

            RegionData regionData;
            foreach (string pathConfig in regionExpectHeights.Keys) {
                Element pathEle;
                // Any key other than CurrentProjectId is treated as the UniqueId of a link
                // instance in doc.
                bool isLink = pathConfig != RevitCommon.CurrentProjectId;
                RevitLinkInstance instance = null;
                if (isLink) {
                    instance = doc.GetElement(pathConfig) as RevitLinkInstance;
                }

                RegionDataGroup regionDataGroup = null;
                if (isLink) {
                    regionDataGroup = new RegionDataGroup();
                }

                // For a link, every GUID is copied into the group without looking anything up,
                // because those regions live in the linked file rather than in doc.
                Dictionary<string, double> expectHeight = regionExpectHeights[pathConfig];
                foreach (string guid in expectHeight.Keys) {
                    if (isLink) {
                        if (null != regionDataGroup) {
                            regionDataGroup.ExpectedHeightList.Add(guid, expectHeight[guid]);
                        }
                    }
                    else {
                        // Current-project GUIDs are looked up as UniqueIds in doc; a GUID with no
                        // element is dropped.
                        pathEle = doc.GetElement(guid);
                        if (null != pathEle) {
                            regionData = new RegionData();
                            regionData.ExpectedHeight = expectHeight[guid];
                            regionDatas.Add(pathEle, regionData);
                        }
                    }
                }

                // If the link instance is not found, the group built for it is discarded.
                if (isLink && null != instance && null != regionDataGroup) {
                    regionDatasInLink.Add(instance, regionDataGroup);
                }
            }
            
            // All writes share one transaction, so any exception rolls back every element written
            // so far.
            if (0 < regionDatas.Count || 0 < regionDatasInLink.Count) {
                Transaction trans = new Transaction(doc);
                try {
                    trans.Start("Store the region datas");

                    foreach (KeyValuePair<Element, RegionData> keyVal in regionDatas) {
                        storeRegionData(keyVal.Key, keyVal.Value);
                    }

                    foreach (KeyValuePair<RevitLinkInstance, RegionDataGroup> keyVal in regionDatasInLink) {
                        storeRegionDataGroup(keyVal.Key, keyVal.Value);
                    }

                    trans.Commit();
                }
                catch (Exception) {
                    // The exception is swallowed; callers get no signal that nothing was saved.
                    trans.RollBack();
                }
            }
        }

        /// <summary>
        /// Get region datas in document
        /// </summary>
        /// <param name="doc">Input document, read target data from the file</param>
        /// <returns>A dictionary for region unique identifier and its data<string: file name, Dictionary: datas for file
        //Dictionary<string, double>: region GUID and expected height for rooms in link file in link, Dictionary<string, double>: region GUID and expected height for rooms in current file in current</returns>
        public static Dictionary<string, Dictionary<string, double>> GetRegionDatasFromRevit(Document doc) {
            // Rooms, MEP spaces and detail components are the categories searched for stored
            // region data.
            List<BuiltInCategory> categories = new List<BuiltInCategory>();
            categories.Add(BuiltInCategory.OST_Rooms);
            categories.Add(BuiltInCategory.OST_MEPSpaces);
            categories.Add(BuiltInCategory.OST_DetailComponents);

            ElementFilter passFilter = RevitCommon.CreateClearanceElementsFilter(doc, categories);
            IList<Element> regionElements = new FilteredElementCollector(doc).WherePasses(passFilter).ToElements();
            Dictionary<string, Dictionary<string, double>> regionDatas = new Dictionary<string, Dictionary<string, double>>();
            Dictionary<string, double> localExpectHeight = null;

            string eleID = null;
            foreach (Element regionEle in regionElements) {
                // A failure while reading one element, such as a rejected type during
                // deserialization, skips only that element.
                try {
                    RegionData regionData = getRegionData(regionEle);
                    if (null != regionData) {
                        localExpectHeight = null;
                        // The inner dictionary for the current project is created only when the
                        // first region with data is found, so a project without any has no
                        // CurrentProjectId key.
                        if (!regionDatas.TryGetValue(RevitCommon.CurrentProjectId, out localExpectHeight)) {
                            localExpectHeight = new Dictionary<string, double>();
                            regionDatas.Add(RevitCommon.CurrentProjectId, localExpectHeight);
                        }
                        eleID = regionEle.UniqueId;
                        // If a UniqueId repeats, the first height read wins.
                        if (!localExpectHeight.ContainsKey(eleID)) {
                            localExpectHeight.Add(eleID, regionData.ExpectedHeight);
                        }
                    }
                }
                catch (Exception) {
                }
            }

            // Each link instance is checked for a group entity stored on the instance itself, not
            // inside the linked document.
            ElementClassFilter elementFilter = new ElementClassFilter(typeof(RevitLinkInstance));
            IList<Element> links = new FilteredElementCollector(doc).WherePasses(elementFilter).ToElements();
            string path;

            RegionDataGroup regionDataGroup;
            foreach (Element element in links) {
                RevitLinkInstance linkInstance = element as RevitLinkInstance;
                if (null == linkInstance) {
                    continue;
                }

                try {
                    path = linkInstance.UniqueId;
                    regionDataGroup = getRegionDataGroup(linkInstance);
                    if (null != regionDataGroup) {
                        if (!regionDatas.ContainsKey(path)) {
                            // The group's own ExpectedHeightList object becomes the value, keyed
                            // by the link instance's UniqueId, matching the keys
                            // StoreRegionDatasToRevit expects.
                            regionDatas.Add(path, regionDataGroup.ExpectedHeightList);
                        }
                    }
                }
                catch (Exception) {

                }
            }

            return regionDatas;
        }

        /// <summary>
        /// Create or get the region data schema
        /// </summary>
        public static Schema getRegionDataSchema() {
            // The schema is built only on the first call and cached in the static field for later
            // calls.
            if (null == RegionDataSchema) {
                Guid schemaGuid = new Guid(RegionDataGUID);
                SchemaBuilder builder = new SchemaBuilder(schemaGuid);
                builder.SetReadAccessLevel(AccessLevel.Public);
                builder.SetWriteAccessLevel(AccessLevel.Public);
                builder.SetVendorId("MAGI");
                builder.SetSchemaName("RegionData");
                // The only field is a byte list holding the serialized object; getDataInEntity and
                // the store methods read and write it by this name.
                builder.AddArrayField("Data", typeof(byte)).SetDocumentation("Region Data");
                RegionDataSchema = builder.Finish();
            }

            return RegionDataSchema;
        }

        /// <summary>
        /// Create or get the region data group schema
        /// </summary>
        public static Schema getRegionDataGroupSchema() {
            if (null == RegionDataGroupSchema) {
                Guid schemaGuid = new Guid(RegionDataGroupGUID);
                SchemaBuilder builder = new SchemaBuilder(schemaGuid);
                builder.SetReadAccessLevel(AccessLevel.Public);
                builder.SetWriteAccessLevel(AccessLevel.Public);
                builder.SetVendorId("MAGI");
                builder.SetSchemaName("RegionDataGroup");
                builder.AddArrayField("Data", typeof(byte)).SetDocumentation("Region Data Group");
                RegionDataGroupSchema = builder.Finish();
            }

            return RegionDataGroupSchema;
        }

        /// <summary>
        /// Store the region datas
        /// </summary>
        /// <param name="regionEle">Input element, read element related file for store data</param>
        /// <param name="regionData">The region data</param>
        public static void storeRegionData(Element regionEle, RegionData regionData) {
            // Elements that fail the clearance-region check are skipped without an error.
            if (RevitCommon.IsRegionObjectForClearanceCheck(regionEle)) {
                Schema schema = getRegionDataSchema();
                Entity entity = new Entity(schema);
                // Writing the entity replaces any earlier RegionData entity on the element.
                List<byte> listByte = serializeObject(regionData);
                Autodesk.Revit.DB.ExtensibleStorage.Field field = schema.GetField("Data");
                entity.Set<IList<byte>>(field, listByte);
                regionEle.SetEntity(entity);
            }
        }

        /// <summary>
        /// Get region data
        /// </summary>
        /// <param name="regionEle">Input element, read data from the file</param>
        /// <returns>The region data</returns>
        public static RegionData getRegionData(Element regionEle) {
            // Elements that are not clearance regions return null without reading storage.
            if (!RevitCommon.IsRegionObjectForClearanceCheck(regionEle)) {
                return null;
            }
            object data = null;
            Schema schema = getRegionDataSchema();
            data = getDataInEntity(regionEle, schema);
            if (null == data) {
                return null;
            }
            // The cast throws if the payload is not a RegionData; GetRegionDatasFromRevit catches
            // that per element.
            return (RegionData)data;
        }

        /// <summary>
        /// Store region data group
        /// </summary>
        /// <param name="linkInstance">Input revit link instance, read target link file for store data</param>
        /// <param name="regionDatas">The region datas</param>
        public static void storeRegionDataGroup(RevitLinkInstance linkInstance, RegionDataGroup regionDatas) {
            // Unlike storeRegionData, no region check is applied; any non-null link instance gets
            // the group.
            if (null != linkInstance) {

                Schema schema = getRegionDataGroupSchema();
                Entity entity = new Entity(schema);
                List<byte> listByte = serializeObject(regionDatas);
                Autodesk.Revit.DB.ExtensibleStorage.Field field = schema.GetField("Data");
                entity.Set<IList<byte>>(field, listByte);
                linkInstance.SetEntity(entity);
            }
        }

        /// <summary>
        /// Get region data group
        /// </summary>
        /// <param name="linkInstance">Input link instance, read target link file for get data</param>
        /// <returns>The region data</returns>
        public static RegionDataGroup getRegionDataGroup(RevitLinkInstance linkInstance) {
            if (null == linkInstance) {
                return null;
            }

            object data = null;
            Schema schema = getRegionDataGroupSchema();
            data = getDataInEntity(linkInstance, schema);
            if (null == data) {
                return null;
            }

            return (RegionDataGroup)data;
        }

        /// <summary>
        /// Returns null for null input; otherwise the whole BinaryFormatter stream as a byte list.
        /// </summary>
        public static List<byte> serializeObject(object obj) {
            if (null == obj) {
                return null;
            }

            MemoryStream ms = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(ms, obj);
            // Rewinds after writing so Read copies the stream from its start; the array is sized
            // to the full stream length.
            ms.Position = 0;
            byte[] bytes = new byte[ms.Length];
            ms.Read(bytes, 0, bytes.Length);
            ms.Close();
            return new List<byte>(bytes);
        }

        public static object deserializeObject(List<byte> bytes) {
            object obj = null;
            if (null == bytes) {
                return obj;
            }

            // The assembly resolver is attached only for this deserialization and removed
            // afterwards.
            ResolveEventHandler eventHandler = new ResolveEventHandler(Module1.ResolveAssemblyByName);
            AppDomain.CurrentDomain.AssemblyResolve += eventHandler;

            MemoryStream ms = new MemoryStream(bytes.ToArray());
            ms.Position = 0;
            BinaryFormatter formatter = new BinaryFormatter();
            // The binder limits which types the stream may create; a disallowed type makes
            // Deserialize throw.
            formatter.Binder = new RegionDataBinder();
            obj = formatter.Deserialize(ms);
            ms.Close();

            AppDomain.CurrentDomain.AssemblyResolve -= eventHandler;
            return obj;
        }

        /// <summary>
        /// Returns the deserialized object from the "Data" field, or null when the element has no
        /// entity for this schema.
        /// </summary>
        public static object getDataInEntity(Element ele, Schema schema) {
            Entity entity = ele.GetEntity(schema);
            if (null != entity) {
                // An entity whose Schema is null holds no data for this schema, so it is treated
                // as no data.
                if (null != entity.Schema) {
                    Guid guid1 = schema.GUID;
                    Guid guid2 = entity.SchemaGUID;
                    if (guid2.Equals(guid1)) {
                        return ClearanceRegionSchema.deserializeObject((List<byte>)entity.Get<IList<byte>>(schema.GetField("Data")));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only allows basic value and collection types from the core library and types from the region data assembly to be read
        /// </summary>
        private sealed class RegionDataBinder : SerializationBinder {

            public override Type BindToType(string assemblyName, string typeName) {
                string name = new AssemblyName(assemblyName).Name;
                // Returning null lets BinaryFormatter resolve the type itself, which is how
                // RegionData and RegionDataGroup are loaded.
                if (name == typeof(RegionData).Assembly.GetName().Name) {
                    return null;
                }

                if (name == typeof(object).Assembly.GetName().Name) {
                    // The type is loaded quietly (throwOnError false); if it cannot be found it is
                    // null and falls through to the exception.
                    Type type = Type.GetType(typeName + ", " + assemblyName, false);
                    if (null != type && isAllowedType(type)) {
                        return type;
                    }
                }

                // Throwing here aborts the whole deserialization, not just this one type.
                throw new SerializationException("Unexpected type in region data: " + typeName);
            }

            /// <summary>
            /// Checked recursively, so nested types must all pass; for example
            /// Dictionary&lt;string, double&gt; passes because the definition is
            /// Dictionary&lt;,&gt; and both string and double are primitives or string.
            /// </summary>
            private static bool isAllowedType(Type type) {
                // An array is judged by its element type, so double[] passes and object[] does
                // not.
                if (type.IsArray) {
                    return isAllowedType(type.GetElementType());
                }

                if (type.Assembly == typeof(RegionData).Assembly) {
                    return true;
                }

                // Plain value types, enums and string carry only data, so they are allowed
                // directly.
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)) {
                    return true;
                }

                if (type.IsGenericType && type.Assembly == typeof(object).Assembly) {
                    Type definition = type.GetGenericTypeDefinition();
                    // The equality comparer definitions are matched by name because a serialized
                    // Dictionary carries its comparer, for example GenericEqualityComparer<string>
                    // for string keys.
                    if (definition == typeof(Dictionary<,>) || definition == typeof(List<>) || definition == typeof(KeyValuePair<,>)
                        || definition == typeof(Nullable<>)
                        || definition.FullName == "System.Collections.Generic.GenericEqualityComparer`1"
                        || definition.FullName == "System.Collections.Generic.ObjectEqualityComparer`1"
                        || definition.FullName == "System.Collections.Generic.EnumEqualityComparer`1") {
                        // Every type argument must also pass, so List<object> is rejected while
                        // List<string> is allowed.
                        foreach (Type argument in type.GetGenericArguments()) {
                            if (!isAllowedType(argument)) {
                                return false;
                            }
                        }
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
