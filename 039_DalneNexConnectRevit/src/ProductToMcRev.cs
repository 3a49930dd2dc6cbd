/*
 * Wraps the BelviLix API calls that add a product to the dataset. The caller supplies an id. The
 * product stream goes to AddProductToDataset: the qpd stream for a single product, the mrv stream
 * for a series. The returned status is stored on productData and passed to
 * CheckResultFromBelviLix, which reports failures and yields true only for success. For single
 * products the same id can then be installed into the drawing while a dynamic model updater
 * session is open. The V1 methods follow the same flow through the older IApiAccess interface,
 * without additional info.
 */
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Revit.Product;
using DalneNex.Connect.Revit.Enums;
using RenriRix.Data;
using RenriRix.Enums;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common.Exceptions;
using Welvidor.BelviLix.API.V1;
using DalneNex.Connect.Revit.Extensions;
using DalneNex.Connect.Revit.Utils;

namespace DalneNex.Connect.Revit
{
    /// <summary>
    /// Adds a product stream to the BelviLix dataset and, on request, places an instance in the
    /// drawing, recording the outcome on productData.
    /// </summary>
    public class ProductToMcRev
    {
        /// <summary>
        /// MagiRevClient in these settings supplies the API client; each call wraps or casts it
        /// anew rather than keeping its own reference.
        /// </summary>
        private ApplicationSettings settings;
        private ProductData productData;
        private UIDocument uiDoc;

        public ProductToMcRev(ApplicationSettings settings, UIDocument uiDoc, ProductData productData)
        {
            this.settings = settings;
            this.uiDoc = uiDoc;
            this.productData = productData;
        }
        
        /// <summary>
        /// Sets InsertState to InProgress, then to Success or Fail to match the returned bool. When
        /// installation runs, its status replaces the dataset result, so a product added to the
        /// dataset but not installed returns false.
        /// </summary>
        public bool AddProduct(string id, MCRevApiXMLHelper additionalInfo)
        {
            productData.InsertState = InsertState.InProgress;
            bool result = false;

            // Without a qpd stream the method throws before any API call is made.
            if (!productData.HasQpdStream) throw new System.ArgumentNullException($"this.{nameof(productData)}.{productData.QpdStream}");

            int partClassId = (int)productData.PartClassID;
            string deviceType = productData.DeviceType;

            // The wrapper is built per call from the current client; when HasValidAccess is false
            // nothing is sent, an error message is shown and the result stays false.
            var api = new BelviLixAPIAccessWrapper(settings.MagiRevClient);
            if (api.HasValidAccess)
            {
                // additionalInfo's text and HasData flag are passed along, or an empty string and
                // false without it. id is passed by ref, so the API may replace it, and the
                // installation and messages below use the returned value.
                MCREVApiStatusCode belviLixResult;
                
                // Check if additional info is available
                if (additionalInfo != null)
                    belviLixResult = api.AddProductToDataset(productData.QpdStream, partClassId, deviceType, ref id, additionalInfo.ToString(), additionalInfo.HasData);
                else
                    belviLixResult = api.AddProductToDataset(productData.QpdStream, partClassId, deviceType, ref id, "", false);

                // The status is both stored on productData as a BelviLixApiResultType and checked
                // below; a Cancel result also sets IsCancelled, while the check itself only logs
                // it.
                productData.InsertToDatasetResult = belviLixResult.ToBelviLixApiResultType();
                if (productData.InsertToDatasetResult == BelviLixApiResultType.Cancel) productData.IsCancelled = true;

                // This text only feeds the error details in CheckResultFromBelviLix; if building
                // it fails, null is passed and the details read "(no additional information)".
                string devtMessage = GetDevelopmentMessageForAddProduct(partClassId, deviceType, id, belviLixResult, api.ApiVersion.Major);
                result = CheckResultFromBelviLix(belviLixResult, devtMessage);

                // Installation into the drawing follows only a successful dataset insert, and only
                // when CreateInstanceToDrawing is set.
                if (result && productData.CreateInstanceToDrawing)
                {
                    try
                    {
                        // The updater is started for the built-in category derived from ClassID
                        // before installation begins; the finally block ends it even when
                        // installation throws.
                        ProductPropertyService.StartDynamicModelUpdater(uiDoc, productData.ClassID.ToBuiltInCategory());

                        belviLixResult = api.StartProductInstallation(partClassId, id);
                        devtMessage = GetDevelopmentMessageForAddProduct(partClassId, deviceType, id, belviLixResult, api.ApiVersion.Major);
                        result = CheckResultFromBelviLix(belviLixResult, devtMessage);
                        // Runs after the installation whatever its status, but is skipped if
                        // StartProductInstallation throws.
                        ProductPropertyService.InvokeDynamicModelUpdaterAfterInsert(uiDoc);
                    }
                    finally
                    {
                        ProductPropertyService.EndDynamicModelUpdater();
                    }
                }
            } else
            {
                ErrorUtils.ShowErrorMessage(Resources.CannotAccssToMcRevApi);
            }
            
            if (productData != null) // intentially check afterwards in case an external algorithm removes it
                productData.InsertState = (result ? InsertState.Success : InsertState.Fail);

            return result;
        }

