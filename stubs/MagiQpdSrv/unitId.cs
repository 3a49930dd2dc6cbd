// Stand-in for the MagiQpdSrv product-database library (not served): units of measurement, the members its callers name.
namespace MagiQpdSrv
{
	public enum unitId
	{
		AirflowLs = 0,
		Dp_stat = 1,
		L21_m3h = 2,
		L_s_unit = 3,
		Mp_unit = 4,
		PRESUNITID_LP_DBA = 5,
		Q62_kW = 6,
		kPa_unit = 7,
		l11_mm = 8,
		m_s_unit = 9,
		p41_Pa = 10,
		p42_kPa = 11,
		unit_T_C = 12,
		unit_dp_Pa = 13,
		unit_dp_kPa = 14,
		unit_mass_kg = 15,
		unit_ms = 16,
		unit_power_kW = 17,
		unit_qv_l_s = 18,
		unit_vol_l = 19,
		v31_mperS = 20,
	}
}
