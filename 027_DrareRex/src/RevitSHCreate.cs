/*
 * Adjusts SHInstance data against MEP elements in a Revit document, including elements inside
 * linked models. UpdateInstanceLocation moves an instance's placement to the fitting it is
 * attached to and turns its axes to match that fitting; the relation methods rebuild the
 * instance's MEP relationships; and the private helpers, which use the document given to the
 * constructor, find a loaded family type and pick geometry references on an MEP element and an SH
 * family instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;
using BrabeRex;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace DrareRex
{
    partial class RevitSHCreate
    {
        private Document m_document;

        public RevitSHCreate(Document doc)
        {
            this.m_document = doc;
        }

        public static bool UpdateInstanceLocation(Document doc, ref SHInstance shInstance)
        {
            SHInstance instance = shInstance;
            if (instance == null)
            {
                return false;
            }

            // An instance with no MEP entries is treated as already placed, so the method returns
            // true without changes.
            if (instance.MEPPipeNoList.Count < 1)
            {
                return true;
            }

            MEPModelData meep = null;
            // Only the first entry of MEPPipeNoList is used; the loop exits right after reading
            // it.
            foreach (var item in shInstance.MEPPipeNoList)
            {
                meep = item.Value;
                break;
            }

            if (meep == null)
            {
                return false;
            }

            // Only fittings move the instance; for other MEP data, and when the fitting element
            // cannot be found, the method still returns true with the placement untouched.
            if (meep is PipeFittingData ||
                meep is DuctFittingData ||
                meep is CableTrayConduitFittingData)
            {
                Transform transform = Transform.Identity;
                Document linkedDoc = doc;
                string Id = meep.Id;
                string linkInstanceId = meep.LinkInstanceID;
                Element element = null;
                // For a linked fitting, the element is read from the link's document and the link
                // instance's total transform is passed on with it; if the link or its document is
                // missing, the element stays null.
                if (!String.IsNullOrEmpty(linkInstanceId))
                {
                    RevitLinkInstance linkInstance =
                        (RevitLinkInstance)doc.GetElement(linkInstanceId);

                    if (null != linkInstance)
                    {
                        Document linkDoc = linkInstance.GetLinkDocument();
                        if (linkDoc != null)
                        {
                            element = linkDoc.GetElement(Id);
                            linkedDoc = linkDoc;
                            transform = linkInstance.GetTotalTransform();
                        }
                    }
                }
                else
                {
                    element = doc.GetElement(Id);
                }

                if (element != null)
                {
                    Point3D center = new Point3D(0, 0, 0);
                    Vector3D axisZ = new Vector3D(0, 0, 0);
                    var InstancePlacement = shInstance.InstancePlacement;
                    var location = InstancePlacement.Location;
                    XYZ xyz = ConvertUtility.ConvertXYZ(ref location);
                    // UpdateMEPModelData fills center and axisZ from the fitting and the current
                    // location; a null result leaves the placement as it was.
                    MEPModelData mep = ConvertUtility.UpdateMEPModelData(
                        linkedDoc, transform, element, linkInstanceId, xyz,
                        ref center, ref axisZ);

                    if (mep != null)
                    {
                        Placement placement = shInstance.InstancePlacement;
                        placement.Location = center;
                        Vector3D normal = shInstance.InstancePlacement.AxisX;
                        XYZ vecX = ConvertUtility.ConvertXYZ(ref normal); 
                        Vector3D normal2 = shInstance.InstancePlacement.AxisY;
                        XYZ VecY = ConvertUtility.ConvertXYZ(ref normal2);
                        // The instance's current Z axis is derived as X cross Y.
                        XYZ vecZ = vecX.CrossProduct(VecY);

                        XYZ insertZ = ConvertUtility.ConvertXYZ(ref axisZ);
                        // When the Z axes differ beyond the 0.001 tolerance, X and Y are rotated
                        // by the angle between them about current Z cross target Z. Example:
                        // current Z (0,0,1) and target (1,0,0) give 90 degrees about (0,1,0),
                        // which carries Z onto the target.
                        if (!vecZ.IsAlmostEqualTo(insertZ, 0.001))
                        {

                            double radian = insertZ.AngleTo(vecZ);
                            XYZ rotAxis = vecZ.CrossProduct(insertZ);
                            // Opposite axes give a zero cross product; rotating 180 degrees about
                            // X then flips Y and Z while keeping X.
                            if (rotAxis.IsZeroLength())
                            {
                                rotAxis = vecX;
                            }
                            Transform transform1 = Transform.CreateRotation(rotAxis, radian);
                            vecX = transform1.OfVector(vecX);
                            VecY = transform1.OfVector(VecY);
                            Vector3D xv = new Vector3D(vecX.X, vecX.Y, vecX.Z);
                            placement.AxisX = xv;
                            Vector3D yv = new Vector3D(VecY.X, VecY.Y, VecY.Z);
                            placement.AxisY = yv;
                        }
                        // The placement is written back so the new location and axes are stored on
                        // the instance.
                        shInstance.InstancePlacement = placement;
                    }
                }
            }
            return true;
        }

        public static void createSHAllRelation(SHInstance shInstance, List<MEPModelData> meps)
        {
            createRelationBetweenSHAndMEP(shInstance, meps);
            createSHRootRelation(shInstance);
        }

        public static void createRelationBetweenSHAndMEP(SHInstance shInstance, List<MEPModelData> meps)
        {
            // Existing MEP relationships are cleared first, so repeated calls leave one
            // relationship per entry in meps instead of accumulating.
            shInstance.InstanceData.clearMepRelationship();
            foreach (MEPModelData mep in meps)
            {
                SHRelationship relation = new SHRelationShipWithMEP(shInstance.InstanceID, mep.Id, mep.LinkInstanceID, mep.bIgoreInsulation);
                shInstance.InstanceData.Relationships.Add(relation);
            }
        }

        /// <summary>
        /// Only the first family whose name matches is searched; if it has no type named
        /// symbolName, the method returns false without checking other families and leaves shSymbol
        /// unchanged.
        /// </summary>
        private bool isLoadedFamilySymbol(Document doc, string familyName, string symbolName, ref FamilySymbol shSymbol)
        {
            FilteredElementCollector collector1 = new FilteredElementCollector(doc);
            collector1.OfClass(typeof(Family));
            Family family = null;
            foreach (Element elem in collector1.ToElements())
            {
                if (elem.Name == familyName)
                {
                    family = (Family)elem;
                    foreach (ElementId typeId in family.GetFamilySymbolIds())
                    {
                        Element symbol = family.Document.GetElement(typeId);
                        if (null != symbol && symbol.Name == symbolName)
                        {
                            shSymbol = (FamilySymbol)symbol;
                            return true;
                        }
                    }
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Requires the MEP element, possibly in a link, to have a straight location line. shPt
        /// receives that line's direction rather than a point, and the same direction steers both
        /// geometry traversals; mepPt and mepRef come from the MEP geometry and shRef from the SH
        /// instance, whose point is discarded. Returns true only when both traversals succeed.
        /// </summary>
        private bool traversePipeAndSH(MEPModelData mep, FamilyInstance sh, ref XYZ mepPt, ref XYZ shPt, ref Reference mepRef, ref Reference shRef)
        {
            Document mepDoc = null;
            Element mepElem = PickRevitModel.GetElementIncludeLink(m_document, mep.Id, ref mepDoc);
            if (null == mepElem)
            {
                return false;
            }    

            LocationCurve mepLocationCurve = mepElem.Location as LocationCurve;
            if (mepLocationCurve == null || mepLocationCurve.Curve.GetType() != typeof(Line))
            {              
                return false;
            }

            Line line = mepLocationCurve.Curve as Line;
            shPt = line.Direction;
            Options options = new Options();
            // References must be computed for the geometry to yield usable references; geometry is
            // taken as shown in the active view.
            options.ComputeReferences = true;
            options.View = m_document.ActiveView;
            GeometryElement mepGeometryElement = mepElem.get_Geometry(options);
            GeometryElement shGeometryElement = sh.get_Geometry(options);

            XYZ tmpPt = null;
            if (GeometryUtil.traverseGeometry(mepGeometryElement, shPt, ref mepPt, ref mepRef)
                && GeometryUtil.traverseGeometry(shGeometryElement, shPt, ref tmpPt, ref shRef))
            {
                return true;
            }

            return false;
        }

        private bool traverseSHCenterLine(FamilyInstance sh, XYZ location, ref Reference @ref)
        {
            Options options = new Options();
            options.ComputeReferences = true;
            // Non-visible objects are included so invisible geometry of the family can also supply
            // the reference near location.
            options.IncludeNonVisibleObjects = true;
            options.View = m_document.ActiveView;
            GeometryElement shGeometryElement = sh.get_Geometry(options);
            return GeometryUtil.traverseSurfaceInstanceGeometry(shGeometryElement, location, ref @ref);
        }
    }
}
