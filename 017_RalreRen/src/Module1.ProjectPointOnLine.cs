/*
 * Finds the nearest point to refPt on the infinite line through oriPt along dir.
 */
using Autodesk.Revit.DB;

internal partial class Module1
{
	internal static XYZ ProjectPointOnLine(XYZ refPt, XYZ oriPt, XYZ dir, ref double t)
	{
		XYZ unitDir = dir.Normalize();
		// Signed distance from oriPt along dir; the divisor is about 1 after normalizing.
		double distance = (refPt - oriPt).DotProduct(unitDir) / unitDir.DotProduct(unitDir);
		t = distance;
		return oriPt + distance * unitDir;
	}
}
