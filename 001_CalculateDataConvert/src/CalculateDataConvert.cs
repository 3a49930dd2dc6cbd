using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace CalculateDataConvert {
[DataContractAttribute()]
public class XmlAysDataBase {
    private long hl;
    /// <summary>
    /// The data contract serializer skips this constructor on reading; a missing element leaves the
    /// field's default zero.
    /// </summary>
    public XmlAysDataBase() {
        hl = 0;
    }
    /// <summary>
    /// XML element names come from the member names, so renaming a DataMember property breaks
    /// reading existing files.
    /// </summary>
    [DataMemberAttribute()]
    public long iNo {
        get {
            return hl;
        }
        set {
            hl = value;
        }
    }
}

[DataContractAttribute()]
public class XmlAysNodeBaseData : XmlAysDataBase {
    private double hm;
    private double hn;
    private double ho;
    private bool hp;
    private List<long> hq;
    [DataMemberAttribute()]
    public double dX {
        get {
            return hm;
        }
        set {
            hm = value;
        }
    }
    [DataMemberAttribute()]
    public double dY {
        get {
            return hn;
        }
        set {
            hn = value;
        }
    }
    [DataMemberAttribute()]
    public double dZ {
        get {
            return ho;
        }
        set {
            ho = value;
        }
    }
    [DataMemberAttribute()]
    public bool bSupport {
        // U1 marshals the flag as a single byte for native calls; it does not change the XML form.
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get {
            return hp;
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set {
            hp = value;
        }
    }
    /// <summary>
    /// Never initialized here, so the list is null until assigned and callers must check before
    /// adding indices. A null list is written as a nil element.
    /// </summary>
    [DataMemberAttribute()]
    public List<long> AysLoadIndexList {
        get {
            return hq;
        }
        set {
            hq = value;
        }
    }
}

[DataContractAttribute()]
public class XmlAysSection : XmlAysDataBase {
    private double hr;
    private double hs;
    private double ht;
    private double hu;
    private double hv;
    private double hw;
    [DataMemberAttribute()]
    public double dArea {
        get {
            return hr;
        }
        set {
            hr = value;
        }
    }
    [DataMemberAttribute()]
    public double dIy {
        get {
            return hs;
        }
        set {
            hs = value;
        }
    }
    [DataMemberAttribute()]
    public double dIz {
        get {
            return ht;
        }
        set {
            ht = value;
        }
    }
    [DataMemberAttribute()]
    public double dJ {
        get {
            return hu;
        }
        set {
            hu = value;
        }
    }
    [DataMemberAttribute()]
    public double dASy {
        get {
            return hv;
        }
        set {
            hv = value;
        }
    }
    [DataMemberAttribute()]
    public double dASz {
        get {
            return hw;
        }
        set {
            hw = value;
        }
    }
}
}
