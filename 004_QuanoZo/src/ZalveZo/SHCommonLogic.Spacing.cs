using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrabeRex;

namespace ZalveZo
{
    public partial class SHCommonLogic
    {
        /// <summary>
        /// The support spacing (mm) for a service of the given width (its diameter; a rectangular
        /// one's width) from the spacing tables of the MEP system, support system and material: the
        /// row of the smallest diameter that holds the service (else the largest), horizontal or
        /// vertical, with or without insulation. 0 when there is no table.
        /// </summary>
        public static double getSHSpacing(int mepSystem, int schemaSystem, int material, double routeWidth, bool vertical, bool insulated, bool rectangular)
        {
            var tables = readSupportSpacingQPD(false);
            if (!tables.TryGetValue(mepSystem, out var systems) || !systems.TryGetValue(schemaSystem, out var materials) || !materials.TryGetValue(material, out var rows) || rows.Count == 0)
                return 0;
            double Size(SHSupportSpacing s)
            {
                double.TryParse(new string((s.Diameter ?? "").Where(c => char.IsDigit(c) || c == '.').ToArray()), NumberStyles.Float, CultureInfo.InvariantCulture, out double d);
                return d;
            }
            List<SHSupportSpacing> bySize = rows.OrderBy(Size).ToList();
            SHSupportSpacing row = bySize.FirstOrDefault(s => Size(s) >= routeWidth) ?? bySize.Last();
            if (vertical)
                return insulated ? row.VerInsSpacing : row.VerSpacing;
            return insulated ? row.HorInsSpacing : row.HorSpacing;
        }
    }
}
