using System.Collections.Generic;

namespace BelviLix.Plugins.Application.Browser
{
    /// <summary>
    /// What the browser does with a downloaded file.
    /// </summary>
    public enum FileRule
    {
        Save,
        OpenInDefaultReader,
        NotAllowed
    }

    /// <summary>
    /// The plug-in's rule for each MIME type of a download; other types are saved.
    /// </summary>
    public class FileHandlerSettings
    {
        public Dictionary<string, FileRule> Rules { get; } = new Dictionary<string, FileRule>();

        public FileRule GetRule(string mimeType)
        {
            string contentType = (mimeType ?? string.Empty).Split(';')[0].Trim();
            return Rules.TryGetValue(contentType, out FileRule rule) ? rule : FileRule.Save;
        }
    }
}
