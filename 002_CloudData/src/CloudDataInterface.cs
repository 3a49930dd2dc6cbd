/*
 * Defines data holders that convert SH family, symbol and instance records from BrabeRex into a
 * form keyed by strings, plus a small record of connected elements. Each converting constructor
 * reads a source object and rebuilds every int-keyed sub-part dictionary under the key's decimal
 * text, so the sub-part values themselves stay shared with the source. The parameterless
 * constructors leave each collection empty, not null, so the fields can be filled one by one.
 * CloudSHInstanceProperty keeps a mixed list of relationship objects and offers lookups, removals
 * and a pipe-id swap, all of which pick entries by exact runtime type. GetSHSubPartPro joins a
 * family's sub-part entry with the substitution entry stored under the same part number.
 */
using BrabeRex;
using System.Collections.Generic;
using System;

namespace CloudData
{
    /// <summary>
    /// Holds one main element id and the ids linked to it; a new instance starts with no main
    /// element, an empty link list and bJoint set to true.
    /// </summary>
    public class CloudConnectRelation
    {
        public string mainEle;
        public List<string> connectEles;
        public bool bJoint;
        public CloudConnectRelation()
        {
            mainEle = null;
            connectEles = new List<string>();
            bJoint = true;
        }
    }

    /// <summary>
    /// All state is in public fields, which Newtonsoft.Json writes by default. The exception is
    /// QmodelBufferfor2D, whose JsonIgnore attribute keeps it out of JSON output and leaves it
    /// untouched when JSON is read.
    /// </summary>
    public class CloudSHFamilyProperty
    {
        public string ID;
        public string Code;
        public string DescriptionResID;
        public SHSourceType SourceType;
        public string ManufacturerCode;
        public string FactoryNameResID;
        public MEPSystem SystemType;
        public MEPSystemShape SystemShapeType;
        public MEPSystemDirection SystemDirType;
        public SHInstallMode InstallMode;
        public SHConnectType ConnectType;
        public int MEPCount;
        public int LayerNum;
        public int RodNum;
        public InsulationType SupportInsulation;
        public string CrossedSteel;
        public string SuspendSteel;
        public string Notes;
        public List<byte> QmodelBufferfor3D;
        //procore2d3d-3671,将2dqmodel去掉，放在plugin段本地，减少服务器大小
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public List<byte> QmodelBufferfor2D;
        public InstallConnectionMode InstallConnMode;
        public Dictionary<string, SHSubPartProperty> SubPartList;
        public Dictionary<string, SHSubPartED> SubPartEDList;
        public int SupportSeismic;

        /// <summary>
        /// Scalars are copied, and both byte buffers end up referring to familyData's own lists,
        /// because each is assigned after its new list. The two sub-part dictionaries are rebuilt
        /// with string keys, so part 12 becomes key "12", while their value objects are shared with
        /// familyData.
        /// </summary>
        public CloudSHFamilyProperty(SHFamilyProperty familyData)
        {
            ID = familyData.ID;
            Code = familyData.Code;
            DescriptionResID = familyData.DescriptionResID;
            SourceType = familyData.SourceType;
            ManufacturerCode = familyData.ManufacturerCode;
            FactoryNameResID = familyData.FactoryNameResID;
            SystemType = familyData.SystemType;
            SystemShapeType = familyData.SystemShapeType;
            SystemDirType = familyData.SystemDirType;
            InstallMode = familyData.InstallMode;
            MEPCount = familyData.MEPCount;
            RodNum = familyData.RodNum;
            LayerNum = familyData.LayerNum;
            SupportInsulation = familyData.SupportInsulation;
            Notes = familyData.Notes;
            ConnectType = familyData.ConnectType;
            CrossedSteel = familyData.CrossedSteel;
            SuspendSteel = familyData.SuspendSteel;
            QmodelBufferfor3D = new List<byte>();
            QmodelBufferfor3D = familyData.QmodelBufferfor3D;
            QmodelBufferfor2D = new List<byte>();
            QmodelBufferfor2D = familyData.QmodelBufferfor2D;
            SupportSeismic = familyData.SupportSeismic;
            InstallConnMode = familyData.InstallConnMode;
            SubPartList = new Dictionary<string, SHSubPartProperty>();
            // A null source dictionary leaves SubPartList empty rather than null, so
            // GetSHSubPartPro can call ContainsKey on it without a check.
            if (null != familyData.SubPartList)
            {
                foreach (KeyValuePair<int, SHSubPartProperty> pair in familyData.SubPartList)
                {
                    int key = pair.Key;
                    SHSubPartProperty value = pair.Value;
                    SubPartList.Add(key.ToString(), value);
                }
            }

            // Uses the same re-keying for substitution entries; two source keys cannot collide
            // here, because distinct ints always have distinct decimal text.
            SubPartEDList = new Dictionary<string, SHSubPartED>();
            Dictionary<int, SHSubPartED> subPartEDList = familyData.SubPartEDList;
            if (subPartEDList != null)
            {
                foreach (KeyValuePair<int, SHSubPartED> pair in subPartEDList)
                {
                    int key = pair.Key;
                    SHSubPartED value = pair.Value;
                    SubPartEDList.Add(key.ToString(), value);
                }
            }
        }

