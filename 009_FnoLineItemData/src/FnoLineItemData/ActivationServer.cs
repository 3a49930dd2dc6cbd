using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;


namespace FnoLineItemData
{
    /// <summary>
    /// Stores activation server name, url, and Fno Line Item Data server name
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(ElementName = "ActivationServer")]
    public class ActivationServer : ISerializable
    {
        /// <summary>
        /// Empty constructor
        /// </summary>
        public ActivationServer() { }

        /// <summary>
        /// Constructor
        /// </summary>
        public ActivationServer(string serverName, string url, string fnoLineItemDataServiceUrls)
        {
            // The argument named fnoLineItemDataServiceUrls is stored unchanged as the single
            // FnoLineItemDataServerUrl value.
            ActivationServerName = serverName;
            ActivationServerUrl = url;
            FnoLineItemDataServerUrl = fnoLineItemDataServiceUrls;
        }

        /// <summary>
        /// Returns ActivationServerName
        /// </summary>
        public string ActivationServerName
        {
            get;
            set;
        }

        /// <summary>
        /// Returns ActivationServerUrl
        /// </summary>
        public string ActivationServerUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Returns FnoLineItemDataServerUrl
        /// </summary>
        public string FnoLineItemDataServerUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Returns comma-separated list of strings representing content of this instance
        /// </summary>
        /// <returns>list of strings</returns>
        public override string ToString()
        {
            // Null or empty fields become empty strings and the others are trimmed, so the result
            // always has exactly two commas; three null fields give ",,".
            return (!string.IsNullOrEmpty(ActivationServerName) ? ActivationServerName.Trim() : string.Empty) + "," +
                (!string.IsNullOrEmpty(ActivationServerUrl) ? ActivationServerUrl.Trim() : string.Empty) + "," +
                (!string.IsNullOrEmpty(FnoLineItemDataServerUrl) ? FnoLineItemDataServerUrl.Trim() : string.Empty);
        }

        /// <summary>
        /// Adds ActivationServerName, ActivationServerUrl and FnoLineItemDataServerUrl to the serialization info
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These three key names are the ones written to SerializationInfo, so any code reading
            // the values back has to use the same names.
            info.AddValue("ActivationServerName", ActivationServerName);
            info.AddValue("ActivationServerUrl", ActivationServerUrl);
            info.AddValue("FnoLineItemDataServerUrl", FnoLineItemDataServerUrl);

        }

        /// <summary>
        /// Tests whether this instance represents an empty activation server
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsEmpty()
        {
            // Only the server name is checked, so an instance with URLs set but no name still
            // counts as empty.
            return string.IsNullOrEmpty(ActivationServerName);
        }

        /// <summary>
        /// Checks if attributes of server and this instance are the same
        /// </summary>
        public bool Equals(ActivationServer server)
        {
            // An instance with any null field is never equal to anything, not even to itself or to
            // a copy with the same nulls.
            if(ActivationServerUrl == null || ActivationServerName == null || FnoLineItemDataServerUrl == null)
            {
                return false;
            }
            // The comparison is ordinal and case-sensitive and does not trim, unlike ToString;
            // passing a null server throws NullReferenceException here.
            return ActivationServerUrl.Equals(server.ActivationServerUrl) && 
                ActivationServerName.Equals(server.ActivationServerName) && 
                FnoLineItemDataServerUrl.Equals(server.FnoLineItemDataServerUrl);
        }
    }
}
