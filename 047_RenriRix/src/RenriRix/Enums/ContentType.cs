namespace RenriRix.Enums
{
    /// <summary>
    /// Unknown and None are distinct: None means there is no content at all.
    /// </summary>
    public enum ContentType
    {
        Unknown = 0,

        /// <summary>
        /// None/Empty
        /// </summary>
        None = 1,

        /// <summary>
        /// QPD - Quick Product Database.
        /// </summary>
        QPD = 2,

        /// <summary>
        /// MRV - MeldaBex Revit.
        /// </summary>
        MRV = 3,

        /// <summary>
        /// RFA - Revit Family file 
        /// - not supported on MCB.
        /// </summary>
        RFA = 4,

        /// <summary>
        /// DXF
        /// </summary>
        DXF = 5,

        /// <summary>
        /// .zip archive containing one QPD and
        /// zero or more MRV.
        /// </summary>
        ZIP = 6
    }
}
