using System.Web;

namespace JaldeMex.SRP.Integration.Core
{
    /// <summary>
    /// MIME type of a file from its extension.
    /// </summary>
    internal static class MimeType
    {
        public static string GetMIMEType(string filePath)
        {
            return MimeMapping.GetMimeMapping(filePath);
        }
    }
}
