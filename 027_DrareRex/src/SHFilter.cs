/*
 * Selection filter that accepts either a mechanical equipment family instance, or a group whose
 * only member is then tested directly. The tested element must be recognised by
 * SHSearchUtil.IsSHInstance. When a reference list of UniqueIds was supplied, the element's
 * UniqueId must also appear in it. References are always rejected.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using BrabeRex;
using Welvidor.RevitAPI.Element;
using Category = Autodesk.Revit.DB.Category;

namespace DrareRex
{
    /// <summary>
    /// 卫浴设施族过滤
    /// </summary>
    class SHFilter : ISelectionFilter
    {
        //data
        private Document m_doc;
        private List<string> m_refShIds; 
        //constructor

        public SHFilter(Document doc,List<string> refShIds)
        {
            m_doc = doc;
            m_refShIds = refShIds;
        }

        /// <summary>
        /// Leaves m_refShIds null, so any element recognised by IsSH is accepted.
        /// </summary>
        public SHFilter(Document doc)
        {
            m_doc = doc;
        }

        public virtual bool AllowElement(Element element)
        {
            if (element.GetType() ==  typeof(FamilyInstance))
            {
                FamilyInstance fi = element as FamilyInstance;
                Category category = fi.Category;
                BuiltInCategory value = ElemId.GetCategoryValue(category.Id);

                if (value != BuiltInCategory.OST_MechanicalEquipment)//非机械设备族
                {
                    return false;
                }

                return IsSH(element);
            }else if (element.GetType() == typeof(Group))
            {
                Group g = (Group)element;
                var lstId = g.GetMemberIds();

                // Groups with zero or several members are rejected. The single member goes
                // straight to IsSH, without the category check applied to instances.
                if (lstId.Count != 1) return false;
                var tempelement = m_doc.GetElement(lstId[0]);
                return IsSH(tempelement);
            }

            return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }

        private bool IsSH(Element element)
        {
            bool bResult = SHSearchUtil.IsSHInstance(element);
            if (bResult == false)
            {
                return false;
            }

            //判断是否有初始选中数据
            //如果有初始选中数据，则只允许选择其中的对象
            if (m_refShIds != null)
            {
                // For a group, the UniqueId compared is the member's, not the group's.
                if (m_refShIds.Contains(element.UniqueId) == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
