using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Security.Principal;
using System.Xml.Serialization;
using System.IO;
using MagiQpdSrv;
using System.Windows;
using Microsoft.Win32;
using System.Security.Cryptography;
using QProductBrowse.Interfaces;



namespace QProductBrowse.Common
{
    /// <summary>
    /// Common static utilities used with the QD browser implementation.
    /// </summary>
    internal static class CCommonUtils
    {
        public static string getLanguageCode(int langNo)
        {
            // Any language id not listed falls back to English.
            switch (langNo)
            {
                case 1512: return "en"; // English/International
                case 1516: return "es"; // Spanish
                case 1517: return "it"; // Italiano
                case 1513: return "de"; // Deutch
                case 1515: return "fr"; // French
                case 1528: return "ru"; // Russian
                case 1539: return "zh-CN"; // Chinese
                default: return "en";
            }
        }
        

        
      /// <summary>
      /// Converts part class id to non-localized identifier.
      /// </summary>
      /// <param name="pcId">Part class id.</param>
      /// <returns>Non-localized part class identifier.</returns>
        public static string partClassNonLocalizedIdentifier(partClassId pcId)
      {
          // Extract token
          string pcIdStr = pcId.ToString();
          // Cuts the enum name at its first upper-case letter; if it has none, FirstOrDefault
          // gives 0 and the whole name is returned.
          int pos = pcIdStr.ToCharArray().Where(
              ch => char.IsUpper(ch)).Select(ch => pcIdStr.IndexOf(ch)).FirstOrDefault();
          return pcIdStr.Substring(pos);
      }

        public static string disciplineNonLocalizedIdentifier(disciplineId disId)
        {
            string disStr = disId.ToString();
            // Takes the text after the first underscore and turns the remaining underscores into
            // spaces; without an underscore, pos becomes 1 and the first character is dropped.
            int pos = disStr.ToCharArray().Where(ch => ch == '_').Select(ch => disStr.IndexOf(ch)).FirstOrDefault();
            pos = pos + 1;
            return disStr.Substring(pos).Replace('_', ' ');
        }

        /// <summary>
        /// Determines if a part class id is used in piping domain.
        /// </summary>
        /// <param name="pcId"></param>
        /// <returns></returns>
        public static Boolean isPipepartPartClass(partClassId pcId)
        {
            switch ((int)pcId)
            {
                // 300: Piping
                case 321:
                case 322:
                case 323:
                case 324:
                case 325:
                case 326:
                case 327:
                case 328:
                case 329:
                case 331:
                case 332:
                case 361:
                case 362:
                case 363:
                case 364:
                case 365:
                case 366:
                case 367:
                case 368:
                case 369:
                case 370:
                    return true;

		    default:
			    return false;
            }
        }

