/*
 * Wraps the error_type enumeration in a static class so the codes are written as
 * regex_constants.error_type. The members take the default values 0 through 14 in declaration
 * order.
 */
namespace std
{
    /// <summary>
    /// The native regular-expression constants the module names.
    /// </summary>
    internal static class regex_constants
    {
        internal enum error_type
        {
            error_collate,
            error_ctype,
            error_escape,
            error_backref,
            error_brack,
            error_paren,
            error_brace,
            error_badbrace,
            error_range,
            error_space,
            error_badrepeat,
            error_complexity,
            error_stack,
            error_parse,
            error_syntax
        }
    }
}
