/*
 * Declares classes marked for data-contract serialization. XmlAysDataBase holds an item number,
 * iNo, which both derived classes inherit. XmlAysNodeBaseData adds three coordinates, a support
 * flag and a list of load indices. XmlAysSection adds six double values. Each property only reads
 * or writes its own private field.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace CalculateDataConvert {
[DataContractAttribute()]
public class XmlAysDataBase {
    private long itemNo;
    /// <summary>
    /// Sets itemNo to 0, the same value a long field gets by default.
    /// </summary>
    public XmlAysDataBase() {
        itemNo = 0;
    }
    /// <summary>
    /// The fields carry no DataMember attribute, so values are serialized through the properties
    /// under their property names.
    /// </summary>
    [DataMemberAttribute()]
    public long iNo {
        get {
            return itemNo;
        }
        set {
            itemNo = value;
        }
    }
}

[DataContractAttribute()]
public class XmlAysNodeBaseData : XmlAysDataBase {
    private double x;
    private double y;
    private double z;
    private bool isSupport;
    /// <summary>
    /// No constructor assigns this field, so it stays null until the setter is called.
    /// </summary>
    private List<long> loadIndexList;
    [DataMemberAttribute()]
    public double dX {
        get {
            return x;
        }
        set {
            x = value;
        }
    }
    [DataMemberAttribute()]
    public double dY {
        get {
            return y;
        }
        set {
            y = value;
        }
    }
    [DataMemberAttribute()]
    public double dZ {
        get {
            return z;
        }
        set {
            z = value;
        }
    }
    [DataMemberAttribute()]
    public bool bSupport {
        // U1 marshals the bool as one byte at interop boundaries, not as the default four-byte
        // value.
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get {
            return isSupport;
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set {
            isSupport = value;
        }
    }
    [DataMemberAttribute()]
    public List<long> AysLoadIndexList {
        get {
            return loadIndexList;
        }
        set {
            loadIndexList = value;
        }
    }
}

[DataContractAttribute()]
public class XmlAysSection : XmlAysDataBase {
    /// <summary>
    /// No constructor assigns these fields, so each starts at 0.0.
    /// </summary>
    private double area;
    private double inertiaY;
    private double inertiaZ;
    private double torsionConstant;
    private double shearAreaY;
    private double shearAreaZ;
    [DataMemberAttribute()]
    public double dArea {
        get {
            return area;
        }
        set {
            area = value;
        }
    }
    [DataMemberAttribute()]
    public double dIy {
        get {
            return inertiaY;
        }
        set {
            inertiaY = value;
        }
    }
    [DataMemberAttribute()]
    public double dIz {
        get {
            return inertiaZ;
        }
        set {
            inertiaZ = value;
        }
    }
    [DataMemberAttribute()]
    public double dJ {
        get {
            return torsionConstant;
        }
        set {
            torsionConstant = value;
        }
    }
    [DataMemberAttribute()]
    public double dASy {
        get {
            return shearAreaY;
        }
        set {
            shearAreaY = value;
        }
    }
    [DataMemberAttribute()]
    public double dASz {
        get {
            return shearAreaZ;
        }
        set {
            shearAreaZ = value;
        }
    }
}
}
