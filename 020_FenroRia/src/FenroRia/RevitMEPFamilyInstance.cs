using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;

namespace FenroRia
{
	public partial class RevitMEPFamilyInstance
	{
		public static FamilyInstance CreateSprinklerOnEndOfPipe(Document doc, Pipe refPipe, XYZ refPoint, FamilySymbol symbol, Level level)
		{
			if (doc != null && refPipe != null && symbol != null && level != null)
			{
				Connector connector = null;
				LocationCurve locationCurve = refPipe.Location as LocationCurve;
				FamilyInstance familyInstance = null;
				IntersectionResult intersectionResult = Line.CreateBound(locationCurve.Curve.GetEndPoint(0), locationCurve.Curve.GetEndPoint(1)).Project(refPoint);
				refPoint = new XYZ(intersectionResult.XYZPoint.X, intersectionResult.XYZPoint.Y, intersectionResult.XYZPoint.Z);
				XYZ xYZ;
				// The nearer pipe end is chosen from the projection of refPoint onto the pipe
				// line.
				if (refPoint.DistanceTo(locationCurve.Curve.GetEndPoint(0)) < refPoint.DistanceTo(locationCurve.Curve.GetEndPoint(1)))
				{
					xYZ = locationCurve.Curve.GetEndPoint(0);
				}
				else
				{
					xYZ = locationCurve.Curve.GetEndPoint(1);
				}
				ConnectorSetIterator connectorIterator = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
				ConnectorSetIterator enumerator3 = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
				enumerator3.Reset();
				// First pass takes the last free end connector, as a fallback when none lies
				// exactly at the chosen end.
				while (enumerator3.MoveNext())
				{
					Connector current3 = (Connector)enumerator3.Current;
					if (current3.ConnectorType == ConnectorType.End && current3.IsConnected == false)
					{
						connector = current3;
					}
				}
				int num = 0;
				connectorIterator.Reset();
				while (connectorIterator.MoveNext())
				{
					Connector current = (Connector)connectorIterator.Current;
					if (current.ConnectorType == ConnectorType.End && current.Origin.IsAlmostEqualTo(xYZ, 1E-06) && current.IsConnected == false)
					{
						connector = current;
					}
					if (current.IsConnected && current.ConnectorType == ConnectorType.End)
					{
						num++;
					}
				}
				// With both ends already connected, the last end connector is taken, and the
				// IsConnected test below then returns null.
				if (num == 2)
				{
					ConnectorSetIterator enumerator2 = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
					enumerator2.Reset();
					while (enumerator2.MoveNext())
					{
						Connector current2 = (Connector)enumerator2.Current;
						if (current2.ConnectorType == ConnectorType.End)
						{
							connector = current2;
						}
					}
				}
				if (connector != null)
				{
					if (connector.IsConnected)
					{
						return null;
					}
					xYZ = connector.Origin;
					familyInstance = doc.Create.NewFamilyInstance(xYZ, symbol, level, StructuralType.NonStructural);
					doc.Regenerate();
					ConnectorSetIterator enumerator = familyInstance.MEPModel.ConnectorManager.Connectors.GetConnectorSetIterator();
					Connector instanceConnector = null;
					enumerator.Reset();
					if (enumerator.MoveNext())
					{
						instanceConnector = (Connector)enumerator.Current;
					}
					// Only the instance's first connector is joined to the pipe.
					rotateAndConnectTerminalToTheDuct(connector, instanceConnector);
				}
				return familyInstance;
			}
			return null;
		}

