/*
 * Holds one part as XML attributes (name, id, short name, quantity) plus a list of "param"
 * elements. The short-name string is turned into the ShortPartName enum at construction, and the
 * id comes from that enum. Two parts are equal when their short name matches and their parameter
 * lists hold equal items in the same order. Name, PartID and Quantity play no part in equality or
 * hashing.
 */
using Welvidor.BelviLix.Common.Utility.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public class EKlimaxPart : IEquatable<EKlimaxPart>
    {
        /// <summary>
        /// The serializer uses this constructor, so Quantity stays 0 unless the XML sets it.
        /// </summary>
        public EKlimaxPart()
        {
            Parameters = new List<EklimaxParameter>();
        }

        public EKlimaxPart( String name, String shortName )
        {
            Name = name;
            // EnumUtils.EnumValue maps the short-name string onto ShortPartName, and PartID then
            // takes that enum member's underlying integer value.
            PartShortName = EnumUtils.EnumValue<ShortPartName>( shortName );
            PartID = ( int )PartShortName;
            Parameters = new List<EklimaxParameter>();
            Quantity = 1;
        }

        [XmlAttribute( AttributeName = "name" )]
        public String Name { get; set; }

        [XmlAttribute( AttributeName = "partID" )]
        public Int64 PartID { get; set; }

        [XmlAttribute( AttributeName = "partShortName" )]
        public ShortPartName PartShortName { get; set; }

        [XmlAttribute( AttributeName = "quantity" )]
        public Int32 Quantity { get; set; }

        [XmlElement( ElementName = "param", IsNullable = false )]
        public List<EklimaxParameter> Parameters { get; set; }

        public void AddParameter( string paramName, Double value )
        {
            Parameters.Add( new EklimaxParameter( paramName, value ) );
        }

        public override Boolean Equals( Object obj )
        {
            if( obj == null )
            {
                return false;
            }
            EKlimaxPart part = obj as EKlimaxPart;
            return Equals( part );
        }

        public Boolean Equals( EKlimaxPart other )
        {
            if( other == null )
            {
                return false;
            }

            Boolean equals = false;
            // The assignment inside the condition is intended: equals keeps the short-name result,
            // and the parameters are compared only when the short names match.
            if( equals = PartShortName.Equals( other.PartShortName ) )
            {
                // SequenceEqual depends on order and on EklimaxParameter's own Equals, so the same
                // parameters in a different order count as unequal.
                equals = Parameters.SequenceEqual( other.Parameters );
            }

            return ( equals );
        }

        public override Int32 GetHashCode()
        {
            // The hash is built from the short name's description and the parameters joined by
            // commas, so it tracks the same fields that Equals compares.
            String val = EnumUtils.Description( PartShortName ) + String.Join( ",", Parameters );
            return val.GetHashCode();
        }
    }
}
