using System.Xml;
using System.Xml.Linq;

namespace JaldeMex.EAP.Plugin.Foliotage
{
    /// <summary>
    /// Foliotage Generator interface
    /// </summary>
    public interface IFoliotageGenerator
    {
        /// <summary>
        /// Build mode based on neutral file string
        /// </summary>
        /// <param name="neutralFileXml">neutral file string</param>
        void Build(string neutralFileXml);

        /// <summary>
        /// Build mode based on neutral file XmlDocument
        /// </summary>
        /// <param name="neutralFileXml">neutral file XmlDocument</param>
        void Build(XmlDocument neutralFileXml);

        /// <summary>
        /// Build mode based on neutral file XDocument
        /// </summary>
        /// <param name="neutralFileXml">neutral file XDocument</param>
        void Build(XDocument neutralFileXml);
    }
}
