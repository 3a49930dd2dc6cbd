/*
 * Abstract base for the solar tree nodes, giving them a shared description and identity-based
 * equality. Each instance gets a new GUID that is never serialized, so reloaded nodes carry fresh
 * identities.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ConfigurationFileManager.Models.Solar
{
    public abstract class CSolarItem : IXmlObject
    {
        private String uniqId;

        [XmlIgnore]
        public abstract IList<IXmlObject> SubItems { get; }
        
        public abstract Boolean AddChild(IXmlObject toAdd);
        public abstract Boolean Remove(IXmlObject toRemove);               

        protected CSolarItem()
        {
            this.uniqId = Guid.NewGuid().ToString();
        }
                
        public String Description { get; set; }

        protected String UniqId { get { return this.uniqId; } }

        /// <summary>
        /// Two items are equal only when they share a GUID, so equal codes or descriptions do not
        /// make items equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CSolarItem)
            {
                CSolarItem tmp = obj as CSolarItem;
                return UniqId.Equals(tmp.UniqId);
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return UniqId.GetHashCode();
        }
    }
}
