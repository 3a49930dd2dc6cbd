/*
 * Defines the license states as a plain enum with no logic; each member carries a
 * LocalizedDescription and a LocalizedToolTip attribute that name a resource key and the Resources
 * class, so the text shown for a state comes from those resources rather than from the member
 * name.
 */
using System;

using LicenseCheckUtils;
using MaintenanceCheck.Properties;

namespace MaintenanceCheck.Models
{
    #region enums
    /// <summary>
    /// Numbers run from 0 to 19 without gaps and are set explicitly, so adding or reordering
    /// members leaves existing numbers unchanged; code that stores or casts these numeric values
    /// relies on that.
    /// </summary>
    public enum LicenseState
    {
        /// <summary>
        /// Unknown is 0, which is also default(LicenseState), so an unassigned field or a zero cast
        /// to this enum reads as Unknown.
        /// </summary>
        [LocalizedDescription("Unknown", typeof(Resources))]
        [LocalizedToolTip("UnknownTT", typeof(Resources))]
        Unknown = 0,

        [LocalizedDescription("Disabled", typeof(Resources))]
        [LocalizedToolTip("DisabledTT", typeof(Resources))]
        Disabled = 1,

        [LocalizedDescription("Enabled", typeof(Resources))]
        [LocalizedToolTip("EnabledTT", typeof(Resources))]
        Enabled = 2,

        [LocalizedDescription("DeployedActivatable", typeof(Resources))]
        [LocalizedToolTip("DeployedActivatableTT", typeof(Resources))]
        DeployedActivatable = 3,

        [LocalizedDescription("Activated", typeof(Resources))]
        [LocalizedToolTip("ActivatedTT", typeof(Resources))]
        Activated = 4,

        [LocalizedDescription("ActivatedLocallyExpired", typeof(Resources))]
        [LocalizedToolTip("ActivatedTTLocallyExpired", typeof(Resources))]
        ActivatedLocallyExpired = 5,

        [LocalizedDescription("ActivatedElsewhere", typeof(Resources))]
        [LocalizedToolTip("ActivatedElsewhereTT", typeof(Resources))]
        ActivatedElsewhere = 6,

        [LocalizedDescription("ActivatedElsewhereExpired", typeof(Resources))]
        [LocalizedToolTip("ActivatedElsewhereExpiredTT", typeof(Resources))]
        ActivatedElsewhereExpired = 7,

        [LocalizedDescription("ActivatedObsolete", typeof(Resources))]
        [LocalizedToolTip("ActivatedObsoleteTT", typeof(Resources))]
        ActivatedObsolete = 8,

        [LocalizedDescription("ActivatedObsoleteUpgradeable", typeof(Resources))]
        [LocalizedToolTip("ActivatedObsoleteUpgradeableTT", typeof(Resources))]
        ActivatedObsoleteUpgradeable = 9,

        /// <summary>
        /// The description and tooltip keys are separate resource entries; for most members the
        /// tooltip key is the description key with TT appended, as in Expired and ExpiredTT.
        /// </summary>
        [LocalizedDescription("Expired", typeof(Resources))]
        [LocalizedToolTip("ExpiredTT", typeof(Resources))]
        Expired = 10,

        [LocalizedDescription("Obsolete", typeof(Resources))]
        [LocalizedToolTip("ObsoleteTT", typeof(Resources))]
        Obsolete = 11,

        [LocalizedDescription("ObsoleteUpgradeable", typeof(Resources))]
        [LocalizedToolTip("ObsoleteUpgradeableTT", typeof(Resources))]
        ObsoleteUpgradeable = 12,

        [LocalizedDescription("DeployedUpgradeable", typeof(Resources))]
        [LocalizedToolTip("DeployedUpgradeableTT", typeof(Resources))]
        DeployedUpgradeable = 13,

        /// <summary>
        /// Unidentified (14) and Unknown (0) are distinct values, so a check against one does not
        /// match the other.
        /// </summary>
        [LocalizedDescription("Unidentified", typeof(Resources))]
        [LocalizedToolTip("UnidentifiedTT", typeof(Resources))]
        Unidentified = 14,

        [LocalizedDescription("ActivatedLocallyReturnedInServer", typeof(Resources))]
        [LocalizedToolTip("ActivatedLocallyReturnedInServerTT", typeof(Resources))]
        ActivatedLocallyReturnedInServer = 15,

        [LocalizedDescription("NotBorrowable", typeof(Resources))]
        [LocalizedToolTip("NotBorrowableTT", typeof(Resources))]
        NotBorrowable = 16,

        [LocalizedDescription("Borrowable", typeof(Resources))]
        [LocalizedToolTip("BorrowableTT", typeof(Resources))]
        Borrowable = 17,

        [LocalizedDescription("Borrowed", typeof(Resources))]
        [LocalizedToolTip("BorrowedTT", typeof(Resources))]
        Borrowed = 18,

        /// <summary>
        /// Broken holds the highest value, 19, so a range check over all states spans 0 to 19.
        /// </summary>
        [LocalizedDescription("Broken", typeof(Resources))]
        [LocalizedToolTip("BrokenTT", typeof(Resources))]
        Broken = 19,

    }
    #endregion
}
