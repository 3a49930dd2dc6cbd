/*
 * Copies a functional bunch of single-line-diagram entities and places the copies at a dropped
 * point. CopyFunctionalBunch and CopyMoveBunchEntity gather the source entities and a base point,
 * then hand them to CopyMoveEntity. CopyMoveEntity records each entity's two-member groups and
 * erases every group on it, clones each entity with BlkCopy, and rebuilds anonymous groups for
 * both originals and copies through CreateGroup. It then shifts the copies by the offset from base
 * point to dropped point through the panel's FunctionalBunchMove. GetFunctionalBunch and
 * GetBunchFromEntity look up bunch members from component lists or from an attribute block's
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using Autodesk.AutoCAD.Runtime;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit
{
    internal class FunctionalBunchCopy
    {
        /// <summary>
        /// Owning edit panel; its FunctionalBunchMove supplies terminal lookup and the final move
        /// of copied entities.
        /// </summary>
        internal EditPanel EditRibbon { get; private set; }

        public FunctionalBunchCopy( EditPanel er)
        {
            this.EditRibbon = er;
        }

        /// <summary>
        /// copies FB with list of SLD Components. First entity list
        /// </summary>
        /// <param name="fb"></param>
        /// <param name="droppedPt"></param>
        /// <param name="basept"></param>
        /// <param name="source"></param>
        internal ObjectIdCollection CopyFunctionalBunch( List<SLDComponent> fb, Point3d droppedPt, Point3d basept, bool source )
        {
            List<Entity> oldEntList = new List<Entity>();
            // Resolves the attribute block linked to each component entity.
            TerminalSynchronizer tSync = new TerminalSynchronizer( HostApplicationServices.WorkingDatabase );

            Database oldDb = HostApplicationServices.WorkingDatabase;
            List<NetComponent> fblist = new List<NetComponent>();

            foreach( SLDComponent sldComp in fb )
            {
                fblist.Add( sldComp.NetComponent );
            }
            // Reversed, so oldEntList holds the components in reverse of fb order, each followed
            // directly by its attribute block, and the returned copies keep that order.
            fblist.Reverse();

            foreach( NetComponent comp in fblist )
            {
                // One transaction per component; each opens the component and its attribute block
                // for write before committing.
                using( Transaction tr = oldDb.TransactionManager.StartTransaction())
                {
                    Entity ent = Utils.Instance.Dwg.GetEntity( HostApplicationServices.WorkingDatabase, comp.Handle, OpenMode.ForWrite );
                    if( ent.ObjectId.IsValid )
                    {
                        Point3dCollection pts = new Point3dCollection();
                        pts.Clear();
                        EditRibbon.FunctionalBunchMove.GetTerminals( oldDb, ent.ObjectId, ref pts );
                              
                        oldEntList.Add( ent );
                    }
                    // The attribute block id comes from the TerminalSynchronizer and is added
                    // right after its component.
                    ObjectId attrId = tSync.GetAttributeBlockId( ent.ObjectId ).Value;

                    Entity entAtt = Utils.Instance.Dwg.GetEntity( HostApplicationServices.WorkingDatabase, attrId, OpenMode.ForWrite );

                    if( entAtt.ObjectId.IsValid )
                    {
                        oldEntList.Add( entAtt );
                    }
                    tr.Commit();
                }
            }
            // basept is passed on unchanged, so every copy lands offset by droppedPt minus basept.
            ObjectIdCollection newEntsList = CopyMoveEntity( oldDb, oldEntList, droppedPt, basept, source );
            return newEntsList;
        }

        /// <summary>
        /// Copy in source and left panel move regarding to Y Value, in right or termination Panel copy after getting panel Nr.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="OldEntObjectIds"></param>
        /// <param name="droppedPt"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        internal ObjectIdCollection CopyMoveBunchEntity( Database db, List<ObjectId> OldEntObjectIds, Point3d droppedPt, bool source )
        {
            // Entities are opened from the working database while terminal points are read from
            // db.
            List<Entity> oldEntList = new List<Entity>();
            List<Point3d> allTerminals = new List<Point3d>();
            ObjectIdCollection OidColl;
            using (Transaction docLock = db.TransactionManager.StartTransaction())
            {
                foreach( ObjectId objId in OldEntObjectIds )
                {
                    Entity ent = Utils.Instance.Dwg.GetEntity( HostApplicationServices.WorkingDatabase, objId, OpenMode.ForWrite );
                    oldEntList.Add( ent );

                    if( ent.ObjectId.IsValid )
                    {
                        Point3dCollection pts = new Point3dCollection();
                        pts.Clear();
                        EditRibbon.FunctionalBunchMove.GetTerminals( db, ent.ObjectId, ref pts );
                        foreach(Point3d p in pts )
                        {
                            // A terminal shared by several entities is kept once, checked through
                            // List.Contains.
                            if (!allTerminals.Contains(p)) allTerminals.Add(p);
                        }
                    }
                }
                docLock.Commit();
            }
            // The base point is the lowest terminal for a source and the highest otherwise; with
            // terminals at Y 10, 40 and 25, source picks Y 10 and the other case Y 40.
            if (source)
            {
                allTerminals = allTerminals.OrderBy(p => p.Y ).ToList();
            }
            else 
            {
                allTerminals = allTerminals.OrderByDescending(p => p.Y).ToList();
            }
            // At least one terminal must have been found, since indexing an empty list throws.
            OidColl = CopyMoveEntity( db, oldEntList, droppedPt, allTerminals[0], source );
            return OidColl;
        }

        /// <summary>
        /// copies entity with one componentobject and one anonymous group for componentinformation
        /// </summary>
        /// <param name="db"></param>
        /// <param name="OldEnts"></param>
        /// <param name="droppedPt"></param>
        /// <param name="basept"></param>
        /// <param name="source"></param>
        internal ObjectIdCollection CopyMoveEntity( Database db, List<Entity> OldEnts, Point3d droppedPt, Point3d basept, bool source )
        {
            // ObjectIdColl is returned to the caller while newEntsList, holding the same ids,
            // drives the move.
            ObjectIdCollection ObjectIdColl = new ObjectIdCollection();

            // Copy
            Dictionary<ObjectId, string> ObjectIdCollectionDist = new Dictionary<ObjectId, string>();
            // Maps each new copy to the group name of its original, so copies of one pair share a
            // name.
            Dictionary<ObjectId, string> ObjectIdCollectionNameDist = new Dictionary<ObjectId, string>();
            List<ObjectId> newEntsList = new List<ObjectId>();

            using( Transaction tr = db.TransactionManager.StartTransaction() )
            {
                foreach( Entity oldEnt in OldEnts )
                {
                    //Insert Groups into Collection

                    string name = string.Empty;
                    // An entity's persistent reactors include the groups it belongs to.
                    using( ObjectIdCollection persistentIds = oldEnt.GetPersistentReactorIds() )
                    foreach( ObjectId objid in persistentIds )
                    {
                        using( DBObject obj = tr.GetObject( objid, OpenMode.ForRead) )
                        {
                            if( obj is Group )
                            {
                                Group group = obj as Group;
                                // Only two-member groups are recorded for regrouping; larger
                                // groups are still erased below.
                                if( group.GetAllEntityIds().Count() == 2 )
                                {
                                    foreach( ObjectId objGroup in group.GetAllEntityIds() )
                                    {
                                        // The same entity may already be recorded, for example
                                        // when two entities in OldEnts share one pair. The pair's
                                        // first member records both, and the second member's pass
                                        // meets its own id again and only overwrites it.
                                        ObjectIdCollectionDist[objGroup] = group.Name;
                                    }
                                }
                                // Every group found on the entity is erased, whatever its size;
                                // CreateGroup later rebuilds the pairs and one group spanning all
                                // recorded ids.
                                EraseGroup(db, group.Name);

                                name = string.Empty;
                            }
                        }
                    }

                    // copy oldEnt
                    Entity newEnt = (Entity)BlkCopy( oldEnt.ObjectId );

                    //Create new Collection for future into FB
                    newEntsList.Add( newEnt.ObjectId );
                    ObjectIdColl.Add( newEnt.ObjectId );

                    //old Groupname List
                    if( name == string.Empty ) name = ObjectIdCollectionDist[oldEnt.ObjectId];
                    //New Groupname List
                    ObjectIdCollectionNameDist.Add( newEnt.ObjectId, name );
                }
                // Committed before regrouping and moving, so those steps see the cloned entities
                // in the database.
                tr.Commit();

                // regroup old Objects and then the new Objects
                CreateGroup( ObjectIdCollectionDist, db );
                // Old entities are regrouped first, then the copies, each getting its pair groups
                // plus one group over all of them.
                CreateGroup( ObjectIdCollectionNameDist, db );

                // Step 2 migrate items to new location
                EditRibbon.FunctionalBunchMove.MoveEntity( db, newEntsList, basept, droppedPt );
            }
            return ObjectIdColl;

        }
        /// <summary>
        /// copies Block and returns entity with new ObjectId
        /// </summary>
        /// <param name="objectid"></param>
        /// <returns></returns>
        public Entity BlkCopy( ObjectId objectid )
        {
            // Clones into the model space of the working database, whatever database the caller
            // used.
            Database db = HostApplicationServices.WorkingDatabase;
            ObjectIdCollection objids = new ObjectIdCollection();
            objids.Add( objectid );

            // Copy
            ObjectId roomId = SymbolUtilityServices.GetBlockModelSpaceId( db );
            IdMapping mapping = new IdMapping();
            // mapping pairs each source id with its clone id; deferTranslation is false.
            db.DeepCloneObjects( objids, roomId, mapping, false );

            //set attributes
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Entity outEnt = null;
                foreach( ObjectId objid in objids )
                {
                    // objids holds a single id, so the loop runs once and outEnt is that one
                    // clone.
                    IdPair pair = mapping[objid];
                    outEnt = tr.GetObject( pair.Value, OpenMode.ForWrite ) as Entity;

                    if( outEnt is BlockReference )
                    {
                        string blkname = Utils.Instance.Dwg.GetBlockName( tr, outEnt as BlockReference );
                        // For blocks whose name is a NetAttBlockNameEnumerator member, the copy's
                        // NAME attribute is blanked so it does not carry the original's name.
                        if( Enum.IsDefined( typeof( NetAttBlockNameEnumerator ), blkname ) )
                        {
                            Utils.Instance.Dwg.UpdateAttribute( HostApplicationServices.WorkingDatabase, outEnt.ObjectId, "NAME", "" );
                        }
                    }
                }
                tr.Commit();

                return outEnt;
            }
        }
        public void EraseGroup( Database db, string groupName )
        {
            using( Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBDictionary dict = (DBDictionary)tr.GetObject( db.NamedObjectsDictionaryId, OpenMode.ForRead );
                // Groups live in the ACAD_GROUP dictionary of the named objects dictionary.
                DBDictionary Groups = (DBDictionary)tr.GetObject( dict.GetAt( "ACAD_GROUP" ), OpenMode.ForWrite );

                // A name not present leaves the dictionary untouched.
                if( Groups.Contains( groupName ) )
                {
                    Group group = (Group)tr.GetObject( Groups.GetAt( groupName ), OpenMode.ForWrite );
                    group.Erase();
                }
                tr.Commit();
            }
        }
        /// <summary>
        /// Makes new groups of entites according to the ObjectId collections
        /// </summary>
        internal void CreateGroup( Dictionary<ObjectId, string> ObjectIdCollectionDist, Database db )
        {
            // One anonymous group per distinct name, then one more over all ids; with a and b
            // under one name and c and d under another, the groups are {a,b}, {c,d} and {a,b,c,d}.
            foreach( string groupName in ObjectIdCollectionDist.Values.Distinct() )
            {
                ObjectIdCollection ObjectIdCollection_temp = new ObjectIdCollection();
                foreach( var ID_Collection in ObjectIdCollectionDist.Where( x => x.Value == groupName ) )
                {
                    ObjectIdCollection_temp.Add( ID_Collection.Key );
                }
                EAP.SingleLineDiagram.Utils.Instance.Dwg.CreatAnonymGroup( db, ObjectIdCollection_temp );
                // Each temporary collection is disposed once its group has been created.
                ObjectIdCollection_temp.Dispose();
            }
            ObjectIdCollection ObjectIdCollection_All = new ObjectIdCollection();
            foreach( ObjectId ID_Collection in ObjectIdCollectionDist.Keys )
            {
                ObjectIdCollection_All.Add( ID_Collection );
            }
            // This all-member group is the one GetBunchFromEntity later finds by its size being
            // other than two.
            JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.CreatAnonymGroup( db, ObjectIdCollection_All );
            ObjectIdCollection_All.Dispose();
        }

       

        /// <summary>
        /// Returns the bunch list that contains objid and sets compType to the component that
        /// represents that bunch.
        /// </summary>
        internal List<SLDComponent> GetFunctionalBunch( List<List<SLDComponent>> fbList, ObjectId objid, out SLDComponent compType )
        {
            List<SLDComponent> fbComp = new List<SLDComponent>();
            foreach( List<SLDComponent> fb in fbList )
            {
                foreach( SLDComponent comp in fb )
                {
                    // The break leaves only the inner loop, so if objid is in several lists the
                    // last one wins; with no match fbComp stays empty and compType null.
                    if( comp.ComponentId == objid )
                    {
                        fbComp = fb;
                        break;
                    }
                }
            }

            compType = null;
            foreach( SLDComponent comp in fbComp )
            {
                // The first component of one of these types in list order takes priority over
                // protection devices.
                if( comp as SLDBusbar != null || comp as SLDSynchronousGenerator != null || comp as SLDLoad != null ||
                    comp as SLDLvNetworkFeeder != null || comp as SLDSource != null || comp as SLDSocketLoad != null ||
                    comp as SLDSwitch != null || comp as SLDCapacitor != null || comp as SLDBtsDistribution != null || comp as SLDBtsRiser != null )
                {
                    compType = comp;
                    break;
                }
            }
            // Falls back to the first circuit breaker or fuse combination unit; with no protection
            // component compType stays null.
            if( compType == null )
            {
                List<SLDComponent> coordProtection = fbComp.Where( p => p.NetComponent as ProtectionComponent != null ).ToList();

                // Both branches apply the same pick, so one protection component and several give
                // the same choice.
                if( coordProtection.Count > 1 )
                {
                    foreach( SLDComponent comp in fbComp )
                    {
                        if( comp as SLDCircuitBreaker != null || comp as SLDFuseCombinationUnit != null )
                        {
                            compType = comp;
                            break;
                        }
                    }
                }
                else if( coordProtection.Count == 1 )
                {
                    foreach( SLDComponent comp in fbComp )
                    {
                        if( comp as SLDCircuitBreaker != null || comp as SLDFuseCombinationUnit != null )
                        {
                            compType = comp;
                            break;
                        }
                    }
                }
            }
            return fbComp;
        }

        /// <summary>
        /// Collects every member of each group on the attribute block whose size is not two, which
        /// is the bunch-wide group rather than a pair.
        /// </summary>
        public List<ObjectId> GetBunchFromEntity( Database db, ObjectId attBlockId )
        {
            List<ObjectId> objids = new List<ObjectId>();
            using( Transaction tr = db.TransactionManager.StartTransaction() )
            {
                Entity att = Utils.Instance.Dwg.GetEntity( db, attBlockId, OpenMode.ForWrite );

                using( ObjectIdCollection persistentId = att.GetPersistentReactorIds() )
                    foreach( ObjectId oid in persistentId )
                    {
                        using( DBObject obj = tr.GetObject( oid, OpenMode.ForRead) )
                        {
                            if( obj is Group )
                            {
                                Group group = obj as Group;
                                // Pairs are skipped; an id held in more than one larger group is
                                // added once per group.
                                int amount = group.GetAllEntityIds().Count();
                                if( amount != 2 )
                                {
                                    foreach( ObjectId objid in group.GetAllEntityIds() )
                                    {
                                        objids.Add( objid );
                                    }
                                }
                            }
                        }
                    }
                tr.Commit();
            }
            return objids;
        }
    }
}
