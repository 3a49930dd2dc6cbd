/*
 * Declares a SOAP client with two paged queries, one for line items and one for activatable items,
 * plus the XML-serialisable classes of their requests and replies. A caller fills a request
 * object, sets the inherited Url and calls a query method. Invoke then serialises the request as
 * the whole SOAP body, posts it, and maps the reply element back onto the response class.
 * Value-type members paired with an XmlIgnore flag named ...Specified are written only when that
 * flag is true, and on replies the flag tells whether the element arrived. Both queries page with
 * batchSize and pageNumber and report their outcome in statusInfo.
 */
using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

// SOAP client of the licence entitlement service, with the members that FlexnetConnection uses.
namespace Flexnet.Entitlement
{
    /// <summary>
    /// Ns feeds both the binding namespace and each SOAPAction, which is Ns plus a colon plus the
    /// operation name, for example urn:fno:entitlement:getActivatableItemsQuery.
    /// </summary>
    [WebServiceBinding(Name = "EntitlementOrderServiceBinding", Namespace = EntitlementOrderService.Ns)]
    public class EntitlementOrderService : SoapHttpClientProtocol
    {
        public const string Ns = "urn:fno:entitlement";

        /// <summary>
        /// Literal and Bare make the request object itself the single child of the SOAP body, named
        /// by the parameter's XmlElement; the return attribute names the reply element that Invoke
        /// reads back.
        /// </summary>
        [SoapDocumentMethod(Ns + ":getEntitlementLineItemPropertiesQuery", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("searchEntitlementLineItemPropertiesResponse", Namespace = Ns)]
        public searchEntitlementLineItemPropertiesResponseType getEntitlementLineItemPropertiesQuery(
            [XmlElement("searchEntitlementLineItemPropertiesRequest", Namespace = Ns)] searchEntitlementLineItemPropertiesRequestType request)
        {
            // Invoke returns one slot per returned value, so index 0 holds the deserialised reply;
            // a SOAP fault is thrown by Invoke as SoapException before the cast runs.
            return (searchEntitlementLineItemPropertiesResponseType)Invoke("getEntitlementLineItemPropertiesQuery", new object[] { request })[0];
        }

        [SoapDocumentMethod(Ns + ":getActivatableItemsQuery", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("searchActivatableItemResponse", Namespace = Ns)]
        public searchActivatableItemResponseType getActivatableItemsQuery(
            [XmlElement("searchActivatableItemRequest", Namespace = Ns)] searchActivatableItemRequestType request)
        {
            // Uses the same search criteria class as the line-item query, here wrapped as
            // activatableItemSearchCriteria instead of queryParams.
            return (searchActivatableItemResponseType)Invoke("getActivatableItemsQuery", new object[] { request })[0];
        }
    }

    /// <summary>
    /// Enum members travel as their names. An unset field holds the first member, so a
    /// SimpleQueryType without an explicit searchType asks for EQUAL. A reply carrying a name not
    /// listed here fails deserialisation.
    /// </summary>
    public enum simpleSearchType { EQUAL, CONTAINS, STARTS_WITH, ENDS_WITH }

    public enum StatusType { SUCCESS, FAILURE, PARTIAL_FAILURE }

    public enum StateType { CREATED, PARTIAL, SELECTED, COMPLETE, DEPLOYED, FULFILLED, INVALID, TERMINATED }

    public enum LineItemType { NONE, REPLACED, UPGRADED, UPDATED }

    public enum DurationUnit { DAYS, WEEKS, MONTHS, YEARS }

    public class SimpleQueryType
    {
        public string value;
        public simpleSearchType searchType;
    }

    public class StatusInfoType
    {
        public StatusType status;
        public string reason;
    }

    public class DurationType
    {
        /// <summary>
        /// The count is text on the wire, so callers parse it and read it together with
        /// durationUnit.
        /// </summary>
        public string numDuration;
        public DurationUnit durationUnit;
    }

    public class entitlementLineItemPKType
    {
        public string activationId;
    }

    public class entitlementLineItemIdentifierType
    {
        /// <summary>
        /// The identifier classes nest a single key under primaryKeys to match the XML nesting; a
        /// null member is left out of the request.
        /// </summary>
        public entitlementLineItemPKType primaryKeys;
    }

    public class productPKType
    {
        public string name;
        public string version;
    }

    public class productIdentifierType
    {
        public productPKType primaryKeys;
    }

    public class partNumberPKType
    {
        public string partId;
    }

    public class partNumberIdentifierType
    {
        public partNumberPKType primaryKeys;
    }

    public class organizationPKType
    {
        public string name;
    }

    public class organizationIdentifierType
    {
        public organizationPKType primaryKeys;
    }

    public class channelPartnerDataType
    {
        public string tierName;
        public organizationIdentifierType organizationUnit;
    }

    public class maintenanceLineItemPropertiesType
    {
        public DateTime expirationDate;
        /// <summary>
        /// XmlSerializer pairs each X with XSpecified: false keeps X out of the request. On
        /// reading, the flag is set only when the element arrived, so an absent date leaves
        /// expirationDate at DateTime.MinValue.
        /// </summary>
        [XmlIgnore] public bool expirationDateSpecified;
    }

    public class entitlementLineItemDataType
    {
        public productIdentifierType product;
        public partNumberIdentifierType partNumber;
        public StateType state;
        [XmlIgnore] public bool stateSpecified;
        public bool isPermanent;
        [XmlIgnore] public bool isPermanentSpecified;
        public DateTime expirationDate;
        [XmlIgnore] public bool expirationDateSpecified;
        public DurationType term;
    }

    public class entitlementLineItemPropertiesType
    {
        public entitlementLineItemIdentifierType activationId;
        public StateType entitlementState;
        [XmlIgnore] public bool entitlementStateSpecified;
        /// <summary>
        /// XmlElement on an array writes one channelPartners element per item with no wrapper
        /// element; a null array writes none.
        /// </summary>
        [XmlElement("channelPartners")] public channelPartnerDataType[] channelPartners;
        public entitlementLineItemIdentifierType parentLineItem;
        public productIdentifierType product;
        public partNumberIdentifierType partNumber;
        public string partNumberDescription;
        public StateType state;
        [XmlIgnore] public bool stateSpecified;
        /// <summary>
        /// Copy counts arrive as strings and need parsing before any arithmetic.
        /// </summary>
        public string numberOfCopies;
        public string numberOfRemainingCopies;
        public DateTime startDate;
        [XmlIgnore] public bool startDateSpecified;
        public bool isPermanent;
        [XmlIgnore] public bool isPermanentSpecified;
        public DateTime expirationDate;
        [XmlIgnore] public bool expirationDateSpecified;
        public DurationType term;
        [XmlElement("maintenanceLineItems")] public maintenanceLineItemPropertiesType[] maintenanceLineItems;
        public LineItemType lineItemSupportAction;
        [XmlIgnore] public bool lineItemSupportActionSpecified;
    }

    public class activatableItemDetailType
    {
        public StateType entitlementState;
        [XmlIgnore] public bool entitlementStateSpecified;
        [XmlElement("channelPartners")] public channelPartnerDataType[] channelPartners;
        public entitlementLineItemDataType activatableItemData;
    }

    public class searchActivatableItemDataType
    {
        public SimpleQueryType activationId;
        public SimpleQueryType lineItemParentLineItemId;
    }

    /// <summary>
    /// Which fields the line-item query answers with.
    /// </summary>
    public class entitlementLineItemResponseConfigRequestType
    {
        /// <summary>
        /// Each requested field needs both its bool and its Specified flag set true; setting
        /// product = true while productSpecified stays false sends no product element at all.
        /// </summary>
        public bool activationId;
        [XmlIgnore] public bool activationIdSpecified;
        [XmlIgnore] public bool entitlementIdSpecified;
        public bool entitlementState;
        [XmlIgnore] public bool entitlementStateSpecified;
        public bool parentLineItem;
        [XmlIgnore] public bool parentLineItemSpecified;
        public bool product;
        [XmlIgnore] public bool productSpecified;
        public bool partNumber;
        [XmlIgnore] public bool partNumberSpecified;
        public bool partNumberDescription;
        [XmlIgnore] public bool partNumberDescriptionSpecified;
        public bool expirationDate;
        [XmlIgnore] public bool expirationDateSpecified;
        public bool isPermanent;
        [XmlIgnore] public bool isPermanentSpecified;
        public bool numberOfCopies;
        [XmlIgnore] public bool numberOfCopiesSpecified;
        public bool numberOfRemainingCopies;
        [XmlIgnore] public bool numberOfRemainingCopiesSpecified;
        public bool licenseTechnology;
        [XmlIgnore] public bool licenseTechnologySpecified;
        public bool licenseModel;
        [XmlIgnore] public bool licenseModelSpecified;
        public bool lineItemSupportAction;
        [XmlIgnore] public bool lineItemSupportActionSpecified;
        public bool term;
        [XmlIgnore] public bool termSpecified;
        public bool state;
        [XmlIgnore] public bool stateSpecified;
        public bool maintenance;
        [XmlIgnore] public bool maintenanceSpecified;
        /// <summary>
        /// soldTo has no Specified partner, so it is always sent, as false unless set.
        /// </summary>
        public bool soldTo;
    }

    public class searchEntitlementLineItemPropertiesRequestType
    {
        public searchActivatableItemDataType queryParams;
        public entitlementLineItemResponseConfigRequestType entitlementLineItemResponseConfig;
        /// <summary>
        /// Paging values are strings; a null one is left out of the request.
        /// </summary>
        public string batchSize;
        public string pageNumber;
    }

    public class searchEntitlementLineItemPropertiesResponseType
    {
        public StatusInfoType statusInfo;
        /// <summary>
        /// Filled from repeated entitlementLineItem elements that sit directly under the response,
        /// one element per line item.
        /// </summary>
        [XmlElement("entitlementLineItem")] public entitlementLineItemPropertiesType[] entitlementLineItem;
    }

    public class searchActivatableItemRequestType
    {
        public searchActivatableItemDataType activatableItemSearchCriteria;
        public string batchSize;
        public string pageNumber;
    }

    public class searchActivatableItemResponseType
    {
        public StatusInfoType statusInfo;
        [XmlElement("activatableItem")] public activatableItemDetailType[] activatableItem;
    }
}
