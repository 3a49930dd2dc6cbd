namespace DalneNex.Connect.Common.Enums
{
    /// <summary>The kinds of device group whose area is measured.</summary>
    public enum DeviceGroupType
    {
        KitchenHoodGroup,
        VentilationCeilingGroup
    }
}
