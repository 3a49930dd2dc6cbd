/*
 * Base class for settings objects stored as XML, carrying Application, Format and Version
 * attributes on the root element. The static FromXmlFile and FromXmlString methods open a reader
 * and pass it to FromReader, which deserializes into the requested subtype and returns null on
 * failure. SaveToFile and SaveToString serialize the object's runtime type, so the properties of a
 * subclass are written as well.
 */
using Welvidor.BelviLix.Common.Utility.IO;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public class SerializeXmlBase
    {
        public SerializeXmlBase()
        {
        }

        /// <summary>
        /// Format starts equal to the version string; it is virtual so a subclass can report a
        /// different format.
        /// </summary>
        public SerializeXmlBase(string app, string version)
        {
            Application = app;
            Version = version;
            Format = Version;
        }

        [XmlAttribute(AttributeName = "Application")] public string Application { get; set; }

        [XmlAttribute(AttributeName = "Format")]
        public virtual string Format { get; set; }

        [XmlAttribute(AttributeName = "Version")] public string Version { get; set; }

        /// <summary>
        /// Constructs a settings object from a XML file.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static T FromXmlFile<T>(string filePath) where T : SerializeXmlBase
        {
            // Returns null without reading unless the file exists and its extension is .xml in any
            // letter case, for example Settings.XML.
            if (File.Exists(filePath) && Path.GetExtension(filePath).ToLower() == ".xml")
            {
                TextReader reader;
                try
                {
                    // Only a denied access returns null here; any other error while opening the
                    // file goes on to the caller.
                    reader = new StreamReader(filePath);
                }
                catch (UnauthorizedAccessException)
                {
                    return null;
                }

                return FromReader<T>(reader);
            }

            return null;
        }


        /// <summary>
        /// Constructs a settings object from a XML string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T FromXmlString<T>(string data) where T : SerializeXmlBase
        {
            // A null or empty string gives null instead of an exception from the serializer.
            if (!string.IsNullOrEmpty(data))
            {
                TextReader reader = new StringReader(data);
                return FromReader<T>(reader);
            }

            return null;
        }

        /// <summary>
        /// Constructs a settings object from a text reader.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static T FromReader<T>(TextReader reader) where T : SerializeXmlBase
        {
            // The serializer is built for T, so the root element of the input must match the
            // XmlRoot or type name of T.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            try
            {
                var retObj = (T) serializer.Deserialize(reader);
                return retObj;
            }
            catch (InvalidOperationException)
            {
                // XmlSerializer reports malformed or mismatched XML as InvalidOperationException,
                // so such input gives null; other exception types go on to the caller.
                return null;
            }
            finally
            {
                // Closes the reader on success and on failure alike, so the caller must not use it
                // again.
                reader.Close();
            }
        }

        public XmlSerializer GetSerializer()
        {
            return new XmlSerializer(GetType());
        }

        public FileStatus SaveToFile(string filePath)
        {
            try
            {
                // Creates the target folder first so that saving into a new folder works; a
                // failure here is swallowed and shows up as the writer's exception instead.
                EnsureDirectoryExists(filePath);
                TextWriter writer = new StreamWriter(filePath);
                XmlSerializer serializer = new XmlSerializer(GetType());
                // This changes the XML output to remove xmlns:xsd and xmlns:xsi.
                XmlSerializerNamespaces nameSpace = new XmlSerializerNamespaces();
                nameSpace.Add("", "");
                serializer.Serialize(writer, this, nameSpace);
                writer.Close();
                return FileStatus.Success;
            }
            catch (Exception e)
            {
                // Checked first because DirectoryNotFoundException is itself an IOException and
                // would otherwise fall into the branch below.
                if (e is DirectoryNotFoundException) return FileStatus.LocationInaccessible;

                FileInfo finfo = new FileInfo(filePath);
                if (e is UnauthorizedAccessException || e is IOException)
                {
                    // For access or IO errors the state of the file picks the status, in this
                    // order: missing, read-only, locked, and otherwise not authorized.
                    if (!finfo.Exists) return FileStatus.LocationInaccessible;

                    if (finfo.IsReadOnly) return FileStatus.ReadOnly;

                    if (FileUtils.IsFileLocked(finfo)) return FileStatus.Locked;

                    return FileStatus.AccesNotAuthorized;
                }
                return FileStatus.Unknown;
            }
        }

        public bool SaveToString(out string str)
        {
            return SaveToString(out str, null);
        }

        public bool SaveToString(out string str, Encoding encoding)
        {
            StringWriter writer = null;

            if (encoding != null)
            {
                // XmlSerializer names the writer's encoding in the XML declaration; a plain
                // StringWriter reports UTF-16.
                writer = (new StringWriterWithEncoding(encoding));
            }
            else
            {
                writer = new StringWriter();
            }

            XmlSerializer serializer = new XmlSerializer(GetType());
            // This changes the XML output to remove xmlns:xsd and xmlns:xsi.
            XmlSerializerNamespaces nameSpace = new XmlSerializerNamespaces();
            nameSpace.Add("", "");
            serializer.Serialize(writer, this, nameSpace);
            writer.Close();
            str = writer.ToString();
            // Always returns true; serialization errors throw rather than returning false.
            return true;
        }


        private bool EnsureDirectoryExists(string filePath)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
