/*
 * Groups parameter references under a numeric Id and a ParameterDomain for XML serialization. A
 * caller can ask whether the group is empty, whether it holds a given parameter, and which
 * reference comes first.
 */
using Welvidor.RevitAPI.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public class ParameterDefinition
    {
        public ParameterDefinition()
        {
            Parameters = new List<ParameterReference>();
        }

        [XmlAttribute( AttributeName = "Id" )]
        public Int32 Id { get; set; }

        [XmlAttribute( AttributeName = "Domain" )]
        public ParameterDomain Domain { get; set; }

        /// <summary>
        /// The serializer picks the element name from each item's runtime type, so one list can
        /// hold both plain and Ecodial references.
        /// </summary>
        [XmlElement( ElementName = "Parameter", Type = typeof( ParameterReference ), IsNullable = true )]
        [XmlElement( ElementName = "EcodialParameter", Type = typeof( EcodialParameterReference ), IsNullable = true )]
        public List<ParameterReference> Parameters { get; set; }

        [XmlIgnore]
        public Boolean IsEmpty
        {
            get {
                // Counts a null list as zero, so IsEmpty is true for either a null list or an
                // empty one.
                return !( ( this?.Parameters?.Count ?? 0 ) > 0 );
            }
        }

        public Boolean ContainsParameter( IParameterIdentifier param )
        {
            if( param == null )
            {
                return false;
            }

            // Matches on IdentifierString with ordinal, case-sensitive comparison, so "A1" and
            // "a1" do not match.
            return Parameters.Where( p => String.Equals( p.IdentifierString, param.IdentifierString ) ).Any();
        }

        public ParameterReference FirstOrDefault()
        {
            // Returns the first reference in list order, or null when the list is empty.
            return ( from pr in Parameters select pr ).FirstOrDefault();
        }
    }
}