        /// <summary>
        /// Defaults for a record built field by field: the enums start at NOTDEFINED, except
        /// InstallMode, which starts at GROUNDING, and InstallConnMode, which starts at NOTSUPPORT.
        /// The string fields stay null and the numeric counts stay 0.
        /// </summary>
        public CloudSHFamilyProperty()
        {
            SourceType = SHSourceType.NOTDEFINED;
            SystemType = MEPSystem.NOTDEFINED;
            SystemShapeType = MEPSystemShape.NOTDEFINED;
            SystemDirType = MEPSystemDirection.NOTDEFINED;
            InstallMode = SHInstallMode.GROUNDING;
            SupportInsulation = InsulationType.NOTDEFINED;
            QmodelBufferfor3D = new List<byte>();
            QmodelBufferfor2D = new List<byte>();
            SupportSeismic = 0;
            InstallConnMode = BrabeRex.InstallConnectionMode.NOTSUPPORT;
            SubPartList = new Dictionary<string, SHSubPartProperty>();
            SubPartEDList = new Dictionary<string, SHSubPartED>();
        }

        /// <summary>
        /// Returns the same fixed class name for every record, independent of any instance.
        /// </summary>
        public static string getProductClassName()
        {
            return "SAH";
        }

        public static int getPartClassId()
        {
            return 751;
        }

        /// <summary>
        /// Looks up partNo as the string key made by the converting constructor, for example "3"
        /// for part 3, and returns null if there is none. Otherwise it builds a new
        /// SHSubPartProperty from the stored entry. When partFamilyName has visible text and a
        /// substitution entry exists under the same key, GetAVSHFamilyEDInfo receives that new
        /// object and the name; the stored entry is not passed to it.
        /// </summary>
        public SHSubPartProperty GetSHSubPartPro(string partNo, string partFamilyName)
        {
            if (!SubPartList.ContainsKey(partNo))
            {//真心找不到对应的化，只能返回NULL;
                return null;
            }

            SHSubPartProperty tempPartPro = new SHSubPartProperty(SubPartList[partNo]);
            if (!String.IsNullOrWhiteSpace(partFamilyName))//非空
            {
                Dictionary<string, SHSubPartED> dict = SubPartEDList;
                // SubPartEDList is a public field and can be null if it is assigned after
                // construction, so it is checked here, unlike SubPartList above.
                if (dict != null && dict.ContainsKey(partNo))
                {//将零件替代关系也考虑进去了。
                    SubPartEDList[partNo].GetAVSHFamilyEDInfo(tempPartPro, partFamilyName);
                }
            }

            return tempPartPro;
        }
    }

