/*
 * Numbers the functional block layouts the builder knows, and most names list the layout's parts
 * in order, as in CBCablePassiveLoadBlockType. Values fall in numeric bands: 1 to 40 hold breaker
 * and plain layouts, 101 to 148 fuse and mixed forms, 149 to 162 couplers, motor loads and
 * capacitors, and 163 to 247 substations, UPS and transformer interconnexions. Numbers such as 41
 * to 100 and 103 are unused, so the values are not contiguous.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public enum FunctionalBunchTypeEnumeration
    {
        /// <summary>
        /// Zero, so a default or uninitialised value of this enum reads as UnknownBlockType.
        /// </summary>
        UnknownBlockType = 0,
        /// <summary>
        /// Many breaker layouts below 41 have a fuse twin exactly 100 higher: this value 1 pairs
        /// with FuseCablePassiveLoadBlockType 101, and 5 pairs with 105.
        /// </summary>
        CBCablePassiveLoadBlockType = 1,
        CBBtsPassiveLoadBlockType = 2,
        BusbarDistributionBlockType = 3,
        DistributionBTSDistributionBlockType = 4,
        MTSourceCBMvlvTransformerCableCBSourceBlockType = 5,
        /// <summary>
        /// No value 106 or 107 exists, because the fuse forms of these two switch interconnexions
        /// are 8 and 9, inside the low band.
        /// </summary>
        CBCableSwitchInterconnexionBlockType = 6,
        CBBtsSwitchInterconnexionBlockType = 7,
        FuseCableSwitchInterconnexionBlockType = 8,
        FuseBtsSwitchInterconnexionBlockType = 9,
        SynchronousGeneratorCableCBSourceBlockType = 10,
        SynchronousGeneratorBtsCBSourceBlockType = 11,
        CBCableLightingLoadBlockType = 12,
        CBBtsLightingLoadBlockType = 13,
        CBCableLvlvTransformerSwitchInterconnexionBlockType = 14,
        CBBtsLvlvTransformerSwitchInterconnexionBlockType = 15,
        CBCableSwitchLvlvTransformerInterconnexionBlockType = 16,
        CBBtsSwitchLvlvTransformerInterconnexionBlockType = 17,
        CBCableLvlvTransformerInterconnexionBlockType = 18,
        CBBtsLvlvTransformerInterconnexionBlockType = 19,
        /// <summary>
        /// Both breakers become fuses in the twin, so 20 pairs with
        /// FuseCableLvlvTransformerFuseInterconnexionBlockType 120, and 39 pairs with 139 in the
        /// same way.
        /// </summary>
        CBCableLvlvTransformerCBInterconnexionBlockType = 20,
        CBBtsLvlvTransformerCBInterconnexionBlockType = 21,
        MTSourceCBMvlvTransformerBtsCBSourceBlockType = 22,
        /// <summary>
        /// Layouts with no breaker in the name, such as 23, 24, 29, 30, 32, 35, 37 and 38, have no
        /// partner 100 higher.
        /// </summary>
        CableSocketLoadBlockType = 23,
        BtsSocketLoadBlockType = 24,
        CBCableSocketLoadBlockType = 25,
        CBBtsSocketLoadBlockType = 26,
        CBCableBtsInterconnexionBlockType = 27,
        CBBtsInterconnexionBlockType = 28,
        RisingBTSDistributionBlockType = 29,
        LightingBTSDistributionBlockType = 30,
        BTSourceBtsCBSourceBlockType = 31,
        /// <summary>
        /// Unlike the other members, it lacks the BlockType suffix, so code that builds member
        /// names by appending BlockType will not reach it.
        /// </summary>
        Motor = 32,
        BTSourceCableCBSourceBlockType = 33,
        CBCableInterconnexionBlockType = 34,
        SwitchInterconnexionBlockType = 35,
        CBInterconnexionBlockType = 36,
        CableLightingLoadBlockType = 37,
        BtsLightingLoadBlockType = 38,
        CBCableCBInterconnexionBlockType = 39,
        CBBtsCBInterconnexionBlockType = 40,
        /// <summary>
        /// For 101 to 140, subtracting 100 gives the breaker twin where one exists, for example 101
        /// - 100 = 1.
        /// </summary>
        FuseCablePassiveLoadBlockType = 101,
        FuseBtsPassiveLoadBlockType = 102,
        MTSourceCBMvlvTransformerCableFuseSourceBlockType = 105,
        SynchronousGeneratorCableFuseSourceBlockType = 110,
        SynchronousGeneratorBtsFuseSourceBlockType = 111,
        FuseCableLightingLoadBlockType = 112,
        FuseBtsLightingLoadBlockType = 113,
        FuseCableLvlvTransformerSwitchInterconnexionBlockType = 114,
        FuseBtsLvlvTransformerSwitchInterconnexionBlockType = 115,
        FuseCableSwitchLvlvTransformerInterconnexionBlockType = 116,
        FuseBtsSwitchLvlvTransformerInterconnexionBlockType = 117,
        FuseCableLvlvTransformerInterconnexionBlockType = 118,
        FuseBtsLvlvTransformerInterconnexionBlockType = 119,
        FuseCableLvlvTransformerFuseInterconnexionBlockType = 120,
        FuseBtsLvlvTransformerFuseInterconnexionBlockType = 121,
        MTSourceCBMvlvTransformerBtsFuseSourceBlockType = 122,
        FuseCableSocketLoadBlockType = 125,
        FuseBtsSocketLoadBlockType = 126,
        FuseCableBtsInterconnexionBlockType = 127,
        FuseBtsInterconnexionBlockType = 128,
        BTSourceBtsFuseSourceBlockType = 131,
        BTSourceCableFuseSourceBlockType = 133,
        FuseCableInterconnexionBlockType = 134,
        FuseInterconnexionBlockType = 136,
        FuseCableFuseInterconnexionBlockType = 139,
        FuseBtsFuseInterconnexionBlockType = 140,
        /// <summary>
        /// 141 to 148 mix a breaker and a fuse in one layout and have no twin 100 lower, since 41
        /// to 48 are unused.
        /// </summary>
        CBCableFuseInterconnexionBlockType = 141,
        CBBtsFuseInterconnexionBlockType = 142,
        FuseCableCBInterconnexionBlockType = 143,
        FuseBtsCBInterconnexionBlockType = 144,
        FuseCableLvlvTransformerCBInterconnexionBlockType = 145,
        FuseBtsLvlvTransformerCBInterconnexionBlockType = 146,
        CBCableLvlvTransformerFuseInterconnexionBlockType = 147,
        CBBtsLvlvTransformerFuseInterconnexionBlockType = 148,
        CBCouplerBlockType = 149,
        CBCableCBCouplerBlockType = 150,
        SwitchCouplerBlockType = 151,
        CBBtsCBCouplerBlockType = 152,
        /// <summary>
        /// 153 to 160 step CB and Fuse over Cable and then Bts, first for motor loads and then for
        /// VSD motor loads, and 161 and 162 are capacitor layouts.
        /// </summary>
        CBCableMotorLoadBlockType = 153,
        FuseCableMotorLoadBlockType = 154,
        CBBtsMotorLoadBlockType = 155,
        FuseBtsMotorLoadBlockType = 156,
        CBCableVSDMotorLoadBlockType = 157,
        FuseCableVSDMotorLoadBlockType = 158,
        CBBtsVSDMotorLoadBlockType = 159,
        FuseBtsVSDMotorLoadBlockType = 160,
        CBCableCapacitorBlockType = 161,
        CBBtsCapacitorBlockType = 162,
        /// <summary>
        /// 163 to 178 pair two parts, each Bts or Cable with CB or Fuse: the first part moves
        /// through BtsCB, BtsFuse, CableCB and CableFuse every four values, and the second part
        /// cycles through the same four within each group, so 166 is BtsCB then CableFuse.
        /// </summary>
        MTSourceCBMvlvTransformerBtsCBBtsCBSubstationBlockType = 163,
        MTSourceCBMvlvTransformerBtsCBBtsFuseSubstationBlockType = 164,
        MTSourceCBMvlvTransformerBtsCBCableCBSubstationBlockType = 165,
        MTSourceCBMvlvTransformerBtsCBCableFuseSubstationBlockType = 166,
        MTSourceCBMvlvTransformerBtsFuseBtsCBSubstationBlockType = 167,
        MTSourceCBMvlvTransformerBtsFuseBtsFuseSubstationBlockType = 168,
        MTSourceCBMvlvTransformerBtsFuseCableCBSubstationBlockType = 169,
        MTSourceCBMvlvTransformerBtsFuseCableFuseSubstationBlockType = 170,
        MTSourceCBMvlvTransformerCableCBBtsCBSubstationBlockType = 171,
        MTSourceCBMvlvTransformerCableCBBtsFuseSubstationBlockType = 172,
        MTSourceCBMvlvTransformerCableCBCableCBSubstationBlockType = 173,
        MTSourceCBMvlvTransformerCableCBCableFuseSubstationBlockType = 174,
        MTSourceCBMvlvTransformerCableFuseBtsCBSubstationBlockType = 175,
        MTSourceCBMvlvTransformerCableFuseBtsFuseSubstationBlockType = 176,
        MTSourceCBMvlvTransformerCableFuseCableCBSubstationBlockType = 177,
        MTSourceCBMvlvTransformerCableFuseCableFuseSubstationBlockType = 178,
        /// <summary>
        /// 179 to 186 pair each of the four first parts with BtsSwitch and then CableSwitch, so 184
        /// is CableCB then CableSwitch.
        /// </summary>
        MTSourceCBMvlvTransformerBtsCBBtsSwitchSubstationBlockType = 179,
        MTSourceCBMvlvTransformerBtsCBCableSwitchSubstationBlockType = 180,
        MTSourceCBMvlvTransformerBtsFuseBtsSwitchSubstationBlockType = 181,
        MTSourceCBMvlvTransformerBtsFuseCableSwitchSubstationBlockType = 182,
        MTSourceCBMvlvTransformerCableCBBtsSwitchSubstationBlockType = 183,
        MTSourceCBMvlvTransformerCableCBCableSwitchSubstationBlockType = 184,
        MTSourceCBMvlvTransformerCableFuseBtsSwitchSubstationBlockType = 185,
        MTSourceCBMvlvTransformerCableFuseCableSwitchSubstationBlockType = 186,
        /// <summary>
        /// 187 to 190 add MVProtection and MVCable before the transformer to the source layouts 5,
        /// 22, 105 and 122, in that order.
        /// </summary>
        MTSourceMVProtectionMVCableMvlvTransformerCableCBSourceBlockType = 187,
        MTSourceMVProtectionMVCableMvlvTransformerBtsCBSourceBlockType = 188,
        MTSourceMVProtectionMVCableMvlvTransformerCableFuseSourceBlockType = 189,
        MTSourceMVProtectionMVCableMvlvTransformerBtsFuseSourceBlockType = 190,
        /// <summary>
        /// 191 to 214 repeat the layouts 163 to 186 with the MVProtection and MVCable prefix, each
        /// exactly 28 higher, so 191 = 163 + 28 and 214 = 186 + 28.
        /// </summary>
        MTSourceMVProtectionMVCableMvlvTransformerBtsCBBtsCBSubstationBlockType = 191,
        MTSourceMVProtectionMVCableMvlvTransformerBtsCBBtsFuseSubstationBlockType = 192,
        MTSourceMVProtectionMVCableMvlvTransformerBtsCBCableCBSubstationBlockType = 193,
        MTSourceMVProtectionMVCableMvlvTransformerBtsCBCableFuseSubstationBlockType = 194,
        MTSourceMVProtectionMVCableMvlvTransformerBtsFuseBtsCBSubstationBlockType = 195,
        MTSourceMVProtectionMVCableMvlvTransformerBtsFuseBtsFuseSubstationBlockType = 196,
        MTSourceMVProtectionMVCableMvlvTransformerBtsFuseCableCBSubstationBlockType = 197,
        MTSourceMVProtectionMVCableMvlvTransformerBtsFuseCableFuseSubstationBlockType = 198,
        MTSourceMVProtectionMVCableMvlvTransformerCableCBBtsCBSubstationBlockType = 199,
        MTSourceMVProtectionMVCableMvlvTransformerCableCBBtsFuseSubstationBlockType = 200,
        MTSourceMVProtectionMVCableMvlvTransformerCableCBCableCBSubstationBlockType = 201,
        MTSourceMVProtectionMVCableMvlvTransformerCableCBCableFuseSubstationBlockType = 202,
        MTSourceMVProtectionMVCableMvlvTransformerCableFuseBtsCBSubstationBlockType = 203,
        MTSourceMVProtectionMVCableMvlvTransformerCableFuseBtsFuseSubstationBlockType = 204,
        MTSourceMVProtectionMVCableMvlvTransformerCableFuseCableCBSubstationBlockType = 205,
        MTSourceMVProtectionMVCableMvlvTransformerCableFuseCableFuseSubstationBlockType = 206,
        MTSourceMVProtectionMVCableMvlvTransformerBtsCBBtsSwitchSubstationBlockType = 207,
        MTSourceMVProtectionMVCableMvlvTransformerBtsCBCableSwitchSubstationBlockType = 208,
        MTSourceMVProtectionMVCableMvlvTransformerBtsFuseBtsSwitchSubstationBlockType = 209,
        MTSourceMVProtectionMVCableMvlvTransformerBtsFuseCableSwitchSubstationBlockType = 210,
        MTSourceMVProtectionMVCableMvlvTransformerCableCBBtsSwitchSubstationBlockType = 211,
        MTSourceMVProtectionMVCableMvlvTransformerCableCBCableSwitchSubstationBlockType = 212,
        MTSourceMVProtectionMVCableMvlvTransformerCableFuseBtsSwitchSubstationBlockType = 213,
        MTSourceMVProtectionMVCableMvlvTransformerCableFuseCableSwitchSubstationBlockType = 214,
        UpsBlockType = 215,
        /// <summary>
        /// 216 to 219 end in Cable and 220 to 223 in Bts, and each group of four steps through
        /// CB/CB, Fuse/CB, CB/Fuse and Fuse/Fuse around the transformer.
        /// </summary>
        CBLvlvTransformerCBCableInterconnexionBlockType = 216,
        FuseLvlvTransformerCBCableInterconnexionBlockType = 217,
        CBLvlvTransformerFuseCableInterconnexionBlockType = 218,
        FuseLvlvTransformerFuseCableInterconnexionBlockType = 219,
        CBLvlvTransformerCBBtsInterconnexionBlockType = 220,
        FuseLvlvTransformerCBBtsInterconnexionBlockType = 221,
        CBLvlvTransformerFuseBtsInterconnexionBlockType = 222,
        FuseLvlvTransformerFuseBtsInterconnexionBlockType = 223,
        /// <summary>
        /// 224 to 239 form four groups by conductor pair (Cable-Cable, Bts-Cable, Cable-Bts,
        /// Bts-Bts), and each group steps CB/CB, Fuse/CB, Fuse/Fuse, CB/Fuse, which differs from
        /// the order used for 216 to 223.
        /// </summary>
        BTSourceCableCBCableCBSubstationBlockType = 224,
        BTSourceCableFuseCableCBSubstationBlockType = 225,
        BTSourceCableFuseCableFuseSubstationBlockType = 226,
        BTSourceCableCBCableFuseSubstationBlockType = 227,
        BTSourceBtsCBCableCBSubstationBlockType = 228,
        BTSourceBtsFuseCableCBSubstationBlockType = 229,
        BTSourceBtsFuseCableFuseSubstationBlockType = 230,
        BTSourceBtsCBCableFuseSubstationBlockType = 231,
        BTSourceCableCBBtsCBSubstationBlockType = 232,
        BTSourceCableFuseBtsCBSubstationBlockType = 233,
        BTSourceCableFuseBtsFuseSubstationBlockType = 234,
        BTSourceCableCBBtsFuseSubstationBlockType = 235,
        BTSourceBtsCBBtsCBSubstationBlockType = 236,
        BTSourceBtsFuseBtsCBSubstationBlockType = 237,
        BTSourceBtsFuseBtsFuseSubstationBlockType = 238,
        BTSourceBtsCBBtsFuseSubstationBlockType = 239,
        /// <summary>
        /// 240 to 247 end in a Switch and follow the same conductor-pair order, with CB then Fuse
        /// on the first part, so 243 is Bts with Fuse then Cable with Switch.
        /// </summary>
        BTSourceCableCBCableSwitchSubstationBlockType = 240,
        BTSourceCableFuseCableSwitchSubstationBlockType = 241,
        BTSourceBtsCBCableSwitchSubstationBlockType = 242,
        BTSourceBtsFuseCableSwitchSubstationBlockType = 243,
        BTSourceCableCBBtsSwitchSubstationBlockType = 244,
        BTSourceCableFuseBtsSwitchSubstationBlockType = 245,
        BTSourceBtsCBBtsSwitchSubstationBlockType = 246,
        BTSourceBtsFuseBtsSwitchSubstationBlockType = 247,
        //Connecteur Parafoudre
        CBSurgeArresterBlockType = 248,
    }
}