		public static FamilyInstance CreateSprinklerOnFreeEnd(Document doc, XYZ refPipePtS, XYZ refPipePtE, XYZ refPoint, FamilySymbol symbol, Level level)
		{
			if (doc != null && symbol != null && level != null)
			{
				IntersectionResult intersectionResult = Line.CreateBound(refPipePtS, refPipePtE).Project(refPoint);
				refPoint = new XYZ(intersectionResult.XYZPoint.X, intersectionResult.XYZPoint.Y, intersectionResult.XYZPoint.Z);
				XYZ xYZ;
				XYZ xYZ2;
				if (refPoint.DistanceTo(refPipePtS) < refPoint.DistanceTo(refPipePtE))
				{
					xYZ = refPipePtS;
					// Direction points outward from the pipe at the chosen end. The instance is
					// turned to it and then shifted so its connector sits on the end point.
					xYZ2 = refPipePtS.Subtract(refPipePtE);
				}
				else
				{
					xYZ = refPipePtE;
					xYZ2 = refPipePtE.Subtract(refPipePtS);
				}
				xYZ2 = xYZ2.Normalize();
				FamilyInstance familyInstance = doc.Create.NewFamilyInstance(xYZ, symbol, level, StructuralType.NonStructural);
				doc.Regenerate();
				Connector connector = null;
				ConnectorSetIterator connectorIterator = familyInstance.MEPModel.ConnectorManager.Connectors.GetConnectorSetIterator();
				connectorIterator.Reset();
				if (connectorIterator.MoveNext())
				{
					connector = (Connector)connectorIterator.Current;
				}
				rotate(familyInstance, connector, xYZ2);
				XYZ direction = xYZ.Subtract(connector.Origin);
				familyInstance.Location.Move(direction);
				return familyInstance;
			}
			return null;
		}

