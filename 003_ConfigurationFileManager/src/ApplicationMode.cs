namespace ConfigurationFileManager
{
    /// <summary>
    /// The editor modes that App.SwitchToMode chooses between.
    /// </summary>
    public enum ApplicationMode
    {
        Undefined,
        Generic,
        DescriptionMana,
        SolarMana
    }
}
