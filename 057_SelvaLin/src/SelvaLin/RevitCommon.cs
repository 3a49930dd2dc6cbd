/*
 * Static helpers for a Revit add-in. They read duct size lists in millimetres, flatten geometry
 * into curves and solids, find families and symbols by name, get and set parameters by type, load
 * a family document into a project and pick out the loaded symbol, follow connector links, apply
 * transforms by hand, and read base point data. The element-level SetValue and GetValue overloads
 * look up a Parameter and pass it to the Parameter overload. The symbol-returning loader uses
 * FindFamily and Symbols, and IsBasePointEqual reads angles through GetValue. The loader also
 * changes the started or committed state of the caller's transaction and then tries to restore it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace SelvaLin
{
	public class RevitCommon
	{
		public static List<double> GetAllRectDuctSizes(Document doc)
		{
				DuctSizeSettings ductSizeSettings = DuctSizeSettings.GetDuctSizeSettings(doc);
				List<double> list = new List<double>();
				foreach (MEPSize current in ductSizeSettings[DuctShape.Rectangular])
				{
					// Only sizes flagged for size lists are kept. NominalDiameter is in feet and
					// becomes whole millimetres, because the int is divided by the int 10: 0.5 ft
					// gives 152.4 mm, then 1524, then 152, stored as 152.0.
					if (current.UsedInSizeLists)
					{
						// nominal diameter is converted into int follow below way, to avoid potential issue
						list.Add((int)(current.NominalDiameter * 304.80000000000001d * 10) / 10);
					}
				}
				// Sorts ascending. Sizes that truncate to the same millimetre value are not
				// merged, so duplicates stay in the list.
				list.Sort();
				return list;
		}
		public static List<double> GetAllRoundDuctSizes(Document doc)
		{
				// Works the same way as the rectangular version, only reading the Round size
				// table.
				DuctSizeSettings ductSizeSettings = DuctSizeSettings.GetDuctSizeSettings(doc);
				List<double> list = new List<double>();
				foreach (MEPSize current in ductSizeSettings[DuctShape.Round])
				{
					if (current.UsedInSizeLists)
					{
						// nominal diameter is converted into int follow below way, to avoid potential issue
						list.Add((int)(current.NominalDiameter * 304.80000000000001d * 10) / 10);
					}
				}
				list.Sort();
				return list;
		}
		public static void CurvesAndSolidsFromInstance(GeometryElement geomElement, CurveArray curves, List<Solid> solids, bool isInstanceGeomtery)
		{
				// Nested instance geometry reaches here with the flag set and passes through
				// GetTransformed with the identity transform, so coordinates are unchanged. The
				// caller's top-level element is used as given.
				if (isInstanceGeomtery == true)
				{
					geomElement = geomElement.GetTransformed(Transform.Identity);
				}

				// Curves are appended to the caller's CurveArray and solids to the caller's list.
				// GeometryInstances are walked recursively through their instance geometry. Any
				// other geometry object type is skipped.
				foreach (GeometryObject geomObject in geomElement)
				{
					Curve curve = geomObject as Curve;
					if (curve != null)
					{
						curves.Append(curve);
					}
					else
					{
						Solid solid = geomObject as Solid;
						if (solid != null)
						{
							solids.Add(solid);
						}
						else
						{
							GeometryInstance geomInstance = geomObject as GeometryInstance;
							if (geomInstance != null)
							{
								CurvesAndSolidsFromInstance(geomInstance.GetInstanceGeometry(), curves, solids, true);
							}
						}
					}
				}
		}
		public static List<FamilySymbol> Symbols(Family fa)
		{
				List<FamilySymbol> mList = new List<FamilySymbol>();
				// Each id is resolved through the family's own document, and the results are
				// returned in the order GetFamilySymbolIds gives.
				foreach (ElementId id in fa.GetFamilySymbolIds())
				{
					FamilySymbol fs = fa.Document.GetElement(id) as FamilySymbol;
					mList.Add(fs);
				}
				return mList;
		}

		public static FamilySymbol FindFamilySymbol(Document document, string familyName, string symbolName)
		{
				// Filter：The FamilySymbol objects contribute to the model are ElementClassFilter.
				ElementClassFilter classFilter = new ElementClassFilter(typeof(FamilySymbol));
				// This is a linear scan of every FamilySymbol in the document. Both the symbol
				// name and the family name must match, ignoring case. The first match is returned,
				// or null if there is none.
				FilteredElementCollector fec = new FilteredElementCollector(document);
				fec.WherePasses(classFilter);

				//  FamilySymbol objects with certain family name and symbol name.
				foreach (Element ele in fec.ToElements())
				{
					FamilySymbol symbol = ele as FamilySymbol;

					if (symbol.Name.Equals(symbolName, StringComparison.OrdinalIgnoreCase) &&
						symbol.Family.Name.Equals(familyName, StringComparison.OrdinalIgnoreCase))
					{

						return symbol;
					}
				}

				return null;
		}

		public static Family FindFamily(Document document, BuiltInCategory category, string familyName)
		{
			FilteredElementCollector all = new FilteredElementCollector(document);
			// The family is reached through its symbols in the given category. It returns the
			// family of the first symbol whose family name matches, ignoring case, so a family
			// with no symbols in that category is never found.
			foreach (Element current in all.OfClass(typeof(FamilySymbol)).OfCategory(category).ToElements())
			{
				FamilySymbol familySymbol = current as FamilySymbol;
				if (familySymbol.Family.Name.Equals(familyName, StringComparison.OrdinalIgnoreCase))
				{
					Family family = familySymbol.Family;
					return family;
				}
			}
			return null;
		}


		//SetValue, GetValue
		public static bool SetValue<T>(Element ele, BuiltInParameter parameterId, T value)
		{
			// Each element overload returns false when the parameter is missing and otherwise
			// defers to the Parameter overload. The name, BuiltInParameter and Guid overloads
			// differ only in the lookup.
			Parameter paramer = ele.get_Parameter(parameterId);
			if (paramer == null) return false;

			return SetValue(paramer, value);
		}
		public static bool SetValue<T>(Element ele, string paramName, T value)
		{
				Parameter paramer = ele.LookupParameter(paramName);
				if (paramer == null) return false;
						
				return SetValue(paramer, value);
		}
		public static bool SetValue<T>(Element ele, Guid guid, T value)
		{
				Parameter paramer = ele.get_Parameter(guid);
				if (paramer == null) return false;

				return SetValue(paramer, value);
		}


		public static bool SetValue<T>(Parameter param, T value)
		{
				if (param == null) return false;

				// T must be exactly int, double, string or ElementId, and it must match the
				// parameter's StorageType. For example, SetValue<double> on an Integer parameter,
				// or any call with T as long, returns false and writes nothing. Otherwise the
				// result of Parameter.Set is returned.
				if (typeof(T) == typeof(int))
				{
					if (param.StorageType == StorageType.Integer)
					{
						// Casting through object is needed because a generic T cannot be cast
						// straight to int. The typeof check above guarantees the unboxing
						// succeeds.
						return param.Set((int)(Object)value);
					}
				}
				else if (typeof(T) == typeof(double))
				{
					if (param.StorageType == StorageType.Double)
					{
						return param.Set((double)(Object)value);
					}
				}
				else if (typeof(T) == typeof(string))
				{
					if (param.StorageType == StorageType.String)
					{
						return param.Set((string)(Object)value);
					}
				}
				else if (typeof(T) == typeof(ElementId))
				{
					if (param.StorageType == StorageType.ElementId)
					{
						return param.Set((ElementId)(Object)value);
					}
				}
			
				return false;
		}



		public static bool GetValue<T>(Element ele, BuiltInParameter parameterId, ref T value)
		{
			Parameter paramer = ele.get_Parameter(parameterId);
			if (paramer == null) return false;

			return GetValue(paramer, ref value);
		}
		public static bool GetValue<T>(Element ele, string paramName, ref T value)
		{
				Parameter paramer = ele.LookupParameter(paramName);
				if (paramer == null) return false;

				return GetValue(paramer, ref value);
		}
		public static bool GetValue<T>(Element ele, Guid guid, ref T value)
		{
				Parameter paramer = ele.get_Parameter(guid);
				if (paramer == null) return false;
						
				return GetValue(paramer, ref value);
		}

		public static bool GetValue<T>(Parameter param, ref T value)
		{

				// This uses the same type and StorageType dispatch as SetValue. When it returns
				// false, value is left untouched, so the caller's starting value works as a
				// default.
				if (param == null) return false;

				if (typeof(T) == typeof(int))
				{
					if (param.StorageType == StorageType.Integer)
					{
							int obj = param.AsInteger();
							value = (T)(object)obj;
							return true;
					}
				}
				else if (typeof(T) == typeof(double))
				{
					if (param.StorageType == StorageType.Double)
					{
							double obj = param.AsDouble();
							value = (T)(object)obj;
							return true;
					}
				}
				else if (typeof(T) == typeof(string))
				{
					if (param.StorageType == StorageType.String)
					{
							string obj = param.AsString();
							value = (T)(object)obj;
							return true;
					}
				}
				else if (typeof(T) == typeof(ElementId))
				{
					if (param.StorageType == StorageType.ElementId)
					{
							ElementId obj = param.AsElementId();
							value = (T)(object)obj;
							return true;
					}
				}
			
				return false;
		}


		//function : LoadFamily
		public static bool LoadFamilyDocument(Document familyDocument, Document projectDocument, bool overWriteParamters, bool closeSourceDoc)
		{
			// Returns false without touching either document unless a family document is given.
			// Any exception during loading also gives false.
			if (familyDocument != null && familyDocument.IsFamilyDocument)
			{
				try
				{
					// FamilyLoadOptions receives the overwrite flag as passed in.
					IFamilyLoadOptions familyOption = new FamilyLoadOptions(overWriteParamters);
					Family LoadedFamily = familyDocument.LoadFamily(projectDocument, familyOption);
					return true;
				}
				catch (Exception e)
				{
					return false;
				}
				finally
				{
					// This runs on success and on failure alike, closing the family document
					// without saving it.
					if (closeSourceDoc)
					{
						familyDocument.Close(false);
					}
				}
			}
			return false;
		}
		public static FamilySymbol LoadFamilyDocument(Document familyDocument, Document projectDocument, Transaction projectTrans, bool overWriteParamters, string loadedFamilyName, string loadedSymbolName, bool closeSourceDoc)
		{
			// Returns null unless the source is a family document and a transaction is supplied.
			if (familyDocument.IsFamilyDocument && projectTrans != null)
			{
				Family resultFamliy;
				FamilySymbol resultSymbol = null;

				// The status is captured first so the finally block can put the caller's
				// transaction back in its original started or committed state.
				TransactionStatus preTranStatus = projectTrans.GetStatus();
				try
				{
					// The family's category id is converted to a BuiltInCategory so FindFamily can
					// look for an earlier copy of the family in the project.
					BuiltInCategory category = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(familyDocument.OwnerFamily.FamilyCategory.Id);
					Family projectDocLoadedFamily = SelvaLin.RevitCommon.FindFamily(projectDocument, category, loadedFamilyName);

					//project doc previous loaded familysymbol
					List<FamilySymbol> projectDocPreLoadedSymbols = null;
					if (projectDocLoadedFamily != null)
					{
						// The project's symbols are recorded before loading, so symbols added by
						// this load can be told apart afterwards.
						projectDocPreLoadedSymbols = SelvaLin.RevitCommon.Symbols(projectDocLoadedFamily);
					}

					//transaction must commit before loaded, otherwise can not compare which symbol is loaded
					if (projectTrans.HasStarted())
					{
						projectTrans.Commit();
					}
					IFamilyLoadOptions familyOption = new FamilyLoadOptions(overWriteParamters);
					resultFamliy = familyDocument.LoadFamily(projectDocument, familyOption);

					if (projectTrans.HasStarted() == false)
					{
						// The transaction is restarted because renaming the family and symbol
						// below changes the project document.
						projectTrans.Start();
					}
					// The loaded family is renamed to the requested name, so later FindFamily
					// calls with that name will find it.
					if (resultFamliy.Name != loadedFamilyName)
					{
						resultFamliy.Name = loadedFamilyName;
					}

					//project doc later loaded familysymbol
					List<FamilySymbol> projectDocLaterLoadedSymbols = SelvaLin.RevitCommon.Symbols(resultFamliy);
					if (projectDocPreLoadedSymbols != null)
					{
						//Rememeber these familysymbol which has loaded before.
						Dictionary<string, FamilySymbol> cachedSymbol = new Dictionary<string, FamilySymbol>();
						// Both maps are keyed by symbol name and keep only the first symbol for
						// each name.
						foreach (FamilySymbol preSymbol in projectDocPreLoadedSymbols)
						{
							if (cachedSymbol.ContainsKey(preSymbol.Name) == false)
							{
								cachedSymbol.Add(preSymbol.Name, preSymbol);
							}
						}

						//Familysymbol loaded now.
						Dictionary<string, FamilySymbol> newlyLoadedSymbol = new Dictionary<string, FamilySymbol>();
						foreach (FamilySymbol laterSymbol in projectDocLaterLoadedSymbols)
						{
							if (newlyLoadedSymbol.ContainsKey(laterSymbol.Name) == false)
							{
								newlyLoadedSymbol.Add(laterSymbol.Name, laterSymbol);
							}
						}

						// If the requested name existed before, the symbol with that name after
						// loading is taken. If that name is then missing, the lookup throws and
						// the catch returns null.
						if (cachedSymbol.ContainsKey(loadedSymbolName))
						{
							resultSymbol = newlyLoadedSymbol[loadedSymbolName];
						}
						else
						{
							// Otherwise the first symbol whose name was not present before is
							// taken. If there is none, resultSymbol stays null, the rename below
							// throws, and the catch returns null.
							foreach (string name in newlyLoadedSymbol.Keys)
							{
								if (cachedSymbol.ContainsKey(name) == false)
								{
									resultSymbol = newlyLoadedSymbol[name];
									break;
								}
							}
						}
					}
					else
					{
						// When the family was new to the project, the first symbol is taken. An
						// empty list throws here and ends in the catch.
						resultSymbol = projectDocLaterLoadedSymbols[0];
					}

					if (resultSymbol.Name != loadedSymbolName)
					{
						resultSymbol.Name = loadedSymbolName;
					}

					projectTrans.Commit();
				}
				catch (Exception e)
				{
					// Rolling back discards any renames made since the restart. The load itself
					// was committed earlier, so it is not undone.
					if (projectTrans.HasStarted())
					{
						projectTrans.RollBack();
					}

					resultSymbol = null;
				}
				finally
				{
					if (closeSourceDoc)
					{
						familyDocument.Close(false);
					}

					// Example: the caller passes a started transaction. The normal path commits at
					// the end, so the transaction is started again and the caller still holds an
					// open transaction, while the load and renames are already committed.
					if (preTranStatus == TransactionStatus.Committed && projectTrans.HasStarted())
					{
						projectTrans.Commit();
					}
					else if (preTranStatus == TransactionStatus.Started && projectTrans.HasStarted() == false)
					{
						projectTrans.Start();
					}
				}
				return resultSymbol;
			}

			return null;
		}


		//Get ConnectedConnector
		public static Connector ConnectedConnector(Connector inConn)
		{
			// Is the Connector Conneced to others.
				if (inConn.IsConnected == true)
				{
					// It walks the references and returns the first connector that belongs to a
					// different element (compared by UniqueId) and has type End, Curve or
					// Physical. It returns null when the connector is unconnected or nothing
					// matches.
					ConnectorSetIterator csi = inConn.AllRefs.ForwardIterator();
					while (csi.MoveNext())
					{
						Connector another = csi.Current as Connector;

						if (null != another && another.Owner.UniqueId != inConn.Owner.UniqueId &&
							(another.ConnectorType == ConnectorType.End
							|| another.ConnectorType == ConnectorType.Curve
							|| another.ConnectorType == ConnectorType.Physical))
						{
							return another;
						}
					}
				}

				return null;		
		}
		public static XYZ TransformFrom(XYZ pt, Transform tr, bool isRotationalOnly)
		{
				double x = pt.X;
				double y = pt.Y;
				double z = pt.Z;
		
				XYZ vecX = tr.get_Basis(0);
				XYZ vecY = tr.get_Basis(1);
				XYZ vecZ = tr.get_Basis(2);
				XYZ orig = tr.Origin;
		
				if (isRotationalOnly)
				{
					orig = XYZ.Zero;
				}
		
				// This computes x·BasisX + y·BasisY + z·BasisZ + Origin. Example: with
				// BasisX=(0,1,0), BasisY=(-1,0,0) and Origin=(10,0,0), the point (1,0,0) maps to
				// (10,1,0). In rotational-only mode the origin is dropped and the result is
				// (0,1,0), which suits direction vectors.
				double x2 = vecX.X * x + vecY.X * y + vecZ.X * z + orig.X;
				double y2 = vecX.Y * x + vecY.Y * y + vecZ.Y * z + orig.Y;
				double z2 = vecX.Z * x + vecY.Z * y + vecZ.Z * z + orig.Z;
		
				return new XYZ(x2, y2, z2);
		}
		public static XYZ TransformTo(XYZ pt, Transform tr, bool isRotationalOnly)
		{
				// Applying the inverse transform maps a point back into the transform's own frame.
				// In rotational-only mode the inverse's origin is dropped.
				return TransformFrom(pt, tr.Inverse, isRotationalOnly);
		}

		public static bool IsChangeEnable(BasePoint basePoint)
		{
				// Returns true for every base point.
				return true;
		}

		public static bool GetClipped(BasePoint basePoint)
		{
				bool bClipped = false;

				// Any exception from reading Clipped is swallowed and reported as false.
				// SetClipped below also swallows failures silently.
				try
				{
					bClipped = basePoint.Clipped;
				}
				catch (Exception e) { }

				return bClipped;
		}
		public static void SetClipped(BasePoint basePoint, bool bClipped)
		{
				try
				{
					basePoint.Clipped = bClipped;
				}
				catch (Exception e) { }
		}
	
				public static bool IsBasePointEqual(BasePoint pt1, BasePoint pt2)
		{
						// Two points count as equal only if both are non-null, of the same shared
						// kind, and less than 0.1 internal units apart. For non-shared points,
						// their angles (internal units) must also be within 0.001 of each other.
						// If either angle cannot be read, that check is skipped.
						if (null != pt1 && null != pt2 && pt1.IsShared == pt2.IsShared)
						{
								XYZ sharePosition1 = pt1.SharedPosition;
								XYZ sharePosition2 = pt2.SharedPosition;
								if (sharePosition1.DistanceTo(sharePosition2) > 0.1)
								{
										return false;
								}

								if (pt1.IsShared == false)
								{
										double angle1 = 0.0;
										double angle2 = 0.0;
										if (RevitCommon.GetValue(pt1, BuiltInParameter.BASEPOINT_ANGLETON_PARAM, ref angle1)
												&& RevitCommon.GetValue(pt2, BuiltInParameter.BASEPOINT_ANGLETON_PARAM, ref angle2))
										{
												if (Math.Abs(angle1 - angle2) > 0.001)
												{
														return false;
												}
										}
								}
								return true;
						}
						return false;
		}
		public static XYZ BasePointSharedPosition(BasePoint basePoint)
		{
				return basePoint.SharedPosition;
		}
		public static XYZ BasePointSharedPositionEx(BasePoint basePoint) {
				return basePoint.SharedPosition;
		}
		public static XYZ BasePointPosition(BasePoint basePoint)
		{
				return basePoint.Position;
		}

		public static XYZ InternalOriginSharedPosition(Document doc)
		{
				// Returns the shared position of the first InternalOrigin found, or XYZ.Zero when
				// the document has none.
				ElementClassFilter classFilter = new ElementClassFilter(typeof(InternalOrigin));
				FilteredElementCollector fec = new FilteredElementCollector(doc);
				fec.WherePasses(classFilter);

				foreach (Element ele in fec.ToElements())
				{
					InternalOrigin internalOrigin = ele as InternalOrigin;

					if (null != internalOrigin)
					{
						return internalOrigin.SharedPosition;
					}
				}

				return XYZ.Zero;
		}
	}
}
