// Stand-in for the MagiQpdSrv product-database library (not served): radiator output by the excess temperature
// method, P = P50 * (ΔT / 50)^n ("p50" W and "n" from the product data).
using System;
using System.IO;

namespace MagiQpdSrv
{
	public class CRadiatorCalculator
	{
		private readonly ProductRecord record;
		private unitId massUnit, powerUnit, tempUnit, volUnit;

		public CRadiatorCalculator() : this(null) { }

		internal CRadiatorCalculator(ProductRecord record) { this.record = record; }

		private float P50 => record?.Number("p50", 1000f) ?? 1000f;
		private float N => record?.Number("n", 1.3f) ?? 1.3f;

		public void setMassFlowPresentationUnit(unitId unit) { massUnit = unit; }
		public void setPowerPresentationUnit(unitId unit) { powerUnit = unit; }
		public void setTemperaturePresentationUnit(unitId unit) { tempUnit = unit; }
		public void setVolumePresentationUnit(unitId unit) { volUnit = unit; }

		/// <summary>Output (W) over excess temperature 0..2 x dtMax; the marked point is at dt.</summary>
		public bool drawPowerDiagramPng(ref CDiagram diagram, ref MemoryStream png, float dt, float dtMax, short width, short height) =>
			DiagramDrawer.Draw(ref diagram, ref png, 2 * dtMax, (float)(P50 * Math.Pow(2 * dtMax / 50, N)), t => (float)(P50 * Math.Pow(t / 50, N)), width, height,
				dt, (float)(P50 * Math.Pow(dt / 50, N)));
	}
}
