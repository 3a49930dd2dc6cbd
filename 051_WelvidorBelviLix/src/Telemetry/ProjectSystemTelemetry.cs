/*
 * Wraps another project telemetry provider and adds facts about the machine, read anew each time
 * the bundle is built.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// Adds the machine (64-bit system, screen resolution, text scaling, system locale) to a
    /// project telemetry message.
    /// </summary>
    class ProjectSystemTelemetry : ProjectTelemetryBase
    {
        public ProjectSystemTelemetry(IProjectTelemetryProvider decorable) : base(decorable)
        {
        }

        public override DataBundle GetDataBundle()
        {
            DataBundle bundle = Decorable?.GetDataBundle() ?? base.GetDataBundle();
            bundle.SetProperty(TelemetryProperties.OsIs64Bit, Environment.Is64BitOperatingSystem.ToString());
            var screen = Screen.PrimaryScreen?.Bounds;
            // Without a primary screen, the resolution property is left out.
            if (screen.HasValue)
                bundle.SetProperty(TelemetryProperties.ScreenResolution, string.Format(CultureInfo.InvariantCulture, "{0}x{1}", screen.Value.Width, screen.Value.Height));
            // A graphics object for the whole screen gives the display DPI; it is disposed at
            // once.
            using (var graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                bundle.SetProperty(TelemetryProperties.TextScaling, ((int)Math.Round(graphics.DpiX / 96.0 * 100.0)).ToString(CultureInfo.InvariantCulture));
            bundle.SetProperty(TelemetryProperties.SystemLocale, CultureInfo.InstalledUICulture.Name);
            return bundle;
        }
    }
}
