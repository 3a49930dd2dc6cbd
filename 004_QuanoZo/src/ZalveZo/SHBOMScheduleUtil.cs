/*
 * Splits long text into pieces for DXF output. A piece is cut whenever its estimated byte count
 * would pass the given limit. DrawingSetting carries the text height and plot scale.
 */
using BrabeRex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZalveZo
{
    public class DrawingSetting
    {
        public double TextHeight;
        public int PlotScale;
    }

    public partial class SHDrawingLogic
    {
        static List<string> splitTextByDXFLimit(string text, int bytelength)
        {
            List<string> result = new List<string>();
            int totalLength = Encoding.Default.GetByteCount(text);
            // Splitting starts when the Encoding.Default byte count reaches either the limit or
            // 250. With a limit of 300, an ASCII text of 260 characters still enters the loop but
            // comes back as one piece, because no character pushes the running count past 300.
            // With a limit of 4, "abcdef" breaks at index 4 and gives "abcd" and "ef".
            if (totalLength >= bytelength || totalLength >= 250)
            {
                int length = 0;
                int maxcode = 255;
                int size;
                int count = 0;
                List<int> intList = new List<int>();
                intList.Add(0);
                string ntext = text;
                for (int i = 0; i < ntext.Length; i++)
                {
                    char tmpchar = ntext[i];
                    int tmpcode = (int)tmpchar;
                    // The estimate counts a char code above 255, such as a CJK character, as two
                    // bytes and any other char as one. Each UTF-16 unit is counted separately.
                    size = tmpcode > maxcode ? 2 : 1;
                    length += size;
                    if (length > bytelength)
                    {
                        // Records the index of the char that overflowed as a break point; it
                        // starts the next chunk and its count.
                        intList.Add(count);
                        length = size;
                    }
                    count++;
                }
                // The last break is the text length, and each Substring stops before the next
                // break index.
                if (!intList.Contains(text.Length))
                {
                    intList.Add(text.Length);
                }
                for (int i = 0; i < intList.Count - 1; i++)
                {
                    result.Add(text.Substring(intList[i], intList[i + 1] - intList[i]));
                }
            }
            else
            {
                result.Add(text);
            }

            return result;
        }
    }
}
