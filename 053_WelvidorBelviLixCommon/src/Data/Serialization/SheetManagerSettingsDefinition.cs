/*
 * Root settings that hold a list of parameter references; XmlElement on the list writes each item
 * directly under the root as a repeated ParametersReference element, with no wrapper element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    [XmlRoot(ElementName = "SheetManagerSettingsDefinition")]
    public class SheetManagerSettingsDefinition : SerializeXmlBase
    {
        public SheetManagerSettingsDefinition()
        {
            ParametersReference = new List<SheetManagerParameterReference>();
        }

        [XmlElement(ElementName = "ParametersReference", IsNullable = false)]
        public List<SheetManagerParameterReference> ParametersReference { get; set; }

        /// <summary>
        /// Empties the list in place and keeps the same list object.
        /// </summary>
        public void Clear()
        {
            this.ParametersReference.Clear();
        }
    }
}
