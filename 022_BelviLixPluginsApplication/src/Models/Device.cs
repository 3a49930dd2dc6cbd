using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BelviLix.Plugins.Statistics;

namespace BelviLix.Plugins.Models.Device
{
    /// <summary>
    /// A device project (the xml of a .mde archive): the devices to install. The concrete device
    /// classes belong to the plug-ins and are handed in as known types.
    /// </summary>
    [XmlRoot("device_project")]
    public class DeviceProject
    {
        [XmlArray("devices")]
        [XmlArrayItem(ElementName = "device")]
        public List<PluginDevice> Devices { get; set; } = new List<PluginDevice>();

        /// <summary>
        /// Reads a project from the xml stream, or from the xml file when no stream is given; null
        /// when there is no such file.
        /// </summary>
        public static DeviceProject ConvertXmlToProject(string xmlFile, Stream xmlStream, List<Type> knownTypes, CustomerData.CustomerData customerData)
        {
            if (xmlStream == null && !File.Exists(xmlFile))
                return null;
            var serializer = new XmlSerializer(typeof(DeviceProject), (knownTypes ?? new List<Type>()).ToArray());
            using (Stream stream = xmlStream ?? File.OpenRead(xmlFile))
                return (DeviceProject)serializer.Deserialize(stream);
        }
    }

    /// <summary>
    /// A device of a device project, installed by its plug-in.
    /// </summary>
    public abstract class PluginDevice : IStatistics
    {
        [XmlElement("product_code")]
        public string ProductCode { get; set; }

        [XmlElement("class")]
        public string Class { get; set; }

        [XmlElement("database_file")]
        public string DatabaseFileName { get; set; }

        public abstract bool Install();

        public virtual string StatisticsProductClass() => Class;

        public virtual string StatisticsCustomClass() => string.Empty;
    }
}
