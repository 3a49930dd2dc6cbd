/*
 * Lists the states a license can be in, each paired with two resource keys given through the
 * LocalizedDescription and LocalizedToolTip attributes, one for display text and one for a
 * tooltip. The keys are written with nameof on the Resources class, so each must exist as a
 * Resources property or the project will not build. The wording itself lives in the resource file,
 * not here.
 */
using LicenseCheckUtils;
using LicenseManagementUtility.Utils;
using LicenseManagementUtility.Properties;

namespace LicenseManagementUtility.Models
{
    /// <summary>
    /// No member has an explicit value, so numbers follow declaration order, from Unknown at 0 to
    /// DeployedUpgradeable at 23. default(LicenseState) is therefore Unknown. Inserting or
    /// reordering members shifts the number of every member after it, which matters wherever a
    /// state is stored or compared as an integer, so new states keep existing numbers only when
    /// appended at the end.
    /// </summary>
    public enum LicenseState
    {
        [LocalizedDescription(nameof(Resources.Unknown), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.UnknownTT), typeof(Resources))]
        Unknown,

        [LocalizedDescription(nameof(Resources.Disabled), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.DisabledTT), typeof(Resources))]
        Disabled,

        [LocalizedDescription(nameof(Resources.Enabled), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.EnabledTT), typeof(Resources))]
        Enabled,

        [LocalizedDescription(nameof(Resources.DeployedActivatable), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.DeployedActivatableTT), typeof(Resources))]
        DeployedActivatable,

        [LocalizedDescription(nameof(Resources.Activated), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ActivatedTT), typeof(Resources))]
        Activated,

        /// <summary>
        /// The tooltip key here puts TT before LocallyExpired rather than at the end as the other
        /// members do, so a search or rename by the usual suffix will miss it.
        /// </summary>
        [LocalizedDescription(nameof(Resources.ActivatedLocallyExpired), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ActivatedTTLocallyExpired), typeof(Resources))]
        ActivatedLocallyExpired,

        [LocalizedDescription(nameof(Resources.ActivatedElsewhere), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ActivatedElsewhereTT), typeof(Resources))]
        ActivatedElsewhere,

        [LocalizedDescription(nameof(Resources.ActivatedElsewhereExpired), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ActivatedElsewhereExpiredTT), typeof(Resources))]
        ActivatedElsewhereExpired,

        /// <summary>
        /// ActivatedObsolete, ActivatedObsoleteUpgradeable and ActivatedObsoleteUpliftable at 8 to
        /// 10 mirror Obsolete, ObsoleteUpgradeable and ObsoleteUpliftable at 13 to 15, and each
        /// member has its own pair of resource keys.
        /// </summary>
        [LocalizedDescription(nameof(Resources.ActivatedObsolete), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ActivatedObsoleteTT), typeof(Resources))]
        ActivatedObsolete,

        [LocalizedDescription(nameof(Resources.ActivatedObsoleteUpgradeable), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ActivatedObsoleteUpgradeableTT), typeof(Resources))]
        ActivatedObsoleteUpgradeable,

        [LocalizedDescription(nameof(Resources.ActivatedObsoleteUpliftable), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ActivatedObsoleteUpliftableTT), typeof(Resources))]
        ActivatedObsoleteUpliftable,

        [LocalizedDescription(nameof(Resources.ParentActivated), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ParentActivatedTT), typeof(Resources))]
        ParentActivated,

        [LocalizedDescription(nameof(Resources.Expired), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ExpiredTT), typeof(Resources))]
        Expired,

        [LocalizedDescription(nameof(Resources.Obsolete), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ObsoleteTT), typeof(Resources))]
        Obsolete,

        [LocalizedDescription(nameof(Resources.ObsoleteUpgradeable), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ObsoleteUpgradeableTT), typeof(Resources))]
        ObsoleteUpgradeable,

        [LocalizedDescription(nameof(Resources.ObsoleteUpliftable), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ObsoleteUpliftableTT), typeof(Resources))]
        ObsoleteUpliftable,

        [LocalizedDescription(nameof(Resources.Unidentified), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.UnidentifiedTT), typeof(Resources))]
        Unidentified,

        [LocalizedDescription(nameof(Resources.ActivatedLocallyReturnedInServer), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ActivatedLocallyReturnedInServerTT), typeof(Resources))]
        ActivatedLocallyReturnedInServer,

        [LocalizedDescription(nameof(Resources.NotBorrowable), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.NotBorrowableTT), typeof(Resources))]
        NotBorrowable,

        [LocalizedDescription(nameof(Resources.Borrowable), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.BorrowableTT), typeof(Resources))]
        Borrowable,

        [LocalizedDescription(nameof(Resources.Borrowed), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.BorrowedTT), typeof(Resources))]
        Borrowed,

        [LocalizedDescription(nameof(Resources.Broken), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.BrokenTT), typeof(Resources))]
        Broken,

        /// <summary>
        /// Shares the ActivatedObsolete prefix but is declared near the end, so its value is 22 and
        /// it lies outside the 8 to 10 run of that family.
        /// </summary>
        [LocalizedDescription(nameof(Resources.ActivatedObsoleteDeprecated), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.ActivatedObsoleteDeprecatedTT), typeof(Resources))]
        ActivatedObsoleteDeprecated,

        /// <summary>
        /// Last member, value 23; a state appended after it leaves all existing values unchanged.
        /// </summary>
        [LocalizedDescription(nameof(Resources.DeployedUpgradeable), typeof(Resources))]
        [LocalizedToolTip(nameof(Resources.DeployedUpgradeableTT), typeof(Resources))]
        DeployedUpgradeable,
    }
}
