/*
 * Reads and writes single user fields in a small XML registration file kept under the local
 * application data folder. Every public call first resolves the directory for the application
 * identifier, caching it in the static path on first use. Read and write calls create the file
 * from the embedded template when it is missing. Both XmlGetValue and XmlWriteValue load the whole
 * document, retrying while the file is locked, and look up the named child of the RootNode
 * element. Writes rewrite the full file under a named mutex, and values pass through cryptDecrypt.
 */
#region using Directives

using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Threading;
using JaldeMex.EAP.Plugin.Properties;
using JaldeMex.EAP.Plugin.Resources;

#endregion using Directives

namespace JaldeMex.EAP.Plugin
{
    /// <summary>
    /// Contains methods to access the PRM registration file
    /// </summary>
    public static class PRMRegistrationStorageAccess
    {
        #region Attributes

        /// <summary>
        /// The path
        /// </summary>
        private static string path;

        /// <summary>
        /// The root node
        /// </summary>
        public const string RootNode = "schneiderUser";

        /// <summary>
        /// The company name node
        /// </summary>
        public const string CompanyNameNode = "companyName";

        /// <summary>
        /// The country name node
        /// </summary>
        public const string CountryNameNode = "country";

        /// <summary>
        /// The creation date node
        /// </summary>
        public const string CreationDateNode = "creationDate";

        /// <summary>
        /// The email node
        /// </summary>
        public const string EmailNode = "email";

        /// <summary>
        /// The first name node
        /// </summary>
        public const string FirstNameNode = "firstName";

        /// <summary>
        /// The federate id node
        /// </summary>
        public const string FederateIdNode = "id";

        /// <summary>
        /// The job function node
        /// </summary>
        public const string JobFunctionNode = "jobFunction";

        /// <summary>
        /// The last name node
        /// </summary>
        public const string LastNameNode = "lastName";

        /// <summary>
        /// The prferred language node
        /// </summary>
        public const string PrferredLanguageNode = "preferredLanguage";

        #endregion Attributes



        /// <summary>
        /// Registrations the file exists.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <returns></returns>
        public static bool RegistrationFileExists(string applicationId)
        {
            // Checks the fixed name PRMRegistration.xml, the same name the read and write helpers
            // open. CreateFileIfNotExist instead builds the name from
            // Settings.Default.RegistrationFileName, so the file it creates is found here only
            // when that setting holds the same name.
            SetDirectoryPath(applicationId);
            FileInfo fileInfo = new FileInfo(Path.Combine(path, "PRMRegistration.xml"));
            return fileInfo.Exists;
        }

       
        /// <summary>
        /// Sets the directory path.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        private static void SetDirectoryPath(string applicationId)
        {
            // The path is resolved only once per process: after the first call, any other
            // applicationId reuses the first directory.
            if (string.IsNullOrEmpty(path))
                path = GetRegistrationDirectory(applicationId);
        }


        /// <summary>
        /// Creates the file if not exist.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <exception cref="System.Security.SecurityException"></exception>
        /// <exception cref="System.IO.IOException"></exception>
        private static void CreateFileIfNotExist(string applicationId)
        {
            SetDirectoryPath(applicationId);
            try
            {
                // Only a missing file is created; an existing file, even an empty or damaged one,
                // is left for the loaders to handle.
                FileInfo fileInfo = new FileInfo(Path.Combine(path, Settings.Default.RegistrationFileName));

                if (!fileInfo.Exists)
                {
                    if (!fileInfo.Directory.Exists)
                    {
                        fileInfo.Directory.Create();
                    }
                    FileStream fs = fileInfo.Create();

                    // Later writes succeed only if this template contains the RootNode element,
                    // because XmlWriteValue adds nothing to a document without it.
                    fs.Write(Properties.Resources.RegistrationTemplate, 0, Properties.Resources.RegistrationTemplate.Length);

                    fs.Flush();
                    fs.Close();
                }

            }
            catch (System.Security.SecurityException)
            { }
            catch (System.IO.IOException)
            {
                // A SecurityException is swallowed, so the caller continues without a file, while
                // an IOException is rethrown to the caller.
                throw;
            }
        }

