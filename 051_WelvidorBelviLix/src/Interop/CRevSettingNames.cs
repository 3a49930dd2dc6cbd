// BelviLix element and calculation layer (Welvidor.BelviLix): names of the settings kept with CRevElementSettings.
namespace Welvidor.BelviLix
{
    public static class CRevSettingNames
    {
        public const string OPRSetting = "OPRSetting";
        public const string SegmentHeightDiff = "SegmentHeightDiff";
        public const string SchematicModelSheetCreationSettings = "SchematicModelSheetCreationSettings";
        public const string SchematicPrintoutsCreationSettings = "SchematicPrintoutsCreationSettings";
    }
}
