// Stand-in for the MagiQpdSrv product-database library (not served): flow product (terminal, damper) calculation.
// Pressure drop dp = k * qv² (Pa, l/s; k from the product data, "k"), sound power from the duct velocity.
using System;
using System.IO;

namespace MagiQpdSrv
{
	public class CFlowProductCalculator
	{
		private readonly ProductRecord record;
		private float qv, dp;
		private unitId qvUnit = unitId.unit_qv_l_s, dpUnit = unitId.unit_dp_Pa, veUnit = unitId.m_s_unit;
		private string soundLabel = "LpA";

		public CFlowProductCalculator() : this(null) { }

		internal CFlowProductCalculator(ProductRecord record) { this.record = record; }

		private float K => record?.Number("k", 0.5f) ?? 0.5f;
		private float QvMax => record?.Number("qvmax", 200f) ?? 200f;

		public processId getDefaultProcessId() => processId.supplyAir;
		public void getProcessIdsForDiagram(ref processId[] ids) { ids = new[] { processId.supplyAir }; }
		public bool isVelocityBasedModelled(processId process) => false;
		public bool hasAdjustment(processId process) => record?.Properties.ContainsKey("adjustable") ?? false;
		public bool hasSoundData(processId process) => true;
		public void setSoundValueLabel(string label) { soundLabel = label; }

		public void setQvPresentationUnit(processId process, unitId unit) { qvUnit = unit; }
		public void setDpPresentationUnit(processId process, unitId unit) { dpUnit = unit; }
		public void setVePresentationUnit(processId process, unitId unit) { veUnit = unit; }
		public float qvFromPresentationUnit(processId process, float value) => (float)CUnits.ToBase(value, qvUnit);
		public float dpFromPresentationUnit(processId process, float value) => (float)CUnits.ToBase(value, dpUnit);
		public float qvToPresentationUnit(processId process, float value) => (float)CUnits.FromBase(value, qvUnit);
		public float dpToPresentationUnit(processId process, float value) => (float)CUnits.FromBase(value, dpUnit);

		public void setOperationPoint(processId process, float qvPresentation, float dpPresentation)
		{
			qv = qvFromPresentationUnit(process, qvPresentation);
			dp = dpFromPresentationUnit(process, dpPresentation);
		}

		public void setOperationPointInModelUnits(processId process, float qvLs, float dpPa) { qv = qvLs; dp = dpPa; }
		public void setOperationPointInModelUnitsCs(processId process, float qvLs, float dpPa, CConnectionSize size) { qv = qvLs; dp = dpPa; }
		public void setRecommendedAdjustmentRange(float open, float close) { }
		public void setRecommendedDpRange_pa(float min, float max) { }

		/// <summary>Pressure drop at the flow, fully open (min) and at the smallest setting (max, 4 x).</summary>
		public bool getDpTotLimits(processId process, float qvPresentation, ref float min, ref float max)
		{
			float q = qvFromPresentationUnit(process, qvPresentation);
			min = dpToPresentationUnit(process, K * q * q);
			max = 4 * min;
			return true;
		}

		public bool getDpDgrLimits(processId process, float qvLs, ref float min, ref float max)
		{
			min = K * qvLs * qvLs; max = 4 * min;
			return true;
		}

		public void getDiagramRange(processId process, ref float qvMin, ref float qvMax, ref float dpMin, ref float dpMax)
		{
			qvMin = 0; qvMax = QvMax; dpMin = 0; dpMax = 4 * K * QvMax * QvMax;
		}

		/// <summary>The setting (1 open ... 0 closed) giving dp at qv: dp = k * qv² / setting².</summary>
		public bool getAdjPos(processId process, float qvLs, float dpPa, ref float adjustment, bool roundToNearestCurve)
		{
			if (qvLs <= 0 || dpPa <= 0) return false;
			adjustment = (float)Math.Min(1, Math.Sqrt(K * qvLs * qvLs / dpPa));
			if (roundToNearestCurve) adjustment = (float)Math.Round(adjustment, 1);
			return true;
		}

		public bool getDpTotAtAdjPos(processId process, float qvLs, float adjustment, ref float dpPa)
		{
			if (adjustment <= 0) return false;
			dpPa = K * qvLs * qvLs / (adjustment * adjustment);
			return true;
		}

		/// <summary>Octave-band sound power (63 Hz ... 8 kHz) rising 10 dB per doubling of flow and 5 dB per doubling of pressure.</summary>
		public bool getSoundPower(processId process, float qvLs, float dpPa, ref float[] lw)
		{
			if (qvLs <= 0) return false;
			float level = (float)(10 + 33 * Math.Log10(qvLs) + 16.6 * Math.Log10(Math.Max(dpPa, 1)));
			lw = new float[8];
			for (int i = 0; i < 8; i++) lw[i] = level - 2 * i;
			return true;
		}

		/// <summary>A-weighted sum of the octave bands.</summary>
		public float LpA(ref float[] lw)
		{
			float[] aWeight = { -26.2f, -16.1f, -8.6f, -3.2f, 0, 1.2f, 1f, -1.1f };
			double sum = 0;
			for (int i = 0; i < lw.Length && i < 8; i++) sum += Math.Pow(10, (lw[i] + aWeight[i]) / 10);
			return (float)(10 * Math.Log10(sum));
		}

		public bool drawTechDiagramPng(ref CDiagram diagram, ref MemoryStream png, processId process, short width, short height) =>
			DiagramDrawer.Draw(ref diagram, ref png, QvMax, 4 * K * QvMax * QvMax, q => K * q * q, width, height, qv, dp);

		public bool drawSoundSpectrumPng(ref MemoryStream png, processId process, byte r, byte g, byte b, short width, short height)
		{
			float[] lw = null;
			if (!getSoundPower(process, Math.Max(qv, 1), dp, ref lw)) return false;
			CDiagram diagram = null;
			return DiagramDrawer.Draw(ref diagram, ref png, 8, 100, band => lw[Math.Min(7, (int)band)], width, height);
		}
	}
}
