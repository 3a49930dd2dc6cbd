namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// The kinds of support a report or selection range sorts by: single-system or multi-system,
    /// each as hangers, supports and riser supports. The range dialogs set them under their names
    /// (ReportPropVM the first, SHSelectorVM the *Type ones) and the report directors read them
    /// under theirs: one kind each.
    /// </summary>
    public enum SystemType
    {
        SingleSystem, MultiTransition, Hanger, Support, SupportRiser, MultiHanger, MultiSupport, MultiSupportRiser,
        Single = SingleSystem, Multi = MultiTransition, SingleHanger = Hanger, SingleSupport = Support, SingleSupportForRiser = SupportRiser, MultiSupportForRiser = MultiSupportRiser,
        SingleSupportType = SingleSystem, MultiSupportType = MultiTransition, SingleHangerType = Hanger, SingleCrossSupportType = Support, SingleCrossRiserType = SupportRiser,
        MultiHangerType = MultiHanger, MultiCrossSupportType = MultiSupport, MultiCrossRiserType = MultiSupportRiser
    }
}
