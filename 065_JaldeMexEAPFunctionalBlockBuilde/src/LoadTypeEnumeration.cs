/*
 * Holds the load layouts of FunctionalBunchTypeEnumeration, each with the same name and number, so
 * an int cast between the two keeps the meaning of a load value.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
  public enum LoadTypeEnumeration
  {
    CBCablePassiveLoadBlockType = 1,
    CBBtsPassiveLoadBlockType = 2,
    CBCableLightingLoadBlockType = 12,
    CBBtsLightingLoadBlockType = 13,
    CableSocketLoadBlockType = 23,
    BtsSocketLoadBlockType = 24,
    CBCableSocketLoadBlockType = 25,
    CBBtsSocketLoadBlockType = 26,
    CableLightingLoadBlockType = 37,
    BtsLightingLoadBlockType = 38,
    FuseCablePassiveLoadBlockType = 101,
    FuseBtsPassiveLoadBlockType = 102,
    FuseCableLightingLoadBlockType = 112,
    FuseBtsLightingLoadBlockType = 113,
    FuseCableSocketLoadBlockType = 125,
    FuseBtsSocketLoadBlockType = 126,
    /// <summary>
    /// 153 to 160 step CB and Fuse over Cable and then Bts, first for plain motor loads and then
    /// for VSD motor loads.
    /// </summary>
    CBCableMotorLoadBlockType = 153,
    FuseCableMotorLoadBlockType = 154,
    CBBtsMotorLoadBlockType = 155,
    FuseBtsMotorLoadBlockType = 156,
    CBCableVSDMotorLoadBlockType = 157,
    FuseCableVSDMotorLoadBlockType = 158,
    CBBtsVSDMotorLoadBlockType = 159,
    FuseBtsVSDMotorLoadBlockType = 160
  }
}
