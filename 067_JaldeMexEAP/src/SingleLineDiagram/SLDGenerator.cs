namespace JaldeMex.EAP.SingleLineDiagram
{
    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
    using System.Collections.Generic;
    using System.Linq;

    #region using

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;

    #endregion

    /// <summary>
    /// Builds the single-line diagram bunch by bunch into one database. The overloads are chosen by
    /// dynamic dispatch on the bunch type. Load bunches chain downward from their origin, source
    /// bunches chain upward, and distribution levels place both around their terminals.
    /// </summary>
    public class SLDGenerator
    {
        private readonly SLDComponentFactory compFactory = new SLDComponentFactory();
        private readonly Database _db = null;

        public SLDGenerator(Database db)
        {
            this._db = db;
        }

        #region Load

        internal List<SLDComponent> Generate(VariableSpeedDriveMotorLoadBunch mlb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();
            Point3d ptIns = ExtendedProperties.GetOrigin(mlb);

            // Creation and drawing happen in two passes. Every component has its default values
            // and extended properties set before any is drawn, and the dictionary maps each net
            // component back to its instance for the drawing pass. Duplicate net components would
            // share one dictionary entry but add two list items.
            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in mlb.Components)
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in mlb.Components)
            {
                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, mlb, ptIns);
                // The insertion point advances to the last terminal only when the component
                // returns at least two terminals. A component with zero or one terminal leaves
                // ptIns where it was, so the next component is drawn at the same point.
                if (terms.Count > 1)
                {
                    ptIns = terms[terms.Count - 1];
                }
            }

            // The group is built from all object ids recorded on the bunch, so it includes
            // entities drawn by every component above.
            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(mlb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(SocketLoadBunch slb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();
            Point3d ptIns = ExtendedProperties.GetOrigin(slb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in slb.Components)
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in slb.Components)
            {
                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, slb, ptIns);
                if (terms.Count > 1)
                {
                    ptIns = terms[terms.Count - 1];
                }
            }
            // Find returns null when no socket-load component exists, and the next line would then
            // throw. The polarity taken from the socket is applied to the first component that
            // implements the visibility interface. This must happen after Draw, because it acts on
            // entities already in the database.
            SLDComponent sldComp = comps.Find(x => x is SLDSocketLoad);
            NetSocket s = sldComp.NetComponent as NetSocket;
            ISLDPolarityVisibilityImplementor comp2 = (ISLDPolarityVisibilityImplementor)comps.Find(x => x is ISLDPolarityVisibilityImplementor);
            comp2.SetPolarityVisibility(_db, s.Polarity);

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(slb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);

            return comps;
        }

        internal List<SLDComponent> Generate(AsynchronousMotorLoadBunch mlb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();
            Point3d ptIns = ExtendedProperties.GetOrigin(mlb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in mlb.Components)
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in mlb.Components)
            {
                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, mlb, ptIns);
                if (terms.Count > 1)
                {
                    ptIns = terms[terms.Count - 1];
                }
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(mlb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(CapacitorBunch slb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();
            Point3d ptIns = ExtendedProperties.GetOrigin(slb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in slb.Components)
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in slb.Components)
            {
                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, slb, ptIns);
                if (terms.Count > 1)
                {
                    ptIns = terms[terms.Count - 1];
                }
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(slb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(PassiveLoadBunch plb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();
            Point3d ptIns = ExtendedProperties.GetOrigin(plb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in plb.Components)
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in plb.Components)
            {
                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, plb, ptIns);
                if (terms.Count > 1)
                {
                    ptIns = terms[terms.Count - 1];
                }
            }
            // As with sockets, polarity comes from the first SLDLoad and is applied after drawing.
            // A missing SLDLoad or a missing implementor throws.
            SLDComponent sldComp = comps.Find(x => x is SLDLoad);
            NetLoad l = sldComp.NetComponent as NetLoad;
            ISLDPolarityVisibilityImplementor comp2 = (ISLDPolarityVisibilityImplementor)comps.Find(x => x is ISLDPolarityVisibilityImplementor);
            comp2.SetPolarityVisibility(_db, l.Polarity);

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(plb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);

            return comps;
        }

        internal List<SLDComponent> Generate(InterConnectionProtectionWiringSwitchBunch icpwsb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();
            Point3d ptIns = ExtendedProperties.GetOrigin(icpwsb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in icpwsb.Components)
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in icpwsb.Components)
            {
                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, icpwsb, ptIns);
                if (terms.Count > 1)
                {
                    ptIns = terms[terms.Count - 1];
                }
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(icpwsb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(InterConnectionProtectionWiringProtectionBunch icpwpb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();
            Point3d ptIns = ExtendedProperties.GetOrigin(icpwpb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in icpwpb.Components)
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in icpwpb.Components)
            {
                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, icpwpb, ptIns);
                if (terms.Count > 1)
                {
                    ptIns = terms[terms.Count - 1];
                }
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(icpwpb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(InterConnectionProtectionWiringBunch icpwpb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();
            Point3d ptIns = ExtendedProperties.GetOrigin(icpwpb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in icpwpb.Components)
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in icpwpb.Components)
            {
                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, icpwpb, ptIns);
                if (terms.Count > 1)
                {
                    ptIns = terms[terms.Count - 1];
                }
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(icpwpb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(InterConnectionProtectionBunch icpwpb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();
            Point3d ptIns = ExtendedProperties.GetOrigin(icpwpb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in icpwpb.Components)
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in icpwpb.Components)
            {
                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, icpwpb, ptIns);
                if (terms.Count > 1)
                {
                    ptIns = terms[terms.Count - 1];
                }
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(icpwpb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(InterConnectionSwitchBunch icpsb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();
            Point3d ptIns = ExtendedProperties.GetOrigin(icpsb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in icpsb.Components)
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in icpsb.Components)
            {
                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, icpsb, ptIns);
                if (terms.Count > 1)
                {
                    ptIns = terms[terms.Count - 1];
                }
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(icpsb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(InterConnectionProtectionWiringBtsBunch icpwbtb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();
            Point3d ptIns = ExtendedProperties.GetOrigin(icpwbtb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in icpwbtb.Components)
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in icpwbtb.Components)
            {
                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, icpwbtb, ptIns);
                if (terms.Count > 1)
                {
                    ptIns = terms[terms.Count - 1];
                }
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(icpwbtb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        #endregion

        internal List<SLDComponent> Generate(MVSourceBunch mvsb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();

            Point3d ptIns = ExtendedProperties.GetOrigin(mvsb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in mvsb.Components.Reverse())
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }


            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in mvsb.Components.Reverse())
            {

                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, mvsb, ptIns);
                // Source bunches are drawn in reverse order, moving upward. Each component starts
                // at the first terminal of the previous one, so terms must be non-empty or this
                // throws. This is unlike the loads, which chain from the last terminal.
                ptIns = terms[0];
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(mvsb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(LVSourceBunch lvsb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();

            Point3d ptIns = ExtendedProperties.GetOrigin(lvsb);

            Dictionary<NetComponent, SLDComponent> dico = new Dictionary<NetComponent, SLDComponent>();
            // We instanciate all comps
            foreach (NetComponent nc in lvsb.Components.Reverse())
            {
                SLDComponent comp = compFactory.Create(nc);

                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                dico[nc] = comp;
                comps.Add(comp);
            }


            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in lvsb.Components.Reverse())
            {

                SLDComponent comp = dico[nc];
                Point3dCollection terms = comp.Draw(_db, lvsb, ptIns);
                ptIns = terms[0];
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(lvsb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(GeneratorSourceBunch gensb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();

            Point3d ptIns = ExtendedProperties.GetOrigin(gensb);

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in gensb.Components.Reverse())
            {
                SLDComponent comp = compFactory.Create(nc);
                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();
                Point3dCollection terms = comp.Draw(_db, gensb, ptIns);

                // The next component in the reversed chain is placed at the first terminal of the
                // one just drawn.
                ptIns = terms[0];
                comps.Add(comp);
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(gensb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(BusbarDistributionBunch busdb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();

            Point3d ptIns = ExtendedProperties.GetOrigin(busdb);

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in busdb.Components.Reverse())
            {
                SLDComponent comp = compFactory.Create(nc);
                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();
                Point3dCollection terms = comp.Draw(_db, busdb, ptIns);

                ptIns = terms[0];
                comps.Add(comp);
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(busdb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(BtsDistributionBunch btsdb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();

            Point3d ptIns = ExtendedProperties.GetOrigin(btsdb);

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in btsdb.Components.Reverse())
            {
                SLDComponent comp = compFactory.Create(nc);
                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                Point3dCollection terms = comp.Draw(_db, btsdb, ptIns);

                ptIns = terms[0];
                comps.Add(comp);
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(btsdb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(BtsRiserBunch btsRiserdb, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();

            Point3d ptIns = ExtendedProperties.GetOrigin(btsRiserdb);

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in btsRiserdb.Components.Reverse())
            {
                SLDComponent comp = compFactory.Create(nc);
                // We update default value from std values
                if (bUpdateDefaultValues)
                {
                    comp.UpdateDefaultValues();
                }

                // We update the default value from extended properties
                // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                // the Extended Properties with default value if they don't exist
                comp.UpdateDefaultExtentedPropertyValues();

                Point3dCollection terms = comp.Draw(_db, btsRiserdb, ptIns);

                ptIns = terms[0];
                comps.Add(comp);
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(btsRiserdb);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(DistributionBunch db, bool bUpdateDefaultValues, out Point3dCollection terminalList)
        {
            terminalList = new Point3dCollection();
            List<SLDComponent> comps = new List<SLDComponent>();

            // We draw each one after the other (in order that terminal are created is important and the 
            //const order is CB, Ct, Cpl, Cb, Cv; necessary to update the length of cables
            foreach (NetComponent nc in db.Components)
            {
                SLDComponent comp = compFactory.Create(nc);
                // The factory may return null for a distribution component. Such components are
                // skipped and are not added to the result.
                if (comp != null)
                {
                    comps.Add(comp);
                    // We update default value from std values
                    if (bUpdateDefaultValues)
                    {
                        comp.UpdateDefaultValues();
                    }

                    // We update the default value from extended properties
                    // The extended properties are necessary for other part of the code (mainly BoM), so we populate
                    // the Extended Properties with default value if they don't exist
                    comp.UpdateDefaultExtentedPropertyValues();
                    // Every component of a distribution bunch is drawn at the bunch origin, not
                    // chained. terminalList keeps only the terminals of the last non-null
                    // component drawn. If no component is created, the list stays empty, and the
                    // callers then index into it.
                    terminalList = comp.Draw(_db, db, ExtendedProperties.GetOrigin(db));
                }
            }

            ObjectIdCollection objIds = ExtendedProperties.GetObjectIdCollection(db);
            Utils.Instance.Dwg.CreatAnonymGroup(_db, objIds);
            return comps;
        }

        internal List<SLDComponent> Generate(ElectricalProject proj, bool bUpdateDefaultValues)
        {
            // proj.Networks is passed on to the level generator as a list of distribution bunches.
            List<SLDComponent> comps = Generate(proj.Networks, bUpdateDefaultValues);
            return comps;
        }

        internal void GenerateSubDistribution(InterConnectionBunch icb, bool bUpdateDefaultValues)
        {
            // We generate the ICP DB itself
            List<SLDComponent> comps = Generate((dynamic)icb, bUpdateDefaultValues);
            // The last component of the ICP bunch is taken as its lower end. Its terminals are
            // queried again from the drawing after it has been drawn. comps must be non-empty, and
            // ComponentId must have a value.
            SLDComponent sldComp = comps.Last();
            Point3dCollection terms = new Point3dCollection();
            sldComp.GetTerminals(_db, sldComp.ComponentId.Value, ref terms);

            // We generate the Sub Distribution itself
            // its Istart is the last Not Terminal Box of the previous ICP DB

            Point3d t = terms[terms.Count - 1];
            // The sub-distribution source is offset 5 drawing units below the last terminal of the
            // ICP chain. Only Y changes.
            Point3d ptSub = new Point3d(t.X, t.Y - (5), t.Z);
            // Only the first downstream of the interconnection is used as the sub-distribution. It
            // is cast to DistributionBunch, and a bunch of another type becomes null in the level
            // list.
            var sourceBunch = (icb as FunctionalBunch).Downstream[0];
            ExtendedProperties.SetOrigin(sourceBunch, ptSub);

            List<DistributionBunch> level = new List<DistributionBunch>();
            level.Add(sourceBunch as DistributionBunch);
            // This recurses into the level generator, so nesting depth follows the depth of the
            // sub-distributions. The returned components are discarded here.
            Generate(level, bUpdateDefaultValues);
        }

        /// <summary>
        /// For each distribution level, the board is drawn first, because its terminal points are
        /// the origins used by the upstream sources and the downstream loads. Only the board
        /// components are returned, not those of the attached bunches.
        /// </summary>
        internal List<SLDComponent> Generate(List<DistributionBunch> levels, bool bUpdateDefaultValues)
        {
            List<SLDComponent> comps = new List<SLDComponent>();

            foreach (var lvl in levels)
            {
                Point3dCollection terms;
                var items = Generate(lvl, bUpdateDefaultValues, out terms);
                comps.AddRange(items);

                // We have out the list of all possible output terminal of the distribution database
                // as (2*n)+1 points (physical rendering plus input connectors) 
                // we consider only the n intput connectors

                var n = terms.Count / 2;
                // The output terminals come back as pairs, so n is rounded up to an even count
                // before terms[n - 1] is taken as the attachment point for the upstream sources.
                // With 7 terminals n is 7 / 2 = 3, which becomes 4, and the sources hang on
                // terms[3]. With 9 terminals n is 4, which is already even, so they hang on
                // terms[3] too. A collection with fewer than 2 terminals gives n = 0, and
                // terms[-1] would throw.
                if (n % 2 != 0)
                {
                    n++;
                }
                // we move the upstreams
                foreach (var up in (lvl as FunctionalBunch).Upstream)
                {
                    if (up != null && up is SourceBunch)
                    {
                        var newdown = up as SourceBunch;
                        Point3d pt = terms[n - 1];
                        ExtendedProperties.SetOrigin(newdown, pt);
                        // Each upstream source is drawn from the same point, terms[n - 1]. Several
                        // upstream sources would therefore overlap on that point. The dynamic call
                        // dispatches on the runtime type of the source, so a source type with no
                        // matching Generate overload fails at runtime.
                        Generate((dynamic)newdown, bUpdateDefaultValues);
                    }
                }

                // we generate the downstreams LoadBunch
                int i = 0;

                foreach (var down in (lvl as FunctionalBunch).Downstream)
                {
                    if (down != null)
                    {
                        if (down is LoadBunch)
                        {
                            var newup = down as LoadBunch;
                            // Downstream load bunches take terms[i], and i steps by 2 for each
                            // non-null downstream, so they land on terms[0], terms[2], terms[4]
                            // and so on. A null entry does not advance i. If there are more
                            // downstreams than terms can hold, the index overflows and throws.
                            Point3d pt = terms[i];
                            ExtendedProperties.SetOrigin(newup, pt);
                            // Dispatch is dynamic here as well. A LoadBunch subtype without its
                            // own Generate overload throws a runtime binder error.
                            Generate((dynamic)newup, bUpdateDefaultValues);
                        }
                        else if (down is InterConnectionBunch)
                        {
                            Point3d pt = terms[i];
                            ExtendedProperties.SetOrigin(down, pt);
                            GenerateSubDistribution(down as InterConnectionBunch, bUpdateDefaultValues);
                        }
                        // The step of 2 skips the odd-indexed point of each pair. Only the
                        // even-indexed point is used as an attachment origin for loads and
                        // sub-distributions.
                        i += 2;
                    }
                }
            }
            return comps;
        }
    }
}
