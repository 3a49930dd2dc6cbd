/*
 * Declares a SOAP client for one paged organisation query and the XML classes it sends and
 * receives. The request's queryParams select organisations by name match and root status, and the
 * reply lists each organisation's display name and country next to statusInfo.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

// SOAP client of the licence organisation service, with the members that FlexnetConnection uses.
namespace Flexnet.Userorg
{
    [WebServiceBinding(Name = "UserOrgHierarchyServiceBinding", Namespace = UserOrgHierarchyService.Ns)]
    public class UserOrgHierarchyService : SoapHttpClientProtocol
    {
        public const string Ns = "urn:fno:userorg";

        [SoapDocumentMethod(Ns + ":getOrganizationsQuery", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("getOrganizationsQueryResponse", Namespace = Ns)]
        public getOrganizationsQueryResponseType getOrganizationsQuery(
            [XmlElement("getOrganizationsQueryRequest", Namespace = Ns)] getOrganizationsQueryRequestType request)
        {
            // Invoke posts the request as the whole SOAP body and returns the deserialised reply
            // in slot 0; faults are thrown as SoapException.
            return (getOrganizationsQueryResponseType)Invoke("getOrganizationsQuery", new object[] { request })[0];
        }
    }

    /// <summary>
    /// These enums and classes are separate CLR types from the like-named ones of the entitlement
    /// client, so objects cannot be passed between the two services.
    /// </summary>
    public enum simpleSearchType { EQUAL, CONTAINS, STARTS_WITH, ENDS_WITH }

    public enum StatusType { SUCCESS, FAILURE, PARTIAL_FAILURE }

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

    public class addressDataType
    {
        public string country;
    }

    public class organizationDetailDataType
    {
        public string displayName;
        public addressDataType address;
    }

    public class organizationQueryParametersType
    {
        public SimpleQueryType orgName;
        /// <summary>
        /// A plain bool with no Specified flag, so it is always sent, as false when not set.
        /// </summary>
        public bool onlyRootOrgs;
    }

    public class getOrganizationsQueryRequestType
    {
        public organizationQueryParametersType queryParams;
        public string batchSize;
        public string pageNumber;
    }

    public class getOrganizationsQueryResponseType
    {
        public StatusInfoType statusInfo;
        [XmlElement("responseData")] public organizationDetailDataType[] responseData;
    }
}
