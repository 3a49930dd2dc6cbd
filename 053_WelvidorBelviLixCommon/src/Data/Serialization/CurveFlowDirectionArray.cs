/*
 * Serializable root that wraps a list of CurveFlowDirection entries under a CurveFlowDirections
 * array element, each item named CurveFlowDirection.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
	[XmlRoot(ElementName = "CurveFlowDirectionArray")]
	public class CurveFlowDirectionArray : SerializeXmlBase
	{
		public CurveFlowDirectionArray()
			: base()
		{
			FlowDirections = new List<CurveFlowDirection>() ;
		}


		//Public attrs

		[XmlArray("CurveFlowDirections", IsNullable = false), XmlArrayItem("CurveFlowDirection", typeof(CurveFlowDirection))]
		public List<CurveFlowDirection> FlowDirections { get; set; }


		public void Clear()
		{
			FlowDirections.Clear();
		}
	}
}
