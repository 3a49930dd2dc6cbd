// 006_MaintenanceCheck/src/FNOLineItemDataConnector.cs on this program's models: the activation server
// stands on StandAloneProduct here, not on Product.
using System;
using System.Linq;
using LicenseCheckUtils;
using System.Net;
using FnoLineItemData;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using NorroVan;

namespace LicenseManagementUtility
{
    /// <summary>
    /// Fetches line item data for an activation ID from the line item data service and points the
    /// product at the activation server the service reports.
    /// </summary>
    public class FNOLineItemDataConnector
    {
        /// <summary>
        /// At most two requests are made. If the first reply has no license data, the product is
        /// repointed to the server named in that reply and queried again. If that reply also lacks
        /// license data, the product falls back to the default license server.
        /// </summary>
        public FnoLineItem GetProductData(StandAloneProduct product)
        {
            FnoLineItem data = GetProductDataFromFLIIS(product);
            if (data == null)
                return null;
            if (data.LicenseDataIsSet)
                return data;
            // This replaces the product's whole ActivationServer object, so any earlier settings
            // on it are discarded.
            product.ActivationServer = new ActivationServer() {ActivationServerName = data.ActivationServerName, ActivationServerUrl = data.ActivationServerUrl, FnoLineItemDataServerUrl = data.FnoLineItemDataServerUrl };
            data = GetProductDataFromFLIIS(product);
            if (data == null)
                return null;
            if (!data.LicenseDataIsSet)
                product.SetDefaultLicenseServer();
            else
                product.ActivationServer.ActivationServerUrl = data.ActivationServerUrl;
            return data;
        }

        /// <summary>
        /// Returns null on a non-OK status or any exception, after setting user-facing messages on
        /// the product. Only an exception also sets the state to Unknown.
        /// </summary>
        private FnoLineItem GetProductDataFromFLIIS(StandAloneProduct newProduct)
        {
            XmlSerializer formatter = new XmlSerializer(typeof(FnoLineItem), "http://schemas.datacontract.org/2004/07/FnoLineItemInfoService");
            XmlReader reader = null;
            Stream responseStream = null;

            // Guarantees a data server URL before the request URL is built from it.
            if (newProduct.ActivationServer == null || string.IsNullOrEmpty(newProduct.ActivationServer.FnoLineItemDataServerUrl))
            {
                newProduct.SetDefaultLicenseServer();
            }
            // The activation ID and server name are concatenated into the URL without escaping.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(newProduct.ActivationServer.FnoLineItemDataServerUrl + Commons.FnoLineItemDataServicePath + newProduct.ActivationID + "?apikey=" + Commons.ApiKey + "&serverName=" + newProduct.ActivationServer.ActivationServerName);
            request.Method = "GET";

            try
            {
                // The response object is not closed here, only its stream.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    responseStream = response.GetResponseStream();

                    if (responseStream == null)
                    {
                        // Thrown inside the try block, so it ends in the catch below: it is
                        // logged, and the state becomes Unknown.
                        throw new Exception("No response from BelviLix License Data Service. ");
                    }
                    reader = XmlReader.Create(responseStream);
                    // The returned value is computed before the finally block closes the stream
                    // and reader.
                    return (FnoLineItem)formatter.Deserialize(reader);
                }
                else
                {
                    LMULogger.Error(string.Format("Connection to line item data server failed: Url {0} BelviLix license data service response: {1} ", newProduct.ActivationServer.FnoLineItemDataServerUrl + Commons.FnoLineItemDataServicePath + Environment.NewLine, response.StatusCode.ToString()));
                    newProduct.Message = string.Format(Properties.Resources.NoConnectionToBelviLixLicenseDataServiceExp, newProduct.ActivationServer.FnoLineItemDataServerUrl, Properties.Resources.MakeConnectionTest);
                    newProduct.DetailedMessage = string.Format("{0} {1} ", Properties.Resources.BelviLixLicenseDataServiceResponse, response.StatusCode.ToString());
                }
                
            }
            catch (Exception e)
            {
                LMULogger.Error(string.Format("Connection to line item data server failed: Url {0} Error: {1} ", newProduct.ActivationServer.FnoLineItemDataServerUrl + Commons.FnoLineItemDataServicePath + Environment.NewLine, e.Message));
                newProduct.Message = string.Format(Properties.Resources.NoConnectionToBelviLixLicenseDataServiceError, newProduct.ActivationServer.FnoLineItemDataServerUrl + Environment.NewLine, e.Message + Environment.NewLine, Properties.Resources.MakeConnectionTest);
                newProduct.DetailedMessage = e.Message;
                newProduct.State = LicenseState.Unknown;
            }
            finally
            {
                if (responseStream != null)
                {
                    responseStream.Close();
                }
                if (reader != null)
                {
                    reader.Close();
                }
            }
            
            return null;
        }

        /// <summary>
        /// Checks only that the service answers with OK for this activation ID. The body is not
        /// read. This needs an ActivationServer already set on the product, because no default is
        /// applied here. Unlike the data request, no serverName parameter is sent.
        /// </summary>
        public bool TestConnection(ref StandAloneProduct newProduct)
        {
            Stream responseStream = null;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(newProduct.ActivationServer.FnoLineItemDataServerUrl + Commons.FnoLineItemDataServicePath + newProduct.ActivationID + "?apikey=" + Commons.ApiKey);
            request.Method = "GET";

            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    responseStream = response.GetResponseStream();
                }
                else
                {
                    newProduct.Message = string.Format(Properties.Resources.NoConnectionToBelviLixLicenseDataServiceExp, newProduct.ActivationServer.FnoLineItemDataServerUrl, Properties.Resources.MakeConnectionTest);
                    LMULogger.Error(string.Format("No connection to product data server in url {0}. Status code {1}", newProduct.ActivationServer.FnoLineItemDataServerUrl, response.StatusCode.ToString()));
                    return false;
                }            
            }
            catch (Exception e)
            {
                newProduct.Message = string.Format(Properties.Resources.NoConnectionToBelviLixLicenseDataServiceError, newProduct.ActivationServer.FnoLineItemDataServerUrl + Environment.NewLine, e.Message + Environment.NewLine, Properties.Resources.MakeConnectionTest);
                // Failures here are logged as warnings. The same failure is an error in
                // GetProductDataFromFLIIS.
                LMULogger.Warn(string.Format("No connection to product data server in url {0} Error: {1} ", newProduct.ActivationServer.FnoLineItemDataServerUrl + Commons.FnoLineItemDataServicePath + Environment.NewLine, e.Message));
                return false;
            }
            finally
            {
                if (responseStream != null)
                {
                    responseStream.Close();
                }
            }
            return true;
        }
    }


}
