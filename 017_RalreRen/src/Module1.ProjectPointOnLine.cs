using Autodesk.Revit.DB;

internal partial class Module1
{
	internal static XYZ ProjectPointOnLine(XYZ refPt, XYZ oriPt, XYZ dir, ref double t)
	{
		XYZ xYZ = dir.Normalize();
		// t is the signed distance from oriPt, negative behind it.
		double num = (refPt - oriPt).DotProduct(xYZ) / xYZ.DotProduct(xYZ);
		t = num;
		return oriPt + num * xYZ;
	}
}
