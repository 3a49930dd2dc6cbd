/*
 * Keeps the application's license configuration as a lazily created single instance. Most settings
 * are stored as registry values under the current user, and some network server values and the
 * install folder are read from the local machine hive. Public properties convert typed values to
 * and from registry strings or integers through private helpers. Those helpers open or create
 * subkeys, log problems, and return null, -1 or false instead of throwing. Activation IDs are
 * stored as numbered values, and a separate subkey maps each ID to a comma-separated server
 * description that GetActivationServer parses. The connection flags live only in memory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FnoLineItemData;
using Microsoft.Win32;
using log4net;
using LicenseCheckUtils;

namespace MaintenanceCheck.Models
{
    public class Settings
    {
        private static Settings instance;
        /// <summary>
        /// Number of numbered ActivationId values last read or written by ActivationIDList. The
        /// setter uses it to decide how many old values to delete, and it is 0 on a new instance.
        /// </summary>
        private int activationIDCount;

        /// <summary>
        /// Subkey holding the network server address and borrow port values; it is read from the
        /// current user hive and, for the HKLM properties, from the local machine hive.
        /// </summary>
        private const string SubKeyServerData = @"Software\FLEXlm License Manager\";
        private const string LMULocationKey = @"Software\Welvidor Oy\LicenseManagementUtility";
        private const string KeyServerAddress = "BELVILIX_LICENSE_FILE";
        private const string KeyServerBorrowPort = "BELVILIX_BORROW_PORT";

        /// <summary>
        /// Current-user subkeys for the license flags and activation IDs, the
        /// activation-ID-to-server mapping, and the two stores of borrow pairs.
        /// </summary>
        private const string SubKeyLicenseData = @"Software\Welvidor Oy\License\";
        private const string SubKeyLicenseServerData = @"Software\Welvidor Oy\License\Servers";
        private const string SubKeyBorrowData = @"Software\Welvidor Oy\License\Borrow";
        private const string SubKeyBorrowPairs = @"Software\Welvidor Oy\License\BorrowPairs";

        private const string KeyUseNetworkLicenses = "UseNetworkLicenses";
        private const string KeyUseActivationServer = "UseActivationServer";

        private const string ShowUpgradeMessageKey = "ShowUpgradeMessage";

        /// <summary>
        /// Returned by NetworkLicenseBorrowPort when no parsable port is stored.
        /// </summary>
        private const int DefaultBorrowPort = 2194;

        /// <summary>
        /// Root hives passed to the helpers; a null root makes each helper return its failure value
        /// without touching the registry.
        /// </summary>
        private readonly RegistryKey currentUserRootKey = Registry.CurrentUser;
        private readonly RegistryKey localMachineRootKey = Registry.LocalMachine;

        /// <summary>
        /// Evaluated once, when the type is first used. It is passed as logMissing for local
        /// machine reads, so a missing value there is logged only while debug logging is enabled.
        /// </summary>
        private static bool debugLoggerDefined = LogManager.GetLogger(typeof(LMULogger)).IsDebugEnabled;

        private Settings()
        {
            
        }

        public static Settings Instance
        {
            // Creates the instance on first access and returns that same object afterwards.
            get { return instance ?? (instance = new Settings()); }
        }

        /// <summary>
        /// If false, then it's pointless to try to connect to the activation server
        /// </summary>
        public bool ConnectionToActivationServerWorks { get; set; }

        /// <summary>
        /// If false, then it's pointless to try to connect to the license server
        /// </summary>
        public bool ConnectionToNetworkLicenseServerWorks { get; set; }

        /// <summary>
        /// If false, then it's pointless to try to connect BelviLix license info service
        /// </summary>
        public bool ConnectionToBelviLixLicenseInfoServiceWorks { get; set; }

        /// <summary>
        /// If false, then it's pointless to try to connect line item data download service
        /// </summary>
        public bool ConnectionToLineItemDataServiceWorks { get; set; }

        /// <summary>
        /// Currently configured network license servers.
        /// </summary>
        public List<NetworkServer> NetworkServers { get; set; }

        /// <summary>
        /// Default activation server. This is the one we should use, unless specified otherwise.
        /// </summary>
        public ActivationServer GetDefaultActivationServer
        {
            get
            {
                // Builds a new object on each access, so changes a caller makes to the returned
                // server do not carry over to later reads.
                return new ActivationServer()
                    {
                        ActivationServerName = "Europe",
                        FnoLineItemDataServerUrl = "https://activation.example/",
                        ActivationServerUrl = "https://activation.example"
                    };
            }
            private set
            {

            }
        }

        /// <summary>
        /// The install folder of Lmu.
        /// </summary>
        public string InstallDir
        {
            get
            {
                try
                {
                    // Reads the local machine hive directly rather than through
                    // ReadRegistryObject. A missing key, a missing Directory value or any
                    // exception all yield null.
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(LMULocationKey);
                    if (key == null)
                        return null;

                    object directoryValue = key.GetValue("Directory");

                    if (directoryValue == null)
                    {
                        LMULogger.Debug("Registry does not have value for key: Directory");
                        return null;
                    }

                    // A non-string value makes this cast throw, and the catch below turns that
                    // into null.
                    return (string)directoryValue;
                }
                catch (Exception ex)
                {
                    LMULogger.Warn("ReadRegistryObject: " + ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Network license server address
        /// </summary>
        public string NetworkLicenseServerAddress
        {
            // A missing subkey or value reads as an empty string rather than null.
            get { return ReadRegistryObject(currentUserRootKey, SubKeyServerData, KeyServerAddress) ?? string.Empty; }
            set
            {
                // Null or empty removes the stored value instead of writing an empty string.
                if (string.IsNullOrEmpty(value))
                {
                    DeleteValueFromRegistry(currentUserRootKey, SubKeyServerData, KeyServerAddress);
                    return;
                }

                WriteRegistryObject(currentUserRootKey, SubKeyServerData, KeyServerAddress, value);
            }
        }

        /// <summary>
        /// Network license borrow port
        /// </summary>
        public int NetworkLicenseBorrowPort
        {
            get
            {
                int port;
                // Missing or non-numeric text falls back to the default. For example, no stored
                // value or "abc" gives 2194, while "27000" gives 27000.
                if (
                    !int.TryParse(ReadRegistryObject(currentUserRootKey, SubKeyServerData, KeyServerBorrowPort),
                        out port))
                    port = DefaultBorrowPort;

                return port;
            }
            set
            {
                // -1 is a sentinel that deletes the stored port, so the getter returns 2194 again
                // afterwards. Any other value, including other negatives, is written.
                if (value == -1)
                {
                    DeleteValueFromRegistry(currentUserRootKey, SubKeyServerData, KeyServerBorrowPort);
                    return;
                }

                // Stored as text, because the getter reads a string and parses it.
                string portAsText = value.ToString(CultureInfo.InvariantCulture);
                WriteRegistryObject(currentUserRootKey, SubKeyServerData, KeyServerBorrowPort, portAsText);
            }
        }

        /// <summary>
        /// Network license server address 
        /// </summary>
        public string HKLMNetworkServerAddress
        {
            get
            {
                // Read-only counterpart in the local machine hive; an absent value reads as empty.
                return ReadRegistryObject(localMachineRootKey, SubKeyServerData, KeyServerAddress,
                    debugLoggerDefined) ?? string.Empty;
            }
        }

        /// <summary>
        /// Network license borrow port 
        /// </summary>
        public int HKLMNetworkLicenseBorrowPort
        {
            get
            {
                int port;
                // Unlike the current user property, an absent or non-numeric value gives -1 rather
                // than the default port, so -1 here means no machine-wide port is stored.
                if (
                    !int.TryParse(ReadRegistryObject(localMachineRootKey, SubKeyServerData, KeyServerBorrowPort,
                        debugLoggerDefined), out port))
                    port = -1;
                return port;
            }
        }

        public bool IsUseNetworkLicensesSet
        {
            get
            {
                // True only when the value exists and unboxes to an integer other than -1. A
                // missing subkey, a missing value, a string value or a stored -1 all read as not
                // set.
                return !(ReadRegistryIntObject(currentUserRootKey, SubKeyLicenseData, KeyUseNetworkLicenses) == -1);
            }
        }

        /// <summary>
        /// True if application is configured to use network licenses.
        /// </summary>
        public bool UseNetworkLicenses
        {
            // Only a stored 1 is true; 0, any other integer and an unreadable value read as false.
            get { return ReadRegistryIntObject(currentUserRootKey, SubKeyLicenseData, KeyUseNetworkLicenses) == 1; }
            set
            {
                // Written as a registry integer, either 1 or 0, which ReadRegistryIntObject can
                // read back.
                int valueInt = value ? 1 : 0;
                WriteRegistryIntObject(currentUserRootKey, SubKeyLicenseData, KeyUseNetworkLicenses, valueInt);
            }
        }

        /// <summary>
        /// Indicates if some value for key KeyUseActivationServer exists in the registry
        /// </summary>
        public bool IsUseActivationServerSet
        {
            get
            {
                // Same test as IsUseNetworkLicensesSet: anything other than a readable integer, or
                // a stored -1, counts as not set.
                return !(ReadRegistryIntObject(currentUserRootKey, SubKeyLicenseData, KeyUseActivationServer) == -1);
            }
        }

        /// <summary>
        /// True if application is configured to use activation server.
        /// </summary>
        public bool UseActivationServer
        {
            // True only for a stored 1.
            get { return ReadRegistryIntObject(currentUserRootKey, SubKeyLicenseData, KeyUseActivationServer) == 1; }
            set
            {
                int valueInt = value ? 1 : 0;
                WriteRegistryIntObject(currentUserRootKey, SubKeyLicenseData, KeyUseActivationServer, valueInt);
            }
        }

        /// <summary>
        /// Reading/writing ShowUpgradeMessage from/to registry
        /// </summary>
        public bool ShowUpgradeMessage
        {
            get
            {
                //variable that holds value for registry
                int flag = ReadRegistryIntObject(currentUserRootKey, SubKeyLicenseData, ShowUpgradeMessageKey);

                // If somehow contains invalid value
                if (flag == -1)
                {
                    // The getter has a side effect: a missing or non-integer value is overwritten
                    // with 1 in the registry, so the message defaults to shown.
                    flag = 1;
                    WriteRegistryIntObject(currentUserRootKey, SubKeyLicenseData, ShowUpgradeMessageKey, flag);
                }

                // Any stored integer other than 1, including 0, means false.
                return (flag == 1);
            }
            set
            {
                WriteRegistryIntObject(currentUserRootKey, SubKeyLicenseData, ShowUpgradeMessageKey, value ? 1 : 0);
            }
        }

        public List<string> ActivationIDList
        {
            get
            {
                // Reads ActivationId0, ActivationId1 and so on, each name ending in a newline
                // character, until the first missing or empty value. For example, with indices 0,
                // 1 and 3 stored, only the first two are returned because index 2 ends the loop.
                // logMissing is false, so that final miss is not logged.
                var activationIDs = new List<string>();
                int count = 0;
                string activationID;
                do
                {
                    activationID = ReadRegistryObject(currentUserRootKey, SubKeyLicenseData,
                        "ActivationId" + (count++) + "\n", false);
                    if (!string.IsNullOrEmpty(activationID))
                    {
                        activationIDs.Add(activationID);
                    }
                } while (!string.IsNullOrEmpty(activationID));
                // Remembered so that a later set deletes exactly these indices.
                activationIDCount = activationIDs.Count;
                return activationIDs;
            }
            

            set
            {
                int count = 0;
                
                // Remove old activation IDs
                for (int i = 0; i < activationIDCount; i++)
                {
                    // Only indices below activationIDCount are removed. That count is 0 on a new
                    // instance until the getter or setter has run, so values at higher indices
                    // stay in place.
                    DeleteValueFromRegistry(currentUserRootKey, SubKeyLicenseData, "ActivationId" + i + "\n");
                }

                activationIDCount = 0;

                // Writes the new IDs at consecutive indices from 0, in list order, which is the
                // order and form the getter reads back.
                foreach (string activationID in value)
                {
                    WriteRegistryObject(currentUserRootKey, SubKeyLicenseData,
                        "ActivationId" + (count++) + "\n", activationID);
                    activationIDCount++;
                }
            }
        }

        /// <summary>
        /// Replaces the whole activation-ID-to-server mapping. Because the existing tree is deleted
        /// first, IDs missing from serverMapping lose their entry. Returns false only when the
        /// subkey cannot be created. A pair that fails to write is logged and skipped, and the
        /// result is still true. Exceptions from deleting or creating the subkey are not caught
        /// here.
        /// </summary>
        public bool SetServerMapping(Dictionary<string, string> serverMapping)
        {
            // Delete whole tree, incase we remove activation IDs
            if (currentUserRootKey.OpenSubKey(SubKeyLicenseServerData) != null)
                currentUserRootKey.DeleteSubKeyTree(SubKeyLicenseServerData);

            using (RegistryKey activationIDKey = currentUserRootKey.CreateSubKey(SubKeyLicenseServerData))
            {
                if (activationIDKey == null)
                {
                    LMULogger.Error("SetServerMapping failed: create sub key failed " + SubKeyLicenseServerData);
                    return false;
                }

                foreach (KeyValuePair<string, string> pair in serverMapping)
                {
                    try
                    {
                        // Null values are stored as empty strings, which GetActivationServer turns
                        // into an empty server.
                        string value = pair.Value ?? string.Empty;
                        activationIDKey.SetValue(pair.Key, value);
                    }
                    catch (Exception ex)
                    {
                        LMULogger.Error("SetServerMapping: " + ex.Message);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Queries all the activation servers from Activation IDs. There may be existing duplicates when this is used. Gets also the default 
        /// hard-coded activation server, if activations exists only to default server.
        /// </summary>
        /// <returns>Enumerable of Activation servers</returns>
        public IEnumerable<ActivationServer> GetAllActivationServers()
        {
            // The default server is first in every result. Reading ActivationIDList here also
            // refreshes activationIDCount.
            var retVal = new List<ActivationServer> { GetDefaultActivationServer };
            
            foreach (string activationID in ActivationIDList)
            {
                ActivationServer server = GetActivationServer(activationID);

                // Missing or unparsable mappings come back as empty servers and are skipped.
                if (server == null || server.IsEmpty())
                    continue;

                // If we already have information about this server, then do
                // not add it again.
                if ((retVal.Find(s => s.ActivationServerName.Equals(server.ActivationServerName))) == null)
                {
                    retVal.Add(server);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the stored text unparsed, or null when the subkey or value is missing.
        /// </summary>
        public string GetActivationServerString(string activationID)
        {
            return ReadRegistryObject(currentUserRootKey, SubKeyLicenseServerData, activationID);
        }

        public ActivationServer GetActivationServer(string activationID)
        {
            string serverString = ReadRegistryObject(currentUserRootKey, SubKeyLicenseServerData, activationID);

            if (!string.IsNullOrEmpty(serverString))
            {
                const int expectedSections = 3;
                // The stored text must split into exactly three comma-separated parts. For
                // example, "A, b, c" gives the trimmed parts "A", "b" and "c", which are passed in
                // order to the three-argument constructor.
                string[] sections = serverString.Split(',');
                
                if (sections.Length == expectedSections)
                {
                    return new ActivationServer(sections[0].Trim(), sections[1].Trim(), sections[2].Trim());
                }
            }

            // No stored value, or two or four parts, gives an empty ActivationServer, so this
            // method does not return null.
            return new ActivationServer();
        }

        public void DeleteActivationIdServerPair(string activationID)
        {
            // Deleting an ID with no mapping fails inside DeleteValueFromRegistry and is only
            // logged.
            DeleteValueFromRegistry(currentUserRootKey, SubKeyLicenseServerData, activationID);
        }

        public bool SaveBorrowPair(string activationID, string serverName)
        {
            // Always writes under the Borrow subkey, which is the one GetBorrowServer and
            // RemoveBorrowPair use when useNewKeys is false. Returns false when the subkey cannot
            // be created or the write throws.
            using (RegistryKey key = currentUserRootKey.CreateSubKey(SubKeyBorrowData))
            {
                if (key == null)
                {
                    LMULogger.Error("SaveBorrowPair failed: create sub key failed " + activationID + "\\" + serverName);
                    return false;
                }

                try
                {
                    key.SetValue(activationID, serverName);
                    return true;
                }
                catch (Exception ex)
                {
                    LMULogger.Error("SaveBorrowPair: " + ex.Message);
                    return false;
                }
            }
        }

        public bool RemoveBorrowPair(bool useNewKeys, string activationID)
        {
            // useNewKeys selects the BorrowPairs subkey; otherwise the Borrow subkey is used.
            var subKey = useNewKeys ? SubKeyBorrowPairs : SubKeyBorrowData;
            return RemoveBorrowPair(subKey, activationID);
        }

        public string GetBorrowServer(bool useNewKeys, string activationID)
        {
            LMULogger.Debug("GetBorrowServer for " + activationID + Environment.NewLine + "Use new keys: " +
                           useNewKeys);
            var subKey = useNewKeys ? SubKeyBorrowPairs : SubKeyBorrowData;
            return GetBorrowServer(subKey, activationID);
        }

        private bool RemoveBorrowPair(string subKey, string activationID)
        {
            DeleteValueFromRegistry(currentUserRootKey, subKey, activationID);
            // Reports true in every case, because DeleteValueFromRegistry catches and logs its own
            // failures.
            return true;
        }

        private string GetBorrowServer(string subKey, string activationID)
        {
            // Returns null when the subkey or the value is missing.
            return ReadRegistryObject(currentUserRootKey, subKey, activationID);
        }


        /// <summary>
        /// Deletes given value from registry.
        /// </summary>

        private void DeleteValueFromRegistry(RegistryKey rk, string subKey, string deleteValueName)
        {
            if (rk == null)
                return;

            try
            {
                // CreateSubKey opens the subkey for writing and creates it if it does not exist,
                // so a delete on a missing path leaves an empty subkey behind.
                using (RegistryKey key = rk.CreateSubKey(subKey))
                {
                    if (key != null)
                    {
                        // Passing true makes DeleteValue throw for a missing value. The catch
                        // below logs that as an error, so callers never see a failure.
                        key.DeleteValue(deleteValueName, true);
                    }
                }
            }
            catch (Exception ex)
            {
                LMULogger.Error(string.Format("DeleteValueFromRegistry {0} / {1} failed: {2}", subKey, deleteValueName,
                    ex.Message));
            }
        }

        private string ReadRegistryObject(RegistryKey rk, string subKey, string keyName, bool logMissing = true)
        {
            // Returns null for a null root, a missing subkey (logged as an error), or a missing
            // value (logged at Info only when logMissing is true). A non-string value also returns
            // null, because the failed cast is caught and logged as a warning.
            if (rk == null)
                return null;

            using (RegistryKey key = rk.OpenSubKey(subKey))
            {
                if (key == null)
                {
                    LMULogger.Error("ReadRegistryObject failed: open sub key failed: " + rk.Name + "\\" + subKey);
                    return null;
                }

                try
                {
                    object check = key.GetValue(keyName);
                    if (check == null)
                    {
                        if (logMissing)
                            LMULogger.Info("Registry does not have value for key: " + rk.Name + "\\" + subKey + "\\" +
                                          keyName);
                        return null;
                    }

                    return (string)check;
                }
                catch (Exception ex)
                {
                    LMULogger.Warn("ReadRegistryObject: " + ex.Message);
                    return null;
                }
            }
        }

        private int ReadRegistryIntObject(RegistryKey rk, string subKey, string keyName)
        {
            // -1 is the result of every failure path, so callers cannot tell a stored -1 from an
            // absent or unreadable value.
            const int ret = -1;

            if (rk == null)
                return ret;

            object check;
            using (RegistryKey key = rk.OpenSubKey(subKey))
            {
                if (key == null)
                {
                    LMULogger.Error("ReadRegistryIntObject failed: open sub key failed: " + rk.Name + "\\" + subKey);
                    return ret;
                }

                try
                {
                    check = key.GetValue(keyName);
                    if (check == null)
                    {
                        LMULogger.Warn("Registry does not have value for key: " + keyName);
                        return ret;
                    }
                }
                catch (Exception ex)
                {
                    LMULogger.Error("ReadRegistryIntObject: " + ex.Message);
                    return ret;
                }
            }

            try
            {
                // The unboxing cast succeeds only for a value stored as a registry DWORD. A string
                // such as "1" fails here, is logged, and returns -1.
                return (int)check;
            }
            catch
            {
                LMULogger.Info("ReadRegistryIntObject: value in registry in not integer. Key: " + keyName);
            }

            return ret;
        }

        private bool WriteRegistryObject(RegistryKey rk, string subKey, string keyName, string value)
        {
            try
            {
                if (rk == null)
                    return false;

                // Any missing part of the subkey path is created before the value is written as a
                // string.
                using (RegistryKey key = rk.CreateSubKey(subKey, RegistryKeyPermissionCheck.Default))
                {
                    if (key == null)
                    {
                        LMULogger.Error("WriteRegistryObject failed: create sub key failed: " + rk.Name + "\\" + subKey);
                        return false;
                    }

                    key.SetValue(keyName, value);
                }

                return true;
            }
            catch (Exception ex)
            {
                LMULogger.Error("WriteRegistryObject failed: " + ex.Message + " " + ex.GetType() + " " + subKey + "\\" +
                               keyName);
                return false;
            }
        }

        private bool WriteRegistryIntObject(RegistryKey rk, string subKey, string keyName, int value)
        {
            try
            {
                if (rk == null)
                    return false;

                using (RegistryKey key = rk.CreateSubKey(subKey))
                {
                    if (key == null)
                    {
                        LMULogger.Error("WriteRegistryIntObject failed: create sub key failed " + rk.Name + "\\" +
                                       subKey);
                        return false;
                    }

                    // Passing an int stores a DWORD, which ReadRegistryIntObject can unbox back to
                    // int.
                    key.SetValue(keyName, value);
                }

                return true;
            }
            catch (Exception ex)
            {
                LMULogger.Error("WriteRegistryIntObject failed: " + ex.Message + " " + ex.GetType() + " " + subKey +
                               "\\" + keyName);
                return false;
            }
        }
    }
}
