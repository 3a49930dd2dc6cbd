/*
 * Holds what is gathered about one activation ID: entitlement flags, part and product name lists,
 * term, expiry and maintenance data, copy counts, messages, and the update-product and parent line
 * item fields that FlexnetManager.ValidateActivationId fills in. Both constructors create the two
 * lists, so AddPartNumber and AddProductName can append without a null check. The constructor that
 * takes an ID also stores it and sets the expiry and duration fields to their empty values.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Services.Protocols;
using System.Security.Cryptography.X509Certificates;
using Flexnet.Entitlement;

namespace FnoConnection
{
    public class FlexnetItemData
    {
        public bool LineItemExists { get; set; }
        /// <summary>
        /// Nullable so that "not yet known" (null, the start value in both constructors) stays
        /// apart from an explicit false.
        /// </summary>
        public bool? IsTrial { get; set; }
        public bool? HasBetaProduct { get; set; }
        public bool IsMcOne { get; set; }
        public string VersionNumberStr { get; set; }
        public int VersionNumber { get; set; }
        public string CustomerNumber { get; set; }
        public string CustomerName { get; set; }
        public bool Activatable { get; set; }
        public bool Downloadable { get; set; }
        public string ActivationID { get; set; }
        public bool Deployed { get; set; }
        /// <summary>
        /// ValidateActivationId branches on this value: Terminated starts the child line item walk
        /// and Upgraded starts the parent walk.
        /// </summary>
        public LicenseCheckUtils.ProductState State { get; set; }
        public List<string> PartNumbers { get; set; }
        public string PartNumberDescription { get; set; }
        public List<string> ProductNames { get; set; }
        public bool Permanent { get; set; }
        public bool IsExpirationDateSet { get; set; }
        public bool HasTerm { get; set; }
        public int DurationInDays { get; set; }
        public string DurationUnit { get; set; }
        public int DurationNumber { get; set; }
        public DateTime ExpirationDate { get; set; }
        public DateTime StartDate { get; set; }
        public bool HasMaintenance { get; set; }
        public DateTime MaintenanceExpirationDate { get; set; }
        public string EntitlementState { get; set; }
        public string ErrorMessage { get; set; }
        public string InfoMessage { get; set; }
        public int NumberOfRemainingCopies { get; set; }
        public int NumberOfCopies { get; set; }
        /// <summary>
        /// The UpdateProduct fields are filled only when a terminated item has a terminated child
        /// line item.
        /// </summary>
        public string UpdateProductActivationId { get; set; }
        public string UpdateProductName { get; set; }
        public string UpdateProductPartNumber { get; set; }
        /// <summary>
        /// True when the child is permanent, has an expiry date later than now, or has any term.
        /// </summary>
        public bool UpdateProductIsActivatable { get; set; }
        public LicenseCheckUtils.UpdateRelations UpdateRelation { get; set; }
        /// <summary>
        /// Starting point for the upward walk in ValidateActivationId; null or empty means no walk
        /// happens.
        /// </summary>
        public string ParentLineItemActivationId { get; set; }
        /// <summary>
        /// Set to true only when some ancestor line item reports exactly zero remaining copies;
        /// otherwise it keeps its default of false.
        /// </summary>
        public bool ParentActivated { get; set; }


        /// <summary>
        /// Leaves ActivationID null and every other unset field at its type default.
        /// </summary>
        public FlexnetItemData()
        {
            this.PartNumbers = new List<string>();
            this.ProductNames = new List<string>();
            this.IsTrial = null;
            this.HasBetaProduct = null;
            this.IsMcOne = false;
        }

        public FlexnetItemData(string actID)
        {
            this.PartNumbers = new List<string>();
            this.ActivationID = actID;
            this.ProductNames = new List<string>();
            // Same value as default(DateTime), written out so the unset expiry is explicit.
            this.ExpirationDate = DateTime.MinValue;
            this.DurationNumber = 0;
            this.DurationInDays = 0;
            this.DurationUnit = string.Empty;
            this.IsTrial = null;
            this.HasBetaProduct = null;
            this.IsMcOne = false;
        }

        /// <summary>
        /// Appends as given, with no check for null or duplicates.
        /// </summary>
        public void AddPartNumber(string partNumber)
        {
            PartNumbers.Add(partNumber);
        }

        public void AddProductName(string productName)
        {
            ProductNames.Add(productName);
        }
    }
}