        /// <summary>
        /// Reads the value.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <returns></returns>
        public static string ReadValue(string applicationId, string valueName)
        {
            CreateFileIfNotExist(applicationId);
            // A missing file or field yields the default passed here instead of null.
            string value = XmlGetValue(valueName, "");

            return cryptDecrypt(value);
        }


        /// <summary>
        /// HElps to retrieve xml data from the XmlNode specified
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultResult"></param>
        /// <returns></returns>
        private static string XmlGetValue(string name, string defaultResult)
        {
            FileInfo fi = new FileInfo(Path.Combine(path, "PRMRegistration.xml"));
            if (fi.Exists)
            {
                try
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs are ignored and character checking is off, so documents with DTD
                    // declarations or with characters invalid in XML still load through this
                    // reader.
                    settings.DtdProcessing = DtdProcessing.Ignore;
                    settings.CheckCharacters = false;
                    XmlReader reader = XmlReader.Create(fi.FullName, settings);
                    XmlDocument xdoc = new XmlDocument();

                    bool loaded = false;
                    // An IOException, such as when another process holds the file, makes the loop
                    // wait 200 ms, reopen the reader and try again; the loop repeats until a load
                    // succeeds.
                    while (!loaded)
                    {
                        try
                        {
                            try
                            {
                                xdoc.Load(reader);
                            }
                            catch (XmlException xe)
                            {
                                //the deliver server generate with '\n\r', so that this error will arise.
                                //Create an xml without '\n\r'
                                xdoc = new XmlDocument();
                                // When the configured reader rejects the content, the file is
                                // parsed again by path with default settings; an IOException from
                                // this reload is caught by the outer handler and retried like the
                                // first attempt.
                                xdoc.Load(fi.FullName);
                                System.Diagnostics.Debug.Print(CompositeApplicationResource.resXmlReadingException + xe.StackTrace);
                            }
                            loaded = true;
                        }
                        catch (IOException)
                        {
                            Thread.Sleep(200);
                            reader.Close();
                            reader = XmlReader.Create(fi.FullName, settings);
                        }
                    }
                    reader.Close();

                    // The // query finds the RootNode element at any depth, and only its direct
                    // child named by name is read.
                    XmlNode xnLogs = xdoc.SelectSingleNode(string.Format("//{0}", RootNode));
                    if (xnLogs != null)
                    {
                        // For PRM the user details are not encrypted, therefore the decrypt function must not be used.
                        XmlNode xn = xnLogs.SelectSingleNode(name);
                        if (xn != null)
                        {
                            return xn.InnerText;
                        }
                    }
                }
                catch (XmlException xe)
                {

                    // A document that fails both loads ends here, and the default is returned.
                    System.Console.Write(xe.ToString());

                }
            }
            return defaultResult;
        }



        /// <summary>
        /// Writes the value.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <param name="value">The value.</param>
        public static void WriteValue(string applicationId, string valueName, string value)
        {
            CreateFileIfNotExist(applicationId);
            // The value passes through cryptDecrypt before writing, as in ReadValue, so the stored
            // text equals the input.
            XmlWriteValue(valueName, cryptDecrypt(value));

        }


