// Stand-in for the MagiQpdSrv product-database library (not served): air handling unit calculation; available
// pressure dp = dpmax * (1 - (qv / qvmax)²) ("dpmax" Pa, "qvmax" l/s; "supply"/"extract" = yes for its sides).
using System;
using System.IO;

namespace MagiQpdSrv
{
	public class CAHUCalculator
	{
		private readonly ProductRecord record;
		private float qv, dp;
		private unitId qvUnit = unitId.unit_qv_l_s, dpUnit = unitId.unit_dp_Pa;

		public CAHUCalculator() : this(null) { }

		internal CAHUCalculator(ProductRecord record) { this.record = record; }

		private float DpMax => record?.Number("dpmax", 500f) ?? 500f;
		private float QvMax => record?.Number("qvmax", 1000f) ?? 1000f;
		private bool Side(string name) => record != null && record.Properties.TryGetValue(name, out var v) && v == "yes";

		public bool hasSupplyAir() => Side("supply");
		public bool hasExtractAir() => Side("extract");
		public bool hasSupplyAirSoundData() => hasSupplyAir();
		public bool hasExtractAirSoundData() => hasExtractAir();
		public void setQvPresentationUnit(unitId unit) { qvUnit = unit; }
		public void setDpPresentationUnit(unitId unit) { dpUnit = unit; }
		public float qvFromPresentationUnit(float value) => (float)CUnits.ToBase(value, qvUnit);
		public float dpFromPresentationUnit(float value) => (float)CUnits.ToBase(value, dpUnit);
		public void setOperationPointInModelUnits(systemTypeId system, float qvLs, float dpPa) { qv = qvLs; dp = dpPa; }

		/// <summary>Available pressure at the flow, from the lowest (0) to the highest fan speed.</summary>
		public void getDpTotLimitsStepless(systemTypeId system, float qvLs, ref float min, ref float max)
		{
			min = 0;
			max = (float)Math.Max(0, DpMax * (1 - Math.Pow(qvLs / QvMax, 2)));
		}

		public bool drawTechDiagramPng(ref CDiagram diagram, ref MemoryStream png, systemTypeId system, short width, short height) =>
			DiagramDrawer.Draw(ref diagram, ref png, QvMax, DpMax, q => (float)(DpMax * (1 - Math.Pow(q / QvMax, 2))), width, height, qv, dp);

		public bool drawSoundSpectrumPng(ref MemoryStream png, systemTypeId system, byte r, byte g, byte b, short width, short height)
		{
			CDiagram diagram = null;
			float level = (float)(40 + 20 * Math.Log10(Math.Max(qv, 1)));
			return DiagramDrawer.Draw(ref diagram, ref png, 8, 100, band => level - 2 * band, width, height);
		}
	}
}