    /// <summary>
    /// Symbol-level counterpart to the family record, with the same string-keyed layout for its
    /// sub-part specs and their substitution entries.
    /// </summary>
    public class CloudSHSymbolProperty
    {
        /// <summary>
        /// TypeParameters becomes a new dictionary holding the same name/value pairs, so later
        /// edits to either dictionary do not reach the other. A null source dictionary in any of
        /// the three cases leaves an empty one here.
        /// </summary>
        public CloudSHSymbolProperty(SHSymbolProperty sourceSHSymbol)
        {
            ID = sourceSHSymbol.ID;
            Name = sourceSHSymbol.Name;
            TypeParameters = new Dictionary<string, double>();
            Dictionary<string, double> tempDict = sourceSHSymbol.TypeParameters;
            if (tempDict != null)
            {
                foreach (KeyValuePair<string, double> pair1 in tempDict)
                {
                    TypeParameters.Add(pair1.Key, pair1.Value);
                }
            }
            SubPartSpecList = new Dictionary<string, SubPartSpecProperty>();

            Dictionary<int, SubPartSpecProperty> subPartSpecList = sourceSHSymbol.SubPartSpecList;
            if (subPartSpecList != null)
            {
                foreach (KeyValuePair<int, SubPartSpecProperty> pair in subPartSpecList)
                {
                    int key = pair.Key;
                    SubPartSpecProperty value = pair.Value;
                    SubPartSpecList.Add(key.ToString(), value);
                }
            }
            // Substitution specs are re-keyed the same way; the value objects stay shared with
            // sourceSHSymbol.
            SubPartSpecEDList = new Dictionary<string, SubPartSpecED>();
            Dictionary<int, SubPartSpecED> subPartEDList = sourceSHSymbol.SubPartSpecEDList;
            if (subPartEDList != null)
            {
                foreach (KeyValuePair<int, SubPartSpecED> pair in subPartEDList)
                {
                    int key = pair.Key;
                    SubPartSpecED value = pair.Value;
                    SubPartSpecEDList.Add(key.ToString(), value);
                }
            }
        }

        public CloudSHSymbolProperty()
        {
            TypeParameters = new Dictionary<string, double>();
            SubPartSpecList = new Dictionary<string, SubPartSpecProperty>();
            SubPartSpecEDList = new Dictionary<string, SubPartSpecED>();
        }

        public string ID;
        private string m_Name;
        public Dictionary<string, double> TypeParameters;
        public Dictionary<string, SubPartSpecProperty> SubPartSpecList;
        public Dictionary<string, SubPartSpecED> SubPartSpecEDList;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
    }


    /// <summary>
    /// Instance record whose Relationships list mixes several SHRelationship subclasses. The get,
    /// clear and replaceMEPRelation members all compare GetType() with one exact type, so they
    /// match no object of a further derived class.
    /// </summary>
    public class CloudSHInstanceProperty
    {
        public Dictionary<string, SubPartSpecProperty> SubPartSpecList;
        public Dictionary<string, double> InstanceParameters;
        public List<SHRelationship> Relationships;
        public Dictionary<string, PlaneReference> RootPlanes;
        public double DistanceToMepHead;
        public int PartNo;
        public string Version;

