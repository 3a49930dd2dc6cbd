/*
 * Shared base for connection modules: it enables TLS, maps the host platform flags to a platform
 * id string, shows the model download error dialog, checks fan diagram ranges and runs XML and
 * JSON schema validation. Every member is virtual so that a module can override it, and no state
 * is kept between calls.
 */
using System.Collections.Generic;
using System.Net;
using System.Windows;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.Models.Ventilation;
using BelviLix.Plugins.Schemas.Json;
using BelviLix.Plugins.Schemas.Xml;

namespace BelviLix.Plugins.Application.ConnectionModule
{
    public abstract class BaseConnectionModule
    {
        private const string AutoCad = "MCACA";
        private const string Revit = "REVIT";
        private const string McRevit = "MCREVIT";

        /// <summary>
        /// Uses a bitwise OR so that any protocols already enabled stay enabled, and TLS 1.1 and
        /// 1.2 are added to them.
        /// </summary>
        public virtual void InitializeTLS()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// The checks run in order, so AutoCAD wins if more than one flag is set; with no flag set
        /// the result is an empty string.
        /// </summary>
        public virtual string GetPlatformId()
        {
            var platformData = PlatformSettings.Get();
            if (platformData.IsAutoCad) return AutoCad;
            if (platformData.IsRevitWithoutMc) return Revit;
            return platformData.IsRevitWithMc ? McRevit : string.Empty;
        }

        /// <summary>
        /// Always returns the MC Revit id, whatever the current platform flags are.
        /// </summary>
        public virtual string GetPlatformIdBelviLixForRevit()
        {
            return McRevit;
        }

        public virtual void ShowModelDownloadErrorDialog(string modelId, string httpStatusCode)
        {
            var httpStatusCodeString = string.Empty;
            // The status line is appended only when a code was given, so a null or empty code
            // leaves the message at a single line.
            if (!string.IsNullOrEmpty(httpStatusCode)) httpStatusCodeString = $"{System.Environment.NewLine}HTTP status code: {httpStatusCode}";

            MessageBox.Show($"Error: The product geometry model with name '{modelId}' could not be found.{httpStatusCodeString}",
                CustomerSpecificData.ApplicationNameAndVersion, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Both flow bounds and both pressure bounds must be positive, each max must exceed its min
        /// by more than 0.000001, and D1 must be above zero. For example FlowMin 0.5 with FlowMax
        /// 0.5000005 fails, because the gap is too small.
        /// </summary>
        public virtual bool VerifyDiagramData(AirDeviceDimData diagramData)
        {
            return diagramData.FlowMin > 0.0000001f &&
                   diagramData.FlowMax > 0.0000001f &&
                   diagramData.FlowMax > diagramData.FlowMin + 0.000001f &&
                   diagramData.DpMin > 0.0000001f &&
                   diagramData.DpMax > 0.0000001f &&
                   diagramData.DpMax > diagramData.DpMin + 0.000001f &&
                   diagramData.D1 > 0;
        }

        public virtual bool ValidateXml(string productXml, out string message)
        {
            // The message starts empty, and the validator fills it through ref only when it has
            // something to report.
            message = string.Empty;
            ProductXmlSchemaValidator validator = new ProductXmlSchemaValidator();
            return validator.ValidateWithEmbeddedSchemas(productXml, ref message);
        }

        public virtual bool ValidateXml(string productXml, List<string> schemas, out string message)
        {
            message = string.Empty;
            ProductXmlSchemaValidator validator = new ProductXmlSchemaValidator();
            return validator.ValidateWithEmbeddedSchemas(productXml, schemas, ref message);
        }

        /// <summary>
        /// The validator is built from the given schema name and schema text, and the JSON is then
        /// checked against it.
        /// </summary>
        public virtual bool ValidateJson(string schemaName, string schemaData, string json, out string message)
        {
            message = string.Empty;
            JsonSchemaValidator validator = new JsonSchemaValidator(schemaName, schemaData);
            return validator.ValidateWithEmbeddedSchemas(json, ref message);
        }
    }
}
