/*
 * Defines bracketed token strings for data values. Each is a public static field whose value is
 * its own name inside square brackets. Project details and unit dimensions have one token each.
 * The air-stream entries form a grid: Outdoor, Supply, Extract and Exhaust air each get tokens for
 * connection size, pressure drop, flow, five component kinds, side and place. No token here begins
 * with "Label", so none equals a GAHUExportLabel value. The fields are not readonly and can be
 * reassigned for the whole process.
 */
using System;

namespace SelvaLin
{
    public class GAHUExportTopic
    {
        public static String ProjectName = "[ProjectName]";

        public static String ClientName = "[ClientName]";

        public static String ProjectAddress = "[ProjectAddress]";

        public static String Date = "[Date]";

        public static String ProjectNumber = "[ProjectNumber]";

        public static String Author = "[Author]";

        public static String AHUName = "[AHUName]";

        public static String AHUWidth = "[AHUWidth]";

        public static String AHUDepth = "[AHUDepth]";

        public static String AHUHeight = "[AHUHeight]";

        /// <summary>
        /// Size, pressure drop and flow come in blocks of four, in stream order Outdoor, Supply,
        /// Extract, Exhaust. The component tokens below are instead grouped by stream, five per
        /// stream.
        /// </summary>
        public static String OutdoorAirConnectionSize = "[OutdoorAirConnectionSize]";

        public static String SupplyAirConnectionSize = "[SupplyAirConnectionSize]";

        public static String ExtractAirConnectionSize = "[ExtractAirConnectionSize]";

        public static String ExhaustAirConnectionSize = "[ExhaustAirConnectionSize]";

        public static String OutdoorAirPressureDrop = "[OutdoorAirPressureDrop]";

        public static String SupplyAirPressureDrop = "[SupplyAirPressureDrop]";

        public static String ExtractAirPressureDrop = "[ExtractAirPressureDrop]";

        public static String ExhaustAirPressureDrop = "[ExhaustAirPressureDrop]";

        public static String OutdoorAirFlow = "[OutdoorAirFlow]";

        public static String SupplyAirFlow = "[SupplyAirFlow]";

        public static String ExtractAirFlow = "[ExtractAirFlow]";

        public static String ExhaustAirFlow = "[ExhaustAirFlow]";

        public static String OutdoorAirZoneheater = "[OutdoorAirZoneheater]";

        public static String OutdoorAirFiltersection = "[OutdoorAirFiltersection]";

        public static String OutdoorAirSilenser = "[OutdoorAirSilenser]";

        public static String OutdoorAirDamper = "[OutdoorAirDamper]";

        public static String OutdoorAirOther = "[OutdoorAirOther]";

        public static String SupplyAirZoneheater = "[SupplyAirZoneheater]";

        public static String SupplyAirFiltersection = "[SupplyAirFiltersection]";

        public static String SupplyAirSilenser = "[SupplyAirSilenser]";

        public static String SupplyAirDamper = "[SupplyAirDamper]";

        public static String SupplyAirOther = "[SupplyAirOther]";

        public static String ExtractAirZoneheater = "[ExtractAirZoneheater]";

        public static String ExtractAirFiltersection = "[ExtractAirFiltersection]";

        public static String ExtractAirSilenser = "[ExtractAirSilenser]";

        public static String ExtractAirDamper = "[ExtractAirDamper]";

        public static String ExtractAirOther = "[ExtractAirOther]";

        public static String ExhaustAirZoneheater = "[ExhaustAirZoneheater]";

        public static String ExhaustAirFiltersection = "[ExhaustAirFiltersection]";

        public static String ExhaustAirSilenser = "[ExhaustAirSilenser]";

        public static String ExhaustAirDamper = "[ExhaustAirDamper]";

        public static String ExhaustAirOther = "[ExhaustAirOther]";

        /// <summary>
        /// Common entries come once and are not split per stream.
        /// </summary>
        public static String CommonHeatexchanger = "[CommonHeatexchanger]";

        public static String CommonHeater = "[CommonHeater]";

        public static String CommonCooling = "[CommonCooling]";

        public static String CommonInspection = "[CommonInspection]";

        public static String CommonControlsystem = "[CommonControlsystem]";

        public static String CommonOther = "[CommonOther]";

        /// <summary>
        /// Side and place again come once per stream, in the same stream order.
        /// </summary>
        public static String OutdoorAirSide = "[OutdoorAirSide]";

        public static String SupplyAirSide = "[SupplyAirSide]";

        public static String ExtractAirSide = "[ExtractAirSide]";

        public static String ExhaustAirSide = "[ExhaustAirSide]";

        public static String OutdoorAirPlace = "[OutdoorAirPlace]";

        public static String SupplyAirPlace = "[SupplyAirPlace]";

        public static String ExtractAirPlace = "[ExtractAirPlace]";

        public static String ExhaustAirPlace = "[ExhaustAirPlace]";

        /// <summary>
        /// Single token outside the per-stream grid.
        /// </summary>
        public static String GAHUPreview = "[GAHUPreview]";

        /// <summary>
        /// No instance state; every member is static.
        /// </summary>
        public GAHUExportTopic()
        {
        }
    }
}
