/*
 * Records a flow direction as a pair of connector ids, from InConnectorId to OutConnectorId,
 * serialized as XML elements; the default constructor sets both to -1.
 */
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
	[XmlRoot(ElementName = "CurveFlowDirection")]
	public class CurveFlowDirection : SerializeXmlBase
	{
		public CurveFlowDirection() : base()
		{
			InConnectorId = -1;
			OutConnectorId = -1;
		}

		public CurveFlowDirection(int fromConnector, int toConnector)
			: base()
		{
			InConnectorId = fromConnector;
			OutConnectorId = toConnector;
		}

		//Public attrs
		[XmlElement(ElementName = "InConnectorId", IsNullable = false)]
		public int InConnectorId { get; set; }

		[XmlElement(ElementName = "OutConnectorId", IsNullable = false)]
		public int OutConnectorId { get; set; }
	}
}
