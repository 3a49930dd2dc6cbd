/*
 * Plain holder for the same IElecConnNodeData values that ElecConnNode exposes, with no Revit
 * element, connector or status behind them; every property is a settable auto-property.
 */
using System.Drawing;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;

namespace Welvidor.BelviLix.Features.Electrical
{
	public class ElecConnNodeTemplate : IElecConnNodeData
	{
		public string Name { get; set; }

		public string RfaName { get; set; }

		public string UserCode { get; set; }

		public string Description { get; set; }

		public string DefaultSystem { get; set; }

		public Category Category { get; set; }

		public MEPSystemClassification SystemClassification { get; set; }

		public string SymbolId { get; set; }

		public Image SymbolImage { get; set; }
	}
}
