/*
 * Implements the five versioned product interfaces on one class, forwarding each explicit member
 * unchanged to a static ProductApiCommand method, so each version only adds entry points and
 * shares the command code underneath.
 */
using System.IO;

using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using Single = System.Single;

namespace Welvidor.BelviLix.API
{
    public class ProductApi : V1.IProductApi, V2.IProductApi, V3.IProductApi, V4.IProductApi, V5.IProductApi
    {
        List<int> V1.IProductApi.SupportedProductClasses => SupportedProductClasses;
        /// <summary>
        /// Recomputed on every get by calling CRevCategory.allowedQpdPartClasses with
        /// qpdPartClassCheckCall.checkExternalApiCall; V1 callers reach it through the explicit
        /// member above.
        /// </summary>
        internal List<int> SupportedProductClasses => CRevCategory.allowedQpdPartClasses(qpdPartClassCheckCall.checkExternalApiCall);

        /// <summary>
        /// newId is passed on by ref, so whatever ProductApiCommand assigns to it reaches the
        /// caller, and the returned status code is handed back as is.
        /// </summary>
        V1.ApiStatusCode V1.IProductApi.AddProductToDataset(MemoryStream qpdFile, int productClass, string deviceType, ref string newId)
        {
            return ProductApiCommand.AddProductToDataset(qpdFile, productClass, deviceType, ref newId);
        }

        V1.ApiStatusCode V1.IProductApi.StartProductInstallation(int productClass, string preSel)
        {
            return ProductApiCommand.StartProductInstallation(productClass, preSel);
        }
        V2.ApiStatusCode V2.IProductApi.AddFamilyToDatasetAndReload(string familyName, int productClass, string deviceType, ref string newId)
        {
            return ProductApiCommand.AddFamilyToDatasetAndReload(familyName, productClass, deviceType, ref newId);
        }
        V2.ApiStatusCode V2.IProductApi.AddFamilyToDataset(string familyName, int productClass, string deviceType, ref string newId)
        {
            return ProductApiCommand.AddFamilyToDataset(familyName, productClass, deviceType, ref newId);
        }

        V3.ApiStatusCode V3.IProductApi.ProductExistsInDataset(string productId, int productClass, ref bool exists)
        {
            return ProductApiCommand.ProductExistsInDataset(productId, productClass, ref exists);
        }

        /// <summary>
        /// The V4 overload adds xmlAttributes and hideDialog on top of the V1 arguments; V1 callers
        /// still reach the shorter ProductApiCommand overload, so both paths exist side by side.
        /// </summary>
        V4.ApiStatusCode V4.IProductApi.AddProductToDataset(MemoryStream qpdFile, int productClass, string deviceType, ref string productId, string xmlAttributes, bool hideDialog)
        {
            return ProductApiCommand.AddProductToDataset(qpdFile, productClass, deviceType, ref productId, xmlAttributes, hideDialog);
        }

        V4.ApiStatusCode V4.IProductApi.StartProductInstallation(int productClass, string preSel, string preSel2)
        {
            return ProductApiCommand.StartProductInstallation(productClass, preSel, preSel2);
        }

        /// <summary>
        /// Each version's StartProductInstallation passes more strings than the one before: V1
        /// forwards two arguments, V4 three and V5 four.
        /// </summary>
        V5.ApiStatusCode V5.IProductApi.StartProductInstallation(int productClass, string preSel, string preSel2, string preDefinedProperties)
        {
            return ProductApiCommand.StartProductInstallation(productClass, preSel, preSel2, preDefinedProperties);
        }
    }
}
