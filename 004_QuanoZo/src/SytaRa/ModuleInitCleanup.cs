using SytaRa;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Web.Script.Serialization;

namespace SytaRa
{
    // Acts as a wrapper for native c++ code that should be cleaned
    public class ModuleInitCleanup
    {
        /// <summary>
        /// Releases native module state; call once when the add-in shuts down.
        /// </summary>
        public static void Cleanup()
        {
            Module1.ModuleNativeCleanup();
        }
    }
}
