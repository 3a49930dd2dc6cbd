using System.Xml.Serialization;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    /// <summary>
    /// The URL build up from the base URL and page location
    /// </summary>
    public class CompositeUrl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeUrl"/> class
        /// </summary>
        public CompositeUrl()
        {
            // -1 means "no index": XML without a BaseUrlIndex attribute keeps this value, and the
            // explicit BaseUrl is used.
            BaseUrlIndex = -1;
        }

        /// <summary>
        /// Gets or sets the base URL
        /// </summary>
        [XmlAttribute]
        public string BaseUrl { get; set; }

        /// <summary>
        /// Gets or sets the base URL index pointing to particular entry in the list of base URLs
        /// </summary>
        [XmlAttribute]
        public int BaseUrlIndex { get; set; }

        /// <summary>
        /// Gets or sets the page location
        /// </summary>
        [XmlAttribute]
        public string PageUrl { get; set; }

        /// <summary>
        /// Syntax sugar, determines whether base URL is defined by index or explicit content
        /// </summary>
        [XmlIgnore]
        public bool BaseUrlByIndex => BaseUrlIndex != -1;

        /// <summary>
        /// Conditional serialization control for XML serializer
        /// </summary>
        /// <returns>True when we use base URL by content</returns>
        public bool ShouldSerializeBaseUrl()
        {
            // XmlSerializer finds ShouldSerialize methods by property name, so exactly one of
            // BaseUrl and BaseUrlIndex is written.
            return !this.BaseUrlByIndex;
        }

        /// <summary>
        /// Conditional serialization control for XML serializer
        /// </summary>
        /// <returns>True when we use base URL by index</returns>
        public bool ShouldSerializeBaseUrlIndex()
        {
            return this.BaseUrlByIndex;
        }
    }
}
