/*
 * Builds functional-block defects for diagram components. Each defect is placed at the centre of
 * the component's drawing extent, carries the component's handle, and is appended to the list the
 * caller passes in.
 */
using JaldeMex.SRP.CurveAccessor;
using System.Collections.Generic;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Class that implements validation rules
    /// </summary>
    class FunctionalBlockValidator : BaseValidator
    {
        
        public FunctionalBlockValidator(Database db) : base(db)
        {
        }


        /// <summary>
        /// log error
        /// </summary>
        private void LogError(SLDComponent comp, string msg, ref List<Defect> defectList)
        {
            // get dwg extent
            var ext = Utils.Instance.Dwg.GetExtent(_db, comp.ComponentId.Value);

            // Takes the midpoint of the extent corners and sets Z to 0. For example, min (2,4) and
            // max (10,8) give (6,6,0).
            var location = new global::Autodesk.AutoCAD.Geometry.Point3d(
                (ext.MaxPoint.X + ext.MinPoint.X) / 2,
                (ext.MaxPoint.Y + ext.MinPoint.Y) / 2, 0);

            // The handle comes from the component's object id. Its Value is read both here and for
            // the extent, so LogError needs ComponentId to be set.
            Defect defect = new FunctionalBlockError(location, comp.ComponentId.Value.Handle, msg);

            defectList.Add(defect);
        }

        /// <summary>
        /// validate by traced result
        /// </summary>
        /// <param name="sldTracedResult"></param>
        /// <returns></returns>
        public List<Defect> Validate(Dictionary<DistributionComponent, List<List<SLDComponent>>> sldTracedResult)
        {
            var result = new List<Defect>();

            return result;
        }

    }
}
