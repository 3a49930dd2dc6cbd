/*
 * Has only two distinct values, Local 0 and Engine 1, and every other member is an alias of one of
 * them. Because aliases share a value, converting a value back to text cannot tell which alias was
 * used, and Enum.GetName may return any name carrying that value.
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public enum RegionalTypeEnumeration
    {
        Local=0,
        Engine = 1,
        // The plug-in names the same two sides under many names: the engine side (the calculation
        // engine's international values) and the local side (the values shown to the user in the
        // region's own terms).
        Global = Engine,
        EU = Engine,
        IEC = Engine,
        ENUM_RegionalType_EN = Engine,
        InternalType = Engine,
        Engineering = Engine,
        EnumerationEnglish = Engine,
        eng = Engine,
        Standard = Engine,
        International = Engine,
        Generic = Engine,
        English = Engine,
        en_WW = Engine,
        SI_Center = Engine,
        Metric = Engine,
        NameStandardEnum = Engine,
        Europe = Engine,
        Default = Engine,
        EnumNaming = Engine,
        /// <summary>
        /// Local aliases start here, and because Local is 0, a default or unset field also reads as
        /// Local.
        /// </summary>
        Gbr = Local,
        Native = Local,
        Regional = Local,
        AppLocal = Local,
        LocalValue = Local,
        local = Local,
        native = Local,
        LocalNames = Local,
        EnumerationLocal = Local,
        Usr = Local,
        Users = Local,
        LocalString = Local,
        LOCAL_VALUE = Local,
        LOCAL_CAPTION = Local,
        ExternalType = Local,
        FR = Local,
        France = Local,
        Serbia = Local,
        Usa = Local,
        United_States_of_America = Local,
        North_America = Local,
        NorthAmerica = Local,
        RegionAMER = Local,
        ANSI = Local,
        IN = Local,
        Aylanti = Local,
        United = Local,
        UK = Local,
        ENUM_RegionalType_UK = Local,
        EAP = Local,
        Network = Local,
        Function = Local,
        /// <summary>
        /// None and NONE are Local, not a separate empty state.
        /// </summary>
        None = Local,
        NONE = Local,
        BothAreSame = Local
    }
}