		public static FamilyInstance CreateSingleConnectorComponent(Document doc, Pipe refPipe, XYZ refPoint, FamilySymbol symbol, Level level)
		{
			if (doc != null && refPipe != null && symbol != null && level != null)
			{
				Connector connector = null;
				LocationCurve locationCurve = refPipe.Location as LocationCurve;
				FamilyInstance familyInstance = null;
				IntersectionResult intersectionResult = Line.CreateBound(locationCurve.Curve.GetEndPoint(0), locationCurve.Curve.GetEndPoint(1)).Project(refPoint);
				refPoint = new XYZ(intersectionResult.XYZPoint.X, intersectionResult.XYZPoint.Y, intersectionResult.XYZPoint.Z);
				XYZ xYZ;
				if (refPoint.DistanceTo(locationCurve.Curve.GetEndPoint(0)) < refPoint.DistanceTo(locationCurve.Curve.GetEndPoint(1)))
				{
					xYZ = locationCurve.Curve.GetEndPoint(0);
				}
				else
				{
					xYZ = locationCurve.Curve.GetEndPoint(1);
				}
				ConnectorSetIterator connectorIterator = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
				ConnectorSetIterator enumerator3 = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
				enumerator3.Reset();
				while (enumerator3.MoveNext())
				{
					Connector current3 = (Connector)enumerator3.Current;
					if (current3.ConnectorType == ConnectorType.End && current3.IsConnected == false)
					{
						connector = current3;
					}
				}
				int num = 0;
				connectorIterator.Reset();
				while (connectorIterator.MoveNext())
				{
					Connector current = (Connector)connectorIterator.Current;
					if (current.ConnectorType == ConnectorType.End && current.Origin.IsAlmostEqualTo(xYZ, 1E-06) && current.IsConnected == false)
					{
						connector = current;
					}
					if (current.IsConnected && current.ConnectorType == ConnectorType.End)
					{
						num++;
					}
				}
				if (num == 2)
				{
					ConnectorSetIterator enumerator2 = refPipe.ConnectorManager.Connectors.GetConnectorSetIterator();
					enumerator2.Reset();
					while (enumerator2.MoveNext())
					{
						Connector current2 = (Connector)enumerator2.Current;
						if (current2.ConnectorType == ConnectorType.End)
						{
							connector = current2;
						}
					}
				}
				if (connector != null)
				{
					if (connector.IsConnected)
					{
						return null;
					}
					xYZ = connector.Origin;
					familyInstance = doc.Create.NewFamilyInstance(xYZ, symbol, level, StructuralType.NonStructural);
					doc.Regenerate();
					ConnectorSetIterator enumerator = familyInstance.MEPModel.ConnectorManager.Connectors.GetConnectorSetIterator();
					Connector instanceConnector = null;
					enumerator.Reset();
					if (enumerator.MoveNext())
					{
						instanceConnector = (Connector)enumerator.Current;
					}
					rotateAndConnectTerminalToTheDuct(connector, instanceConnector);
				}
				return familyInstance;
			}
			return null;
		}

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
				// Shifts the instance so its location point lands exactly on targetPt after
				// regeneration.
				XYZ direction = targetPt.Subtract((familyInstance.Location as LocationPoint).Point);
				familyInstance.Location.Move(direction);
				return familyInstance;
			}
			return null;
		}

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
				Connector connector = null;
				Connector connector2 = null;
				XYZ param = familyInstance.HandOrientation.Negate();
				List<Connector> allConnectors = RevAPIUtils.GetAllConnectors(familyInstance);
				int count = allConnectors.Count;
				if (count != 0)
				{
					int num;
					// Bubble sort of the instance connectors by their angle to the negated hand
					// orientation, smallest first. Each pass shrinks the range to the last swap
					// position and stops once a pass makes no swap. Afterwards the first entry
					// points closest to the negated hand direction and the last entry farthest
					// from it.
					while (true)
					{
						num = 0;
						int num2 = 1;
						if (1 < count)
						{
							do
							{
								double num3 = Math.Abs(param.AngleTo(RevAPIUtils.ConnectorDirection(allConnectors[num2])));
								if (Math.Abs(param.AngleTo(RevAPIUtils.ConnectorDirection(allConnectors[num2 - 1]))) > num3)
								{
									allConnectors.Reverse(num2 - 1, 2);
									num = num2;
								}
								num2++;
							}
							while (num2 < count);
						}
						count = num;
						if (num == 0)
						{
							break;
						}
					}
				}
				// With one connector, connector2 stays null and the instance is returned unplaced.
				// With zero connectors, both stay null.
				if (allConnectors.Count >= 1)
				{
					connector = allConnectors[0];
				}
				if (allConnectors.Count >= 2)
				{
					connector2 = allConnectors[allConnectors.Count - 1];
				}
				if (connector != null && connector2 != null)
				{
					XYZ direction = origin.Subtract((familyInstance.Location as LocationPoint).Point);
					familyInstance.Location.Move(direction);
					doc.Regenerate();
					List<Connector> conList = new List<Connector> { connIn };
					if (connOut != null)
					{
						conList.Add(connOut);
						rotate(familyInstance, conList);
					}
					else
					{
						rotate(familyInstance, connector, connIn);
					}
					doc.Regenerate();
					bool flag = false;
					XYZ direction2 = RevAPIUtils.ConnectorDirection(connector);
					// After rotating, a neighbour whose direction is opposite the first instance
					// connector's direction counts as a conflict unless it is connIn itself,
					// matched by owner id and by origin within 0.01.
					foreach (Connector item in conList)
					{
						if (RevAPIUtils.IsOpposite(RevAPIUtils.ConnectorDirection(item), direction2, 1E-06))
						{
							if (item.Owner.Id.IntegerValue != connIn.Owner.Id.IntegerValue || !item.Origin.IsAlmostEqualTo(connIn.Origin, 0.01))
							{
								flag = true;
							}
							if (flag)
							{
								break;
							}
						}
					}
					// On a conflict, connIn is moved back against its own direction by the
					// distance between the two connectors, and the instance is turned toward it
					// again.
					if (flag)
					{
						double num4 = connIn.Origin.DistanceTo(connector.Origin);
						XYZ param2 = connIn.Origin + num4 * RevAPIUtils.ConnectorDirection(connIn).Negate();
						moveNextTo(connIn, param2);
						rotate(familyInstance, connector, connIn);
					}
					// Connector origins are overwritten, not connected. connIn takes the first
					// sorted connector's position and connOut takes the last one's.
					connIn.Origin = connector.Origin;
					if (connOut != null)
					{
						connOut.Origin = connector2.Origin;
					}
					return familyInstance;
				}
				return familyInstance;
			}
			return null;
		}

		/// <summary>
		/// Connects each given neighbour to the instance connector facing it head-on, inserting a
		/// transition fitting when the sizes or profiles differ. Returns how many neighbours were
		/// joined.
		/// </summary>
		public static int ConnectComponentProduct(FamilyInstance instance, Connector connIn, Connector connOut)
		{
			List<Connector> list = new List<Connector> { connIn };
			if (connOut != null)
			{
				list.Add(connOut);
			}
			List<Connector> allConnectors = RevAPIUtils.GetAllConnectors(instance);
			int num = 0;
			foreach (Connector connector in list)
			{
				if (connector == null)
				{
					continue;
				}
				if (!connector.IsValidObject)
				{
					continue;
				}
				Connector connector2 = oppositeDirectionConnector(allConnectors, RevAPIUtils.ConnectorDirection(connector));
				if (connector2 == null)
				{
					continue;
				}
				// A gap above 0.01 is closed by moving whichever side belongs to a curve element.
				// When neither is a curve, the gap is left as it is.
				if (!connector.Origin.IsAlmostEqualTo(connector2.Origin, 0.01))
				{
					if (IsMEPCurve(connector.Owner))
					{
						moveNextTo(connector, connector2.Origin);
					}
					else if (IsMEPCurve(connector2.Owner))
					{
						moveNextTo(connector2, connector.Origin);
					}
				}
				// When no reducer is needed, the two are connected directly and counted only if
				// the connection took effect.
				if (!isReducerNeededWith(connector2, connector))
				{
					connector2.ConnectTo(connector);
					if (connector.IsConnected)
					{
						num++;
					}
					continue;
				}
				try
				{
					Connector connector3;
					Connector connector4;
					// For a curve instance the instance connector goes first in the transition
					// call; otherwise the neighbour's connector goes first.
					if (IsMEPCurve(instance))
					{
						connector3 = connector2;
						connector4 = connector;
					}
					else
					{
						connector3 = connector;
						connector4 = connector2;
					}
					XYZ origin = connector3.Origin;
					XYZ origin2 = connector4.Origin;
					// Directions and connector ids are captured before the transition fitting is
					// made, because creating it can move the curve ends. They let
					// CheckAndRestoreMEPCurveLen undo a collapse or flip afterwards.
					XYZ mEPCurveDirectionInCurConnector = GetMEPCurveDirectionInCurConnector(connector3.Owner, connector3);
					XYZ mEPCurveDirectionInCurConnector2 = GetMEPCurveDirectionInCurConnector(connector4.Owner, connector4);
					int id = connector3.Id;
					int id2 = connector4.Id;
					if (instance.Document.Create.NewTransitionFitting(connector3, connector4) != null)
					{
						CheckAndRestoreMEPCurveLen(connector3.Owner, id, origin, mEPCurveDirectionInCurConnector);
						CheckAndRestoreMEPCurveLen(connector4.Owner, id2, origin2, mEPCurveDirectionInCurConnector2);
					}
					num++;
				}
				catch (Autodesk.Revit.Exceptions.InvalidOperationException)
				{
					return num;
				}
			}
			instance.Document.Regenerate();
			return num;
		}

		public static FamilyInstance CreateComponentProduct(Document doc, FamilySymbol symbol, Level level, Connector connIn, Connector connOut)
		{
			if (symbol != null && level != null && connIn != null)
			{
				FamilyInstance familyInstance = CreateComponentProductWithoutConnection(doc, symbol, level, connIn, connOut);
				if (familyInstance == null)
				{
					return null;
				}
				List<Connector> list = new List<Connector> { connIn };
				if (connOut != null)
				{
					list.Add(connOut);
				}
				// forceTransition is true, so neighbours whose sizes differ get transition
				// fittings. The instance can become invalid during connecting, in which case null
				// is returned.
				connect(familyInstance, list, forceTransition: true);
				if (familyInstance.IsValidObject)
				{
					return familyInstance;
				}
				return null;
			}
			return null;
		}

		public static XYZ GetMEPCurveDirectionInCurConnector(Element ele, Connector curCon)
		{
			Connector mEPCurveOtherConnector = GetMEPCurveOtherConnector(ele, curCon);
			if (mEPCurveOtherConnector != null)
			{
				// The vector runs from the other end to this connector, so it points outward at
				// curCon and its length equals the element's length.
				return curCon.Origin - mEPCurveOtherConnector.Origin;
			}
			return null;
		}

		/// <summary>
		/// Only elements in the four listed categories are searched. The first connector with a
		/// different id is returned, or null.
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
					Connector connector = (Connector)connectorSetIterator.Current;
					if (connector.Id == curCon.Id)
					{
						continue;
					}
					result = connector;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true when the element is invalid, null, outside the listed categories or
		/// unchanged, and false only when it had to be restored.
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
				Connector connector = null;
				Connector connector2 = null;
				connectorSetIterator.Reset();
				while (connectorSetIterator.MoveNext())
				{
					Connector connector3 = (Connector)connectorSetIterator.Current;
					if (connector3.Id == id1)
					{
						connector = connector3;
					}
					else
					{
						connector2 = connector3;
					}
				}
				if (connector2 != null && connector != null)
				{
					double num = double.MaxValue;
					// A null origin1 leaves the length at MaxValue, so only the direction test can
					// trigger a revert. A null direction1 leaves the angle at 0, so only the
					// length test can.
					if (origin1 != null)
					{
						num = connector2.Origin.DistanceTo(connector.Origin);
					}
					double num2 = 0.0;
					if (direction1 != null)
					{
						num2 = direction1.AngleTo(GetMEPCurveDirectionInCurConnector(eleN1, connector));
					}
					// The element is reverted when it has become shorter than the fixed minimum,
					// or when its direction at the connector has turned by more than a right angle
					// (pi/2), meaning it flipped. In that case the connector returns to its old
					// origin and all its references are disconnected.
					if (num < 0.00984251968503937 || num2 > 1.5707963267948966)
					{
						connector.Origin = origin1;
						ConnectorSetIterator connectorSetIterator2 = connector.AllRefs.GetConnectorSetIterator();
						connectorSetIterator2.Reset();
						while (connectorSetIterator2.MoveNext())
						{
							Connector target = (Connector)connectorSetIterator2.Current;
							connector.DisconnectFrom(target);
						}
						return false;
					}
				}
			}
			return true;
		}

		private static bool rotate(FamilyInstance famInstance, Connector thisConnector1, Connector refConnector1, Connector thisConnector2, Connector refConnector2)
		{
			if (thisConnector1 != null && thisConnector2 != null && refConnector1 != null && refConnector2 != null)
			{
				XYZ targetDirection = RevAPIUtils.ConnectorDirection(refConnector1).Negate();
				XYZ xYZ3 = RevAPIUtils.ConnectorDirection(refConnector2).Negate();
				rotate(famInstance, thisConnector1, refConnector1);
				famInstance.Document.Regenerate();
				XYZ xYZ4 = RevAPIUtils.ConnectorDirection(thisConnector1);
				// After the first connector is aligned, the second is turned about the first
				// connector's axis by the signed angle on that plane. Angles within 0.0001 are
				// ignored.
				double num = RevAPIUtils.ConnectorDirection(thisConnector2).AngleOnPlaneTo(xYZ3, xYZ4);
				if (Math.Abs(num) > 0.0001)
				{
					rotate(famInstance, xYZ4, num);
				}
				famInstance.Document.Regenerate();
				XYZ xYZ5 = RevAPIUtils.ConnectorDirection(thisConnector1);
				XYZ xYZ6 = RevAPIUtils.ConnectorDirection(thisConnector2);
				double num2 = xYZ5.AngleTo(targetDirection);
				double num3 = xYZ6.AngleTo(xYZ3);
				if (Math.Abs(num2) <= 0.0001 && Math.Abs(num3) <= 0.0001)
				{
					return true;
				}
				return false;
			}
			return true;
		}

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
				XYZ xYZ = RevAPIUtils.ConnectorDirection(deviceConnector).Negate();
				// The angle is negated so that rotating about target cross current carries the
				// current direction onto the target.
				double num = targetDirection.AngleTo(xYZ) * -1.0;
				if (num != 0.0)
				{
					// When the directions are exactly opposite, the cross product is zero. A half
					// turn about the connector's BasisX is used instead. When they are already
					// equal, nothing rotates.
					if (!targetDirection.IsAlmostEqualTo(xYZ.Negate(), 1E-06))
					{
						if (!targetDirection.IsAlmostEqualTo(xYZ, 1E-06))
						{
							XYZ direction = targetDirection.CrossProduct(xYZ);
							Line line = Line.CreateUnbound(point, direction);
							ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line, num);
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

		private static bool rotate(FamilyInstance famInstance, List<Connector> refConnectors)
		{
			if (refConnectors == null)
			{
				throw new ArgumentNullException("refConnectors");
			}
			List<Connector> allConnectors = RevAPIUtils.GetAllConnectors(famInstance);
			// Only works when the connector counts match. Only two-connector instances are
			// actually turned; any other matching count returns true untouched.
			if (allConnectors.Count != refConnectors.Count)
			{
				return false;
			}
			if (allConnectors.Count == 2)
			{
				XYZ xYZ = RevAPIUtils.ConnectorDirection(allConnectors[0]);
				XYZ zYZ = RevAPIUtils.ConnectorDirection(allConnectors[1]);
				// For parallel or opposite connectors the cross product would vanish, so the hand
				// orientation and its negation stand in as the pair.
				if (RevAPIUtils.IsParallel(xYZ, zYZ, 1E-06))
				{
					xYZ = famInstance.HandOrientation.Normalize();
					zYZ = xYZ.Negate();
				}
				XYZ xYZ2 = RevAPIUtils.ConnectorDirection(refConnectors[0]);
				XYZ xYZ3 = RevAPIUtils.ConnectorDirection(refConnectors[1]);
				XYZ xYZ4 = xYZ.CrossProduct(zYZ);
				XYZ xYZ5 = xYZ2.CrossProduct(xYZ3);
				// A zero normal falls back to the flipped hand and facing orientation cross
				// product. A zero reference normal falls back to the first reference's BasisY.
				if (xYZ4.IsAlmostEqualTo(XYZ.Zero))
				{
					XYZ handOrientation;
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
					xYZ4 = handOrientation.CrossProduct(facingOrientation);
				}
				if (xYZ5.IsAlmostEqualTo(XYZ.Zero))
				{
					xYZ5 = refConnectors[0].CoordinateSystem.BasisY;
				}
				if (!xYZ4.IsAlmostEqualTo(xYZ5))
				{
					XYZ direction = xYZ4.CrossProduct(xYZ5);
					if (direction.IsAlmostEqualTo(XYZ.Zero))
					{
						direction = xYZ;
					}
					double num = xYZ4.AngleTo(xYZ5);
					rotate(famInstance, direction, num);
				}
				famInstance.Document.Regenerate();
				XYZ xYZ6 = RevAPIUtils.ConnectorDirection(allConnectors[0]);
				XYZ xYZ7 = RevAPIUtils.ConnectorDirection(allConnectors[1]);
				int num2 = 0;
				// Up to 11 corrective turns about the reference plane normal. The loop succeeds
				// once both directions match the references in either pairing, and returns false
				// if they never do.
				do
				{
					if (xYZ6.IsAlmostEqualTo(xYZ2) && xYZ7.IsAlmostEqualTo(xYZ3) || xYZ6.IsAlmostEqualTo(xYZ3) && xYZ7.IsAlmostEqualTo(xYZ2))
					{
						return true;
					}
					double num = xYZ6.AngleTo(xYZ2);
					// If the first connector already matches the first reference, it turns toward
					// the second one instead.
					if (Math.Abs(num) < 0.0001)
					{
						num = xYZ6.AngleTo(xYZ3);
					}
					rotate(famInstance, xYZ5, num);
					famInstance.Document.Regenerate();
					xYZ6 = RevAPIUtils.ConnectorDirection(allConnectors[0]);
					xYZ7 = RevAPIUtils.ConnectorDirection(allConnectors[1]);
					num2++;
				}
				while (num2 <= 10);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Turns the instance so that deviceConnector faces targetConnector head-on, then rolls it
		/// and moves it onto the target origin. Any Revit application error returns false.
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
			XYZ xYZ = RevAPIUtils.ConnectorDirection(targetConnector).Negate();
			XYZ basisY = targetConnector.CoordinateSystem.BasisY.Negate();
			try
			{
				XYZ origin = targetConnector.Origin;
				XYZ xYZ2 = RevAPIUtils.ConnectorDirection(deviceConnector);
				double num = xYZ.AngleTo(xYZ2) * -1.0;
				if (num != 0.0)
				{
					if (!xYZ.IsAlmostEqualTo(xYZ2.Negate(), 1E-06))
					{
						if (!xYZ.IsAlmostEqualTo(xYZ2, 1E-06))
						{
							XYZ direction = xYZ.CrossProduct(xYZ2);
							Line line = Line.CreateUnbound(origin, direction);
							ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line, num);
						}
					}
					else
					{
						XYZ basisX = deviceConnector.CoordinateSystem.BasisX;
						Line line = Line.CreateUnbound(origin, basisX);
						ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line, Math.PI);
					}
				}
				// The second step aligns the instance's up direction with the target's negated
				// BasisY. If that axis is parallel to the connection direction, the connector's
				// BasisX cross BasisZ is used.
				XYZ xYZ3 = famInstance.HandOrientation.CrossProduct(famInstance.FacingOrientation);
				if (xYZ.IsAlmostEqualTo(xYZ3.Negate(), 1E-06) || xYZ.IsAlmostEqualTo(xYZ3, 1E-06))
				{
					xYZ3 = deviceConnector.CoordinateSystem.BasisX.CrossProduct(deviceConnector.CoordinateSystem.BasisZ);
				}
				num = basisY.AngleTo(xYZ3) * -1.0;
				if (num != 0.0)
				{
					if (!basisY.IsAlmostEqualTo(xYZ3.Negate(), 1E-06))
					{
						if (!basisY.IsAlmostEqualTo(xYZ3, 1E-06))
						{
							XYZ direction2 = basisY.CrossProduct(xYZ3);
							Line line2 = Line.CreateUnbound(origin, direction2);
							ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line2, num);
						}
					}
					else
					{
						XYZ direction3 = RevAPIUtils.ConnectorDirection(deviceConnector).Negate();
						Line line3 = Line.CreateUnbound(origin, direction3);
						ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line3, Math.PI);
					}
				}
				// For rectangular connectors on the two listed categories, a quarter turn about
				// the connector axis makes both profiles wide or both tall.
				if (targetConnector.Shape == ConnectorProfileType.Rectangular && deviceConnector.Shape == ConnectorProfileType.Rectangular && (deviceConnector.Owner.Category.Id.IntegerValue == -2008013 || deviceConnector.Owner.Category.Id.IntegerValue == -2008016))
				{
					bool param = false;
					bool param2 = false;
					if (targetConnector.Width > targetConnector.Height)
					{
						param = true;
					}
					if (deviceConnector.Width > deviceConnector.Height)
					{
						param2 = true;
					}
					if (param != param2)
					{
						Line line4 = Line.CreateUnbound(targetConnector.CoordinateSystem.Origin, deviceConnector.CoordinateSystem.BasisZ);
						ElementTransformUtils.RotateElement(famInstance.Document, famInstance.Id, line4, Math.PI / 2.0);
					}
				}
				// The move comes last, so the rotations above, which pivot at the target origin,
				// cannot shift the final position.
				XYZ direction4 = targetConnector.Origin.Subtract(deviceConnector.Origin);
				famInstance.Location.Move(direction4);
			}
			catch (Autodesk.Revit.Exceptions.ApplicationException)
			{
				return false;
			}
			return true;
		}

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
			XYZ xYZ = new XYZ(0.0, 0.0, 0.0);
			XYZ xYZ2 = location.Normalize();
			foreach (Connector endConnector in endConnectors)
			{
				// Two unit vectors are opposite when their sum is near zero, within 0.0005. Only
				// the first match is kept.
				XYZ xYZ3 = endConnector.CoordinateSystem.BasisZ.Normalize().Add(xYZ2);
				if (xYZ3 != null && xYZ3.IsAlmostEqualTo(xYZ, 0.0005) && result == null)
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
			int num = 0;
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
				Connector connector = oppositeDirectionConnector(allConnectors, RevAPIUtils.ConnectorDirection(current));
				if (connector == null)
				{
					continue;
				}
				if (!current.Origin.IsAlmostEqualTo(connector.Origin, 0.01))
				{
					if (IsMEPCurve(current.Owner))
					{
						moveNextTo(current, connector.Origin);
					}
					else if (IsMEPCurve(connector.Owner))
					{
						moveNextTo(connector, current.Origin);
					}
				}
				if (!isReducerNeededWith(connector, current))
				{
					connector.ConnectTo(current);
					if (current.IsConnected)
					{
						num++;
					}
					continue;
				}
				try
				{
					Connector connector2;
					Connector connector3;
					if (IsMEPCurve(instance))
					{
						connector2 = connector;
						connector3 = current;
					}
					else
					{
						connector2 = current;
						connector3 = connector;
					}
					instance.Document.Create.NewTransitionFitting(connector2, connector3);
					num++;
				}
				catch (Autodesk.Revit.Exceptions.InvalidOperationException)
				{
					return num;
				}
			}
			instance.Document.Regenerate();
			return num;
		}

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
			int num = 0;
			using (List<Connector>.Enumerator enumerator = neighbourConnectors.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Connector current = enumerator.Current;
					if (current == null)
					{
						continue;
					}
					Connector connector = oppositeDirectionConnector(allConnectors, RevAPIUtils.ConnectorDirection(current));
					if (connector != null)
					{
						connector.ConnectTo(current);
						if (current.IsConnected)
						{
							num++;
						}
						if (!current.Origin.IsAlmostEqualTo(connector.Origin, 0.01))
						{
							if (IsMEPCurve(current.Owner))
							{
								moveNextTo(current, connector.Origin);
							}
							else if (IsMEPCurve(connector.Owner))
							{
								moveNextTo(connector, current.Origin);
							}
						}
					}
				}
			}
			return num;
		}

		private static bool IsMEPCurve(Element e)
		{
			// True only for the six listed category ids.
			if (e.Category.Id.IntegerValue != -2008044 && e.Category.Id.IntegerValue != -2008050 && e.Category.Id.IntegerValue != -2008000 && e.Category.Id.IntegerValue != -2008020 && e.Category.Id.IntegerValue != -2008130 && e.Category.Id.IntegerValue != -2008132)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true when a transition fitting is required between the two connectors. Radius
		/// and width/height comparisons use a 1E-07 tolerance.
		/// </summary>
		private static bool isReducerNeededWith(Connector curCon, Connector revCon)
		{
			if (revCon == null)
			{
				throw new ArgumentNullException("revCon");
			}
			bool flag6 = false;
			if (curCon.Shape == revCon.Shape)
			{
				if (curCon.Shape == ConnectorProfileType.Round)
				{
					flag6 = Math.Abs(curCon.Radius - revCon.Radius) < 1E-07;
				}
				else
				{
					flag6 = Math.Abs(curCon.Width - revCon.Width) < 1E-07 && Math.Abs(curCon.Height - revCon.Height) < 1E-07;
				}
			}
			// If either side is round, only the equal-size test decides. For rectangular profiles,
			// flag7 tells whether the profiles are turned a quarter-turn relative to each other.
			if (curCon.Shape == ConnectorProfileType.Round || revCon.Shape == ConnectorProfileType.Round)
			{
				return !flag6;
			}
			bool flag7;
			if (RevAPIUtils.IsParallel(RevAPIUtils.ConnectorDirection(curCon), RevAPIUtils.ConnectorDirection(revCon), 0.1))
			{
				flag7 = RevAPIUtils.IsParallel(curCon.CoordinateSystem.BasisY, revCon.CoordinateSystem.BasisX, 0.1);
			}
			else
			{
				XYZ basisY = curCon.CoordinateSystem.BasisY;
				XYZ basisY2 = revCon.CoordinateSystem.BasisY;
				XYZ xYZ = basisY.CrossProduct(RevAPIUtils.ConnectorDirection(revCon));
				if (xYZ.IsZeroLength())
				{
					flag7 = !RevAPIUtils.IsParallel(basisY2.CrossProduct(RevAPIUtils.ConnectorDirection(curCon)).CrossProduct(RevAPIUtils.ConnectorDirection(curCon)), basisY, 0.1);
				}
				else
				{
					flag7 = !RevAPIUtils.IsParallel(xYZ.CrossProduct(RevAPIUtils.ConnectorDirection(revCon)), basisY2, 0.1);
				}
			}
			// Same size but turned still needs a reducer, while same size and aligned does not.
			if (flag6)
			{
				return flag7;
			}
			// Swapped width and height on a quarter-turned profile match without a reducer. For
			// example, a 0.5 by 0.3 connector fits a 0.3 by 0.5 connector rotated by 90 degrees.
			if (flag7 && Math.Abs(curCon.Width - revCon.Height) < 1E-07 && Math.Abs(curCon.Height - revCon.Width) < 1E-07)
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
			if (!symbol.IsActive)
			{
				symbol.Activate();
			}
			FamilyInstance tee = doc.Create.NewFamilyInstance(main1.Origin, symbol, level, StructuralType.NonStructural);
			doc.Regenerate();
			if (connect(tee, new List<Connector> { main1, main2, branch }) == 0)
			{
				doc.Delete(tee.Id);
				return null;
			}
			return tee;
		}
	}
}
