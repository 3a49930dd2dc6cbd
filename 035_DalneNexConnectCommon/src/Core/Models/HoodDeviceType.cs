namespace DalneNex.Connect.Common.Models
{
    /// <summary>What a hood's device module does with the air.</summary>
    public enum HoodDeviceType
    {
        Extract,
        Supply,
        Exhaust
    }
}