        /// <summary>
        /// Same flow as AddProduct, but it reaches the API only when the client implements
        /// IApiAccess. It sends no additional info and reports API version 1 in its messages.
        /// </summary>
        [System.Obsolete("Use 'AddProduct' instead.")]
        public bool AddProductV1(string id)
        {
            bool result = false;

            if (!productData.HasQpdStream) throw new System.ArgumentNullException($"this.{nameof(productData)}.{productData.QpdStream}");

            int partClassId = (int)productData.PartClassID;
            string deviceType = productData.DeviceType;

            // A client that does not implement IApiAccess is treated like missing access: an error
            // message and a false result.
            if (settings.MagiRevClient is IApiAccess apiAccess)
            {
                ApiStatusCode belviLixResult = apiAccess.Api.ProductManagement.AddProductToDataset(productData.QpdStream, partClassId, deviceType, ref id);

                productData.InsertToDatasetResult = belviLixResult.ToBelviLixApiResultType();
                if (productData.InsertToDatasetResult == BelviLixApiResultType.Cancel) productData.IsCancelled = true;

                string devtMessage = GetDevelopmentMessageForAddProduct(partClassId, deviceType, id, belviLixResult, 1);
                result = CheckResultFromBelviLix(belviLixResult, devtMessage);

                if (result && productData.CreateInstanceToDrawing)
                {
                    try
                    {
                        ProductPropertyService.StartDynamicModelUpdater(uiDoc, productData.ClassID.ToBuiltInCategory());

                        belviLixResult = apiAccess.Api.ProductManagement.StartProductInstallation(partClassId, id);
                        devtMessage = GetDevelopmentMessageForAddProduct(partClassId, deviceType, id, belviLixResult, 1);
                        result = CheckResultFromBelviLix(belviLixResult, devtMessage);
                        ProductPropertyService.InvokeDynamicModelUpdaterAfterInsert(uiDoc);
                    }
                    finally
                    {
                        ProductPropertyService.EndDynamicModelUpdater();
                    }
                }
            } else
            {
                ErrorUtils.ShowErrorMessage(Resources.CannotAccssToMcRevApi);
            }

            if (productData != null) // intentially check afterwards in case an external algorithm removes it
                productData.InsertState = (result ? InsertState.Success : InsertState.Fail);

            return result;
        }

        /// <summary>
        /// Builds one diagnostic line for error reports. A null deviceType or id becomes the text
        /// "null". The part class id is also shown as its qpd class id and class name. magiResult
        /// is formatted through its ToString, so an enum status shows its member name. Any
        /// exception is logged and null is returned, which the status check turns into "(no
        /// additional information)".
        /// </summary>
        private static string GetDevelopmentMessageForAddProduct(int partClassId, string deviceType, string id, object magiResult, int apiVersion)
        {
            try
            {
                deviceType = deviceType ?? "null";
                id = id ?? "null";
                uint qpdClassId = RenriRix.QpdUtils.PartClassIdToQpdClassId(partClassId);
                string className = RenriRix.Utils.QPD.ecid.GetClassName(qpdClassId) ?? "null";
                return string.Format("pcid = {0}, qcid = {1}, className = {2}, deviceType = {3}, id = {4}, magiResult = {5} (V{6})",
                    partClassId, qpdClassId, className, deviceType, id, magiResult, apiVersion);
            }
            catch (System.Exception ex)
            {
                ErrorUtils.LogMessage(ex.ToString(), ConnectErrorLevel.Error);
                return null;
            }
        }

        /// <summary>
        /// Series counterpart of AddProduct: it sends the mrv stream and stops after the dataset
        /// insert, with no drawing installation, so the result is the dataset status alone.
        /// </summary>
        public bool AddProductSerie(string id, MCRevApiXMLHelper additionalInfo)
        {
            productData.InsertState = InsertState.InProgress;
            bool result = false;
            
            if (!productData.HasMrvStream) throw new System.ArgumentNullException($"this.{ nameof(productData) }.{ productData.MrvStream }");

            int partClassId = (int)productData.PartClassID;
            string deviceType = productData.DeviceType;

            var api = new BelviLixAPIAccessWrapper(settings.MagiRevClient);
            if (api.HasValidAccess)
            {
                MCREVApiStatusCode belviLixResult;

                if (additionalInfo != null)
                    belviLixResult = api.AddProductToDataset(productData.MrvStream, partClassId, deviceType, ref id, additionalInfo.ToString(), additionalInfo.HasData);
                else
                    belviLixResult = api.AddProductToDataset(productData.MrvStream, partClassId, deviceType, ref id, "", false);

                productData.InsertToDatasetResult = belviLixResult.ToBelviLixApiResultType();
                if (productData.InsertToDatasetResult == BelviLixApiResultType.Cancel) productData.IsCancelled = true;

                string devtMessage = GetDevelopmentMessageForAddProduct(partClassId, deviceType, id, belviLixResult, api.ApiVersion.Major);
                result = CheckResultFromBelviLix(belviLixResult, devtMessage);
            } else
            {
                ErrorUtils.ShowErrorMessage(Resources.CannotAccssToMcRevApi);
            }

            productData.InsertState = (result ? InsertState.Success : InsertState.Fail);

            return result;
        }

