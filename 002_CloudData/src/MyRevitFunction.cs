using System;
using System.Drawing;

namespace BelviLixPluginsSH
{
    public static class MyRevitFunction
    {
        /// <summary>
        /// The screen's scaling against 96 DPI: 1.0 at 100 %, 1.5 at 150 %.
        /// </summary>
        public static double GetWindowScalingFactor()
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return graphics.DpiX / 96.0;
            }
        }
    }
}
