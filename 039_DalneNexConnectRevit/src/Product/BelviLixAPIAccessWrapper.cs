/*
 * Wraps a BelviLix API access object of unknown version and forwards product calls to whichever
 * versioned interface it implements. The constructor stores the object and scans its implemented
 * interfaces once, taking the highest V-number found under the Welvidor.BelviLix.API namespace as
 * ApiVersion; a V3 report from BelviLix version 210 is lowered to V2. Each public operation
 * switches on ApiVersion.Major and calls a private per-version method. That method casts Access to
 * that version's IApiAccess and converts the returned code to MCREVApiStatusCode. Unknown majors
 * are logged and routed to the V5 path.
 */
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Revit.Enums;
using Welvidor.BelviLix.API.V1;
using System;
using System.IO;
using System.Reflection;
using API = Welvidor.BelviLix.API;

namespace DalneNex.Connect.Revit.Product
{
    /// <summary>
    /// Provides a wrapper for the BelviLix API that the application uses, handles interfacing with the correct API version regardless of which API version BelviLix provides
    /// This is to prevent compatibility breaking in the future whenever the API version BelviLix provides changes
    /// </summary>
    public class BelviLixAPIAccessWrapper
    {
        /// <summary>
        /// Typed only as object so an access object of any API version can be passed in; the
        /// AccessV properties below recast it on every read.
        /// </summary>
        private object Access { get; set; }
        /// <summary>
        /// Each of these views yields null when Access does not implement that version's interface.
        /// The V1 view is also read for Info.BelviLixVersion when the scan finds version 3.
        /// </summary>
        private IApiAccess AccessV1 => Access as IApiAccess;
        private API.V2.IApiAccess AccessV2 => Access as API.V2.IApiAccess;
        private API.V3.IApiAccess AccessV3 => Access as API.V3.IApiAccess;
        private API.V4.IApiAccess AccessV4 => Access as API.V4.IApiAccess;
        private API.V5.IApiAccess AccessV5 => Access as API.V5.IApiAccess;

        /// <summary>
        /// Set once in the constructor; null when Access is null or implements no interface whose
        /// full name contains the API namespace prefix.
        /// </summary>
        public Version ApiVersion { get; }

        /// <summary>
        /// Callers should check this first, because the dispatch methods read ApiVersion.Major
        /// without a null check.
        /// </summary>
        public bool HasValidAccess => ApiVersion != null;

        /// <summary>
        /// Used both to recognise API interfaces and to find where the version segment starts
        /// inside the full interface name.
        /// </summary>
        private const string ApiNamespaceStart = "Welvidor.BelviLix.API.";

        public BelviLixAPIAccessWrapper(object access)
        {
            Access = access;
            // Computed once here; nothing else in this class reassigns Access, so the cached
            // version stays consistent with it.
            ApiVersion = GetApiVersion();
        }

        private Version GetApiVersion()
        {
            if (Access == null)
            {
                return null;
            }

            Version belvilixApiIfaceVersion = null;

            // Every interface is examined and the highest version is kept. An object implementing
            // V1 through V4 therefore yields 4.0.0 whatever order GetInterfaces returns them in.
            foreach (Type iface in Access.GetType().GetInterfaces())
            {
                string ifaceName = iface.FullName;

                // The null-conditional makes an interface with a null FullName count as
                // non-matching instead of throwing.
                if (ifaceName?.Contains(ApiNamespaceStart) == true)
                {
                    // From "Welvidor.BelviLix.API.V4.IApiAccess" this takes "V4", upper-cases it and
                    // trims the V to get "4"; int.Parse throws for a non-numeric segment.
                    string belvilixApiIfaceVersionStr = ifaceName.Substring(ifaceName.IndexOf(ApiNamespaceStart, StringComparison.Ordinal) + ApiNamespaceStart.Length);
                    belvilixApiIfaceVersionStr = belvilixApiIfaceVersionStr.Substring(0, belvilixApiIfaceVersionStr.IndexOf('.')).ToUpper().TrimStart('V');

                    // Only the major part carries information; minor and build are fixed at 0, so
                    // versions compare by major alone.
                    Version newestApiIfaceVersion = new Version(int.Parse(belvilixApiIfaceVersionStr), 0, 0);

                    // The first match is kept, then replaced only by a strictly higher one.
                    if (belvilixApiIfaceVersion == null || newestApiIfaceVersion > belvilixApiIfaceVersion)
                    {
                        belvilixApiIfaceVersion = newestApiIfaceVersion;
                    }
                }
            }

            // Work around an incorrect version number provided by BelviLix, check favorites from versions affected for instance
            if (belvilixApiIfaceVersion != null && belvilixApiIfaceVersion.Major == 3 && int.TryParse(AccessV1.Info.BelviLixVersion, out int belvilixVer) && belvilixVer == 210)
            {
                // A reported V3 from BelviLix version 210 is treated as V2.
                belvilixApiIfaceVersion = new Version(2, 0, 0);
            }

            return belvilixApiIfaceVersion;
        }