        /// <summary>
        /// Unlike SubPartSpecList, the source's InstanceParameters, Relationships and RootPlanes
        /// are enumerated without a null check, so each of them must be non-null.
        /// </summary>
        public CloudSHInstanceProperty(SHInstanceProperty sourceInstance)
        {
            InstanceParameters = new Dictionary<string, double>();
            // Parameters are doubles, so copying the pairs gives a dictionary that is fully
            // independent of the source.
            foreach (KeyValuePair<string, double> pair2 in sourceInstance.InstanceParameters)
            {
                InstanceParameters.Add(pair2.Key, pair2.Value);
            }

            Relationships = new List<SHRelationship>();
            // The list and its pipe links are new, so replaceMEPRelation leaves the source's links
            // alone. The other relationship objects are shared with the source.
            foreach (SHRelationship relationship in sourceInstance.Relationships)
            {
                SHRelationShipWithMEP mepRelationship = relationship as SHRelationShipWithMEP;
                Relationships.Add(mepRelationship == null ? relationship : new SHRelationShipWithMEP(mepRelationship.SHId,
                    mepRelationship.MEPModelId, mepRelationship.LinkInstanceID, mepRelationship.IgnoreInsulation));
            }

            // Each root plane gets a new PlaneReference and a new Plane made from the source
            // origin and normal. BoundPts is copied into a new list, so adding or removing bound
            // points here leaves the source's list unchanged.
            RootPlanes = new Dictionary<string, PlaneReference>();
            foreach (KeyValuePair<string, PlaneReference> pair1 in sourceInstance.RootPlanes)
            {
                PlaneReference planeReference = new PlaneReference();
                Plane plane = new Plane(ref pair1.Value.GeometryPlane.OrginalPt, ref pair1.Value.GeometryPlane.Normal);
                plane.BoundPts = new List<Point3D>(pair1.Value.GeometryPlane.BoundPts);
                planeReference.ID = pair1.Value.ID;
                planeReference.RootType = pair1.Value.RootType;
                planeReference.GeometryPlane = plane;

                RootPlanes.Add(pair1.Key, planeReference);
            }
            PartNo = sourceInstance.PartNo;
            Version = sourceInstance.Version;
            DistanceToMepHead = sourceInstance.DistanceToMepHead;
            SubPartSpecList = new Dictionary<string, SubPartSpecProperty>();
            Dictionary<int, SubPartSpecProperty> subPartSpecList = sourceInstance.SubPartSpecList;
            if (subPartSpecList != null)
            {
                foreach (KeyValuePair<int, SubPartSpecProperty> pair in subPartSpecList)
                {
                    int key = pair.Key;
                    SubPartSpecProperty value = pair.Value;
                    SubPartSpecList.Add(key.ToString(), value);
                }
            }
        }

        /// <summary>
        /// A fresh instance starts at part number 0 and carries the current model version from
        /// CloudCommonSettings.
        /// </summary>
        public CloudSHInstanceProperty()
        {
            InstanceParameters = new Dictionary<string, double>();
            Relationships = new List<SHRelationship>();
            RootPlanes = new Dictionary<string, PlaneReference>();
            PartNo = 0;
            Version = CloudCommonSettings.SHModelVersion;
            SubPartSpecList = new Dictionary<string, SubPartSpecProperty>();
        }

        /// <summary>
        /// Returns the first entry whose type is exactly AssemblingSHRelationship, or null; any
        /// later entries of that type are ignored.
        /// </summary>
        public AssemblingSHRelationship getAssemblingRelationship()
        {
            foreach (var item in Relationships)
            {
                if (item.GetType() == typeof(AssemblingSHRelationship))
                {
                    return item as AssemblingSHRelationship;
                }
            }
            return null;
        }

        /// <summary>
        /// Always returns a new list, which is empty when no entry has exactly this type. Its items
        /// are the stored objects, so editing one of them edits this instance.
        /// </summary>
        public List<SHRelationShipWithMEP> getRelationshipWithMep()
        {
            List<SHRelationShipWithMEP> result = new List<SHRelationShipWithMEP>();
            foreach (SHRelationship relationship in Relationships)
            {
                if (relationship.GetType() == typeof(SHRelationShipWithMEP))
                {
                    result.Add(relationship as SHRelationShipWithMEP);
                }
            }
            return result;
        }

        public List<SHRelationshipWithStructure> getRelationshipWithStructure()
        {
            List<SHRelationshipWithStructure> result = new List<SHRelationshipWithStructure>();
            foreach (SHRelationship relationship in Relationships)
            {
                if (relationship.GetType() == typeof(SHRelationshipWithStructure))
                {
                    result.Add(relationship as SHRelationshipWithStructure);
                }
            }

            return result;
        }

