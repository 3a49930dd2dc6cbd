using System.IO;

namespace BelviLix.Plugins.Extensions
{
    public static class StreamExtensions
    {
        /// <summary>Writes the whole stream to the file (replacing it); false when that fails.</summary>
        public static bool WriteToFile(this MemoryStream stream, string path)
        {
            try
            {
                File.WriteAllBytes(path, stream.ToArray());
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
