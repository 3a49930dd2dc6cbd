/*
 * Checks whether a Revit pipe segment offers a nominal diameter equal to a given value, as a
 * static helper on a command class that declares pipe, flexible pipe and fitting categories and
 * manual transactions. The comparison is done in millimetres with a fixed tolerance.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    [JournalingAttribute(JournalingMode.UsingCommandData)]
    [ARevVirtualDbCategories(BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_FlexPipeCurves, BuiltInCategory.OST_PipeFitting)]
    [CommandId(Welvidor.BelviLix.Command.CommandId.FittingPipeSeries)]
    [ARevDatasetDemandAttribute(true)]
    [TransactionAttribute(TransactionMode.Manual)]
    public class CExtCreatePipeSeries : CExtBaseCommand
    {
        /// <summary>
        /// Both diameters are converted from internal units to millimetres, so the 0.0001 tolerance
        /// is in mm; for example, a 25 mm request matches a 25.00005 mm size, and a segment with no
        /// sizes gives false.
        /// </summary>
        public static bool hasSize(Autodesk.Revit.DB.Plumbing.PipeSegment segment, double diameter)
        {
            IEnumerator<MEPSize> enumerator = null;
            bool found;
            try
            {
                double diameterMm = UnitUtils.ConvertFromInternalUnits(diameter, UnitTypeId.Millimeters);
                enumerator = segment.GetSizes().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    MEPSize current = enumerator.Current;
                    if (Math.Abs(UnitUtils.ConvertFromInternalUnits(current.NominalDiameter, UnitTypeId.Millimeters) - diameterMm) < 0.0001)
                    {
                        return true;
                    }
                }
                found = false;
            }
            finally
            {
                // The finally block disposes the enumerator on the early true return as well as
                // the false path; it stays null if GetSizes throws.
                enumerator?.Dispose();
            }
            return found;
        }

    }
}
