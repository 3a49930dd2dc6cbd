/*
 * Defines numeric block-type codes for distributions and the kinds of electrical network
 * component.
 */
using System.Xml.Serialization;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
  #region Paper Model Distribution Enums


  /// <summary>
  /// Members carry explicit, non-contiguous values, so casts to and from int depend on these exact
  /// numbers.
  /// </summary>
  public enum DistributionTypeEnumeration
  {
    BusbarDistributionBlockType = 3,
    DistributionBTSDistributionBlockType = 4,
    RisingBTSDistributionBlockType = 29,
    LightingBTSDistributionBlockType = 30,
  }

  #endregion

  #region Electrical network enums

  public enum ElectricalNetworkComponentTypeEnumeration
  {
    Undefined = 0,
    NetBts,
    NetBtsDistribution,
    NetBtsLighting,
    NetBusbar,
    NetCable,
    NetCircuitBreaker,
    NetFuseCombinationUnit,
    NetLoad,
    NetLVSwitchBoard,
    NetMVSwitchgear,
    NetPowerTransformer,
    NetSource,
    NetSwitch,
    NetSynchronousGenerator,
    NetLVPowerTransformer,
    NetLVNetworkFeeder,
    NetVariableSpeedDrive,
    NetCapacitor,
    NetAsynchronousMotor,
    NetMVCable,
    /// <summary>
    /// NetUps is set to 30, then NetMVProtection restarts at 21, so NetSurgeArrester is 22 and
    /// ZConnector is 23. The members before NetUps run from 0 to 20, with NetMVCable at 20.
    /// </summary>
    NetUps = 30,
    NetMVProtection = 21,
    NetSurgeArrester,
    ZConnector
  }

  #endregion Electrical network enums








}
