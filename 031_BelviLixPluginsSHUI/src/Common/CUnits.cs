/*
 * Holds the display units for air flow, air velocity, air pressure, length, liquid flow, water
 * pressure and load, which the constructor sets to fixed defaults through init.
 */
namespace BelviLix.Plugins.SH.UI.Common
{
    class CUnits
    {
        public CUnits()
        {
            init();
        }
        public MagiQpdSrv.unitId airQvUnitId { get; set; }//「風量単位」
        public MagiQpdSrv.unitId airvUnitId { get; set; }//「風速単位」
        public MagiQpdSrv.unitId airDpUnitId { get; set; }//「風圧単位」
        public MagiQpdSrv.unitId lengthUnitId { get; set; }//「長さ単位」
        public MagiQpdSrv.unitId liqQvUnitId { get; set; }//「液量単位」
        public MagiQpdSrv.unitId liqDpUnitId { get; set; }//「水圧単位」
        public MagiQpdSrv.unitId lpUnitId { get; set; }//「負荷単位」（　空調／衛生統合設定ダイアログの“単位タブ（負荷）”のコンボボックスの値を取得）
        private void init()
        {
            airQvUnitId = MagiQpdSrv.unitId.L21_m3h;
            airvUnitId = MagiQpdSrv.unitId.v31_mperS;
            airDpUnitId = MagiQpdSrv.unitId.p41_Pa;
            lengthUnitId = MagiQpdSrv.unitId.l11_mm;
            // Liquid flow uses the same unit as air flow by default.
            liqQvUnitId = MagiQpdSrv.unitId.L21_m3h;
            liqDpUnitId = MagiQpdSrv.unitId.p42_kPa;
            lpUnitId = MagiQpdSrv.unitId.Q62_kW;
        }
    }
}
