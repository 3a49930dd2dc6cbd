// Stand-in for the MagiQpdSrv product-database library (not served): the units values are presented in
// (current) and conversions between units. Flow is held in l/s, pressure in Pa, velocity in m/s.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MagiQpdSrv
{
	public class CUnits
	{
		private static readonly Dictionary<unitId, Tuple<double, string>> factors = new Dictionary<unitId, Tuple<double, string>>
		{
			{ unitId.unit_qv_l_s, Tuple.Create(1.0, "l/s") }, { unitId.L_s_unit, Tuple.Create(1.0, "l/s") }, { unitId.AirflowLs, Tuple.Create(1.0, "l/s") },
			{ unitId.L21_m3h, Tuple.Create(1 / 3.6, "m³/h") },
			{ unitId.unit_dp_Pa, Tuple.Create(1.0, "Pa") }, { unitId.p41_Pa, Tuple.Create(1.0, "Pa") }, { unitId.Dp_stat, Tuple.Create(1.0, "Pa") },
			{ unitId.unit_dp_kPa, Tuple.Create(1000.0, "kPa") }, { unitId.p42_kPa, Tuple.Create(1000.0, "kPa") }, { unitId.kPa_unit, Tuple.Create(1000.0, "kPa") },
			{ unitId.m_s_unit, Tuple.Create(1.0, "m/s") }, { unitId.unit_ms, Tuple.Create(1.0, "m/s") }, { unitId.v31_mperS, Tuple.Create(1.0, "m/s") },
			{ unitId.l11_mm, Tuple.Create(1.0, "mm") }, { unitId.Q62_kW, Tuple.Create(1000.0, "kW") }, { unitId.unit_power_kW, Tuple.Create(1000.0, "kW") },
			{ unitId.unit_T_C, Tuple.Create(1.0, "°C") }, { unitId.unit_mass_kg, Tuple.Create(1.0, "kg") }, { unitId.unit_vol_l, Tuple.Create(1.0, "l") },
			{ unitId.PRESUNITID_LP_DBA, Tuple.Create(1.0, "dB(A)") },
		};

		public static CUnits current { get; } = new CUnits();

		public unitId airQvUnitId { get; set; } = unitId.unit_qv_l_s;
		public unitId airDpUnitId { get; set; } = unitId.unit_dp_Pa;
		public unitId airVeUnitId { get; set; } = unitId.m_s_unit;
		public unitId liqQvUnitId { get; set; } = unitId.unit_qv_l_s;
		public unitId liqDpUnitId { get; set; } = unitId.unit_dp_kPa;
		public unitId liqVeUnitId { get; set; } = unitId.m_s_unit;
		public unitId massUnitId { get; set; } = unitId.unit_mass_kg;
		public unitId powerUnitId { get; set; } = unitId.unit_power_kW;
		public unitId tempUnitId { get; set; } = unitId.unit_T_C;
		public unitId volUnitId { get; set; } = unitId.unit_vol_l;
		public unitId lengthUnitId { get; set; } = unitId.l11_mm;
		public unitId lpUnitId { get; set; } = unitId.PRESUNITID_LP_DBA;

		public object Clone() => MemberwiseClone();

		internal static double ToBase(double value, unitId unit) => factors.TryGetValue(unit, out var f) ? value * f.Item1 : value;
		internal static double FromBase(double value, unitId unit) => factors.TryGetValue(unit, out var f) ? value / f.Item1 : value;

		private static bool IsAir(processId process) => process != processId.pumphead && process != processId.radiator && process != processId.PROCID_HEATING && process != processId.PROCID_COOLING;

		/// <summary>From the model unit to the presentation unit of the process (toModel false), or back.</summary>
		public bool convertQvUnits(processId process, bool toModel, ref double value) => Convert(IsAir(process) ? airQvUnitId : liqQvUnitId, toModel, ref value);
		public bool convertDpUnits(processId process, bool toModel, ref double value) => Convert(IsAir(process) ? airDpUnitId : liqDpUnitId, toModel, ref value);
		public bool convertVeUnits(processId process, bool toModel, ref double value) => Convert(IsAir(process) ? airVeUnitId : liqVeUnitId, toModel, ref value);

		private static bool Convert(unitId unit, bool toModel, ref double value)
		{
			if (!factors.ContainsKey(unit)) return false;
			value = toModel ? ToBase(value, unit) : FromBase(value, unit);
			return true;
		}

		public string qvToString(processId process, float value) => Format(value, IsAir(process) ? airQvUnitId : liqQvUnitId);
		public string dpToString(processId process, float value) => Format(value, IsAir(process) ? airDpUnitId : liqDpUnitId);
		public string veToString(processId process, float value) => Format(value, IsAir(process) ? airVeUnitId : liqVeUnitId);

		private static string Format(float value, unitId unit)
		{
			string label = null;
			getUnitLabel(unit, ref label, false);
			return value.ToString("0.##", CultureInfo.CurrentCulture) + " " + label;
		}

		public static bool getUnitLabel(unitId unit, ref string label, bool longLabel)
		{
			if (!factors.TryGetValue(unit, out var f)) { label = unit.ToString(); return false; }
			label = f.Item2;
			return true;
		}

		/// <summary>Converts between two units of the same quantity.</summary>
		public static bool convertValue(ref float value, unitId from, unitId to)
		{
			if (!factors.ContainsKey(from) || !factors.ContainsKey(to)) return false;
			value = (float)FromBase(ToBase(value, from), to);
			return true;
		}
	}
}
