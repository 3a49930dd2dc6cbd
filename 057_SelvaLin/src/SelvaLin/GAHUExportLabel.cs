/*
 * Defines bracketed token strings named as labels. Each is a public static field whose value is
 * its own field name inside square brackets. The groups cover titles, project details, unit
 * dimensions, the four air streams with one shared set of connection and component captions,
 * common components, and six sides. The fields are static and not readonly, so any code can
 * reassign one, and the change is seen process-wide by every reader.
 */
using System;

namespace SelvaLin
{
    public class GAHUExportLabel
    {
        /// <summary>
        /// Every value follows the pattern "[" + field name + "]"; new entries should keep this
        /// form so they match the rest of the set.
        /// </summary>
        public static String ReportTitle = "[ReportTitle]";

        public static String LabelProjectInformation = "[LabelProjectInformation]";

        public static String LabelGAHU = "[LabelGAHU]";

        public static String LabelGAHUEquiptment = "[LabelGAHUEquiptment]";

        public static String LabelGAHUPosition = "[LabelGAHUPosition]";

        public static String LabelGAHUView = "[LabelGAHUView]";

        public static String LabelProjectName = "[LabelProjectName]";

        public static String LabelClientName = "[LabelClientName]";

        public static String LabelProjectAddress = "[LabelProjectAddress]";

        public static String LabelDate = "[LabelDate]";

        public static String LabelProjectNumber = "[LabelProjectNumber]";

        public static String LabelAuthor = "[LabelAuthor]";

        public static String LabelAHUName = "[LabelAHUName]";

        public static String LabelAHUWidth = "[LabelAHUWidth]";

        public static String LabelAHUDepth = "[LabelAHUDepth]";

        public static String LabelAHUHeight = "[LabelAHUHeight]";

        public static String LabelOutdoorAir = "[LabelOutdoorAir]";

        public static String LabelSupplyAir = "[LabelSupplyAir]";

        public static String LabelExtractAir = "[LabelExtractAir]";

        public static String LabelExhaustAir = "[LabelExhaustAir]";

        /// <summary>
        /// Connection captions appear once, not once per air stream, unlike the per-stream values
        /// in GAHUExportTopic.
        /// </summary>
        public static String LabelConnectionSize = "[LabelConnectionSize]";

        public static String LabelConnectionPressureDrop = "[LabelConnectionPressureDrop]";

        public static String LabelConnectionFlow = "[LabelConnectionFlow]";

        public static String LabelConnectionFlowUnit = "[LabelConnectionFlowUnit]";

        public static String LabelZoneheater = "[LabelZoneheater]";

        public static String LabelFiltersection = "[LabelFiltersection]";

        public static String LabelSilenser = "[LabelSilenser]";

        public static String LabelDamper = "[LabelDamper]";

        public static String LabelOther = "[LabelOther]";

        public static String LabelCommonHeatexchanger = "[LabelCommonHeatexchanger]";

        public static String LabelCommonHeater = "[LabelCommonHeater]";

        public static String LabelCommonCooling = "[LabelCommonCooling]";

        public static String LabelCommonInspection = "[LabelCommonInspection]";

        public static String LabelCommonControlsystem = "[LabelCommonControlsystem]";

        public static String LabelCommonOther = "[LabelCommonOther]";

        public static String LabelAHUSide = "[LabelAHUSide]";

        public static String LabelAHUPlace = "[LabelAHUPlace]";

        public static String LabelAHUSideLeft = "[LabelAHUSideLeft]";

        public static String LabelAHUSideRight = "[LabelAHUSideRight]";

        public static String LabelAHUSideFront = "[LabelAHUSideFront]";

        public static String LabelAHUSideBack = "[LabelAHUSideBack]";

        public static String LabelAHUSideTop = "[LabelAHUSideTop]";

        public static String LabelAHUSideBottom = "[LabelAHUSideBottom]";


        /// <summary>
        /// Instances carry no state; every member is static, so nothing here needs an instance.
        /// </summary>
        public GAHUExportLabel()
        {
        }
    }
}
