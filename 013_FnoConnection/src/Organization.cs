/*
 * Stores an organization's data. Name, display name, description, email address and Guid sit in
 * private fields behind plain get/set properties. Alongside them are auto-properties for delivery
 * emails, country, a flag and an organizationDetailDataType object. Both constructors set the
 * backed string fields to empty and the Guid to Guid.Empty, so those read as empty rather than
 * null until assigned. The auto-properties start as null or false.
 */
using System;
using Flexnet.Userorg;

namespace FnoConnection
{
    /// <summary>
    /// Organization class.
    /// </summary>
    public class Organization
	{
		#region properties

		private string _name;
		private string _displayName;
		private string _description = "";
		private string _emailAddress;
		private Guid _guid;
        public string DeliveryEmail { get; set; }
        public string DeliveryEmailCC { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        /// <summary>
        /// Neither constructor sets this, so it stays null until assigned.
        /// </summary>
        public organizationDetailDataType FnoOrgDetailDataType { get; set; }
        public bool HasCADVentProducts { get; set; }

        #endregion

        #region construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Organization()
		{
			_name = "";
			_displayName = "";
			_description = "";
			_emailAddress = "";
			// The Guid reads as Guid.Empty until the Guid property is set.
			_guid = Guid.Empty;
		}

        /// <summary>
        /// Constructor for Organization class.
        /// </summary>
		public Organization(string name, string displayName)
		{
			// Name and displayName are stored exactly as passed, so null arguments stay null,
			// unlike the empty defaults.
			_name = name;
            _displayName = displayName;
			_description = "";
			_emailAddress = "";
			_guid = Guid.Empty;
        }

        #endregion

        #region methods

        /// <summary>
        /// Name property.
        /// </summary>
        public string Name
		{
			get { return _name; }
			// The setters accept null, which replaces the empty-string default set by the
			// constructors.
			set { _name = value; }
		}

        /// <summary>
        /// DisplayName property.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        /// <summary>
        /// Description property.
        /// </summary>
        public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

        /// <summary>
        /// EmailAddress property.
        /// </summary>
        public string EmailAddress
		{
			get { return _emailAddress; }
			set { _emailAddress = value; }
		}

        /// <summary>
        /// Guid property.
        /// </summary>
        public Guid Guid
		{
			get { return _guid; }
			set { _guid = value; }
		}
		#endregion
	}
}
