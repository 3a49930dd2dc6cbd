/*
 * Downloads a product's data as a ZIP from the cloud QPD API, unpacks its QPD, MRV and RFA entries
 * onto a ProductData, and prepares that data for insertion. HandleProductDataStreams drives the
 * download path: GetProductAttachmentStream builds the address with GetAttachmentUrl,
 * SetStreamBasedOnType passes the archive to UnzipStreams, then HandleModifications and
 * FinalizeData run before DefineUseRfa picks RFA or QPD/MRV. A separate path, TryFillDataFields to
 * FillDataFields to FillDataFieldsFromCloud, collects references lacking cloud metadata, posts
 * them with GetProductDataJson and fills the matching items from the JSON reply. Most public steps
 * rethrow an MCCException unchanged and wrap any other exception in one carrying a step-specific
 * resource code. The class keeps no state of its own; endpoints, proxy and preferences come from
 * ConfigManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RenriRix.Data;
using RenriRix.Data.PartnerApi;
using RenriRix.Enums;
using RenriRix.Exceptions;
using RenriRix.Extensions;
using RenriRix.Factories;
using RenriRix.Interfaces;
using Newtonsoft.Json;

namespace RenriRix.Handlers
{
    /// <summary>
    /// Stateless helpers; each call works only on the ProductData or ProductDataSet passed in, plus
    /// ConfigManager settings.
    /// </summary>
    public static class ProductDataHandler
    {
        /// <summary>
        /// Prepares streams that are already loaded. An MRV stream takes priority over a QPD
        /// stream. On the QPD path, size database creation wins over family database creation, and
        /// the plain additional-data step runs only when neither is requested.
        /// </summary>
        public static void FinalizeData(IDalneNexSearchProductsArgs info, ProductData data)
        {
            try
            {
                // && binds tighter than ||, so this reads as: data is null, or neither stream
                // exists, or info is null. Each case returns without doing anything.
                if (data == null || !data.HasQpdStream && !data.HasMrvStream || info == null)
                {
                    return;
                }

                if (data.HasMrvStream)
                {
                    // The flag is true on this MRV branch and false on the plain QPD branch
                    // further down.
                    QpdUtils.SetAdditionalProductData(data, true);
                }
                else if (data.HasQpdStream)
                {
                    // The size database needs a variant ID. When none is set, the product ID
                    // stands in; for example, ProductID "P1" with an empty VariantID becomes
                    // VariantID "P1" before HandleCreateSizeDatabase runs.
                    if (info.CreateSizeDatabase && string.IsNullOrEmpty(data.VariantID))
                    {
                        data.VariantID = data.ProductID;
                    }

                    if (info.CreateSizeDatabase)
                    {
                        HandleCreateSizeDatabase(info, data);
                    }
                    else if (info.CreateFamilyDatabase)
                    {
                        HandleCreateFamilyDatabase(info, data);
                    }
                    else
                    {
                        QpdUtils.SetAdditionalProductData(data, false);
                    }
                }
            }
            catch (MCCException)
            {
                // MCCExceptions from the helpers pass through, so their own resource code is kept
                // rather than replaced by ErrorFinalizeDataFailed.
                throw;
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorFinalizeDataFailed, ex, null);
            }
        }

        /// <summary>
        /// Logs the product, then delegates to QpdUtils.ApplyModifications.
        /// HandleProductDataStreams passes HasMrvStream as the flag, so an unpacked MRV is modified
        /// in place of the QPD.
        /// </summary>
        public static void HandleModifications(ProductData data, bool useMrvInsteadOfQpd = false)
        {
            try
            {
                ErrorHandler.LogError($"Handling modifications for: {data.ToShortProductInfoString()}", ErrorLevel.INFO);

                QpdUtils.ApplyModifications(data, useMrvInsteadOfQpd);
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The message uses data?. so building it cannot itself throw when data is null.
                throw MCCExceptionFactory.CreateMCCException(
                    ResourceCode.ErrorApplySelectionToolModifications,
                    ex,
                    $"ApplyModifications throw an exception. data: {data?.ToShortProductInfoString()}");
            }
        }

        /// <summary>
        /// Reached only from FinalizeData's QPD branch, after VariantID has been defaulted to
        /// ProductID.
        /// </summary>
        private static void HandleCreateSizeDatabase(IDalneNexSearchProductsArgs info, ProductData data)
        {
            try
            {
                ErrorHandler.LogError($"Handling create size database for: {data.ToShortProductInfoString()}", ErrorLevel.INFO);

                QpdUtils.CreateSizeDatabase(info, data);
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory.CreateMCCException(
                    ResourceCode.ErrorCreateSizeDatabaseFailed,
                    ex,
                    $"CreateSizeDatabase throw an exception. See log for additional details. data: {data?.ToShortProductInfoString()}");
            }
        }

        /// <summary>
        /// Reached only from FinalizeData's QPD branch, when CreateSizeDatabase is false and
        /// CreateFamilyDatabase is true.
        /// </summary>
        private static void HandleCreateFamilyDatabase(IDalneNexSearchProductsArgs info, ProductData data)
        {
            try
            {
                ErrorHandler.LogError($"Handling create family database for: {data.ToShortProductInfoString()}", ErrorLevel.INFO);

                QpdUtils.CreateFamilyDatabase(info, data);
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory.CreateMCCException(
                    ResourceCode.ErrorCreateFamilyDatabaseFailed,
                    ex,
                    $"CreateFamilyDatabase throw an exception. See log for additional details. data: {data?.ToShortProductInfoString()}");
            }
        }

        /// <summary>
        /// Writes the QPD stream to a timestamped .qpd file in the temp folder and returns its
        /// path, or null when writing fails.
        /// </summary>
        public static string SaveDataToTempFolder(IProductData data)
        {
            // The name is ProductID, plus "_" and VariantID when a variant is set.
            var name = data.ProductID + (!string.IsNullOrEmpty(data.VariantID) ? $"_{data.VariantID}" : string.Empty);
            var invalidChars = Path.GetInvalidFileNameChars();
            // Strips characters that are invalid in file names. For example, ProductID "A/B" with
            // VariantID "7" gives "A/B_7", which becomes "AB_7".
            name = new string(name.Where(c => !invalidChars.Contains(c)).ToArray());

            // The buffer is sized from the stream's full Length, cast to int, and filled by a
            // single Read call.
            var fileLength = (int) data.QpdStream.Length;
            var fileContents = new byte[fileLength];
            data.QpdStream.Read(fileContents, 0, fileLength);

            return SaveDataToTempFile(fileContents, name);
        }

        /// <summary>
        /// Every exception, including directory or write failures, is swallowed, and null is
        /// returned in its place, so callers must check for null.
        /// </summary>
        private static string SaveDataToTempFile(byte[] data, string name)
        {
            try
            {
                // GetTempPath returns a path ending in a separator, so plain concatenation yields
                // a RenriRix subfolder.
                var desiredTempDir = $"{Path.GetTempPath()}RenriRix";
                if (!Directory.Exists(desiredTempDir))
                {
                    Directory.CreateDirectory(desiredTempDir);
                }

                // The UTC time stamp is 14 digits (year through second), so saves of the same name
                // in different seconds get different files.
                var filePath = $"{desiredTempDir}\\{name}_{DateTime.UtcNow.ToString("yyyyMMddHHmmss")}.qpd";
                File.WriteAllBytes(filePath, data);
                return filePath;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the download address from the QPD API base URL. Each route is appended with no
        /// separator, so the base must already end in '/'.
        /// </summary>
        public static string GetAttachmentUrl(ProductData data, ContentType type = ContentType.QPD, ITokenProvider tokenProvider = null)
        {
            var url = ConfigManager.Endpoint.GetUrl(DalneNexUrl.QpdApi);

            switch (type)
            {
                case ContentType.QPD:
                case ContentType.MRV:
                    // QPD and MRV share one routing. The attachment route needs both manufacturer
                    // and attachment references; with ManufacturerReference "m1" and
                    // AttachmentReference "a1" the URL ends in "api/attachment/m1/a1". Otherwise
                    // it falls back to the product reference route.
                    if (!string.IsNullOrEmpty(data.ManufacturerReference) &&
                        !string.IsNullOrEmpty(data.AttachmentReference))
                    {
                        url += $"api/attachment/{data.ManufacturerReference}/{data.AttachmentReference}";
                    }
                    else if (!string.IsNullOrEmpty(data.ProductReference))
                    {
                        url += $"api/qpd/{data.ProductReference}";
                    }
                    else
                    {
                        throw MCCExceptionFactory.CreateMCCException(
                            ResourceCode.ErrorQpdReferencesMissing,
                            $"All returned QPD references where null. Download link to the QPD file cannot be created.");
                    }

                    break;
                case ContentType.RFA:
                    // RFA has no fallback route: it needs the manufacturer reference and the first
                    // RFA attachment reference, or it throws.
                    if (!string.IsNullOrEmpty(data.ManufacturerReference) &&
                        !string.IsNullOrEmpty(data.FirstRfaAttachmentRef))
                    {
                        url += $"api/attachment/{data.ManufacturerReference}/{data.FirstRfaAttachmentRef}";
                    }
                    else
                    {
                        throw MCCExceptionFactory.CreateMCCException(
                            ResourceCode.ErrorRfaReferencesMissing,
                            $"All returned RFA references where null. Download link to the RFA file cannot be created.");
                    }

                    break;
                case ContentType.ZIP:
                    if (!string.IsNullOrEmpty(data.ProductReference))
                    {
                        // TargetPlatform must already be set on data. HandleProductDataStreams
                        // assigns it just before it requests this URL.
                        url += $"api/connect/attachment/{data.ProductReference}/{data.TargetPlatform}";
                    }
                    else
                    {
                        throw MCCExceptionFactory.CreateMCCException(
                            ResourceCode.ErrorQpdReferencesMissing,
                            $"Product references where null. Download link to the ZIP file cannot be created.");
                    }

                    break;
                case ContentType.Unknown:
                default:
                    // Unknown and any unlisted type are rejected with the same resource code used
                    // for missing references.
                    throw MCCExceptionFactory.CreateMCCException(
                        ResourceCode.ErrorQpdReferencesMissing,
                        $"Unknown content type, '{type}' to be downloaded.");
            }

            // The token is added only when a token provider is given. In that case the application
            // ID in the query is always "belvilix19".
            if (tokenProvider != null)
            {
                url += $"?applicationId={"belvilix19"}&token={tokenProvider.GetToken()}";
            }

            return url;
        }

        /// <summary>
        /// Runs the full download and preparation sequence. The order matters: unpack, then modify,
        /// then finalize, then choose RFA or QPD, and finally check that the chosen stream exists.
        /// </summary>
        public static void HandleProductDataStreams(ProductData data, DalneNexConnectionInfo info, ITokenProvider tokenProvider)
        {
            if (!data.HasZipAvailableOnCloud)
            {
                // Only ZIP content on the cloud is supported here; without it the call fails
                // before any download.
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorQpdReferencesMissing, (string) null);
            }

            // Set first, because GetAttachmentUrl builds the ZIP route from TargetPlatform.
            data.TargetPlatform = info.Platform;
            var contentType = ContentType.ZIP;
            var productDataStream = GetProductAttachmentStream(data, ConfigManager.CloudApi.GetApplicationIdForDownload(info), tokenProvider, contentType);

            SetStreamBasedOnType(data, productDataStream, contentType);

            // Modification and finalization apply only to QPD or MRV content. An archive holding
            // only an RFA skips both.
            if (data.HasQpdStream || data.HasMrvStream)
            {
                HandleModifications(data, data.HasMrvStream);
                FinalizeData(info, data);
            }

            // After DefineUseRfa, UseRfa always holds a value, so .Value in the log line below
            // cannot hit a null.
            DefineUseRfa(data, info.IsBelviLixUser(), info.IsSelectionTool());

            ErrorHandler.LogError($"Using " +
                                  $"{(data.UseRfa.Value ? $"RFA (QpdRfaFileName = \"{data.QpdRfaFileName}\")" : "QPD (or MRV)")}" +
                                  $" for {data.ProductCode ?? data.ProductID} insert.", ErrorLevel.INFO);

            if (data.UseRfa != null && data.UseRfa.Value)
            {
                // UseRfa can be true without an RFA stream, for example when PreferRfa is set in
                // the registry. That combination fails here rather than at insert time.
                if (!data.HasRfaStream)
                {
                    throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRfaReferencesMissing, "RFA stream is missing.");
                }
            }

            // Whatever was chosen, some data stream must exist after unpacking, or the product
            // cannot be inserted.
            if (!data.HasDataStream)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorMissingProductData, "No data stream exists.");
            }
        }

        /// <summary>
        /// Routes a downloaded stream to its property. A ZIP is expanded instead, so its entries
        /// fill the separate QPD, MRV and RFA properties.
        /// </summary>
        private static void SetStreamBasedOnType(ProductData data, MemoryStream stream, ContentType type)
        {
            switch (type)
            {
                case ContentType.QPD:
                    data.QpdStream = stream;
                    break;
                case ContentType.MRV:
                    data.MrvStream = stream;
                    break;
                case ContentType.RFA:
                    data.RfaStream = stream;
                    break;
                case ContentType.ZIP:
                    UnzipStreams(data, stream);
                    break;
                case ContentType.Unknown:
                default:
                    throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorQpdReferencesMissing, $"Unknown content type, '{type}' to be downloaded.");
            }
        }

        /// <summary>
        /// Decides UseRfa in priority order. A BelviLix user or the selection tool forces false.
        /// Otherwise an existing UseRfa value is used, overridden to true by the PreferRfa registry
        /// setting. Only when no value is set does RFA availability decide.
        /// </summary>
        private static void DefineUseRfa(ProductData data, bool isBelviLixUse, bool isSelectionTool)
        {
            if (isBelviLixUse || isSelectionTool)
            {
                data.UseRfa = false;
                return;
            }

            bool? useRfa = data.UseRfa;

            if (ConfigManager.Registry.PreferRfa)
            {
                useRfa = true;
            }

            // Availability counts either an unpacked RFA stream or a recorded RFA file name.
            var hasRfaAvailable = data.HasRfaStream;

            if (!string.IsNullOrEmpty(data.QpdRfaFileName))
            {
                hasRfaAvailable = true;
            }

            //Force QPD usage in case we do NOT have direct RFA stream
            //but we have reference to the RFA file (most likely 2013 content).
            if (hasRfaAvailable && !data.HasRfaStream && !string.IsNullOrEmpty(data.QmodelId_2013))
            {
                // Example: no RFA stream, QpdRfaFileName "x.rfa", a non-empty QmodelId_2013,
                // UseRfa unset and PreferRfa false. Availability goes true, then back to false, so
                // UseRfa ends up false.
                hasRfaAvailable = false;
            }

            // An explicit preference, including one set by PreferRfa, wins even when no RFA is
            // available.
            if (useRfa != null)
            {
                data.UseRfa = useRfa.Value;
            }
            else
            {
                data.UseRfa = hasRfaAvailable;
            }
        }

        /// <summary>
        /// Expands the archive into the QPD, MRV and RFA properties and logs per-extension tallies
        /// of what it found.
        /// </summary>
        public static void UnzipStreams(ProductData data, MemoryStream zipStream)
        {
            try
            {
                if (zipStream == null || !zipStream.CanRead || zipStream.Length == 0)
                {
                    // A null, unreadable or empty stream raises ArgumentNullException, which the
                    // general catch below wraps as ErrorZipUnzipFailed.
                    throw new ArgumentNullException(nameof(zipStream));
                }

                // leaveOpen is false, so disposing the archive also disposes zipStream; the caller
                // cannot reuse it afterwards.
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Read, false))
                {
                    var supportedCounter = new Dictionary<string, int>();
                    var unsupportedCounter = new Dictionary<string, int>();

                    foreach (var entry in archive.Entries)
                    {
                        // Directory entries have an empty Name and are skipped, so they appear in
                        // neither tally.
                        if (string.IsNullOrEmpty(entry.Name))
                        {
                            //Directories are not supported, enumerating just supported or not files.
                            ErrorHandler.LogError("Zipped entry name is null or empty!", ErrorLevel.INFO);
                            continue;
                        }

                        var entryStream = entry.Open();

                        using (var stream = new MemoryStream())
                        {
                            entryStream.CopyTo(stream);
                            // Matching ignores case and the dot: "Part.qpd" gives "QPD". An entry
                            // with no extension gives "" and is tallied as unsupported.
                            var extension = Path.GetExtension(entry.Name).Trim('.').ToUpper();
                            switch (extension)
                            {
                                case "MRV":
                                    // Each entry gets its own MemoryStream copy. If two entries
                                    // share a type, the later one replaces the earlier one's
                                    // stream.
                                    data.MrvStream = new MemoryStream(stream.ToArray());
                                    supportedCounter.IncreaseValue(extension, 1);
                                    break;
                                case "QPD":
                                    data.QpdStream = new MemoryStream(stream.ToArray());
                                    supportedCounter.IncreaseValue(extension, 1);
                                    break;
                                case "RFA":
                                    data.RfaStream = new MemoryStream(stream.ToArray());
                                    // The first RFA file name is kept. An existing QpdRfaFileName
                                    // is never overwritten, so DefineUseRfa can treat it as
                                    // available RFA.
                                    if (string.IsNullOrEmpty(data.QpdRfaFileName))
                                    {
                                        data.QpdRfaFileName = entry.Name;
                                    }

                                    supportedCounter.IncreaseValue(extension, 1);
                                    break;
                                default:
                                    unsupportedCounter.IncreaseValue(extension, 1);
                                    break;
                            }
                        }
                    }

                    if (supportedCounter.Count > 0)
                    {
                        // Tallies are logged as "KEY x count" pairs joined by commas, such as "QPD
                        // x 1, RFA x 1".
                        var supportedMessage = string.Join(", ", supportedCounter.ToList()
                            .ConvertAll(kvp => $"{kvp.Key} x {kvp.Value}"));
                        ErrorHandler.LogError($"Product data ZIP contained the following supported file types: {supportedMessage}", ErrorLevel.INFO);
                    }

                    if (unsupportedCounter.Count > 0)
                    {
                        var unsupportedMessage = string.Join(", ", unsupportedCounter.ToList()
                            .ConvertAll(kvp => $"{kvp.Key} x {kvp.Value}"));
                        ErrorHandler.LogError($"Product data ZIP contained the following unsupported file types: {unsupportedMessage}", ErrorLevel.INFO);
                    }
                }
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorZipUnzipFailed, ex, null);
            }
        }

        /// <summary>
        /// Downloads one attachment into memory. The application ID decides how the token is sent.
        /// </summary>
        public static MemoryStream GetProductAttachmentStream(ProductData data, string applicationId, ITokenProvider tokenProvider, ContentType type = ContentType.QPD)
        {
            try
            {
                // The application ID and type are checked before a WebClient is created. These
                // ArgumentExceptions end up wrapped as ErrorQpdDownloadFailed by the last catch.
                if (string.IsNullOrEmpty(applicationId))
                {
                    throw new ArgumentException("The given application ID is null or empty.", nameof(applicationId));
                }

                if (type == ContentType.Unknown)
                {
                    throw new ArgumentException("The given content type is unknown.", nameof(type));
                }

                string url;
                var client = new WebClient();
                // Downloads go through the configured active proxy.
                client.Proxy = ConfigManager.Proxy.ActiveWebProxy;
                // Only "belvilix19" and "dalnenex" are accepted. The token goes in the query for
                // the first and in an authorization header for the second.
                switch (applicationId)
                {
                    case "belvilix":
                        throw new ArgumentException("An obsolete application ID was given as an argument.", nameof(applicationId));
                    case "belvilix19":
                        url = GetAttachmentUrl(data, type, tokenProvider);
                        break;
                    case "dalnenex":
                        url = GetAttachmentUrl(data, type);
                        DalneNexAuthenticationHandler.AddAuthorizationHeader(client, data.DalneNexTokenSchema, data.DalneNexToken);
                        break;
                    default:
                        throw new ArgumentException("An invalid application ID was given as an argument.", nameof(applicationId));
                }

                // Only the part before '?' is logged, which leaves out the query holding the
                // application ID and token.
                ErrorHandler.LogError($"Attempting to download product data stream from '{url.Split('?')[0]}'", ErrorLevel.INFO);

                var result = client.DownloadData(url);
                if (result == null)
                {
                    throw new Exception("No data downloaded");
                }

                ErrorHandler.LogError($"Downloaded {result.Length} bytes from the url.", ErrorLevel.INFO);

                // The returned stream wraps the entire downloaded byte array.
                return new MemoryStream(result);
            }
            catch (WebException webEx)
            {
                //Try to figure out the possible status code.
                var response = webEx.Response as HttpWebResponse;
                var description = response != null ? $"(HTTP {(int) response.StatusCode})" : null;

                // HTTP status is checked first. 408 and 504 map to timeout; 404, 410 and 301 map
                // to missing data; 429 maps to downloads exhausted. Any other status falls through
                // to the WebExceptionStatus switch below.
                if (response != null)
                {
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.RequestTimeout:
                        case HttpStatusCode.GatewayTimeout:
                            throw MCCExceptionFactory.CreateMCCException(
                                ResourceCode.ErrorQpdDownloadFailedTimeout,
                                description,
                                webEx);
                        case HttpStatusCode.NotFound:
                        case HttpStatusCode.Gone:
                        case HttpStatusCode.MovedPermanently:
                            throw MCCExceptionFactory.CreateMCCException(
                                ResourceCode.ErrorQpdDownloadFailedMissingData,
                                description,
                                webEx);
                        case (HttpStatusCode) 429:
                            throw MCCExceptionFactory.CreateMCCException(
                                ResourceCode.ErrorDownloadsExhausted,
                                description,
                                webEx);
                    }
                }

                // A server error reply such as HTTP 500 carries status ProtocolError, so it
                // reaches the default case and becomes the generic download failure with "(HTTP
                // 500)" as its description.
                switch (webEx.Status)
                {
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.ReceiveFailure:
                    case WebExceptionStatus.SendFailure:
                    case WebExceptionStatus.PipelineFailure:
                    case WebExceptionStatus.ConnectionClosed:
                        throw MCCExceptionFactory.CreateMCCException(
                            ResourceCode.ErrorQpdDownloadFailedNetworkError,
                            description,
                            webEx);
                    case WebExceptionStatus.Timeout:
                        throw MCCExceptionFactory.CreateMCCException(
                            ResourceCode.ErrorQpdDownloadFailedTimeout,
                            description,
                            webEx);
                    case WebExceptionStatus.RequestProhibitedByProxy:
                        throw MCCExceptionFactory.CreateMCCException(
                            ResourceCode.ErrorQpdDownloadFailedProxyError,
                            description,
                            webEx);
                    default:
                        throw MCCExceptionFactory.CreateMCCException(
                            ResourceCode.ErrorQpdDownloadFailed,
                            description,
                            webEx);
                }
            }
            catch (MCCException)
            {
                // MCCExceptions raised in the WebException handler above are not caught by these
                // later clauses. This clause passes through ones thrown from GetAttachmentUrl
                // unchanged.
                throw;
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory.CreateMCCException(
                    ResourceCode.ErrorQpdDownloadFailed,
                    ex,
                    $"Product data download failed, see inner exception (in log) for more details.");
            }
        }

        /// <summary>
        /// True means FillDataFields finished without throwing, even when no item needed data. Null
        /// or empty sets and every failure give false, and failures are logged rather than thrown.
        /// </summary>
        public static bool TryFillDataFields(ProductDataSet dataSet)
        {
            try
            {
                if (dataSet == null || !dataSet.HasProductDatas())
                {
                    return false;
                }

                FillDataFields(dataSet);

                return true;
            }
            catch (MCCException mccEx)
            {
                ErrorHandler.LogError(mccEx);
                return false;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError($"Failed to fill product data fields from Cloud. {ex}", ErrorLevel.INFO);
                return false;
            }
        }

        /// <summary>
        /// No MCCException pass-through here: any exception, MCC or not, is wrapped under
        /// ErrorMetaDataHandling. A WebException additionally records its HTTP code when a response
        /// exists.
        /// </summary>
        public static void FillDataFields(ProductDataSet dataSet)
        {

            try
            {
                FillDataFieldsFromCloud(dataSet);
            }
            catch (WebException webEx)
            {
                //Try to figure out the possible status code.
                var response = webEx.Response as HttpWebResponse;
                var description = response != null ? $"(HTTP {(int) response.StatusCode})" : null;

                throw MCCExceptionFactory.CreateMCCException(
                    ResourceCode.ErrorMetaDataHandling,
                    description,
                    webEx,
                    $"Failed to fill product data fields from PartnerAPI.",
                    default(bool?));
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory.CreateMCCException(
                    ResourceCode.ErrorMetaDataHandling,
                    ex,
                    $"Failed to fill product data fields.");
            }
        }

        /// <summary>
        /// Fetches cloud metadata only for references reported as missing, then applies it to each
        /// item.
        /// </summary>
        private static void FillDataFieldsFromCloud(ProductDataSet dataSet)
        {
            var refGuids = GetRefGuidsWithMissingData(dataSet);
            // Nothing is requested when every item already has its data.
            if (refGuids == null || refGuids.Count == 0)
            {
                return;
            }

            string resultJson;
            var old = SynchronizationContext.Current;
            // The async call is blocked on synchronously. With the current SynchronizationContext
            // cleared, its continuations are not posted back to a context that this blocked thread
            // would have to run, which would deadlock. The finally restores the context on every
            // path.
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                resultJson = GetProductDataJson(refGuids).ConfigureAwait(false).GetAwaiter().GetResult();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(old);
            }

            if (string.IsNullOrEmpty(resultJson))
            {
                // An empty reply is an error, not a sign that no products matched.
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorGetProductMetaData, (string) null);
            }

            var result = JsonConvert.DeserializeObject<GetProductDatasResult>(resultJson);
            foreach (var pd in dataSet.ProductDataList)
            {
                // Every item is looked up, including those that were not requested. Lookups
                // returning null are skipped.
                var product = result.GetProduct(pd.ProductReference);
                if (product != null)
                {
                    pd.FillCloudData(product, true);
                }

                if (!string.IsNullOrEmpty(pd.VariantReference))
                {
                    // The variant's data is applied after the product's, so where both set a
                    // field, the variant's value is what remains.
                    product = result.GetProduct(pd.VariantReference);
                    if (product != null)
                    {
                        pd.FillCloudData(product, true);
                    }
                }
            }
        }

        /// <summary>
        /// Posts the reference GUIDs as JSON and returns the raw reply. Any failure is wrapped as
        /// ErrorGetProductMetaData.
        /// </summary>
        public static async Task<string> GetProductDataJson(HashSet<string> refGuids)
        {
            try
            {
                using (var client = new WebClient())
                {
                    var url = ConfigManager.Endpoint.GetUrl(DalneNexUrl.QpdApi);
                    // Trimming '/' avoids a double slash: a base ending "x/" becomes
                    // "x/api/products".
                    url = url.TrimEnd('/') + "/api/products";
                    client.Proxy = ConfigManager.Proxy.ActiveWebProxy;
                    client.Headers.Add("Content-Type", "application/json");
                    client.Headers.Add("Accept", "application/json");
                    // The request starts at offset 0 (From) and lists every GUID from the set.
                    var payloadData = JsonConvert.SerializeObject(new GetProductDatasArgs
                    {
                        From = 0,
                        ProductReferenceGuids = refGuids
                    });
                    // UploadStringTaskAsync sends a POST by default; the WebClient is disposed
                    // only after the reply arrives.
                    return await client.UploadStringTaskAsync(url, payloadData).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorGetProductMetaData, ex, null);
            }
        }

        /// <summary>
        /// Returns null for a null or empty set. Otherwise returns the distinct product and variant
        /// references whose cloud data is missing.
        /// </summary>
        private static HashSet<string> GetRefGuidsWithMissingData(ProductDataSet dataSet)
        {
            if (dataSet == null || !dataSet.HasProductDatas())
            {
                return null;
            }

            var result = new HashSet<string>();
            foreach (ProductData pd in dataSet.ProductDataList)
            {
                if (string.IsNullOrEmpty(pd.ProductReference))
                {
                    // A single item without a product reference aborts the whole fetch.
                    // FillDataFields reports it as ErrorMetaDataHandling.
                    throw new ArgumentException("ProductData is missing product reference GUID.");
                }

                if (pd.IsMissingProductCloudData())
                {
                    // The HashSet drops duplicates, so two items sharing a product reference
                    // request it once.
                    result.Add(pd.ProductReference);
                }

                // A variant reference is requested only when one exists and its own variant data
                // is missing, independently of the product check.
                if (!string.IsNullOrEmpty(pd.VariantReference) && pd.IsMissingVariantCloudData())
                {
                    result.Add(pd.VariantReference);
                }
            }

            return result;
        }
    }
}