        /// <summary>
        /// Older series path through IApiAccess, with API version 1 in the message and no
        /// additional info sent.
        /// </summary>
        [System.Obsolete("Use 'AddProductSerie' instead.")]
        public bool AddProductSerieV1(string id)
        {
            productData.InsertState = InsertState.InProgress;
            bool result = false;
            
            if (!productData.HasMrvStream) throw new System.ArgumentNullException($"this.{ nameof(productData) }.{ productData.MrvStream }");

            int partClassId = (int)productData.PartClassID;
            string deviceType = productData.DeviceType;

            if (settings.MagiRevClient is IApiAccess apiAccess)
            {
                ApiStatusCode belviLixResult = apiAccess.Api.ProductManagement.AddProductToDataset(productData.MrvStream, partClassId, deviceType, ref id);

                productData.InsertToDatasetResult = belviLixResult.ToBelviLixApiResultType();
                if (productData.InsertToDatasetResult == BelviLixApiResultType.Cancel) productData.IsCancelled = true;

                string devtMessage = GetDevelopmentMessageForAddProduct(partClassId, deviceType, id, belviLixResult, 1);
                result = CheckResultFromBelviLix(belviLixResult, devtMessage);
            } else
            {
                ErrorUtils.ShowErrorMessage(Resources.CannotAccssToMcRevApi);
            }

            productData.InsertState = (result ? InsertState.Success : InsertState.Fail);

            return result;
        }

        [System.Obsolete("Use other overloads of 'CheckResultFromBelviLix' instead.")]
        private bool CheckResultFromBelviLix(ApiStatusCode magiResult, string additionalInfo = null)
        {
            // An enum cast keeps the underlying number, so each ApiStatusCode is checked as the
            // MCREVApiStatusCode member with the same value.
            return CheckResultFromBelviLix((MCREVApiStatusCode)magiResult, additionalInfo);
        }

        /// <summary>
        /// Only Succeed returns true. Canceled and OperationFailed are logged, the latter without
        /// showing a message. ProductClassNotSupported, NotFound and OperationAborted are reported
        /// in a message box. Any other status returns false with no report.
        /// </summary>
        private bool CheckResultFromBelviLix(MCREVApiStatusCode magiResult, string additionalInfo = null)
        {
            bool result = false;
            switch (magiResult)
            {
                case MCREVApiStatusCode.Succeed:
                    result = true;
                    break;
                case MCREVApiStatusCode.Canceled:
                    // The cancel text from ControllerResourcesHandler is paired with a detail text
                    // that appends the diagnostic line.
                    ErrorUtils.LogError(new MCConnectException(ConnectErrorCode.DalneNexMenuCancel, DalneNex.Connect.Common.Utils.ControllerResourcesHandler.GetInsertCancelled(true),
                        DalneNex.Connect.Common.Utils.ControllerResourcesHandler.GetInsertCancelled(false) + " " + (string.IsNullOrEmpty(additionalInfo) ? "(no additional information)" : additionalInfo),
                        ConnectErrorLevel.Error));
                    break;
                case MCREVApiStatusCode.ProductClassNotSupported:
                    ErrorUtils.HandleError(new MCConnectException(ConnectErrorCode.CheckResultProductClassNotSupported, Resources.ProductClassNotSupported, 
                        "Product class is not supported message returned from BelviLix API. " + 
                        (string.IsNullOrEmpty(additionalInfo) ? "(no additional information)" : additionalInfo)), messageMethod:MessageViewMethod.MessageBox);
                    break;
                case MCREVApiStatusCode.NotFound:
                    ErrorUtils.HandleError(new MCConnectException(ConnectErrorCode.CheckResultProductDataMissing, Resources.ProductDataMissing,
                        "Some data related to API method was not found message returned from BelviLix API. " + (string.IsNullOrEmpty(additionalInfo) ? "(no additional information)" : additionalInfo)), messageMethod:MessageViewMethod.MessageBox);
                    break;
                case MCREVApiStatusCode.OperationAborted:
                    ErrorUtils.HandleError(new MCConnectException(ConnectErrorCode.CheckResultUnknownError, Resources.UnknowError,
                        "Some crucial operation related to API method was aborted for unknown reason message returned from BelviLix API. " + (string.IsNullOrEmpty(additionalInfo) ? "(no additional information)" : additionalInfo)), messageMethod: MessageViewMethod.MessageBox);
                    break;
                case MCREVApiStatusCode.OperationFailed:
                    ErrorUtils.LogError(new MCConnectException(ConnectErrorCode.RevitProductException, Resources.UnknowError,
                        "Some crucial operation related to API method failed for unknown reason message returned from BelviLix API. " + (string.IsNullOrEmpty(additionalInfo) ? "(no additional information)" : additionalInfo)), showErrMessage:false);
                    break;
            }

            return result;
        }
    }
}
