using System;
using System.Xml.Serialization;
using LicenseCheckUtils;


namespace NorroVan
{
    /// <summary>
    /// Represents data for FNO Line Item Activation/Deployment
    /// </summary>
    [XmlType(AnonymousType = true)]
    [XmlRoot(ElementName = "FnoLineItem")]
    public class FnoLineItem
    {
        /// <summary>
        /// The public parameterless constructor is what XmlSerializer uses to create instances;
        /// every property then keeps its default until the XML sets it.
        /// </summary>
        public FnoLineItem() { }

        /// <summary>
        /// Indicates whether FNO Line Item for the Part Number exists
        /// </summary>
        public bool LineItemExists
        {
            // When the XML omits an element, the property keeps its default: false for flags, 0
            // for numbers, null for strings and DateTime.MinValue for dates.
            get;
            set;
        }

        /// <summary>
        /// Version Number
        /// </summary>
        public int VersionNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Activation ID of a FNO line item
        /// </summary>
        public string ActivationID
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether FNO Line Item is deployed
        /// </summary>
        public bool Deployed
        {
            get;
            set;
        }

        /// <summary>
        /// Part Number of a FNO line item
        /// </summary>
        public string PartNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Product Name of a FNO line item
        /// </summary>
        public string ProductName
        {
            get;
            set;
        }

        /// <summary>
        /// Parent Part Number of a FNO line item
        /// </summary>
        public string ParentId
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates if a FNO line item is active, not active or expired
        /// </summary>
        public LicenseCheckUtils.ProductState ProductState
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether a FNO line item is activatable
        /// </summary>
        public bool Activatable
        {
            get;
            set;
        }

        /// <summary>
        /// Number of entitled copies
        /// </summary>
        public int NumberOfCopies
        {
            get;
            set;
        }

        /// <summary>
        /// Remaining number of copies if borrowing is allowed
        /// </summary>
        public int RemainingCopies
        {
            // The setter accepts any integer, so values above NumberOfCopies or below zero pass
            // through unchanged.
            get;
            set;
        }

        /// <summary>
        /// Indicates whether FNO line item is permanent
        /// </summary>
        public bool Permanent
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether FNO line item has term
        /// </summary>
        public bool HasTerm
        {
            get;
            set;
        }

        /// <summary>
        /// Duration of FNO Line item in days
        /// </summary>
        public int DurationInDays
        {
            // DurationInDays is kept on its own and is never computed from DurationNumber and
            // DurationUnit, so nothing here keeps the two in agreement.
            get;
            set;
        }

        /// <summary>
        /// Unit in which duration is specified, i.e., "days", "months", "years"
        /// </summary>
        public string DurationUnit
        {
            // This holds a free-form string; no unit values are checked, so consumers must handle
            // any spelling.
            get;
            set;
        }

        /// <summary>
        /// Duration without measurement unit
        /// </summary>
        public int DurationNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates if expiration date was set
        /// </summary>
        public bool IsExpirationDateSet
        {
            // ExpirationDate holds DateTime.MinValue when no expiration is set, so check this flag
            // before reading the date.
            get;
            set;
        }

        /// <summary>
        /// Expiration date of a FNO line item
        /// </summary>
        public DateTime ExpirationDate
        {
            // The DateTime values carry whatever Kind the XML gives them; compare them with care
            // against local or UTC times.
            get;
            set;
        }

        /// <summary>
        ///  Start date of a FNO line item
        /// </summary>
        public DateTime StartDate
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates if a FNO line item has maintenance
        /// </summary>
        public bool HasMaintenance
        {
            get;
            set;
        }

        /// <summary>
        /// Expiration date of maintenance
        /// </summary>
        public DateTime MaintenanceExpirationDate
        {
            // This date has meaning only when HasMaintenance is true; otherwise it usually stays
            // DateTime.MinValue.
            get;
            set;
        }

        /// <summary>
        /// Indicates if a FNO line item has Upgrade
        /// </summary>
        public bool HasUpgrade
        {
            get;
            set;
        }

        /// <summary>
        /// Activation id of upgraded (new) product
        /// </summary>
        public string UpgradeProductActivationId
        {
            // The three upgrade fields and UpgradeProductIsActivatable apply only when HasUpgrade
            // is true.
            get;
            set;
        }

        /// <summary>
        /// Product name of upgraded (new) product
        /// </summary>
        public string UpgradeProductName
        {
            get;
            set;
        }

        /// <summary>
        /// Part number of upgraded (new) product
        /// </summary>
        public string UpgradeProductPartNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates if upgraded (new) product is activatable
        /// </summary>
        public bool UpgradeProductIsActivatable
        {
            get;
            set;
        }

        /// <summary>
        /// Update relation
        /// </summary>
        public LicenseCheckUtils.UpdateRelations UpdateRelation
        {
            get;
            set;
        }

        /// <summary>
        /// Message that returns information about content of response
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates if license data is set
        /// </summary>
        public bool LicenseDataIsSet
        {
            get;
            set;
        }

        /// <summary>
        /// Name of Activation Server
        /// </summary>
        public string ActivationServerName
        {
            // These three fields repeat the three fields of ActivationServer but are set on their
            // own, with no link between the types.
            get;
            set;
        }

        /// <summary>
        /// URL of Activation Server
        /// </summary>
        public string ActivationServerUrl
        {
            get;
            set;
        }

        /// <summary>
        /// URL of FNO Line Item Data service
        /// </summary>
        public string FnoLineItemDataServerUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates if parent is already activated
        /// </summary>
        public bool ParentActivated
        {
            get;
            set;
        }
    }


    /// <summary>
    /// Common strings shared by LicenseService (manages local licenses) and LicenseServer (manages remote and local borrowed licesnes)
    /// </summary>
    public class LicenseManagementCommons
    {
        /// <summary>
        /// Query command names are const, so their values are compiled into any code that
        /// references them; changing one means rebuilding those callers.
        /// </summary>
        public const string GetProductDataQueryCommand = "GetProductData";

        /// <summary>
        /// These messages are mutable static fields, not constants, so any code can reassign them
        /// at runtime and callers see the new text.
        /// </summary>
        public static string ErrorMaxBorrowTimeNotConfigured = "ERROR: max borrow time is not configured.";
        public static string ErrorMaxBorrowTimeIsEmpty = "ERROR: max borrow time is empty.";
        public static string ErrorInvalidRequest = "ERROR: invalid request";
        public static string ErrorCouldNotReadTrustedStorage = "ERROR: could not read trusted storage.";

        /// <summary>
        /// This command name also has to match exactly what the receiving side checks for.
        /// </summary>
        public const string MaxBorrowTimeQueryCommand = "GetMaxBorrowTime";
    }
}
