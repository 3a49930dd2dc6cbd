using System;

namespace BrabeRex
{
    /// <summary>
    /// Basic sp relationship;
    /// </summary>
    [Serializable]
    public class SHRelationship
    {
    }

    /// <summary>
    /// integrated sp root relationship with structure model which can cal sp coordinates.
    /// </summary>
    [Serializable]
    public class IntegratedRootSHRelationship : RootSHRelationship
    {
    }

    /// <summary>
    /// assembly model root relationship with structure model which can cal sp coordinates. 
    /// </summary>
    [Serializable]
    public class AssemblyRootSHRelationship : RootSHRelationship
    {
    }

    /// <summary>
    /// sp relationship with structure.
    /// </summary>
    [Serializable]
    public class SHRelationshipWithStructure : SHRelationship
    {
        public string SHId;
        public string StructureModelId;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        public string LinkInstanceID;//if this is sp in link file,this id is the link instance id.

        /// <summary>
        /// Linked structure is identified by the link instance, host structure by its own model id.
        /// </summary>
        public string NotifyID()
        {
            if (!String.IsNullOrEmpty(LinkInstanceID))
            {
                return LinkInstanceID;
            }
            return StructureModelId;
        }
    }

    /// <summary>
    /// sp relationship with mep
    /// </summary>
    [Serializable]
    public class SHRelationShipWithMEP : SHRelationship
    {
        public string SHId;
        public string MEPModelId;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        public string LinkInstanceID;//if this is sp in link file,this id is the link instance id.
        [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public bool IgnoreInsulation;

        public SHRelationShipWithMEP()
        {
        }

        public SHRelationShipWithMEP(string shId, string mepModelId, string linkInstanceId, bool ignoreInsulation)
        {
            SHId = shId;
            MEPModelId = mepModelId;
            LinkInstanceID = linkInstanceId;
            IgnoreInsulation = ignoreInsulation;
        }

        /// <summary>
        /// Same rule as the structure link: link instance id first, otherwise the MEP model id.
        /// </summary>
        public string NotifyID()
        {
            if (!String.IsNullOrEmpty(LinkInstanceID))
            {
                return LinkInstanceID;
            }
            return MEPModelId;
        }
    }

    /// <summary>
    /// Pairs a part number with a point number on that part.
    /// </summary>
    public class PointMatch
    {
        public int PartNo;
        public int PointNo;
        public PointMatch(int partNo, int pointNo)
        {
            this.PartNo = partNo;
            this.PointNo = pointNo;
        }
    }
}

namespace BrabeRex
{
    /// <summary>
    /// Root relationship: the root support's own id and the ids of the supports under it.
    /// </summary>
    [Serializable]
    public class RootSHRelationship : SHRelationship
    {
        public string SelfId;
        public System.Collections.Generic.List<string> ChildrenIds = new System.Collections.Generic.List<string>();
    }

    /// <summary>
    /// Assembling relationship: a support's own id and the ids of the supports it hangs on.
    /// </summary>
    [Serializable]
    public class AssemblingSHRelationship : SHRelationship
    {
        public string SelfId;
        public System.Collections.Generic.List<string> ParentIds = new System.Collections.Generic.List<string>();
    }
}
