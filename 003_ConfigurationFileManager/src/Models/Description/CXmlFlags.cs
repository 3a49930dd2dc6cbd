/*
 * Serializes a boolean as an optional empty element. True writes an empty CodeUsesFullPath
 * element, false writes none, and reading the element back restores true.
 */
using System;
using System.Xml.Serialization;

namespace ConfigurationFileManager.Models.Description
{
    public class CXmlFlags
    {
        public String CodeUsesFullPath
        {
            get
            {
                return this.CodeUsesFullPathFlag ? String.Empty : null;
            }
            set
            {
                this.CodeUsesFullPathFlag = (value != null);
            }
        }

        [XmlIgnore]
        public Boolean CodeUsesFullPathFlag { get; set; }
    }
}
