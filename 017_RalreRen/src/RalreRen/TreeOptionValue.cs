/*
 * Turns a Revit element into grouping values for discipline, category, system and family, each as
 * an OptionValue that holds a stored value and a display name. Discipline lookups convert the
 * element's category to a BuiltInCategory and look it up in a category-to-discipline table, either
 * RevitCategory or RevitCategory_Clearance. The Get…OptionValue methods share one pattern: they
 * return true after assigning a new OptionValue through the ref argument, or return false when
 * nothing fits. Nothing is cached between calls, so each call reads the element afresh.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

using Welvidor;
using Welvidor.RevitAPI.Element;

using System.Windows.Forms;


using Autodesk.Revit.DB.ExtensibleStorage;

namespace RalreRen
{
    /// <summary>
    /// Stateless helpers: every method is static and depends only on the element passed in and the
    /// shared lookup tables.
    /// </summary>
    public class TreeOptionValue
    {
        /// <summary>
        /// Returns a discipline only when the category is listed in
        /// RevitCategory.RevitCateToDisciplines with exactly one entry. A missing category, an
        /// unlisted category, or a list with zero or two or more disciplines all give Unknown. For
        /// example, a category mapped to two disciplines gives Unknown.
        /// </summary>
        public static ClashDiscipline GetDiscipline(Element ele)
        {
            List<ClashDiscipline> cateDisciplines = null;
            Category cate = ele.Category;
            if (cate == null)
            {
                return ClashDiscipline.Unknown;
            }
            BuiltInCategory bic = ElemId.GetCategoryValue(cate.Id);
            if (RevitCategory.RevitCateToDisciplines.ContainsKey(bic))
            {
                cateDisciplines = RevitCategory.RevitCateToDisciplines[bic];
            }
            if (cateDisciplines != null)
            {
                if (cateDisciplines.Count == 1)
                {
                    return cateDisciplines[0];
                }
            }
            return ClashDiscipline.Unknown;

        }

        /// <summary>
        /// Same steps as GetDiscipline, but reads the RevitCategory_Clearance table, so the same
        /// category can resolve to a different discipline, or to Unknown, here.
        /// </summary>
        public static ClashDiscipline GetDiscipline_Clearance(Element ele)
        {
            List<ClashDiscipline> cateDisciplines = null;
            Category cate = ele.Category;
            if (cate == null)
            {
                return ClashDiscipline.Unknown;
            }
            BuiltInCategory bic = ElemId.GetCategoryValue(cate.Id);
            if (RevitCategory_Clearance.RevitCateToDisciplines.ContainsKey(bic))
            {
                cateDisciplines = RevitCategory_Clearance.RevitCateToDisciplines[bic];
            }
            if (cateDisciplines != null)
            {
                if (cateDisciplines.Count == 1)
                {
                    return cateDisciplines[0];
                }
            }
            return ClashDiscipline.Unknown;
        }

        public static string UnknownValue = "Unknown";

        public static string UnknownDisplayName = "Unknown";

        /// <summary>
        /// Returns false and leaves retVaule as it was when GetDiscipline yields Unknown. Otherwise
        /// m_value is the enum's underlying integer as text, so a member whose value is 3 stores
        /// "3". The display name is the enum member's name.
        /// </summary>
        public static bool GetDisciplineOptionValue(Element ele, ref OptionValue retVaule)
        {
            ClashDiscipline discipline = GetDiscipline(ele);
            if (discipline == ClashDiscipline.Unknown)
            {
                return false;
            }
            retVaule = new OptionValue();

            int intValue = (int)discipline;
            retVaule.m_value = intValue.ToString();
            // Only these six disciplines get a display name here. Any other non-Unknown discipline
            // still returns true, with m_displayName left as the new OptionValue's constructor set
            // it.
            if (discipline == ClashDiscipline.Piping)
            {
                retVaule.m_displayName = ClashDiscipline.Piping.ToString();
            }
            else if (discipline == ClashDiscipline.Ventilation)
            {
                retVaule.m_displayName = ClashDiscipline.Ventilation.ToString();
            }
            else if (discipline == ClashDiscipline.Electrical)
            {
                retVaule.m_displayName = ClashDiscipline.Electrical.ToString();
            }
            else if (discipline == ClashDiscipline.Architectural)
            {
                retVaule.m_displayName = ClashDiscipline.Architectural.ToString();
            }
            else if (discipline == ClashDiscipline.Structural)
            {
                retVaule.m_displayName = ClashDiscipline.Structural.ToString();
            }
            else if (discipline == ClashDiscipline.GenericModel)
            {
                retVaule.m_displayName = ClashDiscipline.GenericModel.ToString();
            }

            return true;
        }

        /// <summary>
        /// Clearance counterpart of GetDisciplineOptionValue. Its name chain lists Other where the
        /// plain version lists GenericModel, so GenericModel would return true without a display
        /// name here.
        /// </summary>
        public static bool GetDisciplineOptionValue_Clearance(Element ele, ref OptionValue retVaule)
        {
            ClashDiscipline discipline = GetDiscipline_Clearance(ele);
            if (discipline == ClashDiscipline.Unknown)
            {
                return false;
            }
            retVaule = new OptionValue();

            int intValue = (int)discipline;
            retVaule.m_value = intValue.ToString();
            if (discipline == ClashDiscipline.Piping)
            {
                retVaule.m_displayName = ClashDiscipline.Piping.ToString();
            }
            else if (discipline == ClashDiscipline.Ventilation)
            {
                retVaule.m_displayName = ClashDiscipline.Ventilation.ToString();
            }
            else if (discipline == ClashDiscipline.Electrical)
            {
                retVaule.m_displayName = ClashDiscipline.Electrical.ToString();
            }
            else if (discipline == ClashDiscipline.Other)
            {
                retVaule.m_displayName = ClashDiscipline.Other.ToString();
            }
            else if (discipline == ClashDiscipline.Architectural)
            {
                retVaule.m_displayName = ClashDiscipline.Architectural.ToString();
            }
            else if (discipline == ClashDiscipline.Structural)
            {
                retVaule.m_displayName = ClashDiscipline.Structural.ToString();
            }

            return true;
        }

        /// <summary>
        /// Hands back the element's Category object itself through retCat, and returns false when
        /// the element has none.
        /// </summary>
        public static bool GetCategoryId(Element ele, ref Category retCat)
        {
            Category cate = ele.Category;
            if (cate == null)
            {
                return false;
            }

            retCat = cate;
            return true;
        }

        /// <summary>
        /// The value is the category id as text, which keeps it distinct per category. The display
        /// name is the category's Name, which two categories could share.
        /// </summary>
        public static bool GetCategoryOptionValue(Element ele, ref OptionValue retVaule)
        {
            Category cate = ele.Category;
            if (cate == null)
            {
                return false;
            }            
            retVaule = new OptionValue();
            retVaule.m_value = cate.Id.ToString();
            string cateName = cate.Name;
            retVaule.m_displayName = cateName;

            return true;
        }

        /// <summary>
        /// Checks in this order: the element's own type first, then the duct system parameter, then
        /// the piping system parameter. The first one found wins, so duct takes precedence over
        /// piping.
        /// </summary>
        public static bool GetSystemOptionValue(Element ele, ref OptionValue retVaule)
        {
            // Exact type comparison, so only these three runtime types match and other subclasses
            // fall through to the parameter checks. For a system type element, its own Name is the
            // value.
            if (ele.GetType() == typeof(MEPSystemType) || ele.GetType() == typeof(MechanicalSystemType)
                || ele.GetType() == typeof(PipingSystemType))
            {
                retVaule = new OptionValue();
                retVaule.m_value = ele.Name;
                retVaule.m_displayName = retVaule.m_value;
                return true;
            }

            // The parameter must exist, hold a value, store an ElementId, and have a positive id
            // value. An unset reference such as the invalid id -1 is rejected. The value stored is
            // AsValueString, the parameter's display text, not the id.
            Autodesk.Revit.DB.Parameter param = ele.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM);
            if (param != null && param.HasValue && param.StorageType == StorageType.ElementId && ElemId.GetValue(param.AsElementId()) > 0)
            {
                retVaule = new OptionValue();
                retVaule.m_value = param.AsValueString();
                retVaule.m_displayName = retVaule.m_value;
                return true;
            }

            param = ele.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM);
            if (param != null && param.HasValue && param.StorageType == StorageType.ElementId && ElemId.GetValue(param.AsElementId()) > 0)
            {
                retVaule = new OptionValue();
                retVaule.m_value = param.AsValueString();
                retVaule.m_displayName = retVaule.m_value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Branches are tried in order, with exact runtime type matches first and then a generic
        /// fallback through ElementType. The whole body is inside a try, so any exception ends in a
        /// false return.
        /// </summary>
        public static bool GetFamilyOptionValue(Element ele, ref OptionValue retVaule, bool dealDirectShapAsOther)
        {
            try
            {
                // An instance is named by its symbol's family, so all types of one family share a
                // value.
                if (ele.GetType() == typeof(FamilyInstance))
                {
                    FamilyInstance fi = (FamilyInstance)ele;
                    retVaule = new OptionValue();
                    retVaule.m_value = fi.Symbol.Family.Name;
                    retVaule.m_displayName = retVaule.m_value;

                    return true;
                }
                else if (ele.GetType() == typeof(FamilySymbol))
                {
                    FamilySymbol fi = (FamilySymbol)ele;
                    retVaule = new OptionValue();
                    retVaule.m_value = fi.Family.Name;
                    retVaule.m_displayName = retVaule.m_value;

                    return true;
                }
                else if (ele.GetType() == typeof(FabricationPart))
                {
                    // A fabrication part is named by its type's FamilyName. It returns false when
                    // the type cannot be fetched or is not an ElementType.
                    Document doc = ele.Document;

                    ElementId eleTypeId = ele.GetTypeId();
                    if (eleTypeId == null)
                    {
                        return false;
                    }
                    else
                    {
                        ElementType eleType = doc.GetElement(eleTypeId) as ElementType;
                        if (eleType != null)
                        {
                            retVaule = new OptionValue();
                            retVaule.m_value = eleType.FamilyName;
                            retVaule.m_displayName = retVaule.m_value;
                            return true;
                        }
                        return false;
                    }
                }
                else if (ele.GetType() == typeof(FabricationPartType))
                {
                    FabricationPartType eleType = ele as FabricationPartType;
                    retVaule = new OptionValue();
                    retVaule.m_value = eleType.FamilyName;
                    retVaule.m_displayName = retVaule.m_value;
                    return true;
                }
                else if (dealDirectShapAsOther && ele.GetType() == typeof(DirectShape))
                {
                    retVaule = new OptionValue();
                    // Every DirectShape gets the single shared name from RevitClashManager, so
                    // they all land in one group.
                    retVaule.m_value = RevitClashManager.m_familyNameForDirectShape;
                    retVaule.m_displayName = retVaule.m_value;
                    return true;
                }

                // Marks the four fabrication categories, whose types are grouped by family name
                // instead of type name in the two fallbacks below.
                bool cateDealWithType = false;

                Category cate = ele.Category;
                if (cate != null)
                {
                    if (ElemId.GetCategoryValue(cate.Id) == BuiltInCategory.OST_FabricationDuctwork
                        || ElemId.GetCategoryValue(cate.Id) == BuiltInCategory.OST_FabricationHangers
                        || ElemId.GetCategoryValue(cate.Id) == BuiltInCategory.OST_FabricationPipework
                        || ElemId.GetCategoryValue(cate.Id) == BuiltInCategory.OST_FabricationContainment)
                    {
                        cateDealWithType = true;
                    }
                }


                // Handles an element that is itself a type but was not matched by the exact type
                // checks above.
                ElementType ele2 = ele as ElementType;
                if (ele2 != null)
                {
                    retVaule = new OptionValue();
                    if (cateDealWithType)
                    {
                        retVaule.m_value = ele2.FamilyName;
                    }
                    else
                    {
                        retVaule.m_value = ele.Name;
                    }
                    
                    retVaule.m_displayName = retVaule.m_value;

                    return true;
                }

                // Handles an instance-like element: it resolves the element's type through the
                // document and names the group from that type.
                Document doc2 = ele.Document;

                ElementId eleTypeId2 = ele.GetTypeId();
                if (eleTypeId2 != null)
                {
                    Element eleType = doc2.GetElement(eleTypeId2);
                    if (eleType != null)
                    {
                        retVaule = new OptionValue();
                        if (cateDealWithType)
                        {
                            // If the fetched type is not an ElementType, the cast gives null and
                            // reading FamilyName throws. The catch then returns false, with
                            // retVaule already replaced by the fresh OptionValue.
                            ElementType eleType2 = eleType as ElementType;
                            retVaule.m_value = eleType2.FamilyName;
                        }
                        else
                        {
                            retVaule.m_value = eleType.Name;
                        }
                        retVaule.m_displayName = retVaule.m_value;
                        return true;
                    }
                }


            }
            catch (Exception)
            {

            }
            // Reached when no branch produced a value, or when any step above threw an exception.
            return false;
        }
    }
}
