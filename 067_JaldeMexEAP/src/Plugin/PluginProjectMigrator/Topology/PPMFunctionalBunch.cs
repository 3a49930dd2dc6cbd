/*
 * Base class for migration bunches. It holds the components of one functional block, locates
 * origin points from their terminals, and maps generated single-line components back to source
 * components. Migrate walks the generated list and builds a current-version destination component
 * from each block name. It then picks a source component of the same type and calls the
 * destination component's Migrate with a shared parameter object.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.IO;
using System.Linq;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology
{
    public abstract partial class PPMFunctionalBunch
    {
        /// <summary>
        /// Creates the net functional bunch.
        /// </summary>
        /// <param name="db">The database.</param>
        public abstract FunctionalBunch CreateNetFunctionalBunch(Database db);

        /// <summary>
        /// Gets the components associated to the functional bunch
        /// </summary>
        public List<Components.Base.PPMComponentBase> Components { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PPMFunctionalBunch"/> class.
        /// </summary>
        /// <param name="components">The components.</param>
        public PPMFunctionalBunch(List<Components.Base.PPMComponentBase> components)
        {
            Components = components;
        }

        /// <summary>
        /// Gets the origin point.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="baseCompType">Type of the base comp.</param>
        /// <param name="terminalIndex">Index of the terminal.</param>
        /// <exception cref="System.Exception">
        /// </exception>
        protected Point3dCollection GetTerminals(Database db, ObjectId id)
        {
            return Utils.Instance.Dwg.GetTerminals(db, id);
        }

        protected Point3d GetOriginPoint(Database db, Type baseCompType, int terminalIndex)
        {
            Point3d originPoint;

            // Matches subclasses and interface implementations, and takes the first match in list
            // order.
            PPMComponentBase baseComp = Components.Find(x => baseCompType.IsAssignableFrom(x.GetType()));

            if (baseComp == null)
            {
                string strException = string.Format("{0} does not exist in the component list", baseCompType);
                throw new Exception(strException);
            }

            if (!baseComp.ComponentId.HasValue)
            {
                string strException = string.Format("{0} does not contain component id", baseComp.GetType().ToString());
                throw new Exception(strException);
            }

            Point3dCollection terminals = GetTerminals(db, baseComp.ComponentId.Value);

            // For example, with two terminals, indexes 0 and 1 are valid and 2 throws.
            if (terminalIndex >= terminals.Count)
            {
                string strException = string.Format("{0} does not contain terminal {1}", baseComp.GetType().ToString(), terminalIndex);
                throw new Exception(strException);
            }

            originPoint = terminals[terminalIndex];

            return originPoint;
        }

        internal virtual void Migrate(List<SLDComponent> sldCompList, Database sourceDb, Database destDb, PPMTopology sourceTopo)
        {
            // One parameter object serves every component in the loop. DestSldComp and
            // SourceSldCompObjectId are overwritten on each pass, so any later read of them
            // reflects the last component.
            PPMMigrateParams param = new PPMMigrateParams();
            param.DestDatabase = destDb;
            param.DestSLDComps = sldCompList;
            param.SourceBunch = this;
            param.SourceDatabase = sourceDb;
            param.SourceTopology = sourceTopo;

            // Holds source component ids already paired with a generated component, so two
            // generated components of one type don't share a source.
            List<ObjectId> sldIdList = new List<ObjectId>();
            foreach (SLDComponent sldComp in sldCompList)
            {
                string blockName = Utils.Instance.Dwg.GetBlockName(destDb, sldComp.ComponentId.Value);
                // Parses the destination block name; a name outside NetBlockNameEnumerator makes
                // Enum.Parse throw.
                NetBlockNameEnumerator compType = (NetBlockNameEnumerator) Enum.Parse(typeof(NetBlockNameEnumerator), blockName); 
                PPMComponentBase destComp = ComponentFactory.Instance.Create(PPMVersionEnum.Current, compType);

                param.DestSldComp = sldComp;
                // Source candidates are the components whose Key equals the generated component's
                // type, ignoring case.
                List<PPMComponentBase> sourceCompList = param.SourceBunch.Components.FindAll(x => x.Key.ToString().ToLower() == sldComp.NetComponent.ComponentType.ToString().ToLower()).ToList();

                // Sockets are matched to NetSocket source components instead, by exact Key text.
                if (sldComp.NetComponent is FunctionalBlockBuilder.NetSocket)
                {
                    sourceCompList = param.SourceBunch.Components.FindAll(x => x.Key.ToString() == NetBlockNameEnumerator.NetSocket.ToString()).ToList();
                }

                // With no source of this type, Migrate still runs, with SourceSldCompObjectId set
                // to ObjectId.Null.
                if (sourceCompList.Count == 0)
                {
                    param.SourceSldCompObjectId = ObjectId.Null;
                    destComp.Migrate(param);
                }
                else
                {
                    PPMComponentBase sourceComp = sourceCompList[0];
                    // If the first candidate is already used and a second exists, the second is
                    // taken instead. For example, two generated breakers with source breakers A
                    // and B get A first, then B.
                    if (sourceCompList.Count > 1 && sldIdList.Contains(sourceComp.ComponentId.Value))
                    {
                        sourceComp = sourceCompList[1];
                    }

                    // A null id is not recorded, so it never counts as already used.
                    if (sourceComp.ComponentId.Value != ObjectId.Null)
                    {
                        sldIdList.Add(sourceComp.ComponentId.Value);
                    }
                    
                    param.SourceSldCompObjectId = sourceComp.ComponentId.Value;
                    destComp.Migrate(param);
                }
            }
        }
    }
}
