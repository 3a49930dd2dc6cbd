/*
 * Keys for telemetry properties, covering platform, product, session, project, command counts,
 * display and exception details; the 28 members take the values 0 to 27.
 */
namespace Welvidor.BelviLix.Telemetry
{
    public enum TelemetryProperties
    {
        /// <summary>
        /// Values follow declaration order, so inserting a member shifts every value after it.
        /// </summary>
        Platform,
        Version,
        Locale,
        Application,
        MarketArea,
        OsIs64Bit,
        Command,
        CommandName,
        ProductID,
        ActivationID,
        SessionID,
        ProjectID,
        ProductCode,
        ProductClass,
        ProjectManagement,
        FileSharing,
        DatasetFileSize,
        PlatformCommand,
        PlatformCommandCount,
        BelviLixCommandCount,
        Manufacturer,
        ScreenResolution,
        TextScaling,
        SystemLocale,
        PlatformLng,
        ExceptionName,
        ExceptionInfo,
        Trigger
    }
}
