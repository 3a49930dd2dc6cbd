namespace LicenseCheckUtils
{
    /// <summary>
    /// State of a licence line item as the licence services give it. The names are read from the
    /// services' XML and SOAP texts, so each keeps its own value.
    /// </summary>
    public enum ProductState
    {
        Unknown,
        Available,
        ObsoleteActivatable,
        NotRegistered,
        Unavailable,
        ActiveRenewable,
        ActiveRenewableUnavailable,
        Obsolete,
        Terminated,
        Upgraded,
        UNKNOWN,
        INVALID,
        PARTIAL,
        DEPLOYED,
        SELECTED,
        COMPLETED,
        FULFILLED,
        CREATED,
        ACTIVATABLE,
        AVAILABLE,
        DISABLED,
        TERMINATED,
        UNINSTALLED,
        OBSOLETED,
        STATECERTINVALID
    }
}
