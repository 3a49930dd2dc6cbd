/*
 * Wraps a Revit SpatialFieldManager for one view behind IClashResultRenderManager. Both
 * constructors find the view's manager or create one with one measurement per point. The second
 * constructor also looks up the hard and soft clash result schemas by name, registers whichever is
 * absent with its display style, and returns both ids through ref parameters. The other methods
 * forward to that manager. The overloads that take a color and soft flag pass only the geometry
 * and transform on.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

namespace RalreRen.Dc3dRender.Clash
{
    class SpatialFieldElementRenderManager : IClashResultRenderManager
    {
        /// <summary>
        /// Existing schemas are found by exact comparison with these names, so changing them makes
        /// the constructor register new schemas instead of reusing old ones.
        /// </summary>
        public static string AVFSchemaName_Hard = "BelviLix Hard Clash";
        public static string AVFSchemaName_Soft = "BelviLix Soft Clash";

        private ElementId m_AVFDisplayId_Hard;
        private ElementId m_AVFDisplayId_Soft;


        /// <summary>
        /// Set by a constructor; every forwarding method calls through it.
        /// </summary>
        private SpatialFieldManager _sfm = null;

        /// <summary>
        /// The 1 passed to CreateSpatialFieldManager is the number of measurements per point,
        /// matching the single value per point that ClashDrawInView supplies.
        /// </summary>
        public SpatialFieldElementRenderManager(View view)
        {
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(view);
            if (sfm == null)
            {
                sfm = SpatialFieldManager.CreateSpatialFieldManager(view, 1);
            }
            this._sfm = sfm;
        }

        /// <summary>
        /// Display style ids are applied only to schemas registered here; a schema already
        /// registered under the name keeps its existing style.
        /// </summary>
        public SpatialFieldElementRenderManager(View view, ref int hardSchemaId, ref int softSchemaId, ElementId softDisplayId, ElementId hardDisplayId)
        {
            // With a null view it returns before anything is assigned, so the ref ids keep the
            // caller's values and _sfm stays null.
            if (view == null)
                return;
            // Each display style id goes into its matching field, so each schema gets the
            // display style named by its own parameter.
            m_AVFDisplayId_Hard = hardDisplayId;
            m_AVFDisplayId_Soft = softDisplayId;

            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(view);
            if (sfm == null)
            {
                sfm = SpatialFieldManager.CreateSpatialFieldManager(view, 1);
            }

            // -1 marks a schema as not yet found, since valid result indexes are non-negative.
            hardSchemaId = -1;
            softSchemaId = -1;

            // Example: registered results 0 and 1, where 0 is named for hard clashes and 1 for
            // something else. Then hardSchemaId becomes 0, softSchemaId stays -1, and a soft
            // schema is registered below. The loop exits early once both are found.
            foreach (int id in sfm.GetRegisteredResults())
            {
                AnalysisResultSchema schema = sfm.GetResultSchema(id);
                if (schema != null)
                {
                    if (schema.Name == AVFSchemaName_Hard) hardSchemaId = id;
                    else if (schema.Name == AVFSchemaName_Soft) softSchemaId = id;
                    if (hardSchemaId >= 0 && softSchemaId >= 0) break;
                }
            }

            if (hardSchemaId < 0)
            {
                AnalysisResultSchema resultSchema = new AnalysisResultSchema(AVFSchemaName_Hard, "Hard Clash Results") {AnalysisDisplayStyleId = m_AVFDisplayId_Hard};
                hardSchemaId = sfm.RegisterResult(resultSchema);
            }
            if (softSchemaId < 0)
            {
                AnalysisResultSchema resultSchema1 = new AnalysisResultSchema(AVFSchemaName_Soft, "Soft Clash Results");
                resultSchema1.AnalysisDisplayStyleId = m_AVFDisplayId_Soft;
                softSchemaId = sfm.RegisterResult(resultSchema1);
            }


            _sfm = sfm;
        }

        /// <summary>
        /// The setter changes only the stored id; schemas registered earlier keep the style they
        /// were given.
        /// </summary>
        public virtual ElementId SoftDisplayId
        {
            get { return m_AVFDisplayId_Soft; }
            set { m_AVFDisplayId_Soft = value; }
        }

        public virtual ElementId HardDisplayId
        {
            get { return m_AVFDisplayId_Hard; }
            set { m_AVFDisplayId_Hard = value; }
        }

        public virtual IList<Int32> GetRegisteredResults()
        {
            var ret = _sfm.GetRegisteredResults();
            GC.KeepAlive(this);
            return ret;
        }

        public virtual AnalysisResultSchema GetResultSchema(Int32 idx)
        {
            var ret = _sfm.GetResultSchema(idx);
            GC.KeepAlive(this);
            return ret;
        }

        public virtual void RemoveSpatialFieldPrimitive(System.Int32 idx)
        {
            _sfm.RemoveSpatialFieldPrimitive(idx);
        }

        public virtual Int32 RegisterResult(AnalysisResultSchema resultSchema)
        {
            var ret = _sfm.RegisterResult(resultSchema);
            GC.KeepAlive(this);
            return ret ;
        }

        public virtual void UpdateSpatialFieldPrimitive(System.Int32 idx, FieldDomainPoints fieldDomainPoints, FieldValues fieldValues, System.Int32 resultIndex)
        {
            _sfm.UpdateSpatialFieldPrimitive(idx, fieldDomainPoints, fieldValues, resultIndex);
        }

        #region IClashResultRenderManager 成员

        public virtual int AddSpatialFieldPrimitive()
        {
            var ret = _sfm.AddSpatialFieldPrimitive();
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Only the curve and transform reach the Revit manager; color and the soft flag do not.
        /// </summary>
        public virtual int AddSpatialFieldPrimitive(Autodesk.Revit.DB.Curve curve, Autodesk.Revit.DB.Transform trf, Autodesk.Revit.DB.ColorWithTransparency color, bool ifSoftCollision)
        {
            var ret = _sfm.AddSpatialFieldPrimitive(curve, trf);
            GC.KeepAlive(this);
            return ret;
        }

        public virtual int AddSpatialFieldPrimitive(Autodesk.Revit.DB.Face face, Autodesk.Revit.DB.Transform trf, Autodesk.Revit.DB.ColorWithTransparency color, bool ifSoftCollision)
        {
            var ret = _sfm.AddSpatialFieldPrimitive(face, trf);
            GC.KeepAlive(this);
            return ret;
        }

        public virtual void Clear()
        {
            _sfm.Clear();
            GC.KeepAlive(this);
        }

        #endregion
    }
}