        /// <summary>
        /// Writes a value into the registration file.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        private static void XmlWriteValue(string name, string value)
        {
            FileInfo fi = new FileInfo(Path.Combine(path, "PRMRegistration.xml"));
            // When the file doesn't exist, nothing is written and no mutex is taken.
            if (fi.Exists)
            {
                #region Check Lock
                //Check Lock for multi-thread
                Mutex mut = null;
                bool exists = false;
                bool itIsMe = false;
                try
                {
                    // Opening fails when the named mutex doesn't exist yet; the code then creates
                    // it and requests initial ownership.
                    mut = Mutex.OpenExisting("MutexRegistration");
                }
                catch (WaitHandleCannotBeOpenedException)
                {
                    exists = true;
                }
                if (exists)
                {
                    mut = new Mutex(true, "MutexRegistration", out itIsMe);
                }
                // itIsMe is true only when this call created the mutex and so already owns it. In
                // every other case WaitOne blocks until the current owner releases it, which
                // serializes writers across processes on the machine.
                if (!itIsMe)
                {
                    mut.WaitOne();
                }
                #endregion

                try
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.DtdProcessing = DtdProcessing.Ignore;
                    settings.CheckCharacters = false;
                    XmlReader reader = XmlReader.Create(fi.FullName, settings);
                    XmlDocument xdoc = new XmlDocument();
                    bool loaded = false;
                    while (!loaded)
                    {
                        try
                        {
                            try
                            {
                                xdoc.Load(reader);
                            }
                            catch (XmlException xe)
                            {
                                //the deliver server generate with '\n\r', so that this error will arise.
                                //Create an xml without '\n\r'
                                xdoc = new XmlDocument();
                                xdoc.Load(fi.FullName);
                                System.Diagnostics.Debug.Print(CompositeApplicationResource.resXmlReadingException + xe.StackTrace);
                            }
                            loaded = true;
                        }
                        catch (IOException)
                        {
                            Thread.Sleep(200);
                            reader.Close();
                            reader = XmlReader.Create(fi.FullName, settings);
                        }
                    }
                    reader.Close();

                    XmlNode xnLogs = xdoc.SelectSingleNode(string.Format("//{0}", RootNode));
                    if (xnLogs != null)
                    {
                        // An existing child is overwritten in place; otherwise a new child element
                        // is appended, so writing a field twice never duplicates it.
                        XmlNode xn = xnLogs.SelectSingleNode(name);
                        if (xn != null)
                        {
                            xn.InnerText = value;
                        }
                        else
                        {
                            XmlNode xnLog = xdoc.CreateElement(name);
                            xnLog.InnerText = value;
                            xnLogs.AppendChild(xnLog);
                        }
                        // The whole document is rewritten in UTF-8, replacing the file's previous
                        // content; nothing is written when the root element is missing.
                        XmlTextWriter xtw = new XmlTextWriter(fi.FullName, Encoding.UTF8);
                        xdoc.WriteTo(xtw);
                        xtw.Close();
                    }
                }
                catch (XmlException xe)
                {
                    System.Console.WriteLine(xe.ToString());
                }
                #region Release Mutex
                // Released after the write, or after a logged XmlException, so the next waiting
                // writer can proceed.
                mut.ReleaseMutex();
                #endregion
            }
        }


        /// <summary>
        /// Makes sure we correctly resolve the first location in which look for Registration File
        /// </summary>
        /// <param name="applicationId"></param>
        /// <returns></returns>
        private static string GetRegistrationDirectory(string applicationId)
        {
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(applicationId));

            string CompanyName = null;
            string ProductName = null;


            // GetEntryAssembly returns null when the process entry point is unmanaged, hence the
            // fallback to the calling assembly.
            Assembly entrytAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            AssemblyCompanyAttribute companyAttrib = Attribute.GetCustomAttribute(entrytAssembly, typeof(AssemblyCompanyAttribute)) as AssemblyCompanyAttribute;
            if (companyAttrib != null && !string.IsNullOrEmpty(companyAttrib.Company))
                CompanyName = companyAttrib.Company;

            AssemblyProductAttribute prodAttrib = Attribute.GetCustomAttribute(entrytAssembly, typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;
            if (prodAttrib != null && !string.IsNullOrEmpty(prodAttrib.Product))
                ProductName = prodAttrib.Product;


            // The company and product names are checked only in debug builds and don't affect the
            // directory.
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(CompanyName), "According to coding rules, the assembly attribute AssemblyCompanyAttribute must not be empty");
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(ProductName), "According to coding rules, the assembly attribute AssemblyProductAttribute should not be empty");

            // The directory is the LocalAppData folder plus a fixed subfolder and the
            // applicationId; for applicationId A it ends in \A. It is created if missing, so
            // creating the file later only has to make the file itself.
            string appDataFolder = Environment.GetEnvironmentVariable("LocalAppData");
            appDataFolder = Path.Combine(appDataFolder, "JaldeMex\\EcodialPlugin");
            DirectoryInfo di = new DirectoryInfo(Path.Combine(appDataFolder, applicationId));
            if (!di.Exists)
                di.Create();
            return di.ToString();
        }


        /// <summary>
        /// Encrypt or decrypt a string !
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static string cryptDecrypt(string s)
        {
            // Returns its argument unchanged, so ReadValue and WriteValue store and return text
            // exactly as given.
            return s;
        }
    }
}
