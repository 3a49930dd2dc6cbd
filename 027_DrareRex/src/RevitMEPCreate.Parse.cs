using Autodesk.Revit.DB;

namespace DrareRex
{
    internal partial class RevitMEPCreate
    {
        /// <summary>A duct read from its solid (the adjusted end point is not needed here).</summary>
        public static bool ParseDuctElement(Element ele, ref IFCExchangerData.DuctSegment duct)
        {
            XYZ adjustPoint = null;
            return ParseDuctElementBySolid(ele, ref duct, ref adjustPoint);
        }

        /// <summary>A cable tray read from its solid (the adjusted end point is not needed here).</summary>
        public static bool ParseCableTrayElement(Element ele, ref IFCExchangerData.CabletraySegment cable)
        {
            XYZ adjustPoint = null;
            return ParseCableTrayElementBySolid(ele, ref cable, ref adjustPoint);
        }
    }
}
