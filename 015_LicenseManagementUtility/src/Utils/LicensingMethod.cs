/*
 * Two licensing methods, each labelled through System.ComponentModel DescriptionAttribute text.
 */
using System.ComponentModel;

namespace LicenseManagementUtility.Utils
{
    public enum LicensingMethod
    {
        [Description("Stand Alone")]
        SLM,

        [Description("Network")]
        NLM,
    }
}
