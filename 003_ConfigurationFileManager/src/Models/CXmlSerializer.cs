/*
 * Writes an object tree to an XML file and reads one back with XmlSerializer. Reading reports any
 * failure as false with a null tree instead of throwing.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ConfigurationFileManager.Models
{
    public class CXmlSerializer
    {
        public static void SerializeToXML(IXmlObjectTree objTree, String filePath)
        {
            // The runtime type drives the schema, so the tree class's XmlRoot name is used for the
            // root element.
            XmlSerializer serializer = new XmlSerializer(objTree.GetType());
            TextWriter textWriter = new StreamWriter(filePath);

            XmlSerializerNamespaces deleteXmlns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps the default xsi and xsd
            // declarations off the root element.
            deleteXmlns.Add(String.Empty, String.Empty);

            serializer.Serialize(textWriter, objTree, deleteXmlns);
            textWriter.Close();
        }

        public static Boolean DeserializeFromXML(out IXmlObjectTree objTree, Type objType, String filePath)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(objType);
                XmlReaderSettings settings = new XmlReaderSettings();
                // Any DTD is skipped and no external resource is fetched while reading.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                using (TextReader textReader = new StreamReader(filePath))
                using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
                {
                    objTree = (IXmlObjectTree)serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception)
            {
                objTree = null;
                return false;
            }
            return true;
        }
    }
}
