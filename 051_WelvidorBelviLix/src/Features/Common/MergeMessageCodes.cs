namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Outcome of merging one parameter into one element; the value is also the text id of its
    /// message.
    /// </summary>
    public enum MergeMessageCodes
    {
        ok_element = 1,
        unwritable_par_in_element,
        readonly_parameter,
        incompatible_parameter_type,
        unknown_source_parameter,
        incompatible_special_parameter,
        element_set_fails,
        element_is_locked,
        element_modified_during_operation,
        cancelled_by_user,
        unsupported_target_parameter,
        missing_category_filter
    }
}