        /// <summary>
        /// V1 to V3 take no xmlAttributes or hideDialog, so those arguments are dropped for them.
        /// productId is passed by ref down to the API call, so any value the API writes back
        /// reaches the caller.
        /// </summary>
        public MCREVApiStatusCode AddProductToDataset(MemoryStream qpdFile, int productClass, string deviceType, ref string productId, string xmlAttributes = "", bool hideDialog = false)
        {
            switch (ApiVersion.Major)
            {
                case 1:
                    return AddProductToDatasetV1(qpdFile, productClass, deviceType, ref productId);
                case 2:
                    return AddProductToDatasetV2(qpdFile, productClass, deviceType, ref productId);
                case 3:
                    return AddProductToDatasetV3(qpdFile, productClass, deviceType, ref productId);
                case 4:
                    return AddProductToDatasetV4(qpdFile, productClass, deviceType, ref productId, xmlAttributes, hideDialog);
                case 5:
                    return AddProductToDatasetV5(qpdFile, productClass, deviceType, ref productId, xmlAttributes, hideDialog);
                // Any other major, such as 6, is logged and sent to the V5 path, which relies on
                // Access also implementing the V5 interface.
                default:
                    ErrorUtils.LogMessage("Unknown BelviLix API version requested, using default");
                    return AddProductToDatasetV5(qpdFile, productClass, deviceType, ref productId, xmlAttributes, hideDialog);
            }
        }

        private MCREVApiStatusCode AddProductToDatasetV1(MemoryStream qpdFile, int productClass, string deviceType, ref string productId)
        {
            // The API's return value is cast straight to MCREVApiStatusCode, keeping its numeric
            // code unchanged.
            return (MCREVApiStatusCode)AccessV1.Api.ProductManagement.AddProductToDataset(qpdFile, productClass, deviceType, ref productId);
        }

        private MCREVApiStatusCode AddProductToDatasetV2(MemoryStream qpdFile, int productClass, string deviceType, ref string productId)
        {
            return (MCREVApiStatusCode)AccessV2.Api.ProductManagement.AddProductToDataset(qpdFile, productClass, deviceType, ref productId);
        }

        private MCREVApiStatusCode AddProductToDatasetV3(MemoryStream qpdFile, int productClass, string deviceType, ref string productId)
        {
            return (MCREVApiStatusCode)AccessV3.Api.ProductManagement.AddProductToDataset(qpdFile, productClass, deviceType, ref productId);
        }

        private MCREVApiStatusCode AddProductToDatasetV4(MemoryStream qpdFile, int productClass, string deviceType, ref string productId, string xmlAttributes = "", bool hideDialog = false)
        {
            return (MCREVApiStatusCode)AccessV4.Api.ProductManagement.AddProductToDataset(qpdFile, productClass, deviceType, ref productId, xmlAttributes, hideDialog);
        }

        private MCREVApiStatusCode AddProductToDatasetV5(MemoryStream qpdFile, int productClass, string deviceType, ref string productId, string xmlAttributes = "", bool hideDialog = false)
        {
            return (MCREVApiStatusCode)AccessV5.Api.ProductManagement.AddProductToDataset(qpdFile, productClass, deviceType, ref productId, xmlAttributes, hideDialog);
        }

        /// <summary>
        /// Same dispatch scheme as AddProductToDataset; every version takes the same two arguments
        /// here.
        /// </summary>
        public MCREVApiStatusCode StartProductInstallation(int productClass, string id)
        {
            switch (ApiVersion.Major)
            {
                case 1:
                    return StartProductInstallationV1(productClass, id);
                case 2:
                    return StartProductInstallationV2(productClass, id);
                case 3:
                    return StartProductInstallationV3(productClass, id);
                case 4:
                    return StartProductInstallationV4(productClass, id);
                case 5:
                    return StartProductInstallationV5(productClass, id);
                default:
                    ErrorUtils.LogMessage("Unknown BelviLix API version requested, using default");
                    return StartProductInstallationV5(productClass, id);
            }
        }

        private MCREVApiStatusCode StartProductInstallationV1(int productClass, string id)
        {
            return (MCREVApiStatusCode)AccessV1.Api.ProductManagement.StartProductInstallation(productClass, id);
        }

        private MCREVApiStatusCode StartProductInstallationV2(int productClass, string id)
        {
            return (MCREVApiStatusCode)AccessV2.Api.ProductManagement.StartProductInstallation(productClass, id);
        }

        private MCREVApiStatusCode StartProductInstallationV3(int productClass, string id)
        {
            return (MCREVApiStatusCode)AccessV3.Api.ProductManagement.StartProductInstallation(productClass, id);
        }

        private MCREVApiStatusCode StartProductInstallationV4(int productClass, string id)
        {
            return (MCREVApiStatusCode)AccessV4.Api.ProductManagement.StartProductInstallation(productClass, id);
        }

        private MCREVApiStatusCode StartProductInstallationV5(int productClass, string id)
        {
            return (MCREVApiStatusCode)AccessV5.Api.ProductManagement.StartProductInstallation(productClass, id);
        }
    }
}
