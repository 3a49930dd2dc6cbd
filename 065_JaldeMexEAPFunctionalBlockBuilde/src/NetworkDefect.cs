/*
 * Holds one defect record as plain settable properties and exposes them through data-contract
 * members so it can be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Only the properties marked as data members are serialized; the private backing fields
    /// themselves are not.
    /// </summary>
    [DataContract]
    public class NetworkDefect
    {
        private CriticalityEnumeration _criticality;

        [DataMember()]
        public CriticalityEnumeration Criticality
        {
            get { return _criticality; }
            set { _criticality = value; }
        }

        private TypeEnumeration _type;

        [DataMember()]
        public TypeEnumeration Type
        {
            get { return _type; }
            set { _type = value; }
        }
        
        /// <summary>
        /// The empty-string default only applies to newly constructed instances, since data
        /// contract deserialization skips field initializers; a string missing from the payload
        /// stays null, and every setter also accepts null.
        /// </summary>
        private string _circuit = "";

        [DataMember()]
        public string Circuit
        {
            get { return _circuit; }
            set { _circuit = value; }
        }

        private string _component = "";

        [DataMember()]
        public string Component
        {
            get { return _component; }
            set { _component = value; }
        }

        private string _message = "";

        [DataMember()]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        private string _handle = "";
        [DataMember()]
        public string Handle
        {
            get { return _handle; }
            set { _handle = value; }
        }
    }
}
