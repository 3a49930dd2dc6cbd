namespace BelviLix.Plugins.SH.UI
{
    /// <summary>The kinds of support a report, selection or automatic install sorts by.</summary>
    public enum SystemType
    {
        SingleSystem, MultiTransition, Hanger, Support, SupportRiser, Single, Multi, SingleHanger, SingleSupport, MultiHanger, MultiSupport, MultiSupportRiser, SingleSupportForRiser, MultiSupportForRiser, SingleHangerType, SingleSupportType, MultiHangerType, MultiSupportType, SingleCrossSupportType, MultiCrossSupportType, SingleCrossRiserType, MultiCrossRiserType
    }
}
