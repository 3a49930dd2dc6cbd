namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// SLD Palette Element Category Enumeration
    /// </summary>
    public enum SLDPaletteElementEnumeration
    {
        /// <summary>
        /// Members are numbered by position from 0, so reordering or inserting one changes any
        /// stored or compared value.
        /// </summary>
        Favourites,
        Source,
        Switchboard,
        Load,
        InterConnection
    }

    /// <summary>
    /// SLD Palette Element Type Enumeration
    /// </summary>
    public enum FunctionalBlockEnumerator
    {
        /// <summary>
        /// Numbered by position from 0 like the other enums here; add new block kinds at the end so
        /// existing values keep their numbers.
        /// </summary>
        LVSourceFunctionalBlock,
        MVSourceFunctionalBlock,
        GeneratorSourceFunctionalBlock,
        PassiveLoadFunctionalBlock,
        DistributionalFunctionalBlock,
        SocketLoadFunctionalBlock,
        LightingLoadFunctionalBlock,
        InterconnectionBunchFunctionalBlock,
        InterconnectionBunchCBFunctionalBlock,
        InterconnectionBunchWiringFunctionalBlock,
        InterconnectionBunchWiringBtsFunctionalBlock,
        CapacitorFunctionalBlock,
        /// <summary>
        /// Comes after CapacitorFunctionalBlock rather than next to PassiveLoadFunctionalBlock, so
        /// its value is 12.
        /// </summary>
        PassiveLoadWithMotorFunctionalBlock
    }

    /// <summary>
    /// SLDPaletteElementTypeEnumeration is used to set all the SLD Blocks name that will be shown on the palette.
    /// </summary>
    public enum SldPaletteElementTypeEnumeration
    {
        /// <summary>
        /// LVSource
        /// </summary>
        LVSource,
        /// <summary>
        /// MVSource
        /// </summary>
        MVSource,
        /// <summary>
        /// Busbar
        /// </summary>
        Busbar,
        /// <summary>
        /// CBCablePassiveLoad
        /// </summary>
        CBCablePassiveLoad,
        /// <summary>
        /// CBCableSocketLoad
        /// </summary>
        CBCableSocketLoad,
        /// <summary>
        /// CBCableLightingLoad
        /// </summary>
        CBCableLightingLoad
    }

    /// <summary>
    /// NetBlockNameEnumerator
    /// </summary>
    public enum NetBlockNameEnumerator
    {
        /// <summary>
        /// NetBusbar
        /// </summary>
        NetBusbar,
        /// <summary>
        /// NetCable
        /// </summary>
        NetCable,
        /// <summary>
        /// NetCircuitBreaker
        /// </summary>
        NetCircuitBreaker,
        /// <summary>
        /// NetLvNetworkFeeder
        /// </summary>
        NetLvNetworkFeeder,
        /// <summary>
        /// NetBts
        /// </summary>
        NetBts,
        /// <summary>
        /// NetFuseCombinationUnit
        /// </summary>
        NetFuseCombinationUnit,
        /// <summary>
        /// NetLoad
        /// </summary>
        NetLoad,
        /// <summary>
        /// NetSource
        /// </summary>
        NetSource,
        /// <summary>
        /// NetMVProtection
        /// </summary>
        NetMVProtection,
        /// <summary>
        /// NetMVCable
        /// </summary>
        NetMVCable,
        /// <summary>
        /// NetPowerTransformer
        /// </summary>
        NetPowerTransformer,
        /// <summary>
        /// NetInhibit
        /// </summary>
        NetInhibit,
        /// <summary>
        /// NetDirectLink
        /// </summary>
        NetDirectLink,
        /// <summary>
        /// NetSynchronousGenerator
        /// </summary>
        NetSynchronousGenerator,
        /// <summary>
        /// NetSocket
        /// </summary>
        NetSocket,
        /// <summary>
        /// NetLighting
        /// </summary>
        NetLighting,
        /// <summary>
        /// NetSwitch
        /// </summary>
        NetSwitch,
        /// <summary>
        /// NetCapacitor
        /// </summary>
        NetCapacitor,
        /// <summary>
        /// ZConnector
        /// </summary>
        ZConnector,
        /// <summary>
        /// NetBtsDistribution
        /// </summary>
        NetBtsDistribution,
        /// <summary>
        /// NetBtsRiser
        /// </summary>
        NetBtsRiser,
        /// <summary>
        /// NetAsynchronousMotor
        /// </summary>
        NetAsynchronousMotor,
        /// <summary>
        /// NetVariableSpeedDrive
        /// </summary>
        NetVariableSpeedDrive,
        /// <summary>
        /// No block: the key of a migrated component that has no block of its own
        /// </summary>
        NONE
    }

    /// <summary>
    /// NetAttBlockNameEnumerator
    /// </summary>
    public enum NetAttBlockNameEnumerator
    {
        /// <summary>
        /// NetBusbarAtt
        /// </summary>
        NetBusbarAtt,
        /// <summary>
        /// NetCableAtt
        /// </summary>
        NetCableAtt,
        /// <summary>
        /// NetCircuitBreakerAtt
        /// </summary>
        NetCircuitBreakerAtt,
        /// <summary>
        /// NetLvNetworkFeederAtt
        /// </summary>
        NetLvNetworkFeederAtt,
        /// <summary>
        /// NetBtsAtt
        /// </summary>
        NetBtsAtt,
        /// <summary>
        /// NetFuseCombinationUnitAtt
        /// </summary>
        NetFuseCombinationUnitAtt,
        /// <summary>
        /// NetLoadAtt
        /// </summary>
        NetLoadAtt,
        /// <summary>
        /// NetSourceAtt
        /// </summary>
        NetSourceAtt,
        /// <summary>
        /// NetMVProtectionAtt
        /// </summary>
        NetMVProtectionAtt,
        /// <summary>
        /// NetMVCableAtt
        /// </summary>
        NetMVCableAtt,
        /// <summary>
        /// NetPowerTransformerAtt
        /// </summary>
        NetPowerTransformerAtt,
        /// <summary>
        /// NetInhibitAtt
        /// </summary>
        NetInhibitAtt,
        /// <summary>
        /// NetDirectLinkAtt
        /// </summary>
        NetDirectLinkAtt,
        /// <summary>
        /// NetSynchronousGeneratorAtt
        /// </summary>
        NetSynchronousGeneratorAtt,
        /// <summary>
        /// NetSocketAtt
        /// </summary>
        NetSocketAtt,
        /// <summary>
        /// NetLightingAtt
        /// </summary>
        NetLightingAtt,
        /// <summary>
        /// NetSwitchAtt
        /// </summary>
        NetSwitchAtt,
        /// <summary>
        /// NetCapacitorAtt
        /// </summary>
        NetCapacitorAtt,
        /// <summary>
        /// ZConnectorAtt
        /// </summary>
        ZConnectorAtt,
        /// <summary>
        /// NetBtsDistributionAtt
        /// </summary>
        NetBtsDistributionAtt,
        /// <summary>
        /// NetBtsRiserAtt
        /// </summary>
        NetBtsRiserAtt,
        /// <summary>
        /// NetAsynchronousMotorAtt
        /// </summary>
        NetAsynchronousMotorAtt,
        /// <summary>
        /// NetVariableSpeedDriveAtt
        /// </summary>
        NetVariableSpeedDriveAtt
    }
}
