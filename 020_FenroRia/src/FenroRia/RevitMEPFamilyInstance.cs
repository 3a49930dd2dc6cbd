/*
 * Places MEP family instances (sprinkler-like terminals, single-connector parts, inline components
 * and tees) on pipe ends or between existing connectors, turns each instance so its connectors
 * face the neighbours, then joins them. The public Create methods place an instance and call
 * Regenerate so its connectors can be read. They then pass it to one of the private rotate
 * overloads and to connect, ConnectComponentProduct or rotateAndConnectTerminalToTheDuct. When
 * sizes or profile orientation differ, as judged by isReducerNeededWith, the joining code asks
 * Revit for a transition fitting instead of a direct ConnectTo. CheckAndRestoreMEPCurveLen can
 * then undo a curve end that the fitting shortened too far or reversed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;

namespace FenroRia
{
	public partial class RevitMEPFamilyInstance
	{
		/// <summary>
		/// Picks the pipe end nearest refPoint, places the symbol at that end's free connector, and
		/// rotates, moves and connects the instance's first connector onto it. Returns null for
		/// null inputs or when both pipe ends are already connected; returns null without placing
		/// anything when no free End connector is found.
		/// </summary>
		public static FamilyInstance CreateSprinklerOnEndOfPipe(Document doc, Pipe refPipe, XYZ refPoint, FamilySymbol symbol, Level level)
		{
			// refPoint is not checked here; a null refPoint fails inside Project.
			if (doc != null && refPipe != null && symbol != null && level != null)
			{
				Connector pipeConnector = null;
				// The pipe is assumed to have a curve location; the as-cast gives null otherwise
				// and the next line would throw.
				LocationCurve locationCurve = refPipe.Location as LocationCurve;
				FamilyInstance familyInstance = null;
				// Projecting onto the bounded line between the two ends snaps a pick that lies off
				// the pipe onto it. Example: ends (0,0,0) and (10,0,0), refPoint (3,2,0) projects
				// to (3,0,0), which is 3 from end 0 and 7 from end 1, so end 0 is chosen.
				IntersectionResult intersectionResult = Line.CreateBound(locationCurve.Curve.GetEndPoint(0), locationCurve.Curve.GetEndPoint(1)).Project(refPoint);
				refPoint = new XYZ(intersectionResult.XYZPoint.X, intersectionResult.XYZPoint.Y, intersectionResult.XYZPoint.Z);
				XYZ endPoint;
				// On an exact tie the else branch picks end 1.
				if (refPoint.DistanceTo(locationCurve.Curve.GetEndPoint(0)) < refPoint.DistanceTo(locationCurve.Curve.GetEndPoint(1)))
				{
					endPoint = locationCurve.Curve.GetEndPoint(0);
				}
				else
				{
					endPoint = locationCurve.Curve.GetEndPoint(1);
				}
				ConnectorSetIterator connectorIterator = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
				// First pass: keeps the last unconnected End connector as a fallback, used when no
				// free connector sits exactly on the chosen end.
				ConnectorSetIterator freeEndIterator = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
				freeEndIterator.Reset();
				while (freeEndIterator.MoveNext())
				{
					Connector pipeEnd = (Connector)freeEndIterator.Current;
					if (pipeEnd.ConnectorType == ConnectorType.End && pipeEnd.IsConnected == false)
					{
						pipeConnector = pipeEnd;
					}
				}
				int connectedEndCount = 0;
				connectorIterator.Reset();
				// Second pass overrides the fallback with the free End connector lying on endPoint
				// (within 1e-6) and counts End connectors that are already connected.
				while (connectorIterator.MoveNext())
				{
					Connector pipeEnd = (Connector)connectorIterator.Current;
					if (pipeEnd.ConnectorType == ConnectorType.End && pipeEnd.Origin.IsAlmostEqualTo(endPoint, 1E-06) && pipeEnd.IsConnected == false)
					{
						pipeConnector = pipeEnd;
					}
					if (pipeEnd.IsConnected && pipeEnd.ConnectorType == ConnectorType.End)
					{
						connectedEndCount++;
					}
				}
				// With both ends connected, the last End connector is taken; it is connected, so
				// the check below makes the method return null.
				if (connectedEndCount == 2)
				{
					ConnectorSetIterator endIterator = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
					endIterator.Reset();
					while (endIterator.MoveNext())
					{
						Connector pipeEnd = (Connector)endIterator.Current;
						if (pipeEnd.ConnectorType == ConnectorType.End)
						{
							pipeConnector = pipeEnd;
						}
					}
				}
				if (pipeConnector != null)
				{
					if (pipeConnector.IsConnected)
					{
						return null;
					}
					// The connector origin is used as the placement point rather than the curve
					// end point computed above.
					endPoint = pipeConnector.Origin;
					familyInstance = doc.Create.NewFamilyInstance(endPoint, symbol, level, StructuralType.NonStructural);
					// Regenerate makes the new instance's MEP connectors available before they are
					// read.
					doc.Regenerate();
					ConnectorSetIterator instanceIterator = familyInstance.MEPModel.ConnectorManager.Connectors.GetConnectorSetIterator();
					Connector instanceConnector = null;
					instanceIterator.Reset();
					// Only the first connector the set yields is used; an instance with none
					// leaves instanceConnector null and the helper does nothing.
					if (instanceIterator.MoveNext())
					{
						instanceConnector = (Connector)instanceIterator.Current;
					}
					rotateAndConnectTerminalToTheDuct(pipeConnector, instanceConnector);
				}
				return familyInstance;
			}
			return null;
		}

		/// <summary>
		/// Works from two end points instead of a pipe element: picks the end nearest the projected
		/// refPoint and turns the instance so its first connector lines up with the axis pointing
		/// away from the pipe at that end. Then it moves the instance so that connector sits on the
		/// end. Nothing is connected.
		/// </summary>
		public static FamilyInstance CreateSprinklerOnFreeEnd(Document doc, XYZ refPipePtS, XYZ refPipePtE, XYZ refPoint, FamilySymbol symbol, Level level)
		{
			if (doc != null && symbol != null && level != null)
			{
				IntersectionResult intersectionResult = Line.CreateBound(refPipePtS, refPipePtE).Project(refPoint);
				refPoint = new XYZ(intersectionResult.XYZPoint.X, intersectionResult.XYZPoint.Y, intersectionResult.XYZPoint.Z);
				XYZ endPoint;
				XYZ outwardDirection;
				// Example: S=(0,0,0), E=(10,0,0), refPoint near S gives endPoint S and
				// outwardDirection (-1,0,0) after normalising.
				if (refPoint.DistanceTo(refPipePtS) < refPoint.DistanceTo(refPipePtE))
				{
					endPoint = refPipePtS;
					outwardDirection = refPipePtS.Subtract(refPipePtE);
				}
				else
				{
					endPoint = refPipePtE;
					outwardDirection = refPipePtE.Subtract(refPipePtS);
				}
				outwardDirection = outwardDirection.Normalize();
				FamilyInstance familyInstance = doc.Create.NewFamilyInstance(endPoint, symbol, level, StructuralType.NonStructural);
				doc.Regenerate();
				Connector connector = null;
				ConnectorSetIterator connectorIterator = familyInstance.MEPModel.ConnectorManager.Connectors.GetConnectorSetIterator();
				connectorIterator.Reset();
				if (connectorIterator.MoveNext())
				{
					connector = (Connector)connectorIterator.Current;
				}
				// Turns the instance about its location point until the negated connector
				// direction matches outwardDirection.
				rotate(familyInstance, connector, outwardDirection);
				// The rotation turns about the location point, not the connector, so the connector
				// origin has shifted; this move puts it back on endPoint.
				XYZ direction = endPoint.Subtract(connector.Origin);
				familyInstance.Location.Move(direction);
				return familyInstance;
			}
			return null;
		}

		/// <summary>
		/// Same end and connector selection, placement and connect steps as
		/// CreateSprinklerOnEndOfPipe, for any family with one connector.
		/// </summary>
		public static FamilyInstance CreateSingleConnectorComponent(Document doc, Pipe refPipe, XYZ refPoint, FamilySymbol symbol, Level level)
		{
			if (doc != null && refPipe != null && symbol != null && level != null)
			{
				Connector pipeConnector = null;
				LocationCurve locationCurve = refPipe.Location as LocationCurve;
				FamilyInstance familyInstance = null;
				IntersectionResult intersectionResult = Line.CreateBound(locationCurve.Curve.GetEndPoint(0), locationCurve.Curve.GetEndPoint(1)).Project(refPoint);
				refPoint = new XYZ(intersectionResult.XYZPoint.X, intersectionResult.XYZPoint.Y, intersectionResult.XYZPoint.Z);
				XYZ endPoint;
				if (refPoint.DistanceTo(locationCurve.Curve.GetEndPoint(0)) < refPoint.DistanceTo(locationCurve.Curve.GetEndPoint(1)))
				{
					endPoint = locationCurve.Curve.GetEndPoint(0);
				}
				else
				{
					endPoint = locationCurve.Curve.GetEndPoint(1);
				}
				ConnectorSetIterator connectorIterator = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
				ConnectorSetIterator freeEndIterator = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
				freeEndIterator.Reset();
				while (freeEndIterator.MoveNext())
				{
					Connector pipeEnd = (Connector)freeEndIterator.Current;
					if (pipeEnd.ConnectorType == ConnectorType.End && pipeEnd.IsConnected == false)
					{
						pipeConnector = pipeEnd;
					}
				}
				int connectedEndCount = 0;
				connectorIterator.Reset();
				while (connectorIterator.MoveNext())
				{
					Connector pipeEnd = (Connector)connectorIterator.Current;
					if (pipeEnd.ConnectorType == ConnectorType.End && pipeEnd.Origin.IsAlmostEqualTo(endPoint, 1E-06) && pipeEnd.IsConnected == false)
					{
						pipeConnector = pipeEnd;
					}
					if (pipeEnd.IsConnected && pipeEnd.ConnectorType == ConnectorType.End)
					{
						connectedEndCount++;
					}
				}
				if (connectedEndCount == 2)
				{
					ConnectorSetIterator endIterator = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
					endIterator.Reset();
					while (endIterator.MoveNext())
					{
						Connector pipeEnd = (Connector)endIterator.Current;
						if (pipeEnd.ConnectorType == ConnectorType.End)
						{
							pipeConnector = pipeEnd;
						}
					}
				}
				if (pipeConnector != null)
				{
					if (pipeConnector.IsConnected)
					{
						return null;
					}
					endPoint = pipeConnector.Origin;
					familyInstance = doc.Create.NewFamilyInstance(endPoint, symbol, level, StructuralType.NonStructural);
					doc.Regenerate();
					ConnectorSetIterator instanceIterator = familyInstance.MEPModel.ConnectorManager.Connectors.GetConnectorSetIterator();
					Connector instanceConnector = null;
					instanceIterator.Reset();
					if (instanceIterator.MoveNext())
					{
						instanceConnector = (Connector)instanceIterator.Current;
					}
					rotateAndConnectTerminalToTheDuct(pipeConnector, instanceConnector);
				}
				return familyInstance;
			}
			return null;
		}

		/// <summary>
		/// Places the symbol at targetPt and, after Regenerate, moves it by whatever offset its
		/// location point ended up with so that point equals targetPt. doc is not null-checked.
		/// </summary>
		public static FamilyInstance CreateComponentProductFree(Document doc, FamilySymbol symbol, Level level, XYZ targetPt)
		{
			if (symbol != null && level != null)
			{
				FamilyInstance familyInstance = doc.Create.NewFamilyInstance(targetPt, symbol, level, StructuralType.NonStructural);
				if (familyInstance == null)
				{
					return null;
				}
				doc.Regenerate();
				XYZ direction = targetPt.Subtract((familyInstance.Location as LocationPoint).Point);
				familyInstance.Location.Move(direction);
				return familyInstance;
			}
			return null;
		}

		/// <summary>
		/// Places an inline component at connIn's origin and orients it so its end connectors face
		/// connIn and, when given, connOut. It then writes the neighbours' connector origins onto
		/// the instance's end connectors. No joins are made; CreateComponentProduct does that
		/// afterwards.
		/// </summary>
		public static FamilyInstance CreateComponentProductWithoutConnection(Document doc, FamilySymbol symbol, Level level, Connector connIn, Connector connOut)
		{
			if (symbol != null && level != null && connIn != null)
			{
				XYZ origin = connIn.Origin;
				FamilyInstance familyInstance = doc.Create.NewFamilyInstance(origin, symbol, level, StructuralType.NonStructural);
				if (familyInstance == null)
				{
					return null;
				}
				doc.Regenerate();
				Connector firstConnector = null;
				Connector lastConnector = null;
				// Connectors are ordered by how close their direction is to the negated hand
				// orientation; the closest becomes the inlet side.
				XYZ sortDirection = familyInstance.HandOrientation.Negate();
				List<Connector> allConnectors = RevAPIUtils.GetAllConnectors(familyInstance);
				int count = allConnectors.Count;
				if (count != 0)
				{
					int lastSwap;
					// Bubble sort by angle, ascending; each pass shrinks count to the last swap
					// index. Example with angles [90°, 0°, 180°]: pass one swaps the first two,
					// giving lastSwap 1; pass two has no pair to check, so the loop ends with [0°,
					// 90°, 180°].
					while (true)
					{
						lastSwap = 0;
						int index = 1;
						if (1 < count)
						{
							do
							{
								double angle = Math.Abs(sortDirection.AngleTo(RevAPIUtils.ConnectorDirection(allConnectors[index])));
								if (Math.Abs(sortDirection.AngleTo(RevAPIUtils.ConnectorDirection(allConnectors[index - 1]))) > angle)
								{
									allConnectors.Reverse(index - 1, 2);
									lastSwap = index;
								}
								index++;
							}
							while (index < count);
						}
						count = lastSwap;
						if (lastSwap == 0)
						{
							break;
						}
					}
				}
				// With one connector, lastConnector stays null and the instance is returned unplaced.
				// With zero connectors, both stay null.
				if (allConnectors.Count >= 1)
				{
					firstConnector = allConnectors[0];
				}
				if (allConnectors.Count >= 2)
				{
					lastConnector = allConnectors[allConnectors.Count - 1];
				}
				if (firstConnector != null && lastConnector != null)
				{
					// Moves the location point onto connIn's origin before rotating, since the
					// rotate overloads turn about points that depend on this position.
					XYZ direction = origin.Subtract((familyInstance.Location as LocationPoint).Point);
					familyInstance.Location.Move(direction);
					doc.Regenerate();
					List<Connector> conList = new List<Connector> { connIn };
					// With two neighbours the two-connector plane alignment is used; with one, the
					// first connector is turned to face connIn directly.
					if (connOut != null)
					{
						conList.Add(connOut);
						rotate(familyInstance, conList);
					}
					else
					{
						rotate(familyInstance, firstConnector, connIn);
					}
					doc.Regenerate();
					// A conflict means the first connector ended up opposite a neighbour other
					// than connIn, or opposite a connector more than 0.01 away from connIn's
					// origin.
					bool conflict = false;
					XYZ direction2 = RevAPIUtils.ConnectorDirection(firstConnector);
					foreach (Connector item in conList)
					{
						if (RevAPIUtils.IsOpposite(RevAPIUtils.ConnectorDirection(item), direction2, 1E-06))
						{
							if (item.Owner.Id.IntegerValue != connIn.Owner.Id.IntegerValue || !item.Origin.IsAlmostEqualTo(connIn.Origin, 0.01))
							{
								conflict = true;
							}
							if (conflict)
							{
								break;
							}
						}
					}
					if (conflict)
					{
						// connIn's owner is pulled back along connIn's own direction by the
						// current gap to the first connector, then the first connector is turned
						// onto connIn again.
						double distance = connIn.Origin.DistanceTo(firstConnector.Origin);
						XYZ moveTarget = connIn.Origin + distance * RevAPIUtils.ConnectorDirection(connIn).Negate();
						moveNextTo(connIn, moveTarget);
						rotate(familyInstance, firstConnector, connIn);
					}
					// Setting a connector origin relocates that end of the neighbour so it meets
					// the instance's first and last connectors.
					connIn.Origin = firstConnector.Origin;
					if (connOut != null)
					{
						connOut.Origin = lastConnector.Origin;
					}
					return familyInstance;
				}
				return familyInstance;
			}
			return null;
		}

		/// <summary>
		/// Joins each neighbour to the instance connector facing it, moving curve ends to meet
		/// first. Where isReducerNeededWith says so, a transition fitting is inserted, and curve
		/// ends the fitting trimmed too far or flipped are restored. Returns how many joins were
		/// counted.
		/// </summary>
		public static int ConnectComponentProduct(FamilyInstance instance, Connector connIn, Connector connOut)
		{
			List<Connector> neighbourConnectors = new List<Connector> { connIn };
			if (connOut != null)
			{
				neighbourConnectors.Add(connOut);
			}
			List<Connector> allConnectors = RevAPIUtils.GetAllConnectors(instance);
			int joinedCount = 0;
			foreach (Connector neighbour in neighbourConnectors)
			{
				if (neighbour == null)
				{
					continue;
				}
				if (!neighbour.IsValidObject)
				{
					continue;
				}
				// The instance connector whose Z axis points opposite the neighbour's direction is
				// the one it can mate with; none means the neighbour is skipped.
				Connector facingConnector = oppositeDirectionConnector(allConnectors, RevAPIUtils.ConnectorDirection(neighbour));
				if (facingConnector == null)
				{
					continue;
				}
				// Gaps over 0.01 are closed by moving the curve side, preferring the neighbour; if
				// neither owner is a curve nothing moves.
				if (!neighbour.Origin.IsAlmostEqualTo(facingConnector.Origin, 0.01))
				{
					if (IsMEPCurve(neighbour.Owner))
					{
						moveNextTo(neighbour, facingConnector.Origin);
					}
					else if (IsMEPCurve(facingConnector.Owner))
					{
						moveNextTo(facingConnector, neighbour.Origin);
					}
				}
				if (!isReducerNeededWith(facingConnector, neighbour))
				{
					// A neighbour counts only if ConnectTo actually left it connected.
					facingConnector.ConnectTo(neighbour);
					if (neighbour.IsConnected)
					{
						joinedCount++;
					}
					continue;
				}
				try
				{
					Connector firstConnector;
					Connector secondConnector;
					// When the instance is itself a curve, its connector is passed first to
					// NewTransitionFitting; otherwise the neighbour goes first.
					if (IsMEPCurve(instance))
					{
						firstConnector = facingConnector;
						secondConnector = neighbour;
					}
					else
					{
						firstConnector = neighbour;
						secondConnector = facingConnector;
					}
					// Origins, ids and directions are captured before the fitting is created,
					// because the fitting can move the curve ends; they are the baseline
					// CheckAndRestoreMEPCurveLen compares against.
					XYZ origin = firstConnector.Origin;
					XYZ origin2 = secondConnector.Origin;
					XYZ firstCurveDirection = GetMEPCurveDirectionInCurConnector(firstConnector.Owner, firstConnector);
					XYZ secondCurveDirection = GetMEPCurveDirectionInCurConnector(secondConnector.Owner, secondConnector);
					int id = firstConnector.Id;
					int id2 = secondConnector.Id;
					if (instance.Document.Create.NewTransitionFitting(firstConnector, secondConnector) != null)
					{
						CheckAndRestoreMEPCurveLen(firstConnector.Owner, id, origin, firstCurveDirection);
						CheckAndRestoreMEPCurveLen(secondConnector.Owner, id2, origin2, secondCurveDirection);
					}
					// The join is counted even when NewTransitionFitting returns null.
					joinedCount++;
				}
				catch (Autodesk.Revit.Exceptions.InvalidOperationException)
				{
					// A failed transition stops the loop: remaining neighbours are not processed
					// and the final Regenerate is skipped.
					return joinedCount;
				}
			}
			instance.Document.Regenerate();
			return joinedCount;
		}

		/// <summary>
		/// Positions the instance with CreateComponentProductWithoutConnection, then joins it with
		/// transitions forced where needed. Returns null if the instance is no longer valid after
		/// joining.
		/// </summary>
		public static FamilyInstance CreateComponentProduct(Document doc, FamilySymbol symbol, Level level, Connector connIn, Connector connOut)
		{
			if (symbol != null && level != null && connIn != null)
			{
				FamilyInstance familyInstance = CreateComponentProductWithoutConnection(doc, symbol, level, connIn, connOut);
				if (familyInstance == null)
				{
					return null;
				}
				List<Connector> neighbourConnectors = new List<Connector> { connIn };
				if (connOut != null)
				{
					neighbourConnectors.Add(connOut);
				}
				connect(familyInstance, neighbourConnectors, forceTransition: true);
				if (familyInstance.IsValidObject)
				{
					return familyInstance;
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Returns the vector from the curve's other connector to curCon, not normalised, so its
		/// length equals the connector spacing. Null when the element is outside the listed
		/// categories or has no other connector.
		/// </summary>
		public static XYZ GetMEPCurveDirectionInCurConnector(Element ele, Connector curCon)
		{
			Connector otherConnector = GetMEPCurveOtherConnector(ele, curCon);
			if (otherConnector != null)
			{
				return curCon.Origin - otherConnector.Origin;
			}
			return null;
		}

		/// <summary>
		/// Only four category ids are accepted, a subset of the six IsMEPCurve accepts; the first
		/// connector with a different Id is returned.
		/// </summary>
		public static Connector GetMEPCurveOtherConnector(Element ele, Connector curCon)
		{
			Connector result = null;
			if (ele.Category.Id.IntegerValue == -2008044 || ele.Category.Id.IntegerValue == -2008000 || ele.Category.Id.IntegerValue == -2008132 || ele.Category.Id.IntegerValue == -2008130)
			{
				ConnectorSetIterator connectorSetIterator = RevAPIUtils.GetConnectorSet(ele).GetConnectorSetIterator();
				connectorSetIterator.Reset();
				while (connectorSetIterator.MoveNext())
				{
					Connector candidate = (Connector)connectorSetIterator.Current;
					if (candidate.Id == curCon.Id)
					{
						continue;
					}
					result = candidate;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns false after undoing a curve end that has become too short or has reversed
		/// relative to direction1. It returns true for invalid elements, elements outside the four
		/// categories, or when the connectors cannot be found.
		/// </summary>
		public static bool CheckAndRestoreMEPCurveLen(Element eleN1, int id1, XYZ origin1, XYZ direction1)
		{
			if (eleN1 != null && eleN1.IsValidObject)
			{
				if (eleN1.Category.Id.IntegerValue != -2008044 && eleN1.Category.Id.IntegerValue != -2008000 && eleN1.Category.Id.IntegerValue != -2008132 && eleN1.Category.Id.IntegerValue != -2008130)
				{
					return true;
				}
				ConnectorSet connectorSet = RevAPIUtils.GetConnectorSet(eleN1);
				ConnectorSetIterator connectorSetIterator = connectorSet.GetConnectorSetIterator();
				Connector checkedConnector = null;
				Connector otherConnector = null;
				connectorSetIterator.Reset();
				// checkedConnector is the one with id1; if there are several others, the last one
				// seen is kept.
				while (connectorSetIterator.MoveNext())
				{
					Connector candidate = (Connector)connectorSetIterator.Current;
					if (candidate.Id == id1)
					{
						checkedConnector = candidate;
					}
					else
					{
						otherConnector = candidate;
					}
				}
				if (otherConnector != null && checkedConnector != null)
				{
					// With origin1 null, length stays at MaxValue, so only the direction test can
					// trigger.
					double length = double.MaxValue;
					if (origin1 != null)
					{
						length = otherConnector.Origin.DistanceTo(checkedConnector.Origin);
					}
					double angle = 0.0;
					if (direction1 != null)
					{
						angle = direction1.AngleTo(GetMEPCurveDirectionInCurConnector(eleN1, checkedConnector));
					}
					// An angle above π/2 means the curve now runs the other way. Example:
					// direction1 (1,0,0) and a current direction (-1,0,0) give π, so the end is
					// put back at origin1.
					if (length < 0.00984251968503937 || angle > 1.5707963267948966)
					{
						checkedConnector.Origin = origin1;
						// After restoring the end, every connection of that connector is removed,
						// including any to the transition fitting.
						ConnectorSetIterator connectorSetIterator2 = checkedConnector.AllRefs.GetConnectorSetIterator();
						connectorSetIterator2.Reset();
						while (connectorSetIterator2.MoveNext())
						{
							Connector target = (Connector)connectorSetIterator2.Current;
							checkedConnector.DisconnectFrom(target);
						}
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Aligns the first connector pair with rotate(instance, connector, connector), then spins
		/// about the first connector's direction so the second lands on the negated second
		/// reference. Returns true when both are within 1e-4 radians, and also when any connector
		/// is null.
		/// </summary>
		private static bool rotate(FamilyInstance famInstance, Connector thisConnector1, Connector refConnector1, Connector thisConnector2, Connector refConnector2)
		{
			if (thisConnector1 != null && thisConnector2 != null && refConnector1 != null && refConnector2 != null)
			{
				XYZ targetDirection = RevAPIUtils.ConnectorDirection(refConnector1).Negate();
				XYZ targetDirection2 = RevAPIUtils.ConnectorDirection(refConnector2).Negate();
				rotate(famInstance, thisConnector1, refConnector1);
				famInstance.Document.Regenerate();
				XYZ rotationAxis = RevAPIUtils.ConnectorDirection(thisConnector1);
				// AngleOnPlaneTo gives a signed angle about rotationAxis, so a single spin is
				// enough; spins of 1e-4 or less are skipped.
				double angle = RevAPIUtils.ConnectorDirection(thisConnector2).AngleOnPlaneTo(targetDirection2, rotationAxis);
				if (Math.Abs(angle) > 0.0001)
				{
					rotate(famInstance, rotationAxis, angle);
				}
				famInstance.Document.Regenerate();
				XYZ firstDirection = RevAPIUtils.ConnectorDirection(thisConnector1);
				XYZ secondDirection = RevAPIUtils.ConnectorDirection(thisConnector2);
				double firstAngle = firstDirection.AngleTo(targetDirection);
				double secondAngle = secondDirection.AngleTo(targetDirection2);
				if (Math.Abs(firstAngle) <= 0.0001 && Math.Abs(secondAngle) <= 0.0001)
				{
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Turns the instance about its location point so that the negated direction of
		/// deviceConnector equals targetDirection. Returns false on a Revit application error or a
		/// null instance.
		/// </summary>
		private static bool rotate(FamilyInstance famInstance, Connector deviceConnector, XYZ targetDirection)
		{
			if (deviceConnector == null)
			{
				throw new ArgumentNullException("deviceConnector");
			}
			if (targetDirection == null)
			{
				throw new ArgumentNullException("targetDirection");
			}
			if (famInstance == null)
			{
				return false;
			}
			try
			{
				XYZ point = (famInstance.Location as LocationPoint).Point;
				XYZ currentDirection = RevAPIUtils.ConnectorDirection(deviceConnector).Negate();
				// AngleTo is unsigned; negating it and rotating about target×current turns current
				// toward target.
				double angle = targetDirection.AngleTo(currentDirection) * -1.0;
				if (angle != 0.0)
				{
					// Exactly opposite directions give a zero cross product, so that case uses a
					// half turn about the connector's BasisX instead; nearly equal directions are
					// left as they are.
					if (!targetDirection.IsAlmostEqualTo(currentDirection.Negate(), 1E-06))
					{
						if (!targetDirection.IsAlmostEqualTo(currentDirection, 1E-06))
						{
							XYZ direction = targetDirection.CrossProduct(currentDirection);
							Line line = Line.CreateUnbound(point, direction);
							ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line, angle);
						}
					}
					else
					{
						XYZ basisX = deviceConnector.CoordinateSystem.BasisX;
						Line line = Line.CreateUnbound(point, basisX);
						ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line, Math.PI);
					}
				}
			}
			catch (Autodesk.Revit.Exceptions.ApplicationException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Orients a two-connector instance so its connector directions match the two reference
		/// connectors' directions. It first matches the plane normals, then spins within the plane.
		/// The connector counts must match, or it returns false; any count other than two returns
		/// true without rotating.
		/// </summary>
		private static bool rotate(FamilyInstance famInstance, List<Connector> refConnectors)
		{
			if (refConnectors == null)
			{
				throw new ArgumentNullException("refConnectors");
			}
			List<Connector> allConnectors = RevAPIUtils.GetAllConnectors(famInstance);
			if (allConnectors.Count != refConnectors.Count)
			{
				return false;
			}
			if (allConnectors.Count == 2)
			{
				XYZ direction1 = RevAPIUtils.ConnectorDirection(allConnectors[0]);
				XYZ direction2 = RevAPIUtils.ConnectorDirection(allConnectors[1]);
				// Parallel connectors (a straight-through part) give no plane, so the hand
				// orientation and its negation are used; their cross product is zero and the
				// normal then comes from hand×facing below.
				if (RevAPIUtils.IsParallel(direction1, direction2, 1E-06))
				{
					direction1 = famInstance.HandOrientation.Normalize();
					direction2 = direction1.Negate();
				}
				XYZ refDirection1 = RevAPIUtils.ConnectorDirection(refConnectors[0]);
				XYZ refDirection2 = RevAPIUtils.ConnectorDirection(refConnectors[1]);
				XYZ normal = direction1.CrossProduct(direction2);
				XYZ refNormal = refDirection1.CrossProduct(refDirection2);
				if (normal.IsAlmostEqualTo(XYZ.Zero))
				{
					XYZ handOrientation;
					// Flipped hand or facing orientations are negated before forming the normal.
					if (famInstance.HandFlipped)
					{
						handOrientation = famInstance.HandOrientation.Negate();
					}
					else
					{
						handOrientation = famInstance.HandOrientation;
					}
					XYZ facingOrientation;
					if (famInstance.FacingFlipped)
					{
						facingOrientation = famInstance.FacingOrientation.Negate();
					}
					else
					{
						facingOrientation = famInstance.FacingOrientation;
					}
					normal = handOrientation.CrossProduct(facingOrientation);
				}
				if (refNormal.IsAlmostEqualTo(XYZ.Zero))
				{
					// Parallel reference connectors give no plane either, so the first reference
					// connector's BasisY is used as the normal.
					refNormal = refConnectors[0].CoordinateSystem.BasisY;
				}
				if (!normal.IsAlmostEqualTo(refNormal))
				{
					XYZ direction = normal.CrossProduct(refNormal);
					// Opposite normals give a zero cross product; direction1 then serves as the
					// half-turn axis.
					if (direction.IsAlmostEqualTo(XYZ.Zero))
					{
						direction = direction1;
					}
					double angle = normal.AngleTo(refNormal);
					rotate(famInstance, direction, angle);
				}
				famInstance.Document.Regenerate();
				XYZ currentDirection1 = RevAPIUtils.ConnectorDirection(allConnectors[0]);
				XYZ currentDirection2 = RevAPIUtils.ConnectorDirection(allConnectors[1]);
				int turnCount = 0;
				// Up to 11 spins about refNormal. Since AngleTo is unsigned a spin can go the
				// wrong way, so the test is repeated after each one; a match in either order
				// returns true.
				do
				{
					if (currentDirection1.IsAlmostEqualTo(refDirection1) && currentDirection2.IsAlmostEqualTo(refDirection2) || currentDirection1.IsAlmostEqualTo(refDirection2) && currentDirection2.IsAlmostEqualTo(refDirection1))
					{
						return true;
					}
					double angle = currentDirection1.AngleTo(refDirection1);
					// If the first connector already matches the first reference, the spin angle
					// is taken from the second reference instead.
					if (Math.Abs(angle) < 0.0001)
					{
						angle = currentDirection1.AngleTo(refDirection2);
					}
					rotate(famInstance, refNormal, angle);
					famInstance.Document.Regenerate();
					currentDirection1 = RevAPIUtils.ConnectorDirection(allConnectors[0]);
					currentDirection2 = RevAPIUtils.ConnectorDirection(allConnectors[1]);
					turnCount++;
				}
				while (turnCount <= 10);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Turns the instance about the target connector's origin so deviceConnector faces opposite
		/// the target, then rolls it to match the target's BasisY. For rectangular ends it adds a
		/// quarter turn where needed, and finally moves the device connector onto the target
		/// origin. Returns false on null input or a Revit application error.
		/// </summary>
		private static bool rotate(FamilyInstance famInstance, Connector deviceConnector, Connector targetConnector)
		{
			if (deviceConnector == null)
			{
				return false;
			}
			if (targetConnector == null)
			{
				return false;
			}
			if (famInstance == null)
			{
				return false;
			}
			XYZ targetDirection = RevAPIUtils.ConnectorDirection(targetConnector).Negate();
			XYZ basisY = targetConnector.CoordinateSystem.BasisY.Negate();
			try
			{
				XYZ origin = targetConnector.Origin;
				XYZ deviceDirection = RevAPIUtils.ConnectorDirection(deviceConnector);
				// Same signed-rotation scheme as the direction overload, but the axis passes
				// through the target origin.
				double angle = targetDirection.AngleTo(deviceDirection) * -1.0;
				if (angle != 0.0)
				{
					if (!targetDirection.IsAlmostEqualTo(deviceDirection.Negate(), 1E-06))
					{
						if (!targetDirection.IsAlmostEqualTo(deviceDirection, 1E-06))
						{
							XYZ direction = targetDirection.CrossProduct(deviceDirection);
							Line line = Line.CreateUnbound(origin, direction);
							ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line, angle);
						}
					}
					else
					{
						XYZ basisX = deviceConnector.CoordinateSystem.BasisX;
						Line line = Line.CreateUnbound(origin, basisX);
						ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line, Math.PI);
					}
				}
				// The instance's up direction is hand×facing; when that lies along the connection
				// axis it cannot define the roll, so the device connector's BasisX×BasisZ is used.
				XYZ upDirection = famInstance.HandOrientation.CrossProduct(famInstance.FacingOrientation);
				if (targetDirection.IsAlmostEqualTo(upDirection.Negate(), 1E-06) || targetDirection.IsAlmostEqualTo(upDirection, 1E-06))
				{
					upDirection = deviceConnector.CoordinateSystem.BasisX.CrossProduct(deviceConnector.CoordinateSystem.BasisZ);
				}
				// The second rotation turns upDirection onto the negated target BasisY; the
				// opposite case is a half turn about the connection axis.
				angle = basisY.AngleTo(upDirection) * -1.0;
				if (angle != 0.0)
				{
					if (!basisY.IsAlmostEqualTo(upDirection.Negate(), 1E-06))
					{
						if (!basisY.IsAlmostEqualTo(upDirection, 1E-06))
						{
							XYZ direction2 = basisY.CrossProduct(upDirection);
							Line line2 = Line.CreateUnbound(origin, direction2);
							ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line2, angle);
						}
					}
					else
					{
						XYZ direction3 = RevAPIUtils.ConnectorDirection(deviceConnector).Negate();
						Line line3 = Line.CreateUnbound(origin, direction3);
						ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line3, Math.PI);
					}
				}
				// Applies only to rectangular connectors whose owner is in one of the two listed
				// categories. Example: a target 0.5 wide by 0.25 high and a device 0.25 wide by
				// 0.5 high differ in which side is longer, so a quarter turn about the device's
				// BasisZ follows.
				if (targetConnector.Shape == ConnectorProfileType.Rectangular && deviceConnector.Shape == ConnectorProfileType.Rectangular && (deviceConnector.Owner.Category.Id.IntegerValue == -2008013 || deviceConnector.Owner.Category.Id.IntegerValue == -2008016))
				{
					bool targetIsWide = false;
					bool deviceIsWide = false;
					if (targetConnector.Width > targetConnector.Height)
					{
						targetIsWide = true;
					}
					if (deviceConnector.Width > deviceConnector.Height)
					{
						deviceIsWide = true;
					}
					if (targetIsWide != deviceIsWide)
					{
						Line line4 = Line.CreateUnbound(targetConnector.CoordinateSystem.Origin, deviceConnector.CoordinateSystem.BasisZ);
						ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line4, Math.PI / 2.0);
					}
				}
				// The rotations turn about the target origin, so this final move closes the
				// remaining offset between the two origins.
				XYZ direction4 = targetConnector.Origin.Subtract(deviceConnector.Origin);
				famInstance.Location.Move(direction4);
			}
			catch (Autodesk.Revit.Exceptions.ApplicationException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Rotates about an unbound axis through the instance's location point; throws on null
		/// instance or axis.
		/// </summary>
		private static bool rotate(FamilyInstance instance, XYZ axisDir, double angle_rad)
		{
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			if (axisDir == null)
			{
				throw new ArgumentNullException("axisDir");
			}
			Line line = Line.CreateUnbound((instance.Location as LocationPoint).Point, axisDir);
			ElementTransformUtils.RotateElement(instance.Document, instance.Id, line, angle_rad);
			return true;
		}

		/// <summary>
		/// The second parameter is a direction. A connector matches when its normalised Z axis plus
		/// that direction is within 0.0005 of zero. Example: direction (0,0,1) matches BasisZ
		/// (0,0,-1). The first match wins; null endConnectors or no match gives null.
		/// </summary>
		private static Connector oppositeDirectionConnector(List<Connector> endConnectors, XYZ location)
		{
			if (endConnectors == null)
			{
				return null;
			}
			if (location == null)
			{
				throw new ArgumentNullException("location");
			}
			Connector result = null;
			XYZ zero = new XYZ(0.0, 0.0, 0.0);
			XYZ direction = location.Normalize();
			foreach (Connector endConnector in endConnectors)
			{
				XYZ sum = endConnector.CoordinateSystem.BasisZ.Normalize().Add(direction);
				if (sum != null && sum.IsAlmostEqualTo(zero, 0.0005) && result == null)
				{
					result = endConnector;
				}
			}
			if (result != null)
			{
				return result;
			}
			return null;
		}

		/// <summary>
		/// With forceTransition false this delegates to the plain overload. Otherwise it follows
		/// the same steps as ConnectComponentProduct, without the curve-length restore.
		/// </summary>
		private static int connect(FamilyInstance instance, List<Connector> neighbourConnectors, bool forceTransition)
		{
			if (neighbourConnectors == null)
			{
				throw new ArgumentNullException("neighbourConnectors");
			}
			if (!forceTransition)
			{
				return connect(instance, neighbourConnectors);
			}
			List<Connector> allConnectors = RevAPIUtils.GetAllConnectors(instance);
			int joinedCount = 0;
			foreach (Connector current in neighbourConnectors)
			{
				if (current == null)
				{
					continue;
				}
				if (!current.IsValidObject)
				{
					continue;
				}
				Connector facingConnector = oppositeDirectionConnector(allConnectors, RevAPIUtils.ConnectorDirection(current));
				if (facingConnector == null)
				{
					continue;
				}
				if (!current.Origin.IsAlmostEqualTo(facingConnector.Origin, 0.01))
				{
					if (IsMEPCurve(current.Owner))
					{
						moveNextTo(current, facingConnector.Origin);
					}
					else if (IsMEPCurve(facingConnector.Owner))
					{
						moveNextTo(facingConnector, current.Origin);
					}
				}
				if (!isReducerNeededWith(facingConnector, current))
				{
					facingConnector.ConnectTo(current);
					if (current.IsConnected)
					{
						joinedCount++;
					}
					continue;
				}
				try
				{
					Connector firstConnector;
					Connector secondConnector;
					if (IsMEPCurve(instance))
					{
						firstConnector = facingConnector;
						secondConnector = current;
					}
					else
					{
						firstConnector = current;
						secondConnector = facingConnector;
					}
					instance.Document.Create.NewTransitionFitting(firstConnector, secondConnector);
					joinedCount++;
				}
				catch (Autodesk.Revit.Exceptions.InvalidOperationException)
				{
					return joinedCount;
				}
			}
			instance.Document.Regenerate();
			return joinedCount;
		}

		/// <summary>
		/// Connects first and aligns positions afterwards, with no size check, no transition
		/// fittings, no validity check on neighbours and no Regenerate. The count covers neighbours
		/// left connected by ConnectTo.
		/// </summary>
		private static int connect(FamilyInstance instance, List<Connector> neighbourConnectors)
		{
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			if (neighbourConnectors == null)
			{
				throw new ArgumentNullException("neighbourConnectors");
			}
			List<Connector> allConnectors = RevAPIUtils.GetAllConnectors(instance);
			int joinedCount = 0;
			using (List<Connector>.Enumerator enumerator = neighbourConnectors.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Connector current = enumerator.Current;
					if (current == null)
					{
						continue;
					}
					Connector facingConnector = oppositeDirectionConnector(allConnectors, RevAPIUtils.ConnectorDirection(current));
					if (facingConnector != null)
					{
						facingConnector.ConnectTo(current);
						if (current.IsConnected)
						{
							joinedCount++;
						}
						if (!current.Origin.IsAlmostEqualTo(facingConnector.Origin, 0.01))
						{
							if (IsMEPCurve(current.Owner))
							{
								moveNextTo(current, facingConnector.Origin);
							}
							else if (IsMEPCurve(facingConnector.Owner))
							{
								moveNextTo(facingConnector, current.Origin);
							}
						}
					}
				}
			}
			return joinedCount;
		}

		/// <summary>
		/// True only for the six listed category ids.
		/// </summary>
		private static bool IsMEPCurve(Element e)
		{
			if (e.Category.Id.IntegerValue != -2008044 && e.Category.Id.IntegerValue != -2008050 && e.Category.Id.IntegerValue != -2008000 && e.Category.Id.IntegerValue != -2008020 && e.Category.Id.IntegerValue != -2008130 && e.Category.Id.IntegerValue != -2008132)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true when the two connectors cannot be joined directly: for round profiles when
		/// radii differ by 1e-7 or more; for others when sizes differ or the profiles are turned a
		/// quarter turn relative to each other. A quarter-turned pair with width and height swapped
		/// needs none.
		/// </summary>
		private static bool isReducerNeededWith(Connector curCon, Connector revCon)
		{
			if (revCon == null)
			{
				throw new ArgumentNullException("revCon");
			}
			bool sameSize = false;
			// Same shape is required for sameSize; a round connector paired with a rectangular one
			// is never same size, so a reducer is needed.
			if (curCon.Shape == revCon.Shape)
			{
				if (curCon.Shape == ConnectorProfileType.Round)
				{
					sameSize = Math.Abs(curCon.Radius - revCon.Radius) < 1E-07;
				}
				else
				{
					sameSize = Math.Abs(curCon.Width - revCon.Width) < 1E-07 && Math.Abs(curCon.Height - revCon.Height) < 1E-07;
				}
			}
			// If either side is round, only the equal-size test decides. For rectangular profiles,
			// quarterTurned tells whether the profiles are turned a quarter-turn relative to each other.
			if (curCon.Shape == ConnectorProfileType.Round || revCon.Shape == ConnectorProfileType.Round)
			{
				return !sameSize;
			}
			bool quarterTurned;
			// For parallel axes (tolerance 0.1) the profiles are quarter-turned when one's BasisY
			// lines up with the other's BasisX; otherwise each BasisY is projected across the
			// other's axis and compared.
			if (RevAPIUtils.IsParallel(RevAPIUtils.ConnectorDirection(curCon), RevAPIUtils.ConnectorDirection(revCon), 0.1))
			{
				quarterTurned = RevAPIUtils.IsParallel(curCon.CoordinateSystem.BasisY, revCon.CoordinateSystem.BasisX, 0.1);
			}
			else
			{
				XYZ basisY = curCon.CoordinateSystem.BasisY;
				XYZ basisY2 = revCon.CoordinateSystem.BasisY;
				XYZ crossAxis = basisY.CrossProduct(RevAPIUtils.ConnectorDirection(revCon));
				if (crossAxis.IsZeroLength())
				{
					quarterTurned = !RevAPIUtils.IsParallel(basisY2.CrossProduct(RevAPIUtils.ConnectorDirection(curCon)).CrossProduct(RevAPIUtils.ConnectorDirection(curCon)), basisY, 0.1);
				}
				else
				{
					quarterTurned = !RevAPIUtils.IsParallel(crossAxis.CrossProduct(RevAPIUtils.ConnectorDirection(revCon)), basisY2, 0.1);
				}
			}
			if (sameSize)
			{
				return quarterTurned;
			}
			// Example: 0.5 by 0.25 against 0.25 by 0.5, quarter-turned, matches after swapping, so
			// no reducer.
			if (quarterTurned && Math.Abs(curCon.Width - revCon.Height) < 1E-07 && Math.Abs(curCon.Height - revCon.Width) < 1E-07)
			{
				return false;
			}
			return true;
		}

		private static FamilyInstance connectWithTransition(Connector conn1, Connector conn2)
		{
			if (conn1 != null)
			{
				return null;
			}
			if (conn2 != null)
			{
				return null;
			}
			return null;
		}

		/// <summary>
		/// Moves the connector to the target point: a curve's end at that connector is moved there
		/// and its other end stays; any other owner is moved whole.
		/// </summary>
		private static void moveNextTo(Connector conn, XYZ target)
		{
			LocationCurve locationCurve = conn.Owner.Location as LocationCurve;
			if (locationCurve == null)
			{
				conn.Owner.Location.Move(target.Subtract(conn.Origin));
				return;
			}
			XYZ start = locationCurve.Curve.GetEndPoint(0);
			XYZ end = locationCurve.Curve.GetEndPoint(1);
			// The end nearer the connector is replaced; on a tie the end point is replaced. The
			// result is a straight line even if the curve was not.
			if (conn.Origin.DistanceTo(start) < conn.Origin.DistanceTo(end))
			{
				locationCurve.Curve = Line.CreateBound(target, end);
			}
			else
			{
				locationCurve.Curve = Line.CreateBound(start, target);
			}
		}

		/// <summary>
		/// Turns the terminal so its connector faces the duct's free end, moves it there and joins them.
		/// </summary>
		private static void rotateAndConnectTerminalToTheDuct(Connector ductConnector, Connector terminalConnector)
		{
			if (ductConnector == null || terminalConnector == null)
			{
				return;
			}
			// The owner cast gives null for non-instances, which makes rotate return false and
			// skips the join.
			if (rotate(terminalConnector.Owner as FamilyInstance, terminalConnector, ductConnector))
			{
				terminalConnector.ConnectTo(ductConnector);
			}
		}

		/// <summary>
		/// The tee of the main run's type, placed on the level at the first main connector and joined to
		/// the two main connectors and the branch. Returns null when the type has no tee.
		/// </summary>
		public static FamilyInstance CreateLateralTee(Document doc, Level level, Connector main1, Connector main2, Connector branch)
		{
			MEPCurve mainCurve = main1.Owner as MEPCurve;
			if (doc == null || level == null || mainCurve == null)
			{
				return null;
			}
			MEPCurveType curveType = doc.GetElement(mainCurve.GetTypeId()) as MEPCurveType;
			FamilySymbol symbol = (curveType == null) ? null : RevAPIUtils.activeJunctionType(curveType, PartType.Tee) as FamilySymbol;
			if (symbol == null)
			{
				return null;
			}
			// A symbol must be active before it can be placed.
			if (!symbol.IsActive)
			{
				symbol.Activate();
			}
			FamilyInstance tee = doc.Create.NewFamilyInstance(main1.Origin, symbol, level, StructuralType.NonStructural);
			// Regenerate makes the tee's connectors readable before connect matches them by
			// direction.
			doc.Regenerate();
			// connect here is the overload without transition fittings; a tee that joined nothing
			// is deleted.
			if (connect(tee, new List<Connector> { main1, main2, branch }) == 0)
			{
				doc.Delete(tee.Id);
				return null;
			}
			return tee;
		}
	}
}
