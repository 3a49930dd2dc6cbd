/*
 * Maps part class IDs to cloud class names of the form "C;<id>" and fetches product permalinks
 * from the partner web API. GetPermalink calls GetPermalinkFromPartnerAPI, which checks its
 * arguments, calls GetPermalinksFromPartnerAPI and adds optional app and lang query parameters.
 * GetPermalinksFromPartnerAPI builds the request URL, downloads it through the configured proxy
 * and parses the JSON result. GetPermalink turns every failure into an MCCException, and the Try
 * variants log the exception and return null.
 */
using RenriRix.Handlers;
using MagiQpdSrv;
using System;
using System.Net;
using System.Text;

namespace RenriRix.Utils
{
    public static class DalneNexUtils
    {
        public static string CIdToCloudClass(uint cid)
        {
            // The cid is first mapped to a part class ID by QpdSrv and then formatted.
            return PcIdToCloudClassName(MagiQpdSrv.QpdSrv.qpdClassIdToPcId(cid));
        }

        public static string PcIdToCloudClassName(partClassId pcid)
        {
            return PcIdToCloudClassName((int)pcid);
        }

        public static string PcIdToCloudClassName(int partClassId)
        {
            // Example: 42 gives "C;42".
            return string.Format("C;{0}", partClassId);
        }

        public static string CloudClassNameToUrl(string cloudClassName)
        {
            // Only ';' is escaped, so "C;42" becomes "C%3B42". A null input gives null.
            return cloudClassName?.Replace(";", "%3B");
        }

        public static string QpdIdAsBase64EncodedString(string qpdId)
        {
            // A null qpdId makes GetBytes throw ArgumentNullException.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(qpdId));
        }

        public static string TryGetPermalink(partClassId pcid, string familyQpdId, string variantQpdId = null, string app = null, string lang = null)
        {
            try
            {
                return GetPermalink(pcid, familyQpdId, variantQpdId, app, lang);
            }
            catch (Exception ex)
            {
                // Every exception, including MCCException, is logged and turned into a null
                // result.
                ErrorHandler.LogError(ex);
            }
            return null;
        }

        public static string GetPermalink(partClassId pcid, string familyQpdId, string variantQpdId = null, string app = null, string lang = null)
        {
            try
            {
                var res = GetPermalinkFromPartnerAPI(pcid, familyQpdId, variantQpdId, app, lang);
                // An empty or null permalink counts as a failure.
                if (string.IsNullOrEmpty(res)) throw Factories.MCCExceptionFactory.CreateMCCException(Enums.ResourceCode.ErrorFailedToGetPermalink);
                return res;
            }
            catch (Exceptions.MCCException)
            {
                // Rethrown unchanged so the general catch below does not wrap it again.
                throw;
            }
            catch (WebException ex)
            {
                var httpResp = ex.Response as HttpWebResponse;
                // Without an HTTP response, as on a timeout or failed name lookup, the status is 0
                // and no "(HTTP n)" text is added.
                int statusCode = httpResp != null ? (int)httpResp.StatusCode : 0;
                var errorStatusCode = httpResp != null ? $"(HTTP {(int)statusCode})" : null;
                var mccEx = Factories.MCCExceptionFactory.CreateMCCException(Enums.ResourceCode.ErrorFailedToGetPermalink, errorStatusCode, ex);
                // A 404 becomes ErrorProductNotFoundFromCloud, with the generic failure as its
                // inner exception.
                if (statusCode == 404)
                {
                    throw Factories.MCCExceptionFactory.CreateMCCException(Enums.ResourceCode.ErrorProductNotFoundFromCloud, innerException: mccEx);
                }
                else
                {
                    throw mccEx;
                }
            }
            catch (Exception ex)
            {
                // Argument errors from GetPermalinkFromPartnerAPI and any other exception end up
                // here, wrapped as ErrorFailedToGetPermalink.
                throw Factories.MCCExceptionFactory.CreateMCCException(Enums.ResourceCode.ErrorFailedToGetPermalink, ex);
            }
        }

        private static string GetPermalinkFromPartnerAPI(partClassId pcid, string familyQpdId, string variantQpdId = null, string app = null, string lang = null)
        {
            if (pcid == partClassId.PCID_None)
            {
                throw new ArgumentException(string.Format("Invalid part class value {0}", pcid));
            }
            if (string.IsNullOrEmpty(familyQpdId))
            {
                throw new ArgumentNullException(nameof(familyQpdId));
            }
            var result = GetPermalinksFromPartnerAPI(pcid, familyQpdId, variantQpdId);
            // The variant permalink is used when present, otherwise the product permalink; a null
            // result gives null.
            var permalink = result?.VariantPermalink ?? result?.ProductPermalink;
            if (!string.IsNullOrEmpty(permalink))
            {
                // firstParam picks the separator, so app "x" and lang "en" append
                // "?app=x&lang=en".
                bool firstParam = true;
                if (!string.IsNullOrEmpty(app))
                {
                    permalink += string.Format("{0}app={1}", firstParam ? '?' : '&', app);
                    firstParam = false;
                }
                if (!string.IsNullOrEmpty(lang))
                {
                    permalink += string.Format("{0}lang={1}", firstParam ? '?' : '&', lang);
                    firstParam = false;
                }
            }
            return permalink;
        }

        public static Data.PartnerApi.GetPermalinkResult TryGetPermalinksFromPartnerAPI(partClassId pcid, string familyQpdId, string variantQpdId = null)
        {
            try
            {
                return GetPermalinksFromPartnerAPI(pcid, familyQpdId, variantQpdId);
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
            }
            return null;
        }

        public static Data.PartnerApi.GetPermalinkResult GetPermalinksFromPartnerAPI(partClassId pcid, string familyQpdId, string variantQpdId = null)
        {
            // Being offline throws before the arguments are checked.
            if (!InternetUtils.HasNetworkConnection())
            {
                throw Factories.MCCExceptionFactory.CreateMCCException(Enums.ResourceCode.ErrorNoInternet);
            }
            // Unlike GetPermalinkFromPartnerAPI, bad arguments here return null instead of
            // throwing.
            if (pcid <= partClassId.PCID_None || string.IsNullOrEmpty(familyQpdId))
            {
                return null;
            }
            var url = ConfigManager.Endpoint.GetUrl(Enums.DalneNexUrl.QpdApi);
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            var cloudClassName = PcIdToCloudClassName(pcid);
            var encodedFamilyQpdId = QpdIdAsBase64EncodedString(familyQpdId);
            url = url.TrimEnd('/') + "/api/products/permalink/" + cloudClassName + "/" + Uri.EscapeDataString(encodedFamilyQpdId);
            if (!string.IsNullOrEmpty(variantQpdId))
            {
                var encodedVariantQpdId = QpdIdAsBase64EncodedString(variantQpdId);
                url += "?encodedVariantQpdId=" + Uri.EscapeDataString(encodedVariantQpdId);
            }
            var httpclient = new WebClient() { Proxy = ConfigManager.Proxy.ActiveWebProxy };
            // On an HTTP error status DownloadData throws WebException, which GetPermalink maps to
            // a resource code.
            var result = httpclient.DownloadData(url);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Data.PartnerApi.GetPermalinkResult>(Encoding.UTF8.GetString(result));
        }
    }
}
