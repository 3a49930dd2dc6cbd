using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Features.Common
{
	/// <summary>
	/// Swaps fitting's connectors in place
	/// </summary>
	public class SwapConnectors : FeatureImplementationBase
	{
		/// <summary>
		/// Takes the application only; the selection filter is built fresh on every call to Do.
		/// </summary>
		public SwapConnectors(UIApplication uiApp) : base(uiApp) {}

		public override bool Do()
		{
			CRevSelection sel = new CRevSelection(UiDocument);
			CRevCategoryFilterRule categories = new CRevCategoryFilterRule();
			categories.addCondition(BuiltInCategory.OST_DuctFitting);
			sel.filter.addRule(categories);

			CRevFittingTypeFilterRule fittingTypes = new CRevFittingTypeFilterRule();
			fittingTypes.addCondition((int)CRevFittingTypeFilterRule.FittingType.ftBend);
			fittingTypes.addCondition((int)CRevFittingTypeFilterRule.FittingType.ftReducer);
			fittingTypes.addCondition((int)CRevFittingTypeFilterRule.FittingType.ftTeeOffAxis);
			sel.filter.addRule(fittingTypes);

			// Only inline fittings can have this operation, refrigerant connectors swap requires more work,
			// so they are not automatically accepted for swapping in this situation
			CRevElementShapeFilterRule elemShape = new CRevElementShapeFilterRule(ConnectorProfileType.Round);
			elemShape.matchExactly = true;
			sel.filter.addRule(elemShape);

			// Only fittings which have only two connectors can be modified
			CRevConnectorCountFilterRule connCount =
				new CRevConnectorCountFilterRule(2, CRevConnectionState.End | CRevConnectionState.Disconnected);
			connCount.matchExactly = true;
			sel.filter.addRule(connCount);

			sel.statusBarTip = CRevString.localStr(
				(int) CommonTxtId.IDS_ConnSwapPick,
				"Select fitting which connectors you want to swap. Only two connector fittings are allowed to select.");

			// Each pass picks one fitting and commits its own transaction, so several fittings can
			// be swapped in one run and each swap undoes separately; cancelling the pick ends the
			// command with success.
			while (true)
			{
				Element element = null;
				XYZ position = null;
				Reference faceRef = null;
				// The picked face reference is needed below to tell which end of the fitting the
				// user clicked.
				element = sel.selectElementSmart(ref position, ref faceRef);
				if (element == null)
					return true;

				using (Transaction tx = new Transaction(Document))
				{
					tx.Start(CRevString.localStr((int)CommonTxtId.IDS_SwapConnectors, "Swap connectors"));

					CRevElement fitting = new CRevElement(element);
					// Because there are only two connectors, we can safely assume these are at their starting indexes
					CRevConnector connector1 = fitting.endConnectors.connectorAt(0);
					CRevConnector connector2 = fitting.endConnectors.connectorAt(1);

					// Now, also checking which connector we actually selected and ensure we swap selected with non selected
					// connector
					// The idea is that the wrong side would be swapped if the fitting has very asymetric parameters, like a 90
					// bend reducer
					var distance1 = faceRef.GlobalPoint.DistanceTo(connector1.connector.Origin);
					var distance2 = faceRef.GlobalPoint.DistanceTo(connector2.connector.Origin);
					// After this, connector1 is always the end nearest the picked point, so the
					// clicked side is the one that moves even when the two ends differ a lot in
					// size or angle.
					if (distance1 > distance2)
					{
						var temp = connector1;
						connector1 = connector2;
						connector2 = temp;
					}

					// Runs inside the open transaction; a failure here leaves the transaction
					// uncommitted, so its dispose rolls the swap back.
					CRevProductElement.swapConnectors(connector1, connector2);

					tx.Commit();
				}
			}
		}
	}
}
