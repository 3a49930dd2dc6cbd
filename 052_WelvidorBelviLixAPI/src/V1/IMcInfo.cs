using System;

namespace Welvidor.BelviLix.API.V1
{
    /// <summary>
    /// Information about BelviLix version, UI language and measurement units.
    /// </summary>
    public interface IMcInfo
    {
        /// <summary>
        /// The version is returned as a string, so callers must parse it themselves before
        /// comparing.
        /// </summary>
        string BelviLixVersion { get; }

        /// <summary>
        /// Both the UI language and the market area are plain strings with no fixed set of values.
        /// </summary>
        string UiLanguage { get; }

        string MarketArea { get; }

        /// <summary>
        /// Get active units for ductwork, piping and radiators.
        /// </summary>
        /// <returns>Flags that indicate which unit is currently used in BelviLix</returns>
        McUnitInfo ActiveUnits();
    }
}
