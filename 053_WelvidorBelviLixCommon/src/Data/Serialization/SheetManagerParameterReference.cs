/*
 * Pairs a parameter reference with a flag that says whether its value is copied automatically; the
 * flag is written as an attribute and the reference as a child element.
 */
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public class SheetManagerParameterReference
    {
        public SheetManagerParameterReference()
        {
            ParameterReference = null;
            AutoCopyParameterValue = false;
        }

        public SheetManagerParameterReference(ParameterReference reference, bool autoCopy)
        {
            ParameterReference = reference;
            AutoCopyParameterValue = autoCopy;
        }

        /// <summary>
        /// Because IsNullable is false, a null reference is left out of the XML rather than written
        /// as an empty nil element.
        /// </summary>
        [XmlElement(ElementName = "ParameterReference", IsNullable = false)]
        public virtual ParameterReference ParameterReference { get; set; }

        [XmlAttribute(AttributeName = "AutoCopyParameterValue")]
        public virtual bool AutoCopyParameterValue { get; set; }
    }
}
