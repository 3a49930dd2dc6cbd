/*
 * Serializable per-instance data for a placed hanger or support: sub-part specs, named numeric
 * parameters, a mixed list of relationship objects, root planes, install points and placement
 * flags. The copy constructor rebuilds most collections. Each typed accessor and clear method
 * selects relationships by exact runtime type, so derived classes never count as a match.
 * getParentIds combines the assembling relationship's parent IDs with the NotifyID of every pipe
 * and structure link. replaceMEPRelation repoints one pipe link.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace BrabeRex
{
    [Serializable]
    public class SHInstanceProperty
    {
        /// <summary>
        /// Copy constructor. Specs, parameters, planes, mounting points and pipe links are rebuilt,
        /// but the other relationship objects are shared.
        /// </summary>
        public SHInstanceProperty(SHInstanceProperty sourceInstance)
        {
            // The source's SubPartSpecList, InstanceParameters, Relationships and RootPlanes must
            // not be null, because only InstallPointsList is guarded. Each spec is rebuilt, so
            // editing counts or prices on the copy leaves the source unchanged.
            this.SubPartSpecList = new Dictionary<int, SubPartSpecProperty>();
            foreach (var subPartSpec in sourceInstance.SubPartSpecList)
            {
                this.SubPartSpecList.Add(subPartSpec.Key, new SubPartSpecProperty(subPartSpec.Value.ID, subPartSpec.Value.Specification, subPartSpec.Value.ArticleNo, 
                                                                                  subPartSpec.Value.IsSpecInit, subPartSpec.Value.Count, subPartSpec.Value.UnitWeight, subPartSpec.Value.UnitPrice,
                                                                                  subPartSpec.Value.UserDef1,subPartSpec.Value.UserDef2,subPartSpec.Value.UserDef3));
            }

            // Parameters are copied key by key into a new dictionary, so a resetParameters-style
            // write to the copy does not reach the source.
            this.InstanceParameters = new Dictionary<string, double>();
            foreach (var updateParamter in sourceInstance.InstanceParameters)
            {
                this.InstanceParameters.Add(updateParamter.Key, updateParamter.Value);
            }

            this.Relationships = new List<SHRelationship>();
            foreach (var curSHRelationship in sourceInstance.Relationships)
            {
                // A pipe link is a new object, so replaceMEPRelation on the copy leaves the
                // source's link alone. Any other SHRelationship object is added to both instances.
                SHRelationShipWithMEP mepRelationship = curSHRelationship as SHRelationShipWithMEP;
                this.Relationships.Add(mepRelationship == null ? curSHRelationship : new SHRelationShipWithMEP(mepRelationship.SHId,
                    mepRelationship.MEPModelId, mepRelationship.LinkInstanceID, mepRelationship.IgnoreInsulation));
            }

            this.RootPlanes = new Dictionary<string, PlaneReference>();
            foreach (var curPlaneReference in sourceInstance.RootPlanes)
            {
                PlaneReference planeRef = new PlaneReference();
                // The plane is built from the source plane's origin and normal passed by ref. The
                // bound points go into a new list, so adding or removing points on the copy leaves
                // the source's list as it was.
                Plane plane = new Plane(ref curPlaneReference.Value.GeometryPlane.OrginalPt, ref curPlaneReference.Value.GeometryPlane.Normal);
                plane.BoundPts = new List<Point3D>(curPlaneReference.Value.GeometryPlane.BoundPts);

                planeRef.ID = curPlaneReference.Value.ID;
                planeRef.RootType = curPlaneReference.Value.RootType;
                planeRef.GeometryPlane = plane;

                this.RootPlanes.Add(curPlaneReference.Key, planeRef);
            }

            this.PartNo = sourceInstance.PartNo;
            this.Version = sourceInstance.Version;
            this.DistanceToMepHead = sourceInstance.DistanceToMepHead;
            this.InstallPointsList = new Dictionary<string, RootInstallInfo>();
            // InstallPointsList is null for data that lacks the VersionAdded 3 field and is then
            // treated as empty. Each entry is rebuilt from its connection mode and bolt layout,
            // and IsEditablePro is copied across.
            foreach (var curInstallationPoint in sourceInstance.InstallPointsList ?? new Dictionary<string, RootInstallInfo>())
            {
                RootInstallInfo rootInstallInfo = new RootInstallInfo(curInstallationPoint.Value.CurConnectionMode, curInstallationPoint.Value.CurBoltLayout);
                rootInstallInfo.IsEditablePro = curInstallationPoint.Value.IsEditablePro;
                this.InstallPointsList.Add(curInstallationPoint.Key, rootInstallInfo);
            }
            this.RootPointDirection = sourceInstance.RootPointDirection;
            this.IsAutoIntergrated = sourceInstance.IsAutoIntergrated;
            this.iTypeWeld = sourceInstance.iTypeWeld;
            this.SystemDirTypeInstance = sourceInstance.SystemDirTypeInstance;
            this.IsPossitive = sourceInstance.IsPossitive;
        }

        public SHInstanceProperty()
        {
            this.SubPartSpecList = new Dictionary<int, SubPartSpecProperty>();
            this.InstanceParameters = new Dictionary<string, double>();
            this.Relationships = new List<SHRelationship>();
            this.RootPlanes = new Dictionary<string, PlaneReference>();
            this.PartNo = 0;
            // New instances are stamped with the current SHCommonSettings.SHModelVersion, while
            // the copy constructor keeps the source's Version.
            this.Version = SHCommonSettings.SHModelVersion;
            this.InstallPointsList = new Dictionary<string, RootInstallInfo>();
            // A direction of 1 is set only here. Older data without this VersionAdded 4 field
            // deserializes it as 0.
            this.RootPointDirection = 1;
            this.IsAutoIntergrated = false;
            this.IsPossitive = false;
            this.iTypeWeld = 0;
        }

        public AssemblingSHRelationship getAssemblingRelationship()
        {
            foreach (var shRelation in this.Relationships)
            {
                // GetType() equality matches only the exact class, so an object of a derived class
                // is neither returned here nor removed by the matching clear method. The first
                // match is returned, and null when there is none.
                if (shRelation.GetType() == typeof(AssemblingSHRelationship))
                    return shRelation as AssemblingSHRelationship;
            }
            return null;
        }
        public List<SHRelationShipWithMEP> getRelationshipWithMep()
        {
            // Returns an empty list, not null, when there are no pipe links.
            List<SHRelationShipWithMEP> mepRelatsList = new List<SHRelationShipWithMEP>();
            foreach (var shRelation in this.Relationships)
            {
                if (shRelation.GetType() == typeof(SHRelationShipWithMEP))
                    mepRelatsList.Add(shRelation as SHRelationShipWithMEP);
            }
            return mepRelatsList;
        }
        public List<SHRelationshipWithStructure> getRelationshipWithStructure()
        {
            List<SHRelationshipWithStructure> stRelatsList = new List<SHRelationshipWithStructure>();
            foreach (var shRelation in this.Relationships)
            {
                if (shRelation.GetType() == typeof(SHRelationshipWithStructure))
                {
                    stRelatsList.Add(shRelation as SHRelationshipWithStructure);
                }
            }
            return stRelatsList;
        }
        public IntegratedRootSHRelationship getIntegratedRootSHRelationship()
        {
            foreach (var shRelation in this.Relationships)
            {
                if (shRelation.GetType() == typeof(IntegratedRootSHRelationship))
                {
                    return shRelation as IntegratedRootSHRelationship;
                }
            }
            return null;
        }
        public AssemblyRootSHRelationship getAssemblyRootSHRelationship()
        {
            foreach (var shRelation in this.Relationships)
            {
                if (shRelation.GetType() == typeof(AssemblyRootSHRelationship))
                {
                    return shRelation as AssemblyRootSHRelationship;
                }
            }
            return null;
        }
        /// <summary>
        /// 获取需要检测的零件ID，整合件不是父件，但它关联的零件是父件
        /// </summary>
        public HashSet<string> getParentIds()
        {
            // The HashSet merges duplicates. For example, two pipe links reporting the same
            // NotifyID add one entry, and a structure link whose ID is already a parent adds
            // nothing new.
            HashSet<string> tempParentIdList = new HashSet<string>();
            AssemblingSHRelationship assemblingSHRelationship = getAssemblingRelationship();
            if (null != assemblingSHRelationship && assemblingSHRelationship.ParentIds.Count > 0)
            {
                tempParentIdList.UnionWith(assemblingSHRelationship.ParentIds);
            }
            List<SHRelationShipWithMEP> mepRelats = getRelationshipWithMep();
            if (mepRelats != null)
            {
                foreach (var mepRelat in mepRelats)
                {
                    tempParentIdList.Add(mepRelat.NotifyID());
                }
            }
            List<SHRelationshipWithStructure> stRelats = getRelationshipWithStructure();
            if (stRelats != null)
            {
                foreach (var stRelat in stRelats)
                {
                    tempParentIdList.Add(stRelat.NotifyID());
                }
            }
            return tempParentIdList;
        }
        public void clearAssemblingRelationship()
        {
            // RemoveAll applies this local predicate, deleting every relationship of exactly this
            // type and keeping the others in their order.
            bool IsExist(SHRelationship item) { return item.GetType() == typeof(AssemblingSHRelationship); }
            Relationships.RemoveAll(IsExist);
        }
        public void clearStructureRelationship()
        {
            bool isExist(SHRelationship item) { return item.GetType() == typeof(SHRelationshipWithStructure); }
            Relationships.RemoveAll(isExist);
        }
        public void clearMepRelationship()
        {
            bool isExist(SHRelationship item) { return item.GetType() == typeof(SHRelationShipWithMEP); }
            Relationships.RemoveAll(isExist);
        }
        public void clearIntegratedRootSHRelationship()
        {
            bool isExist(SHRelationship item) { return item.GetType() == typeof(IntegratedRootSHRelationship); }
            Relationships.RemoveAll(isExist);
        }
        public void clearAssemblyRootSHRelationship()
        {
            bool isExist(SHRelationship item) { return item.GetType() == typeof(AssemblyRootSHRelationship); }
            Relationships.RemoveAll(isExist);
        }
        /// <summary>
        /// 替换当前的管道关联关系，复制出初始数据的时候用到，否则如有两根相同管线的零件，复制后会导致大管子因地址重复复制失败
        /// </summary>
        /// <param name="oldMEPId">旧管子的ID</param>
        /// <param name="newMEPId">新管子的ID</param>
        public void replaceMEPRelation(string oldMEPId, string newMEPId)
        {
            // Only the first link with the old ID is changed, because of the break. With two pipe
            // links both on "A", replaceMEPRelation("A","B") repoints only the first, and a second
            // call is needed for the other.
            foreach (var shRelation in this.Relationships)
            {
                if (shRelation.GetType() == typeof(SHRelationShipWithMEP))
                {
                    if ((shRelation as SHRelationShipWithMEP).MEPModelId == oldMEPId)
                    {
                        (shRelation as SHRelationShipWithMEP).MEPModelId = newMEPId;
                        break;
                    }
                }
            }
        }


        public Dictionary<int, SubPartSpecProperty> SubPartSpecList;
        public Dictionary<string, double> InstanceParameters;
        public List<SHRelationship> Relationships;
        public Dictionary<string, PlaneReference> RootPlanes;
        public double DistanceToMepHead;
        /// <summary>
        /// Data saved before these OptionalField members existed loads with defaults: PartNo 0,
        /// Version null, InstallPointsList null, RootPointDirection 0 and the bool flags false.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        public int PartNo;
        [OptionalField(VersionAdded = 2)]
        public string Version;
        [OptionalField(VersionAdded = 3)]
        public Dictionary<string, RootInstallInfo> InstallPointsList;
        [OptionalField(VersionAdded = 4)]
        public int RootPointDirection;
        [OptionalField(VersionAdded = 4)]
        public MEPSystemDirection SystemDirTypeInstance;
        [OptionalField(VersionAdded = 5)]
        public bool IsAutoIntergrated;
        [OptionalField(VersionAdded = 5)]
        public int iTypeWeld;
        [OptionalField(VersionAdded = 5)]
        public bool IsPossitive;
    }
}
