/*
 * Provides drawing helpers for single-line diagrams: switching busbar terminal visibility,
 * checking where a component is dropped, and outlining a group of components. HideBusbarTerminals
 * scans the drawing for busbar-type block references and stores each one's current "Visibility1"
 * state in busbarsVisibilityDic before changing it. ShowBusBarTerminals later restores those
 * stored states, so it must be called on the same instance after HideBusbarTerminals.
 * ValidateComponentConnection counts the existing terminals at a point. DrawVectorGraphics draws
 * one rectangle around the combined extents of the given components.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.SingleLineDiagram.Graphics;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.SingleLineDiagram
{
    public class SLDBuildHelper
    {
        #region variables

        /// <summary>
        /// Maps each busbar reference to its visibility state before hiding. Only
        /// HideBusbarTerminals refills it, and it is not cleared after restoring, so calling
        /// ShowBusBarTerminals again reapplies the same states.
        /// </summary>
        readonly Dictionary<ObjectId, string> busbarsVisibilityDic = new Dictionary<ObjectId, string>();

        #endregion

        #region public methods

        public void HideBusbarTerminals(Database db, bool upStream)
        {
            // Clearing first is required because GetAllBusbars uses Add, which throws on a key
            // already present from an earlier call.
            busbarsVisibilityDic.Clear();
            Utils.Instance.Dwg.TraverseEntities(db, GetAllBusbars);

            foreach (ObjectId id in busbarsVisibilityDic.Keys)
            {
                string visibilityState = busbarsVisibilityDic[id];
                string visiState = string.Empty;

                if (upStream)
                {
                    // The direction suffix is stripped before being appended, so "TwoWay" becomes
                    // "TwoWay_UPSTREAM" and "TwoWay_UPSTREAM" stays unchanged.
                    visiState = visibilityState.Replace("_UPSTREAM", "");
                    Utils.Instance.Dwg.UpdateDynamicProperty(db, id, "Visibility1", visiState + "_UPSTREAM");
                }
                else
                {
                    visiState = visibilityState.Replace("_DOWNSTREAM", "");
                    Utils.Instance.Dwg.UpdateDynamicProperty(db, id, "Visibility1", visiState + "_DOWNSTREAM");
                }
            }
        }

        public void ShowBusBarTerminals(Database db)
        {
            // With nothing captured, there are no states to restore.
            if (busbarsVisibilityDic.Count == 0) return;
            foreach (ObjectId id in busbarsVisibilityDic.Keys)
            {
                string visibilityState = busbarsVisibilityDic[id];
                Utils.Instance.Dwg.UpdateDynamicProperty(db, id, "Visibility1", visibilityState);
            }
        }

        private void GetAllBusbars(Entity ent, Transaction trans)
        {
            if (ent.GetType() == typeof(BlockReference))
            {
                BlockReference entref = ent as BlockReference;
                string strBlockName = Utils.Instance.Dwg.GetBlockName(trans, entref);
                if (string.IsNullOrEmpty(strBlockName)) return;

                // Plain busbars and both BTS distribution and riser blocks are treated as busbars,
                // matched ignoring case.
                if (strBlockName.Equals(NetBlockNameEnumerator.NetBusbar.ToString(), StringComparison.InvariantCultureIgnoreCase) ||
                    strBlockName.Equals(NetBlockNameEnumerator.NetBtsDistribution.ToString(), StringComparison.InvariantCultureIgnoreCase) ||
                    strBlockName.Equals(NetBlockNameEnumerator.NetBtsRiser.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    string visiValue = Utils.Instance.Dwg.GetDynamicProperty(trans, ent.ObjectId, "Visibility1").ToString();
                    busbarsVisibilityDic.Add(ent.ObjectId, visiValue);
                }
            }
        }

        /// <summary>
        /// Checks the drop point of a new or moved component against the terminals already in the
        /// drawing (TerminalSynchronizer). isConnected tells whether any terminal lies on the point;
        /// the connection is valid when exactly one does, that is a free terminal, or when none does.
        /// The source and busbar flags name the kind of the component dropped.
        /// </summary>
        public bool ValidateComponentConnection(Database db, Point3d droppedPt, bool isSource, bool isBusbar, out bool isConnected)
        {
            // Terminals within 0.001 drawing units of the dropped point count as lying on it.
            const double tolerance = 0.001;
            int count = 0;
            // A new TerminalSynchronizer rescans the drawing on every call.
            foreach (ComponentInfo info in new TerminalSynchronizer(db).Synchronize())
            {
                if (info.Terminal.Point.DistanceTo(droppedPt) <= tolerance) count++;
            }
            // With 0 matches this gives isConnected false and returns true; with 1 match, true and
            // true; with 2 or more, isConnected true and returns false.
            isConnected = count > 0;
            return count <= 1;
        }

        public void DrawVectorGraphics(Database db, ObjectIdCollection componentIds, int colorNum)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            double minX = 0;
            double maxX = 0;
            double minY = 0;
            double maxY = 0;
            // Without this flag the bounds would start at zero, and a group lying wholly above
            // zero would wrongly keep 0 as its minimum.
            bool firstExtent = true;

            foreach (ObjectId id in componentIds)
            {
                // GetExtent runs outside the try, so a failure there reaches the caller. The try
                // only guards the bound updates.
                Extents3d extent = Utils.Instance.Dwg.GetExtent(db, id);
                try
                {
                    // The first component sets all bounds; later components only widen them.
                    if (extent.MaxPoint.X > maxX || firstExtent) maxX = extent.MaxPoint.X;
                    if (extent.MinPoint.X < minX || firstExtent) minX = extent.MinPoint.X;
                    if (extent.MaxPoint.Y > maxY || firstExtent) maxY = extent.MaxPoint.Y;
                    // For extents (0,5)-(10,8) and (-4,2)-(6,12), the bounds become min (-4,2) and
                    // max (10,12).
                    if (extent.MinPoint.Y < minY || firstExtent) minY = extent.MinPoint.Y;
                    firstExtent = false;
                }
                catch { ed.WriteMessage("\nError occured while draw graphics line.\n"); }
            }

            // An empty collection leaves every bound at zero, giving a degenerate rectangle at the
            // origin.
            Rectangle rect = new Rectangle(new Point3d(minX, minY, 0), new Point3d(maxX, maxY, 0));
            rect.Draw(ed, colorNum);
        }

        #endregion
    }
}
