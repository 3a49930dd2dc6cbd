/*
 * Reports components whose names repeat within one distribution network. Each network is flattened
 * into functional blocks, and their components' names are checked in order against a
 * case-insensitive set. The first holder of a name passes and every later one becomes a defect.
 * The set is rebuilt for each network, so the same name in two networks is not reported.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Class that implements validation rules
    /// </summary>
    class DuplicateNameValidator : BaseValidator
    {
        public DuplicateNameValidator(Database db) : base(db)
        {
        }

        private readonly PolarityPropogator pp = new PolarityPropogator();

        /// <summary>
        /// validate
        /// </summary>
        private List<Defect> Validate(DistributionBunch db)
        {
            var result = new List<Defect>();
           
            var flatFBList = pp.GetList(db);

            // valid name list
            var validNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

            foreach (var fb in flatFBList)
            {

                foreach (var node in fb.Components)
                {
                    // Case is ignored, so "Q1" followed by "q1" reports the second one.
                    if(validNames.Contains(node.Name))
                    {
                        var specificText = String.Format(CompositeApplicationResource.resDuplicateComponentName0, node.Name);
                        // The handle string is read as hexadecimal, so "1A" gives 26. The defect
                        // keeps only the handle and is placed at the origin.
                        var handleValue = Convert.ToInt64(node.Handle, 16);
                        var h = new Handle(handleValue);
                        var error = new GenericError(new Point3d(0, 0, 0), h, specificText);
                        result.Add(error);
                    }
                    else
                    {
                        // Empty names and names containing "bis" (matched with case) are never
                        // stored, so they are never reported as duplicates.
                        if(!node.Name.Contains("bis") && node.Name != string.Empty)
                        {
                            validNames.Add(node.Name);
                        }
                    }
                }
            }

            return result;
        }

        public List<Defect> Validate(List<DistributionBunch> networks)
        {
            var result = new List<Defect>();

            foreach (var item in networks)
            {
                var resultOneDBus = Validate(item);
                result.AddRange(resultOneDBus);
            }
        
            return result;
        }
    }
}
