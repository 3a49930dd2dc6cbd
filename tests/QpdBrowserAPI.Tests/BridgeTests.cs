/*
 * Calls Module1 entry points with unit codes and with native strings, then compares the unit
 * fields of CUnits.current and the identity fields of CBrowserModule with what was passed. The
 * first test also checks that a call holding one bad code returns false and leaves the earlier
 * units in place.
 */
using MagiQpdSrv;
using QProductBrowse.Common;
using Xunit;

namespace QpdBrowserAPI.Tests
{
    public class BridgeTests
    {
        [Fact]
        public void UnitCodesFromTheDatabaseSetTheBrowsersPresentationUnitsAllOrNothing()
        {
            // Taken once, so every assertion below reads the same units object.
            var units = CUnits.current;

            Assert.True(Module1.ha((int)unitId.L21_m3h, (int)unitId.p41_Pa, (int)unitId.v31_mperS));
            Assert.True(Module1.hb((int)unitId.unit_qv_l_s, (int)unitId.unit_dp_kPa, (int)unitId.m_s_unit));
            Assert.True(Module1.hc((int)unitId.unit_mass_kg, (int)unitId.Q62_kW, (int)unitId.unit_T_C, (int)unitId.unit_vol_l));
            Assert.Equal(new[] { unitId.L21_m3h, unitId.p41_Pa, unitId.v31_mperS },
                new[] { units.airQvUnitId, units.airDpUnitId, units.airVeUnitId });
            Assert.Equal(new[] { unitId.unit_qv_l_s, unitId.unit_dp_kPa, unitId.m_s_unit },
                new[] { units.liqQvUnitId, units.liqDpUnitId, units.liqVeUnitId });
            Assert.Equal(new[] { unitId.unit_mass_kg, unitId.Q62_kW, unitId.unit_T_C, unitId.unit_vol_l },
                new[] { units.massUnitId, units.powerUnitId, units.tempUnitId, units.volUnitId });

            // One unknown code (999) in the last place: nothing changes.
            Assert.False(Module1.ha((int)unitId.AirflowLs, (int)unitId.unit_dp_Pa, 999));
            Assert.Equal(unitId.L21_m3h, units.airQvUnitId);
            // A code of -1 in the second place likewise returns false and leaves the power unit
            // from the earlier call.
            Assert.False(Module1.hc((int)unitId.unit_mass_kg, -1, (int)unitId.unit_T_C, (int)unitId.unit_vol_l));
            Assert.Equal(unitId.Q62_kW, units.powerUnitId);
        }

        [Fact]
        public unsafe void ClientIdentityIsSetFromNativeStringsAndNullBecomesEmpty()
        {
            // fixed pins the three literals so their char pointers stay valid for the calls; the
            // expected values carry no terminator, so only the text before it is kept.
            fixed (char* symbol = "QPD\0", app = "Designer\0", version = "4.2\0")
            {
                Module1.hf(symbol);
                Module1.hg(app);
                Module1.hh(version);
                Module1.hi(null);
            }

            Assert.Equal(new[] { "QPD", "Designer", "4.2", "" },
                new[] { CBrowserModule.applicationSymbol, CBrowserModule.clientApplication, CBrowserModule.clientVersion, CBrowserModule.clientPlatform });
        }
    }
}
