using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BrabeRex;

namespace DrareRex
{
    public partial class RevitSHInteration
    {
        /// <summary>The host's main window takes no input (none to disable when the host shows no window).</summary>
        public virtual void DisenableRevitUI()
        {
            if (Autodesk.Windows.ComponentManager.ApplicationWindow != System.IntPtr.Zero)
                User32.EnableWindow(Autodesk.Windows.ComponentManager.ApplicationWindow, false);
        }

        public virtual void ReenableRevitUI()
        {
            if (Autodesk.Windows.ComponentManager.ApplicationWindow != System.IntPtr.Zero)
                User32.EnableWindow(Autodesk.Windows.ComponentManager.ApplicationWindow, true);
        }

        /// <summary>A beam's or column's box, from its geometry.</summary>
        public bool GetBeamColumnTiltBox(FamilyInstance familyInstance, ref IFCExchangerData.Box3D box3d)
        {
            return RevitMEPCreate.GetElementTiltBox(familyInstance, ref box3d);
        }

        /// <summary>The roots' base points, directions and drill points (mm) taken through a link's transform into the host.</summary>
        public static void ToTransformInstallationPoints(List<ShRootInstallInfo> roots, Transform transform)
        {
            if (roots == null || transform == null)
                return;
            Point3D Move(Point3D pt)
            {
                Point3D feet = ConvertUtility.ConvertInchValue(pt);
                return ConvertUtility.ConvertMetricValue(transform.OfPoint(ConvertUtility.ConvertXYZ(ref feet)));
            }
            foreach (ShRootInstallInfo root in roots.Where(r => r != null))
            {
                root.Basepoint = Move(root.Basepoint);
                XYZ dir = transform.OfVector(ConvertUtility.ConvertXYZ(ref root.Direction));
                root.Direction = new Vector3D(dir.X, dir.Y, dir.Z);
                if (root.DrillPointsList != null)
                    root.DrillPointsList = root.DrillPointsList.Select(Move).ToList();
            }
        }
    }
}
