/*
 * Stores elbow and branch angle lists for XML, with each Angle holding a double that is written as
 * an invariant-culture string with two decimals. The double-list properties convert to and from
 * those Angle lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
	public class Angle
	{
	public Angle()
		{
			Value = 0;
		}

		// Constructor for inline Angle values
		public Angle( double angle )
		{
			Value = angle;
		}

		[XmlIgnore()]
		public double Value { get; set; }

		[XmlAttribute(AttributeName = "angle")]
		public string StrAngle
		{
			get
			{
				// Rounds to two places with a dot separator in any culture, e.g. 22.5 becomes
				// "22.50".
				string stringAngle = string.Format( System.Globalization.CultureInfo.InvariantCulture, "{0:0.00}", Value );
				return stringAngle;
			}

			set
			{
				if ( value != null )
				{
					double val = 0;
					// Only a decimal point is allowed, so signs, thousands separators or exponents
					// fail to parse and Value keeps its old value; null is ignored the same way.
					var style = System.Globalization.NumberStyles.AllowDecimalPoint;

					if (double.TryParse( value, style, System.Globalization.CultureInfo.InvariantCulture, out val ))
					{
						Value = val ;
					}
				}
			}
		}

	public override string ToString()
		{
			return StrAngle;
		}
	}


	[System.Xml.Serialization.XmlRoot(ElementName="ConnectionToolSettings")]
	public class ConnectionToolSettings : SerializeXmlBase
	{
		public ConnectionToolSettings() : base()
		{
			ElbowAngles = new List<Angle>();
			BranchAngles = new List<Angle>();
		}

		[XmlArray( "ElbowAngles", IsNullable = false ), XmlArrayItem( "Angle", typeof( Angle ) )]
		public List<Angle> ElbowAngles { get; set; }

		[XmlArray( "BranchAngles", IsNullable = false ), XmlArrayItem( "Angle", typeof( Angle ) )]
		public List<Angle> BranchAngles { get; set; }

		[XmlIgnore()]
		public List<double> ElbowAnglesDoubleList
		{
			get
			{
				List<double> list = new List<double>();
				foreach (var item in ElbowAngles)
				{
					list.Add( item.Value );
				}

				return list;
			}

			// Appends to ElbowAngles instead of replacing it; call Clear first to replace the
			// list.
			set 
			{
				foreach (var item in value)
				{
					ElbowAngles.Add( new Angle( item ) );
				}
			}
		}


		[XmlIgnore()]
		public List<double> BranchAnglesDoubleList
		{
			get
			{
				List<double> list = new List<double>();
				foreach (var item in BranchAngles)
				{
					list.Add( item.Value );
				}

				return list;
			}

			set
			{
				foreach (var item in value)
				{
					BranchAngles.Add( new Angle( item ) );
				}
			}
		}


		public void Clear()
		{
			ElbowAngles.Clear();
			BranchAngles.Clear();
		}
	}
}
