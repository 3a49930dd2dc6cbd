namespace LannoTro
{
    /// <summary>
    /// The exchange-file forms the parser opens: the STEP text (.ifc) and the same zipped (.ifczip).
    /// </summary>
    public enum IFCFileType
    {
        IFCTYPE_UN_KNOWN,
        IFCTYPE_IFC,
        IFCTYPE_IFCZIP
    }
}
