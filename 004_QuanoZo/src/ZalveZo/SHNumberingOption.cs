namespace ZalveZo
{
    /// <summary>A part of a support number. ByFloor and SHClassification are the dialog's names for Floor and SHType.</summary>
    public enum SHNumberingOption { None, Prefix, Floor, ByFloor = Floor, SHType, SHClassification = SHType }
}