        /// <summary>
        /// Follows the same first-match-or-null rule as getAssemblingRelationship.
        /// </summary>
        public IntegratedRootSHRelationship getIntegratedRootSHRelationship()
        {
            foreach (var item in Relationships)
            {
                if (item.GetType() == typeof(IntegratedRootSHRelationship))
                {
                    return item as IntegratedRootSHRelationship;
                }
            }

            return null;
        }

        /// <summary>
        /// Follows the same first-match-or-null rule, for the assembly root link.
        /// </summary>
        public AssemblyRootSHRelationship getAssemblyRootSHRelationship()
        {
            foreach (var item in Relationships)
            {
                if (item.GetType() == typeof(AssemblyRootSHRelationship))
                {
                    return item as AssemblyRootSHRelationship;
                }
            }

            return null;
        }

        /// <summary>
        /// Gathers the ids this instance depends on: the parent ids of the first assembling link,
        /// plus the NotifyID of each pipe link and each structure link. Because a HashSet collects
        /// them, an id produced by more than one source appears only once.
        /// </summary>
        public HashSet<string> getParentIds()
        {
            HashSet<string> result = new HashSet<string>();
            AssemblingSHRelationship assemblingSHRelationship = getAssemblingRelationship();
            if (assemblingSHRelationship != null && assemblingSHRelationship.ParentIds.Count > 0)
            {
                result.UnionWith(assemblingSHRelationship.ParentIds);
            }

            List<SHRelationShipWithMEP> hangerWithmeps = getRelationshipWithMep();
            if (hangerWithmeps != null)
            {
                foreach (SHRelationShipWithMEP item in hangerWithmeps)
                {
                    result.Add(item.NotifyID());
                }
            }

            List<SHRelationshipWithStructure> structures = getRelationshipWithStructure();
            if (structures != null)
            {
                foreach (SHRelationshipWithStructure item in structures)
                {
                    result.Add(item.NotifyID());
                }
            }

            return result;
        }

        /// <summary>
        /// Each clear method removes every entry of exactly the named type and keeps all other
        /// entries in their existing order.
        /// </summary>
        public void clearAssemblingRelationship()
        {
            Relationships.RemoveAll((SHRelationship p) =>
            {
                return p.GetType() == typeof(AssemblingSHRelationship);
            });
        }

        public void clearStructureRelationship()
        {
            Relationships.RemoveAll((SHRelationship p) =>
            {
                return p.GetType() == typeof(SHRelationshipWithStructure);
            });
        }

        public void clearMepRelationship()
        {
            Relationships.RemoveAll((SHRelationship p) =>
            {
                return p.GetType() == typeof(SHRelationShipWithMEP);
            });
        }

        //! 20181129 清除头零件关联信息
        public void clearIntegratedRootSHRelationship()
        {
            Relationships.RemoveAll((SHRelationship p) =>
            {
                return p.GetType() == typeof(IntegratedRootSHRelationship);
            });
        }

        //! 20181129 清除组吊零件关联信息
        public void clearAssemblyRootSHRelationship()
        {
            Relationships.RemoveAll((SHRelationship p) =>
            {
                return p.GetType() == typeof(AssemblyRootSHRelationship);
            });
        }

        /// <summary>
        /// Rewrites the pipe id of the first pipe link whose MEPModelId equals oldMEPId, then
        /// stops. Any further links to the old id keep it, and when nothing matches, the list is
        /// unchanged.
        /// </summary>
        public void replaceMEPRelation(string oldMEPId, string newMEPId)
        {
            foreach (SHRelationship relationship in Relationships)
            {
                if (relationship.GetType() == typeof(SHRelationShipWithMEP))
                {
                    SHRelationShipWithMEP shRelationship = (SHRelationShipWithMEP)relationship;
                    if (shRelationship.MEPModelId == oldMEPId)
                    {
                        shRelationship.MEPModelId = newMEPId;
                        break;
                    }
                }
            }
        }
    }
}
