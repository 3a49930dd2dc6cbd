using System.Collections.Generic;
using BrabeRex;

namespace ZalveZo
{
    public partial class AutoIntergratedDraw
    {
        /// <summary>The single lines (rods and beams) of the integrated support being drawn.</summary>
        private List<SHSingleLine> m_shList;
    }
}
