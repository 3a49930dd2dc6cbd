/*
 * Collects connection points for a user symbol by letting the user click pairs of points in the
 * active view, drawing each connector as preview detail curves. setConnectionPoints opens a
 * transaction group and a transaction, sets up guide lines through initGuideLines, then loops over
 * point picks until a pick returns null. The picked points are packed with the stored elements and
 * origin into a CRevUCSSymbolData, which is returned through the ref argument. getSymbolCategories
 * builds a fixed list of four symbol groups.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Services;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
	[ARevIgnoreViewCheckingAttribute(true)]
	[JournalingAttribute(JournalingMode.NoCommandData)]
	[CommandIdAttribute(CommandId.UserSymbolTool)]
	[TransactionAttribute(TransactionMode.Manual)]
	[ARevDatasetDemandAttribute(false)]
	public class CExtCreateUserSymbol : CExtBaseCommand
	{
		/// <summary>
		/// Set once per type from a new GUID in the static constructor, so all instances share the
		/// same value.
		/// </summary>
		private static string m_VmId;

		private List<Element> m_elements;

		private XYZ m_originPoint;

		/// <summary>
		/// Created by the first initGuideLines call and reused after that. The picking loop
		/// null-checks it before each use.
		/// </summary>
		private CRevGuideLines m_guideLines;

		private void setConnectionPoints(ref CRevUCSSymbolData ucsSymbolData)
		{
			List<CRevQmdConnectionPoint> list = null;
			TransactionGroup transactionGroup = null;
			CRevTransaction cRevTransaction = null;
			CRevSelection cRevSelection = null;
			string text = null;
			XYZ connectorOrigin = null;
			XYZ directionPoint = null;
			double lineLength;
			try
			{
				list = new List<CRevQmdConnectionPoint>();
				// Length in feet (initGuideLines takes it as lineLength_ft), used for the guide
				// lines and for the outer end of each connector's axis line.
				lineLength = 4.0;
				transactionGroup = new TransactionGroup(m_document, "UserSymbolGeom1");
				transactionGroup.Start();
				cRevTransaction = new CRevTransaction(m_document, "UserSymbolGeom");
				cRevTransaction.Start();
				initGuideLines(lineLength, 90.0);
				// Shown in the prompt. It advances only after an accepted direction pick, so a
				// rejected pick asks again for the same number.
				int connectorIndex = 1;
				while (true)
				{
					cRevSelection = new CRevSelection(m_uiDocument);
					try
					{
						string prompt = CRevString.localStr(65406, "Click origin for connection point") + connectorIndex + " ";
						text = prompt + CRevString.localStr(65408, "or press ESC to skip connectors.");
						text += CRevString.localStr(65412, "Note: Pairing connectors must be given consecutively.");
						connectorOrigin = CRevSelection.selectPoint(m_uiDocument, text);
						// A null pick ends collection, and the points already in the list are
						// kept.
						if (connectorOrigin == null)
						{
							break;
						}
						// The open transaction is committed before the old guide lines are deleted
						// and again before new ones are drawn at the picked origin. It is
						// restarted after each, so both guide-line calls run with no
						// CRevTransaction open.
						cRevTransaction.Commit();
						if (m_guideLines != null)
						{
							m_guideLines.deleteGuideLines();
						}
						cRevTransaction.Start();
						cRevTransaction.Commit();
						if (m_guideLines != null)
						{
							m_guideLines.drawGuideLines(connectorOrigin);
						}
						cRevTransaction.Start();
						text = CRevString.localStr(65410, "Click a point in the direction of the connector or press ESC to skip connectors");
						directionPoint = CRevSelection.selectPoint(m_uiDocument, text);
						if (directionPoint == null)
						{
							break;
						}
						// Pick tolerance of about 0.00328 feet. A direction point closer than this
						// to the origin is ignored, and the same connector number is asked for
						// again.
						double minDistance = 0.25 / 76.2;
						if (connectorOrigin.DistanceTo(directionPoint) < minDistance)
						{
							continue;
						}
						connectorIndex++;
						XYZ viewDirection = m_document.ActiveView.ViewDirection;
						// The line runs from the direction point to the origin, so its Direction
						// points toward the origin. Evaluate(0.2, true) therefore lies a fifth of
						// the way in from the direction point, where the arrowhead base sits.
						Line directionLine = Line.CreateBound(directionPoint, connectorOrigin);
						XYZ direction = directionLine.Direction.Normalize();
						// Perpendicular within the view plane, used to spread the two arrowhead
						// tips. Example: view direction (0,0,1), origin (0,0,0) and direction
						// point (1,0,0) give length 1, direction (-1,0,0), perpendicular (0,-1,0),
						// and tips (0.8,-0.2,0) and (0.8,0.2,0).
						XYZ perpendicular = viewDirection.CrossProduct(direction);
						XYZ arrowTip1 = directionLine.Evaluate(0.2, true).Add(perpendicular.Multiply(directionLine.Length * 0.2));
						XYZ arrowTip2 = directionLine.Evaluate(0.2, true).Add(perpendicular.Negate().Multiply(directionLine.Length * 0.2));
						// If a tip lies closer than the tolerance to the arrow point, it is pushed
						// out along the same bearing to exactly the tolerance distance.
						if (directionPoint.DistanceTo(arrowTip1) < minDistance)
						{
							arrowTip1 = directionPoint.Add(arrowTip1.Subtract(directionPoint).Normalize().Multiply(minDistance));
						}
						if (directionPoint.DistanceTo(arrowTip2) < minDistance)
						{
							arrowTip2 = directionPoint.Add(arrowTip2.Subtract(directionPoint).Normalize().Multiply(minDistance));
						}
						// Circle around the origin with a radius of one fifth of the pick
						// distance. It is always drawn in the XY plane, whatever the view.
						Arc circle = Arc.Create(connectorOrigin, directionLine.Length * 0.2, 0.0, 2.0 * Math.PI, XYZ.BasisX, XYZ.BasisY);
						// The axis runs from the circle edge, on the side away from the direction
						// point, out to lineLength from the origin. In the example above it goes
						// from (-0.2,0,0) to (-4,0,0).
						Line axisLine = Line.CreateBound(connectorOrigin.Add(directionLine.Direction.Multiply(directionLine.Length * 0.2)), connectorOrigin.Add(directionLine.Direction.Multiply(lineLength)));
						Line arrowLine1 = Line.CreateBound(directionPoint, arrowTip1);
						Line arrowLine2 = Line.CreateBound(directionPoint, arrowTip2);
						m_document.Create.NewDetailCurve(m_document.ActiveView, circle);
						m_document.Create.NewDetailCurve(m_document.ActiveView, directionLine);
						m_document.Create.NewDetailCurve(m_document.ActiveView, axisLine);
						m_document.Create.NewDetailCurve(m_document.ActiveView, arrowLine1);
						m_document.Create.NewDetailCurve(m_document.ActiveView, arrowLine2);
						m_document.Regenerate();
						// Ids start at 202 because the counter has already advanced: the first
						// connector gets 202, the second 203, and so on.
						int id = connectorIndex + 200;
						// The stored direction points from the origin toward the clicked direction
						// point, the opposite of directionLine.Direction. The last vector is
						// always the global Z axis.
						CRevQmdConnectionPoint cRevQmdConnectionPoint = new CRevQmdConnectionPoint((short)id, connectorOrigin, directionPoint.Subtract(connectorOrigin).Normalize(), XYZ.BasisZ);
						list.Add(cRevQmdConnectionPoint);
						continue;
					}
					finally
					{
						((IDisposable)cRevSelection)?.Dispose();
					}
				}
				// Rolls back only what was drawn since the last commit. The transaction group is
				// disposed in finally and is never committed here.
				cRevTransaction.RollBack();
				ucsSymbolData = new CRevUCSSymbolData(m_elements, m_originPoint, list);
			}
			finally
			{
				((IDisposable)cRevTransaction)?.Dispose();
				transactionGroup?.Dispose();
			}
		}

		/// <summary>
		/// Returns four groups in a fixed order, each with the number pair given to its
		/// constructor; product symbols get 0 and 0.
		/// </summary>
		private List<CRevSymbolCategory> getSymbolCategories()
		{
			CRevSymbolCategory item = null;
			List<CRevSymbolCategory> list = new List<CRevSymbolCategory>();
			item = new CRevSymbolCategory(CRevSymbolCategory.GroupType.ProductSymbols, CRevString.localStr(60116, "Product symbols"), 0, 0);
			list.Add(item);
			item = new CRevSymbolCategory(CRevSymbolCategory.GroupType.SldSchematics, CRevString.localStr(60118, "Switchboard schematic detail symbols"), 600, 699);
			list.Add(item);
			item = new CRevSymbolCategory(CRevSymbolCategory.GroupType.SldSymbols, CRevString.localStr(60120, "Switchboard schematic symbols"), 800, 899);
			list.Add(item);
			item = new CRevSymbolCategory(CRevSymbolCategory.GroupType.Schematics, CRevString.localStr(60122, "Schematic symbols"), 3000, 3300);
			list.Add(item);
			GC.KeepAlive(this);
			return list;
		}

		/// <summary>
		/// Creates the guide-line helper on first use and reinitializes it with the given length
		/// and angle on every call.
		/// </summary>
		private void initGuideLines(double lineLength_ft, double angle_Deg)
		{
			if (m_guideLines == null)
			{
				m_guideLines = new CRevGuideLines(m_document);
			}
			m_guideLines.init(false, true, lineLength_ft, 0.1, angle_Deg);
			GC.KeepAlive(this);
		}

		public CExtCreateUserSymbol()
		{
		}

		static CExtCreateUserSymbol()
		{
			Guid guid = Guid.NewGuid();
			m_VmId = guid.ToString();
		}
	}
}
