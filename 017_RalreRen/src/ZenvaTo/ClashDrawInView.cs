/*
 * Draws clash results into a Revit view through an IClashResultRenderManager obtained for that
 * view. Faces become spatial field primitives carrying one value, lines become primitives carrying
 * values at their two ends, and each paint call returns primitive indexes that RemoveResult or
 * RemoveResults take back out. The stored hard and soft schema ids are passed as the result index
 * on every update. The class also keeps per-view state that callers set: a z range, hidden link
 * names and a lazily built map from link ids to documents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using RalreRen;
using RalreRen.Dc3dRender.Clash;
using System.Runtime.InteropServices;

namespace ZenvaTo
{
    public class ClashDrawInView
    {
        private IClashResultRenderManager m_sfm = null;
        private int m_hardSchemaId;
        private int m_softSchemaId;
        private ElementId m_AVFDisplayId_Hard;
        private ElementId m_AVFDisplayId_Soft;
        public static string AVFSchemaName_Hard = "BelviLix Hard Clash";
        public static string AVFSchemaName_Soft = "BelviLix Soft Clash";


        private ColorWithTransparency _colorSoft;
        private ColorWithTransparency _colorHard;
        private Autodesk.Revit.DB.View m_view = null;

        /// <summary>
        /// The constructor sets these to Double.MaxValue and Double.MinValue, an unbounded range,
        /// until SetViewRange overrides them.
        /// </summary>
        private double m_ZTop;
        private double m_ZBottom;
        private List<string> m_hideLinks;
        private Dictionary<string, Document> m_documentList;
        /// <summary>
        /// Chains to the private constructor first, so the view and manager checks run before the
        /// colors are stored.
        /// </summary>
        public ClashDrawInView(View view, ElementId AVFDisplayId_Hard, ElementId AVFDisplayId_Soft, ColorWithTransparency colorSoft, ColorWithTransparency colorHard)
            : this(view, AVFDisplayId_Hard, AVFDisplayId_Soft)
        {
            _colorSoft = colorSoft;
            _colorHard = colorHard;
        }

        /// <summary>
        /// Fields are assigned before the check, but an exception here means no instance reaches
        /// the caller.
        /// </summary>
        private ClashDrawInView(View view, ElementId AVFDisplayId_Hard, ElementId AVFDisplayId_Soft)
        {
            m_view = view;
            m_AVFDisplayId_Hard = AVFDisplayId_Hard;
            m_AVFDisplayId_Soft = AVFDisplayId_Soft;
            var sfm = ClashResultDirectContext3DRenderBusiness.GetSpatialFieldManager(view);
            m_sfm = sfm;
            m_ZTop = Double.MaxValue;
            m_ZBottom = Double.MinValue;
            m_hideLinks = null;
            if (m_view == null || sfm == null)
            {
                throw new Exception("Error of ClashDrawInView");
            }
        }

        /// <summary>
        /// A failure to remove the primitive is swallowed, so an unknown id is silently ignored.
        /// </summary>
        public void RemoveResult(int id)
        {
            try
            {
                m_sfm.RemoveSpatialFieldPrimitive(id);
            }
            catch (Exception e)
            {
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// A null list does nothing. Each id is tried on its own, so one failed removal does not
        /// stop the rest.
        /// </summary>
        public void RemoveResults(List<int> ids)
        {
            if (ids != null)
            {
                foreach (var id in ids)
                {
                    try
                    {
                        m_sfm.RemoveSpatialFieldPrimitive(id);
                    }
                    catch (Exception e)
                    {
                    }
                }
                GC.KeepAlive(this);
            }
        }
        public void RemoveAllResults()
        {
            m_sfm.Clear();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Each face in the array becomes one primitive, and its index is added to the returned
        /// list in enumeration order. Hard faces use _colorHard and the hard schema, soft faces
        /// _colorSoft and the soft schema.
        /// </summary>
        public List<int> PaintSolidInView(FaceArray faces, double value, [MarshalAs(UnmanagedType.U1)] bool bHard)
        {
            if (m_view != null && m_sfm != null)
            {
                // Returns null, painting nothing, if either schema id is negative.
                if(m_softSchemaId >= 0 && m_hardSchemaId >= 0)
                {
                    int ret = -1;
                    IEnumerator i = faces.GetEnumerator();
                    FieldValues wValues = null;
                    List<double> wDoubleList = null;
                    IList<ValueAtPoint> wValueAtPointList = null;
                    FieldDomainPointsByUV wFieldDomainPoints = null;
                    IList<Autodesk.Revit.DB.UV> wUVs = null;
                    List<int> retIndexs = new List<int>();
                    BoundingBoxUV bounding;
                    ColorWithTransparency trCol;
                    Transform trf = Transform.Identity;
                    try
                    {
                        while (i.MoveNext())
                        {
                            Face face = (Face)(i.Current);
                            byte nSoftCollision = 0;
                            if (!bHard)
                            {
                                nSoftCollision = 1;
                                trCol = _colorSoft;
                            }
                            else
                            {
                                nSoftCollision = 0;
                                trCol = _colorHard;
                            }

                            // The byte flag is 1 for soft and 0 for hard, turned back into a bool
                            // for the manager call.
                            ret = m_sfm.AddSpatialFieldPrimitive(face, trf, trCol, nSoftCollision != 0);
                            wUVs = new List<UV>();
                            // The domain is a single UV point, the face's bounding-box minimum,
                            // holding one value. For example, value 2.0 gives one ValueAtPoint
                            // containing [2.0] for the whole face.
                            bounding = face.GetBoundingBox();
                            wUVs.Add(bounding.Min);
                            wFieldDomainPoints = new FieldDomainPointsByUV(wUVs);
                            wValueAtPointList = new List<ValueAtPoint>();
                            wDoubleList = new List<double>();
                            wDoubleList.Add(value);
                            wValueAtPointList.Add(new ValueAtPoint(wDoubleList));
                            wValues = new FieldValues(wValueAtPointList);
                            if (bHard)
                            {
                                m_sfm.UpdateSpatialFieldPrimitive(ret, wFieldDomainPoints, wValues, m_hardSchemaId);
                            }
                            else
                            {
                                m_sfm.UpdateSpatialFieldPrimitive(ret, wFieldDomainPoints, wValues, m_softSchemaId);
                            }
                            retIndexs.Add(ret);
                        }
                    }
                    finally
                    {
                        // Disposes the enumerator as foreach would. Because there is no catch, a
                        // Revit error reaches the caller and the indexes gathered so far are not
                        // returned.
                        IDisposable disposable = i as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                    GC.KeepAlive(this);
                    return retIndexs;
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// Adds a primitive with no geometry, then gives it an XYZ domain of the two endpoints,
        /// valueS at startPt and valueE at endPt. It returns -1 if the add fails. If only the
        /// update fails, it returns the new index.
        /// </summary>
        public int PaintVirtualLineInView(XYZ startPt, XYZ endPt, double valueS, double valueE)
        {
            int ret = -1;
            try
            {
                ret = m_sfm.AddSpatialFieldPrimitive();
                IList<ValueAtPoint> valAtPoints = new List<ValueAtPoint>();
                IList<XYZ> pnts = new List<XYZ>();
                pnts.Add(startPt);
                pnts.Add(endPt);

                FieldDomainPointsByXYZ fieldPoints = new FieldDomainPointsByXYZ(pnts);
                valAtPoints = new List<ValueAtPoint>();
                List<double> valsAtPoint = new List<double>();
                valsAtPoint.Add(valueS);
                valAtPoints.Add(new ValueAtPoint(valsAtPoint));
                valsAtPoint.Clear();
                valsAtPoint.Add(valueE);
                valAtPoints.Add(new ValueAtPoint(valsAtPoint));
                FieldValues vals = new FieldValues(valAtPoints);
                // Always uses the hard schema, whatever kind of clash is drawn.
                m_sfm.UpdateSpatialFieldPrimitive(ret, fieldPoints, vals, m_hardSchemaId);
            }
            catch (Exception e)
            {
            }
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Draws a bound line primitive whose domain is the line's two end parameters. Any error is
        /// swallowed, leaving -1 or the added index as the result.
        /// </summary>
        public int PaintRealLineInView(XYZ startPt, XYZ endPt, double value)
        {
            int ret = -1;
            try
            {
                Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(startPt, endPt);
                Transform trf = Transform.Identity;
                var trCol = new ColorWithTransparency(255, 0, 0, 128);
                ret = m_sfm.AddSpatialFieldPrimitive(line, trf, trCol, false);
                List<double> Params = new List<double>();
                Params.Add(line.GetEndParameter(0));
                Params.Add(line.GetEndParameter(1));
                FieldDomainPointsByParameter fieldPoints = new FieldDomainPointsByParameter(Params);
                List<XYZ> pnts = new List<XYZ>();
                // Parameter 0 with normalized true is the start, so this is the unit tangent
                // pointing toward the end. The value at parameter 1 is negated, so it points back
                // toward the start, and both vectors face into the line.
                pnts.Add(line.ComputeDerivatives(0, true).BasisX.Normalize());
                IList<VectorAtPoint> valAtPoints = new List<VectorAtPoint>();
                valAtPoints.Add(new VectorAtPoint(pnts));
                pnts.Clear();
                pnts.Add(line.ComputeDerivatives(1, true).BasisX.Normalize().Negate());
                valAtPoints.Add(new VectorAtPoint(pnts));
                FieldDomainPointsByXYZ xyzPoints = new FieldDomainPointsByXYZ(pnts);
                FieldValues vals = new FieldValues(valAtPoints);
                m_sfm.UpdateSpatialFieldPrimitive(ret, fieldPoints, vals, m_hardSchemaId);
            }
            catch (Exception e)
            {
            }
            GC.KeepAlive(this);
            return ret;
        }

        public Autodesk.Revit.DB.View GetView() {
            return m_view;
        }

        public void SetViewRange(double ZTop, double ZBottom)
        {
            m_ZTop = ZTop;
            m_ZBottom = ZBottom;
        }

        public void SetHideLinks(List<string> hideLinks)
        {
            m_hideLinks = hideLinks;
        }

        public void SetDocumentList(Dictionary<string, Document> documentList)
        {
            m_documentList = documentList;
        }
        
        /// <summary>
        /// Rebuilt whenever the stored map is null or empty. It maps each RevitLinkInstance's
        /// UniqueId to its linked document, plus RevitCommon.CurrentProjectId to the view's own
        /// document. Dictionary.Add throws if any key repeats.
        /// </summary>
        public Dictionary<string, Document> GetDocumentList()
        {
            if(m_documentList == null || m_documentList.Count == 0)
            {
                IList<Autodesk.Revit.DB.Element> links = new FilteredElementCollector(m_view.Document).OfClass(typeof(RevitLinkInstance)).ToElements();
                Dictionary<string, Document> hashMap = new Dictionary<string, Document>();
                foreach (var element in links)
                {
                    RevitLinkInstance linkInstance = element as RevitLinkInstance;
                    hashMap.Add(linkInstance.UniqueId, linkInstance.GetLinkDocument());
                }
                hashMap.Add(RevitCommon.CurrentProjectId, m_view.Document);
                m_documentList = hashMap;
            }
            return m_documentList;
        }
    }
}
