// Layout of the BelviLix native core's acPartClassId (C++/CLI): the part classes of air-duct components.
public enum acPartClassId
{
    /// <summary>A butterfly (damper) valve.</summary>
    ACT_BUTTERFLY_VALVE = 1,

    /// <summary>An access panel.</summary>
    ACT_ACCESS_PANEL = 2,

    /// <summary>A flange.</summary>
    ACT_FLANGE = 3,

    /// <summary>A gasket.</summary>
    ACT_GASKET = 4
}
