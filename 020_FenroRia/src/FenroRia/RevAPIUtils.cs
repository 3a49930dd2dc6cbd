/*
 * Collects levels, connectors and connected elements from a Revit document, compares directions,
 * and picks fitting and junction family types from a curve type's routing preferences. The
 * connector helpers build on GetConnectorSet, which resolves an element's ConnectorSet from either
 * its own connector manager or its MEP model's. The fitting lookups flow from activeFittingType,
 * which hands junction groups to activeJunctionType and uses isRoutingPreferenceRuleSizeValid to
 * filter rules by size. getJunctionType decides whether tap or tee part types count as a junction
 * match. All members are static and keep no state between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;

namespace FenroRia
{
	/// <summary>
	/// Methods for getting ducts and pipes ConnectorSet.
    /// Methods for finding out whether two directions
    /// are parallel or opposite.
	/// </summary>
    public class RevAPIUtils
    {
        static public SortedList<double, Autodesk.Revit.DB.Level> GetAllLevels(Autodesk.Revit.DB.Document _doc)
        {
            // Keyed by project elevation, so the list enumerates levels from lowest to highest.
            SortedList<double, Autodesk.Revit.DB.Level> lev_list = new SortedList<double, Autodesk.Revit.DB.Level>();

            IEnumerator<Element> enumerator = (new FilteredElementCollector(_doc)).OfClass(typeof(Autodesk.Revit.DB.Level)).ToElements().GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    Autodesk.Revit.DB.Level level = (Autodesk.Revit.DB.Level)enumerator.Current;
                    if (level != null)
                    {
                        double elevat = level.ProjectElevation;
                        // Two levels at the same elevation would collide as keys; the first one
                        // enumerated is kept and later ones are dropped.
                        if (!lev_list.ContainsKey(elevat))
                        {
                            lev_list.Add(elevat, level);
                        }
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    // The finally block disposes the enumerator even if a cast or Add throws
                    // partway through.
                    enumerator.Dispose();
                }
            }
            return lev_list;
        }
		/// <summary>
		/// Get the connector set for the DB element (Duct, Pipe...).
		/// </summary>
		/// <param name="elem">DB element like Duct or Pipe</param>
		/// <returns>ConnectorSet of given element or null in case of problems</returns>
		static public ConnectorSet GetConnectorSet(Element elem)
		{
			if (null == elem)
			{
				return null;
			}
			ConnectorSet conset = null;
			// The exact runtime type is compared, so only these six classes qualify and a subclass
			// of one of them would fall through to null.
			if ((elem.GetType() == typeof(Pipe)) 
				|| (elem.GetType() == typeof(Duct))
				|| (elem.GetType() == typeof(CableTray))
				|| (elem.GetType() == typeof(Conduit))
                || (elem.GetType() == typeof(FlexPipe))
                || (elem.GetType() == typeof(FlexDuct)))
			{
				MEPCurve pip = elem as MEPCurve;
				if (pip.ConnectorManager != null)
				{
					conset = pip.ConnectorManager.Connectors;
				}
			}
			else if (elem.GetType() == typeof(FamilyInstance))
			{
				FamilyInstance st = elem as FamilyInstance;

				// A family instance without an MEP model, or whose model has no connector manager,
				// leaves conset null.
				if (st.MEPModel != null && st.MEPModel.ConnectorManager != null)
					conset = st.MEPModel.ConnectorManager.Connectors;
			}
			
			return conset;
		}

        /// <summary>
        /// Get the list of connectors for the DB element
        /// </summary>
        /// <param name="elem">DB element like Duct or Pipe</param>
        /// <returns>List of connectors of given element or null in case of problems</returns>
        static public List<Connector> GetAllConnectors(Element elem)
        {
            ConnectorSet conset = GetConnectorSet(elem);
            // Null means the element is null, of an unsupported type, or has no connector manager,
            // which is distinct from an empty list.
            if (null == conset) return null;

            List<Connector> allcon = new List<Connector>();
            foreach (Connector c in conset)
            {
                allcon.Add(c);
            }

            return allcon;
        }

		static public XYZ ConnectorDirection(Connector cc)
		{
			// The Z axis of the connector's coordinate system is used as the direction the
			// connector faces.
			return cc.CoordinateSystem.BasisZ;
		}

        static public Dictionary<int,Element> GetConnectedElements(Element elem)
        {
            ConnectorSet conset = GetConnectorSet(elem);
            if (null == conset) return null;

            // Keyed by the owner's integer id, so an element reached through several connectors
            // appears only once.
            Dictionary<int,Element> connElems = new Dictionary<int,Element>();
            foreach (Autodesk.Revit.DB.Connector c in conset)
            {
                ConnectorSet allRefs = c.AllRefs;
                if (null == allRefs) continue;
                foreach (Autodesk.Revit.DB.Connector nc in allRefs)
                {
                    // Only End, Logical and Curve connector types are collected; connectors of any
                    // other type in AllRefs are ignored.
                    if (nc.ConnectorType == ConnectorType.End ||
                        nc.ConnectorType == ConnectorType.Logical ||
                        nc.ConnectorType == ConnectorType.Curve)
                    {
                        Element e = nc.Owner;
                        if (!connElems.ContainsKey(e.Id.IntegerValue))
                        {
                            connElems.Add(e.Id.IntegerValue, e);
                        }
                    }
                }
            }
            return connElems;
        }

        static public bool IsParallel(XYZ direction1, XYZ direction2, double tol)
        {
            // Both vectors are normalized so that vectors of different lengths pointing the same
            // way compare equal within tol.
            XYZ nv1 = direction1.Normalize();
            XYZ nv2 = direction2.Normalize();

            bool bEqual = nv1.IsAlmostEqualTo(nv2, tol);
            // Testing against the negated vector makes antiparallel directions count as parallel,
            // e.g. (0,0,2) and (0,0,-5).
            bool bOpposite = nv1.IsAlmostEqualTo(nv2.Negate(), tol);

            if (bEqual || bOpposite)
                return true;
            return false;
        }

        static public bool IsOpposite(XYZ direction1, XYZ direction2, double tol)
        {
            XYZ nv1 = direction1.Normalize();
            XYZ nv2 = direction2.Normalize();

            bool bOpposite = nv1.IsAlmostEqualTo(nv2.Negate(), tol);

            return bOpposite;
        }

		public static PreferredJunctionType getJunctionType(MEPCurveType curveType)
		{
			// When this check passes, the routing preference manager decides the junction type;
			// otherwise the curve type's own PreferredJunctionType is mapped, with anything other
			// than Tap becoming Tee.
			if (Module1.IsCurveCategoryAllowed(curveType))
			{
				return curveType.RoutingPreferenceManager.PreferredJunctionType;
			}

			return ((curveType.PreferredJunctionType == JunctionType.Tap)
				? PreferredJunctionType.Tap : PreferredJunctionType.Tee);
		}

		public static bool isRoutingPreferenceRuleSizeValid(RoutingPreferenceRule rule, double size)
		{
			for (int i = 0; i < rule.NumberOfCriteria; ++i)
			{
				RoutingCriterionBase crit = rule.GetCriterion(i);
				if (null == crit) continue;

				PrimarySizeCriterion cc = crit as PrimarySizeCriterion;
				if (null == cc) continue;

				// Criterion limits are converted from internal units to millimeters, so size must
				// be passed in millimeters.
				double max = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(cc.MaximumSize, UnitTypeId.Millimeters);
				double min = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(cc.MinimumSize, UnitTypeId.Millimeters);
				// Size is rounded to a whole number before the inclusive range check, e.g. 49.6
				// rounds to 50, which passes a 25–50 mm criterion.
				double d = Math.Round(size, 0);

				// One matching PrimarySizeCriterion is enough; a rule without any such criterion
				// is treated as invalid for every size.
				if (d >= min && d <= max) return true;
			}
			return false;
		}

		/// <summary>
		/// Return preferred fitting type for the given rule group type.
		/// </summary>
		public static Element activeFittingType(MEPCurveType curveType, RoutingPreferenceRuleGroupType groupType)
		{
			if (!Module1.IsCurveCategoryAllowed(curveType))
			{
				// If the category check fails, the curve type's fixed elbow, transition or union
				// is returned, and any other group gives null.
				switch (groupType)
				{
					case RoutingPreferenceRuleGroupType.Elbows:
						return curveType.Elbow;
					case RoutingPreferenceRuleGroupType.Transitions:
						return curveType.Transition;
					case RoutingPreferenceRuleGroupType.Unions:
						return curveType.Union;
				}
				return null;
			}

			if (RoutingPreferenceRuleGroupType.Junctions == groupType)
			{
				return activeJunctionType(curveType, PartType.Undefined);
			}

			// Only the first rule in the group is consulted here, with no size filtering.
			RoutingPreferenceRule rule = curveType.RoutingPreferenceManager.GetRule(groupType, 0);
			if (null != rule)
				return curveType.Document.GetElement(rule.MEPPartId);

			return null;
		}

        /// <summary>
        /// Return preferred fitting type for the given rule group type and size.
        /// </summary>
        public static Element activeFittingType(MEPCurveType curveType, RoutingPreferenceRuleGroupType groupType, double size)
        {
			// For anything other than pipe curves, size is ignored and the size-less overload
			// decides.
			if (curveType.Category.Id.IntegerValue != (int)BuiltInCategory.OST_PipeCurves)
			{
				return activeFittingType(curveType, groupType);
			}
				
			RoutingPreferenceRule activeJunction = null;
			if (RoutingPreferenceRuleGroupType.Junctions == groupType)
			{
				int count = curveType.RoutingPreferenceManager.GetNumberOfRules(RoutingPreferenceRuleGroupType.Junctions);
				for (int i = 0; i < count; ++i)
				{
					RoutingPreferenceRule rule = curveType.RoutingPreferenceManager.GetRule(RoutingPreferenceRuleGroupType.Junctions, i);
					if (null == rule) continue;

					if (!isRoutingPreferenceRuleSizeValid(rule, size))
						continue;

					Element jtype = curveType.Document.GetElement(rule.MEPPartId);
					if (null == jtype) continue;

					// -1 stays in place when the part is not a family symbol or its family has no
					// part type parameter, so it matches no part type below.
					int partType = -1;
					FamilySymbol fsymbol = jtype as FamilySymbol;
					if (null != fsymbol)
					{
						Parameter paramPartType = fsymbol.Family.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
						if (null != paramPartType)
						{
							partType = paramPartType.AsInteger();
						}
					}

					PreferredJunctionType jtype1 = getJunctionType(curveType);
					// Under a Tap preference either tap part type qualifies; under Tee only a Tee
					// part does, and the first such size-valid rule wins.
					if (PreferredJunctionType.Tap == jtype1)
					{
						if ((int)PartType.TapAdjustable == partType || (int)PartType.TapPerpendicular == partType)
						{
							activeJunction = rule;
							break;
						}
					}
					else if (PreferredJunctionType.Tee == jtype1 && (int)PartType.Tee == partType)
					{
						activeJunction = rule;
						break;
					}
				}
			}
			else
			{
				// For non-junction groups the first rule whose size criterion accepts the size is
				// taken, in the manager's rule order.
				int count = curveType.RoutingPreferenceManager.GetNumberOfRules(groupType);
				for (int i = 0; i < count; ++i)
				{
					RoutingPreferenceRule rule = curveType.RoutingPreferenceManager.GetRule(groupType, i);
					if (null == rule) continue;

					if (!isRoutingPreferenceRuleSizeValid(rule, size))
						continue;

					activeJunction = rule;
					break;
				}
			}

			if (null != activeJunction)
			{
				return curveType.Document.GetElement(activeJunction.MEPPartId);
			}

			return null;
        }

        /// <summary>
        /// Return preferred junction type for the given fitting part type.
        /// </summary>
        public static Element activeJunctionType(MEPCurveType curveType, PartType fittingType)
        {
            if (PartType.Undefined != fittingType &&
                PartType.Tee != fittingType &&
                PartType.TapAdjustable != fittingType &&
                PartType.TapPerpendicular != fittingType)
            {
                // Any other part type is rejected up front with an exception rather than returning
                // null.
                throw new InvalidOperationException("Only tap/tee/undefined allowed.");
            }

			RoutingPreferenceRule activeJunction = null;
			int count = curveType.RoutingPreferenceManager.GetNumberOfRules(RoutingPreferenceRuleGroupType.Junctions);
			for (int i = 0; i < count; ++i)
            {
                RoutingPreferenceRule rule = curveType.RoutingPreferenceManager.GetRule(RoutingPreferenceRuleGroupType.Junctions, i);
                if (null == rule) continue;

                Element jtype = curveType.Document.GetElement(rule.MEPPartId);
				if (null == jtype) continue;

				int partType = -1;
				FamilySymbol fsymbol = jtype as FamilySymbol;
				if (null != fsymbol)
				{
					Parameter paramPartType = fsymbol.Family.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
					if (null != paramPartType)
						partType = paramPartType.AsInteger();
				}

				PreferredJunctionType jtype1 = getJunctionType(curveType);
				// The same tap/tee matching as the sized overload applies, with the extra
				// condition that the part type must equal fittingType when fittingType is not -1.
				if (PreferredJunctionType.Tap == jtype1)
				{
					if ((int)PartType.TapAdjustable == partType || (int)PartType.TapPerpendicular == partType)
					{
						if (-1 == (int)fittingType || partType == (int)fittingType)
						{
							activeJunction = rule;
							break;
						}
					}
				}
				else if (PreferredJunctionType.Tee == jtype1 && (int)PartType.Tee == partType)
				{
					if (-1 == (int)fittingType || partType == (int)fittingType)
					{
						activeJunction = rule;
						break;
					}
				}
            }

            if (null != activeJunction)
            {
                // Returns the first matching rule's part element, or null if no junction rule
                // matches the preference and requested part type.
                return curveType.Document.GetElement(activeJunction.MEPPartId);
            }

            return null;
        }

    }
}
