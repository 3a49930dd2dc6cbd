/*
 * Holds the definition of one column header: a name, a description and a ColumnHeaderType, kept in
 * plain get/set properties with no checks. Any of them may therefore be left null or at its
 * default value.
 */
using System.Xml.Serialization;

namespace BrabeRex
{
    public class ColumnHeaderDef
    {
        private string m_name;
        private string m_description;
        private ColumnHeaderType m_typeDesc;

        public string Name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
            }
        }

        public string Description
        {
            get
            {
                return this.m_description;
            }
            set
            {
                this.m_description = value;
            }
        }

        public ColumnHeaderType TypeDesc
        {
            get
            {
                return this.m_typeDesc;
            }
            set
            {
                this.m_typeDesc = value;
            }
        }
    }
}
