using System;
using System.Globalization;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Features.Common.Utils
{
    /// <summary>
    /// An element's IFC GUID: its IFC GUID parameter when set, else its export GUID (the unique
    /// id's GUID with the element id folded into its last part), written in the 22 characters of
    /// the IFC format.
    /// </summary>
    public static class IfcGuid
    {
        private const string Characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        public static string IfcGUID(Element element)
        {
            var stored = element.LookupParameter("IfcGUID")?.AsString();
            if (!string.IsNullOrEmpty(stored))
                return stored;
            return ToIfcString(ExportGuid(element.UniqueId));
        }

        /// <summary>The GUID of a unique id "guid-elementid": the GUID's last 8 hex digits XORed with the element id.</summary>
        public static Guid ExportGuid(string uniqueId)
        {
            if (uniqueId == null || uniqueId.Length < 45)
                return Guid.TryParse(uniqueId, out var plain) ? plain : Guid.Empty;
            var episode = uniqueId.Substring(0, 36);
            var last = uint.Parse(episode.Substring(28, 8), NumberStyles.HexNumber) ^ uint.Parse(uniqueId.Substring(37, 8), NumberStyles.HexNumber);
            return new Guid(episode.Substring(0, 28) + last.ToString("x8"));
        }

        /// <summary>The GUID's 128 bits as 22 characters of 6 bits (the first of 2 bits), most significant first.</summary>
        public static string ToIfcString(Guid guid)
        {
            var hex = guid.ToString("N");
            var chars = new char[22];
            // 2 bits, then 126 bits in groups of 6: read as one 2-bit and 21 6-bit numbers.
            var bits = new System.Text.StringBuilder();
            foreach (var c in hex)
                bits.Append(Convert.ToString(Convert.ToInt32(c.ToString(), 16), 2).PadLeft(4, '0'));
            chars[0] = Characters[Convert.ToInt32(bits.ToString(0, 2), 2)];
            for (int i = 0; i < 21; i++)
                chars[i + 1] = Characters[Convert.ToInt32(bits.ToString(2 + 6 * i, 6), 2)];
            return new string(chars);
        }
    }
}
