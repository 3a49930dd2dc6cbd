using BelviLixDrawHelper;
using BelviLixPluginsCalUtil;
using BrabeRex;
using AlveVia.SH;



namespace QuanoZo
{
    /// <summary>
    /// Empty; the drawing helpers are only imported.
    /// </summary>
    public class StressDrawing
    {
       
    }
}
