/*
 * Gives the product browser's interface texts as fixed strings, each getter returning a literal
 * with no resource or culture lookup. Every text is its property name with the underscores
 * replaced by spaces and the words split apart. Renaming a property therefore does not change its
 * text, and the two are kept in step only by hand. Related texts share a prefix such as Process_,
 * PropertyName_ or Settings_MarketArea_, which groups them for callers.
 */
namespace QProductBrowse.Properties
{
    /// <summary>
    /// The user interface texts of the product browser.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Labels the action that adds one more criterion to a search.
        /// </summary>
        public static string AddNewSearchCriteria => "Add New Search Criteria";
        /// <summary>
        /// Four comparison modes for a bounded property search: between two values, bigger, exactly
        /// and smaller.
        /// </summary>
        public static string BoundarySearchProperty_IsBetween => "Boundary Search Property Is Between";
        public static string BoundarySearchProperty_IsBigger => "Boundary Search Property Is Bigger";
        public static string BoundarySearchProperty_IsExactly => "Boundary Search Property Is Exactly";
        public static string BoundarySearchProperty_IsSmaller => "Boundary Search Property Is Smaller";
        /// <summary>
        /// Text for the cancel button.
        /// </summary>
        public static string BtnTxt_Cancel => "Btn Txt Cancel";
        /// <summary>
        /// The two connection shapes, rectangle and round.
        /// </summary>
        public static string ConnectionShape_Rectangle => "Connection Shape Rectangle";
        public static string ConnectionShape_Round => "Connection Shape Round";
        /// <summary>
        /// Diameter, height and width under the dimensions property.
        /// </summary>
        public static string Dimensions_Diameter => "Dimensions Diameter";
        public static string Dimensions_Height => "Dimensions Height";
        public static string Dimensions_Width => "Dimensions Width";
        /// <summary>
        /// Text for the DlgTopicMC key, in the same split-word form.
        /// </summary>
        public static string DlgTopicMC => "Dlg Topic MC";
        /// <summary>
        /// The four installation positions: ceiling, floor, sill and wall.
        /// </summary>
        public static string InstallationPositions_Ceiling => "Installation Positions Ceiling";
        public static string InstallationPositions_Floor => "Installation Positions Floor";
        public static string InstallationPositions_Sill => "Installation Positions Sill";
        public static string InstallationPositions_Wall => "Installation Positions Wall";
        /// <summary>
        /// Shown when an error was not expected.
        /// </summary>
        public static string Msg_UnexpectedError => "Msg Unexpected Error";
        /// <summary>
        /// Process kinds: cooling, general, heating, none and ventilation.
        /// </summary>
        public static string Process_Cooling => "Process Cooling";
        public static string Process_General => "Process General";
        public static string Process_Heating => "Process Heating";
        public static string Process_None => "Process None";
        public static string Process_Ventilation => "Process Ventilation";
        /// <summary>
        /// A caption, not a property name, for the adjustable pressure-drop flag, unlike the
        /// PropertyName_ texts that follow.
        /// </summary>
        public static string PropertyCaption_DpCanBeAdjusted => "Property Caption Dp Can Be Adjusted";
        /// <summary>
        /// The PropertyName_ texts name searchable product properties, from the adjustable pressure
        /// drop to the manufacturer.
        /// </summary>
        public static string PropertyName_AdjustableDp => "Property Name Adjustable Dp";
        public static string PropertyName_AirDpRange => "Property Name Air Dp Range";
        public static string PropertyName_AirFlow => "Property Name Air Flow";
        public static string PropertyName_AirMaxSoundLevel => "Property Name Air Max Sound Level";
        public static string PropertyName_Code => "Property Name Code";
        public static string PropertyName_ConnectionSize => "Property Name Connection Size";
        public static string PropertyName_Description => "Property Name Description";
        public static string PropertyName_Dimensions => "Property Name Dimensions";
        public static string PropertyName_InstallationPosition => "Property Name Installation Position";
        public static string PropertyName_IpClass => "Property Name Ip Class";
        public static string PropertyName_LiquidDpRange => "Property Name Liquid Dp Range";
        public static string PropertyName_LiquidFlow => "Property Name Liquid Flow";
        public static string PropertyName_Manufacturer => "Property Name Manufacturer";
        /// <summary>
        /// Default text of the quick-search box.
        /// </summary>
        public static string QuickSearchDefaultText => "Quick Search Default Text";
        /// <summary>
        /// Messages for a search value pair that does not fit together and for a single invalid
        /// value.
        /// </summary>
        public static string Search_Incorrect_Value_Pair => "Search Incorrect Value Pair";
        public static string Search_Invalid_Value => "Search Invalid Value";
        /// <summary>
        /// The option that covers every market area at once.
        /// </summary>
        public static string Settings_MarketArea_All => "Settings Market Area All";
        /// <summary>
        /// One text per country market area, in alphabetical order of the property names.
        /// </summary>
        public static string Settings_MarketArea_Belgium => "Settings Market Area Belgium";
        public static string Settings_MarketArea_China => "Settings Market Area China";
        public static string Settings_MarketArea_Denmark => "Settings Market Area Denmark";
        public static string Settings_MarketArea_England => "Settings Market Area England";
        public static string Settings_MarketArea_Estonia => "Settings Market Area Estonia";
        public static string Settings_MarketArea_Finland => "Settings Market Area Finland";
        public static string Settings_MarketArea_France => "Settings Market Area France";
        public static string Settings_MarketArea_Germany => "Settings Market Area Germany";
        public static string Settings_MarketArea_Iceland => "Settings Market Area Iceland";
        public static string Settings_MarketArea_Italy => "Settings Market Area Italy";
        public static string Settings_MarketArea_Latvia => "Settings Market Area Latvia";
        public static string Settings_MarketArea_Lithuania => "Settings Market Area Lithuania";
        public static string Settings_MarketArea_Netherlands => "Settings Market Area Netherlands";
        public static string Settings_MarketArea_Norway => "Settings Market Area Norway";
        public static string Settings_MarketArea_Poland => "Settings Market Area Poland";
        public static string Settings_MarketArea_Portugal => "Settings Market Area Portugal";
        public static string Settings_MarketArea_Russia => "Settings Market Area Russia";
        public static string Settings_MarketArea_Spain => "Settings Market Area Spain";
        public static string Settings_MarketArea_Sweden => "Settings Market Area Sweden";
        public static string Settings_MarketArea_Turkey => "Settings Market Area Turkey";
        /// <summary>
        /// System kinds for exhaust and supply air.
        /// </summary>
        public static string System_Exhaust => "System Exhaust";
        public static string System_SupplyAir => "System Supply Air";
        /// <summary>
        /// Lower-case "default" because it copies the property name System_default exactly.
        /// </summary>
        public static string System_default => "System default";
        /// <summary>
        /// Topic text of the heating power tab.
        /// </summary>
        public static string TabTopic_HeatingPower => "Tab Topic Heating Power";
    }
}
