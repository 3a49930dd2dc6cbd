// Layout of the BelviLix native core's MCProdClass (C++/CLI): the product classes a product's class id takes.
public enum MCProdClass
{
    /// <summary>An electrical switch.</summary>
    MPCL_ELECTRODEVICE_SW = 1,

    /// <summary>An electrical socket outlet.</summary>
    MPCL_ELECTRODEVICE_SOCKET = 2
}
