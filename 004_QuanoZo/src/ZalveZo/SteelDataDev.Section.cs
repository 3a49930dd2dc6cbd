using System.Collections.Generic;
using System.IO;
using BrabeRex;

namespace ZalveZo
{
    public partial class SteelDataDev
    {
        /// <summary>
        /// Writes the sections of the families as sheets UpdateSectionDatas reads back: one
        /// "&lt;Code&gt;.csv" a family, or all in one "Section.csv" when isSingleType is set.
        /// </summary>
        public static void OutputSectionDatas(List<SHSteelFamily> SteelFamilys, string csvPath, bool isSingleType)
        {
            StreamWriter sw = null;
            foreach (var steelFamily in SteelFamilys)
            {
                if (sw == null || !isSingleType)
                {
                    sw?.Close();
                    sw = new StreamWriter(csvPath + (isSingleType ? "Section" : steelFamily.FamilyData.Code) + ".csv", false, System.Text.Encoding.GetEncoding(936));
                    sw.Write("Code,UniqueHashCode,Area,Iy,Iz,mI1,mI2,SW,SH,CToL,CToB,Sy,Sz,Tw,Tf\n");
                }
                foreach (var symbolData in steelFamily.SymbolDataList)
                {
                    SectionProperty s = symbolData.Value.SectionData ?? new SectionProperty();
                    sw.Write(string.Join(",", symbolData.Value.Specification, s.UniqueHashCode, s.Area, s.Iy, s.Iz, s.mI1, s.mI2, s.SW, s.SH, s.CToL, s.CToB, s.Sy, s.Sz, s.Tw, s.Tf) + "\n");
                }
            }
            sw?.Close();
        }
    }
}
