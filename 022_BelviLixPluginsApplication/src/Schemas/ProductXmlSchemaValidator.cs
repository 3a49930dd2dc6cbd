/*
 * Builds a schema set from the assembly's embedded .xsd resources and reads the whole xml through
 * a validating reader. Validation events and well-formedness errors are gathered into one list.
 * That list is joined into message, and the result is true only when the list is empty. Passing a
 * null list of schema names means every embedded schema is used.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace BelviLix.Plugins.Schemas.Xml
{
    /// <summary>
    /// Validates product xml against the .xsd schemas embedded in this assembly (all of them, or
    /// those named).
    /// </summary>
    public class ProductXmlSchemaValidator
    {
        public bool ValidateWithEmbeddedSchemas(string xml, ref string message)
        {
            return ValidateWithEmbeddedSchemas(xml, null, ref message);
        }

        public bool ValidateWithEmbeddedSchemas(string xml, List<string> schemas, ref string message)
        {
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            Assembly assembly = typeof(ProductXmlSchemaValidator).Assembly;
            foreach (string name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xsd")))
            {
                // A resource is kept when its full manifest name ends with one of the given
                // strings. For example, "product.xsd" selects a resource named
                // "X.Schemas.product.xsd".
                if (schemas != null && !schemas.Any(s => name.EndsWith(s)))
                    continue;
                using (Stream stream = assembly.GetManifestResourceStream(name))
                    settings.Schemas.Add(null, XmlReader.Create(stream));
            }
            var errors = new List<string>();
            // With a handler attached, schema violations are recorded instead of thrown, so
            // reading continues past the first one.
            settings.ValidationEventHandler += (sender, e) => errors.Add(e.Message);
            try
            {
                // Null xml becomes empty text, which the reader rejects with an XmlException. The
                // catch records that exception as an error, like any malformed input.
                using (XmlReader reader = XmlReader.Create(new StringReader(xml ?? string.Empty), settings))
                    while (reader.Read())
                    {
                    }
            }
            catch (XmlException e)
            {
                errors.Add(e.Message);
            }
            message = string.Join("\n", errors);
            return errors.Count == 0;
        }
    }
}