        /// <summary>
        /// Determines if a part class id is used in ventilation domain.
        /// </summary>
        /// <param name="pcId"></param>
        /// <returns></returns>
        public static Boolean isDuctpartPartClass(partClassId pcId)
        {
            // 100: Ducting
            switch ((int)pcId)
            {
                case 101:
                case 102:
                case 103:
                case 104:
                case 105:
                case 106:
                case 107:
                case 108:
                case 110:
                case 111:
                case 112:
                case 120:
                case 121:
                case 122:
                case 123:
                case 124:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if a part class id is used in cable tray domain.
        /// </summary>
        /// <param name="pcId"></param>
        /// <returns></returns>
        public static Boolean isCableTraypartPartClass(partClassId pcId)
        {
            // 700: Cabling
            switch ((int)pcId)
            {
                case 701:
                case 702:
                case 703:
                case 704:
                case 705:
                case 706:
                case 707:

                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if a part class id is used in conduit domain.
        /// </summary>
        /// <param name="pcId"></param>
        /// <returns></returns>
        public static Boolean isConduitpartPartClass(partClassId pcId)
        {
            if (731 == (int)pcId ||
                732 == (int)pcId ||
                733 == (int)pcId ||
                734 == (int)pcId ||
                735 == (int)pcId ||
                736 == (int)pcId)
              {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates SHA hash from string.
        /// </summary>
        /// <param name="source">String to hash.</param>
        /// <returns>Hash value.</returns>
        public static string createHash(string source)
        {
            // Create sha256 hash.
            var sha = SHA256.Create().ComputeHash(
                Encoding.UTF8.GetBytes(source));
            
            StringBuilder sb = new StringBuilder();
            foreach (var byt in sha)
            {
                // Two lowercase hex digits per byte, so a SHA-256 hash becomes a 64-character
                // string.
                sb.Append(byt.ToString("x2"));
            }
            return sb.ToString();
        }

        #region Error log magic

        /// <summary>
        /// Logs exception into disk.
        /// </summary>
        /// <param name="ex">Exception to log.</param>
        /// <returns>True if logging succeeded, false otherwise.</returns>
        public static Boolean logException(Exception ex)
        {
            string fp = System.IO.Path.GetTempPath();
            if (String.IsNullOrEmpty(fp))
            {
                return false;
            }

            // One log file per day, and entries are appended to it.
            string filename = DateTime.Now.ToString("yyyy-MM-dd") + "_MC_Product_Browser_err.log";
            fp = fp + filename;
            try
            {
                // Write error data to log file
                StreamWriter w = File.AppendText(fp);

                w.Write("\r\nLog Entry : ");
                w.WriteLine("{0} / {1}", DateTime.Now.ToLongTimeString(),
                    DateTime.Now.ToLongDateString());
                w.WriteLine("  :");
                w.WriteLine("  : - Exception -");
                w.WriteLine("  : {0}", ex.GetType().Namespace + "." +
                    ex.GetType().Name);
                w.WriteLine("  : {0}", ex.Message);
                w.WriteLine("  : {0}", ex.StackTrace);

                if (ex.InnerException != null)
                {
                    w.WriteLine("    :");
                    w.WriteLine("    : - Inner exception -");
                    w.WriteLine("    : {0}", ex.InnerException.GetType().Namespace + "." +
                        ex.InnerException.GetType().Name);
                    w.WriteLine("    : {0}", ex.InnerException.Message);
                    w.WriteLine("    : {0}", ex.InnerException.StackTrace);
                }

                w.WriteLine("  :");
                w.WriteLine("  : - Call stack -");
                w.WriteLine("  : {0}", new StackTrace().ToString());

                w.WriteLine("------------------------------------------------------------------------------------");

                w.Close();
                return true;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                return false;
            }
        }

        #endregion


        #region Localization helpers

        /// <summary>
        /// Resolves localized name from systemtypeid using resource strings.
        /// </summary>
        /// <param name="sysId">System type if to localize.</param>
        /// <returns>Localized string</returns>
        public static string localizedSystemName(systemTypeId sysId)
        {
            switch (sysId)
            {
                case systemTypeId.SYSTEMTYPEID_AIR_SUPPLY:
                    return Properties.Resources.System_SupplyAir;
                case systemTypeId.SYSTEMTYPEID_AIR_EXTRACT:
                    return Properties.Resources.System_Exhaust;
                default:
                    return Properties.Resources.System_default;
            }
        }


        /// <summary>
        /// Resolves localized name from processid using resource strings.
        /// </summary>
        /// <param name="prId">Processid to localize.</param>
        /// <returns>Localized string</returns>
        public static string localizedProcessName(processId prId)
        {
           switch (prId)
           {
               case processId.PROCID_DEF: return Properties.Resources.Process_General;
               case processId.PROCID_SYSVENT: return Properties.Resources.Process_Ventilation;
               case processId.PROCID_HEATING: return Properties.Resources.Process_Heating;
               case processId.PROCID_COOLING: return Properties.Resources.Process_Cooling;
               case processId.PROCID_SYSMECH_SUP: return localizedSystemName(systemTypeId.SYSTEMTYPEID_AIR_SUPPLY);
               case processId.PROCID_SYSMECH_EXT: return localizedSystemName(systemTypeId.SYSTEMTYPEID_AIR_EXTRACT);
               default: return Properties.Resources.Process_None;
           }
        }

#endregion


       /// <summary>
       /// Width and height are in millimetres and are converted to metres; a round connection uses
       /// width as its diameter, so 200 mm gives about 0.0314 m².
       /// </summary>
       public static double area_m2(this CConnectionSize connSize)
        {
            #region Guard clauses

            if (connSize == null)
                throw new ArgumentNullException("connSize");

            #endregion

            if (connSize.isRectangular())
            {
                return (connSize.width) / 1000d * (connSize.height / 1000d);
            }
            else
            {
                double d = (connSize.width) / 1000d;
                return Math.PI / 4 * d * d; 
            }
        }

        

        #region Registry routines

        #region Auth

        // Applies only to read from current user
        internal static string mainRegistryKey()
        {
            return (@"HKEY_CURRENT_USER" + @"\Software" + @"\Welvidor Oy");
        }

        internal static string userIdRegistryValue()
        {
            return "Id";
        }

        internal static string telemetrySwRegistryValue()
        {
            return "TelemetryEnabled";
        }

        public static bool readStringFromRegistry(string keyName, string valueName, out string value)
        {
            value = null;
            string val = null;
            try
            {
                // Get key value from the the registry.
                val = (string)Registry.GetValue(keyName, valueName, null);
                if (val != null)
                {
                    // Returns true only for a non-null value; a missing key, a missing value or
                    // any exception gives false with value set to null.
                    value = val.Clone().ToString();
                    return true;
                }
            }
            catch (Exception)
            {
                // Silently eat exception
                return false;
            }
            return false;
        }

        public static bool writeStringToRegistry(string keyName, string valueName,
            string value)
        {
            try
            {
                Registry.SetValue(keyName, valueName, value);
            }
            catch (Exception)
            {
                // Silently eat exception
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the per-user id and creates a new GUID on first use; if the registry cannot be
        /// written or read back, the result can be null or empty.
        /// </summary>
        public static string currentUserId()
        {
            string keyval = string.Empty;
            string rootKeyPath = mainRegistryKey();
            string valueName = userIdRegistryValue();

            // If this read succeded, no action is needed.
            if (readStringFromRegistry(rootKeyPath, valueName, out keyval) &&
                (!string.IsNullOrEmpty(keyval)))
            {
                return keyval;
            }

            // If weren't able to read valid user ID, we need to initialize one for the
            // user.
            if (writeStringToRegistry(rootKeyPath, valueName,
                Guid.NewGuid().ToString()))
            {
                // Just see if we get a value from registry now.
                readStringFromRegistry(rootKeyPath, valueName, out keyval);
            }
            return keyval;
        }

        #endregion

        #endregion
    }
    
}
