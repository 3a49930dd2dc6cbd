namespace BelviLix.Plugins.Revit.SH.Commands
{
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// Enables to serialize/de-serialize Data class to XML. 
    /// All derived classes must be decorated with XMLRoot attribute!
    /// XMLSerializer needs to know what is the root XML element.
    /// </summary>
    public class SerializeXmlBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SerializeXmlBase"/> class.
        /// </summary>
        public SerializeXmlBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializeXmlBase"/> class with data.
        /// </summary>
        /// <param name="app">The appplication string</param>
        /// <param name="version">The version string</param>
        public SerializeXmlBase(string app, string version)
        {
            Application = app;
            Version = version;
            // Format starts equal to the version string.
            Format = Version;
        }

        /// <summary>
        /// Gets or sets the name of the application
        /// </summary>
        [XmlAttribute(AttributeName = "Application")]
        public string Application { get; set; }

        /// <summary>
        /// Gets or sets the XML format name
        /// </summary>
        [XmlAttribute(AttributeName = "Format")]
        public virtual string Format { get; set; }

        /// <summary>
        /// Gets or sets the version of a particular XML schema
        /// </summary>
        [XmlAttribute(AttributeName = "Version")]
        public string Version { get; set; }

        /// <summary>
        /// Serializes data from XML file. 
        /// All LibData class must be decorated with XMLRoot attribute.
        /// </summary>
        /// <typeparam name="T">The type to de-serialize</typeparam>
        /// <param name="filePath">The file path</param>
        /// <returns>The de-serialized object</returns>
        public static T FromXmlFile<T>(string filePath) where T : SerializeXmlBase
        {
            TextReader reader = null;
            // The extension comparison is case-sensitive, so a path ending in ".XML" returns null,
            // as does a missing file.
            if (File.Exists(filePath) && Path.GetExtension(filePath) == ".xml")
            {
                try
                {
                    // Only access denial is caught here; other open failures reach the caller.
                    reader = new StreamReader(filePath);
                }
                catch (System.UnauthorizedAccessException)
                {
                    return default(T);
                }

                // FromReader closes the reader.
                return FromReader<T>(reader);
            }

            return default(T);
        }

        /// <summary>
        /// Serializes data from XML string. 
        /// All Data class must be decorated with XmlRoot attribute.
        /// </summary>
        /// <typeparam name="T">The type to de-serialize</typeparam>
        /// <param name="data">The XML string containing data</param>
        /// <returns>The de-serialized class</returns>
        public static T FromXmlString<T>(string data) where T : SerializeXmlBase
        {
            // Null or empty input returns null without creating a serializer.
            if (!string.IsNullOrEmpty(data))
            {
                return FromReader<T>(new StringReader(data));
            }

            return default(T);
        }

        /// <summary>
        /// Serializes data from the text reader stream
        /// </summary>
        /// <typeparam name="T">The type to de-serialize</typeparam>
        /// <param name="reader">The text reader with XML data</param>
        /// <returns>The de-serialized object</returns>
        public static T FromReader<T>(TextReader reader) where T : SerializeXmlBase
        { 
            // The root element name must match the XmlRoot of T; otherwise Deserialize throws
            // InvalidOperationException and null is returned.
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            try
            {
                return (T)serializer.Deserialize(reader);
            }
            catch (System.InvalidOperationException)
            {
                // Malformed XML and type mismatches surface as InvalidOperationException, so
                // callers get null instead of an exception.
                return default(T);
            }
            finally
            {
                // The reader is always closed, even though the caller supplied it.
                reader.Close();
            }
        }

        /// <summary>
        /// Saves current data to XML file.
        /// All LibData class must be decorated with XMLRoot attribute.
        /// </summary>
        /// <param name="filePath">The file path</param>
        /// <returns>The operation status (successfull or not)</returns>
        public FileStatus SaveToFile(string filePath)
        {
            FileInfo fileinfo = new FileInfo(filePath);
            StreamWriter writer;

            try
            {
                // The read-only and lock checks run before the StreamWriter is created, because
                // creating it truncates an existing file.
                if (fileinfo.Exists)
                {
                    if (fileinfo.IsReadOnly)
                    {
                        return FileStatus.ReadOnly;
                    }

                    if (FileUtils.IsFileLocked(fileinfo))
                    {
                        return FileStatus.Locked;
                    }
                }

                // An existing file is overwritten, not appended to.
                writer = new StreamWriter(filePath);
            }
            catch (System.UnauthorizedAccessException)
            {
                return FileStatus.AccesNotAuthorized;
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                return FileStatus.LocationInaccessible;
            }
            catch (System.Exception)
            {
                return FileStatus.Unknown;
            }

            // Serializing GetType() instead of SerializeXmlBase writes the derived type with its
            // own XmlRoot name and members.
            XmlSerializer serializer = new XmlSerializer(this.GetType());

            // Create an XmlNamespace object named xmlnameSpace with one XmlQualifiedName object.
            XmlSerializerNamespaces xmlnameSpace = new XmlSerializerNamespaces();

            // Setting second parameter to "" will put xmlns="" option to the root tag 
            xmlnameSpace.Add(string.Empty, string.Empty);

            // The empty prefix mapping keeps the serializer from adding the default xsi and xsd
            // namespace declarations to the root.
            serializer.Serialize(writer, this, xmlnameSpace);
            writer.Close();

            return FileStatus.Success;
        }

        /// <summary>
        /// Serializes current data to XML string
        /// </summary>
        /// <param name="str">The output XML string</param>
        /// <returns>The status of the serialization operation</returns>
        public bool SaveToString(out string str)
        {
            StringWriter writer = new StringWriter();
            XmlSerializer serializer = new XmlSerializer(this.GetType());

            // Create an XmlNamespace object named xmlnameSpace with one XmlQualifiedName object.
            XmlSerializerNamespaces xmlnameSpace = new XmlSerializerNamespaces();

            // Setting second parameter to "" will put xmlns="" option to the root tag
            xmlnameSpace.Add(string.Empty, string.Empty);

            serializer.Serialize(writer, this, xmlnameSpace);
            writer.Close();
            // StringWriter keeps its text after Close, so reading it here is valid.
            str = writer.ToString();

            return true;
        }
    }
}
