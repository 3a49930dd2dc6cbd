/*
 * Each call parses the stored schema text again with NJsonSchema, blocking on the asynchronous
 * parse, and validates the json against it. The errors are joined one per line, each prefixed with
 * the schema name, so no errors gives an empty message and a true result.
 */
using System.Linq;
using NJsonSchema;

namespace BelviLix.Plugins.Schemas.Json
{
    /// <summary>
    /// Validates json against a named JSON schema, handing on to NJsonSchema.
    /// </summary>
    public class JsonSchemaValidator
    {
        private readonly string schemaName;
        private readonly string schemaData;

        public JsonSchemaValidator(string schemaName, string schemaData)
        {
            this.schemaName = schemaName;
            this.schemaData = schemaData;
        }

        public bool ValidateWithEmbeddedSchemas(string json, ref string message)
        {
            JsonSchema schema = JsonSchema.FromJsonAsync(schemaData).GetAwaiter().GetResult();
            var errors = schema.Validate(json);
            message = string.Join("\n", errors.Select(e => schemaName + ": " + e));
            return errors.Count == 0;
        }
    }
}
