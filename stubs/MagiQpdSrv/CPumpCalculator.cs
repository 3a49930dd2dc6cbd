// Stand-in for the MagiQpdSrv product-database library (not served): pump calculation on the curve
// head = h0 - c * qv² (kPa, l/s; "h0" and "c" from the product data).
using System;
using System.IO;

namespace MagiQpdSrv
{
	public class CPumpCalculator
	{
		private readonly ProductRecord record;
		private float qv, dp;
		private unitId qvUnit = unitId.unit_qv_l_s, dpUnit = unitId.unit_dp_kPa;

		public CPumpCalculator() : this(null) { }

		internal CPumpCalculator(ProductRecord record) { this.record = record; }

		private float H0 => record?.Number("h0", 60f) ?? 60f;
		private float C => record?.Number("c", 2f) ?? 2f;
		private float QvMax => (float)Math.Sqrt(H0 / C);

		public bool hasCurveData() => record != null;
		public void setQvPresentationUnit(unitId unit) { qvUnit = unit; }
		public void setDpPresentationUnit(unitId unit) { dpUnit = unit; }
		public float qvFromPresentationUnit(float value) => (float)CUnits.ToBase(value, qvUnit);
		public float dpFromPresentationUnit(float value) => (float)CUnits.ToBase(value, dpUnit) / 1000f;
		public void setOperationPoint(float qvLs, float dpKpa) { qv = qvLs; dp = dpKpa; }
		public void setOperationPointInModelUnits(float qvLs, float dpPa) { qv = qvLs; dp = dpPa / 1000f; }

		/// <summary>Where the network curve through (qv, dp) (dp = r * qv²) meets the pump curve.</summary>
		public bool findCurvePointForNetwork(float qvLs, float dpKpa, ref float qvCurve, ref float dpCurve)
		{
			if (qvLs <= 0) return false;
			float r = dpKpa / (qvLs * qvLs);
			qvCurve = (float)Math.Sqrt(H0 / (C + r));
			dpCurve = r * qvCurve * qvCurve;
			return true;
		}

		public bool drawTechDiagramPng(ref CDiagram diagram, ref MemoryStream png, short width, short height) =>
			DiagramDrawer.Draw(ref diagram, ref png, QvMax, H0, q => H0 - C * q * q, width, height, qv, dp);
	}
}
