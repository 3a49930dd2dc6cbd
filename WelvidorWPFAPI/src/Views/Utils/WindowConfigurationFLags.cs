/*
 * Bit flags, combined with |; UseDefault and CRestoreSize are aliases that hold the values of
 * Default and RestoreWindowSize, so either name tests the same bit.
 */
using System;

namespace Welvidor.WPFAPI.Views.Utils
{
    /// <summary>
    /// How <see cref="WindowManager"/> shows a window.
    /// </summary>
    [Flags]
    public enum WindowConfigurationFLags
    {
        Default = 0,
        UseDefault = Default,
        SetOwner = 1,
        AlwaysCenter = 2,
        RestorePosition = 4,
        SavePosition = 8,
        RestoreWindowSize = 16,
        CRestoreSize = RestoreWindowSize,
        SaveState = 32,
        ModalLess = 64,
        NeedsExternalUI = 128,
    }
}
