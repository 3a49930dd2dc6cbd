/*
 * Revit selection filters that decide what a user may pick. MEPModelLinkedSelectionFilter lets
 * element picks through only for link instances, and lets reference picks through only when the
 * reference lands on a valid MEP element inside that link's loaded document. MEPModelFromIFCFilter
 * accepts elements in the pipe, duct or cable tray categories that are not MEPCurve subclasses.
 * MEPModelRePickSelectionFilter converts each valid MEP element to model data and accepts it only
 * if the data Id is in a reference list. SHFamilyNameFilter accepts mechanical equipment instances
 * of one named family. Except for the linked filter, every filter here rejects all references.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI.Element;
using BrabeRex;
using Autodesk.Revit.DB.Fabrication;

namespace DrareRex
{
    /// <summary>
    /// 关联模型选择过滤，过滤其他对象
    /// </summary>
    class MEPModelLinkedSelectionFilter : ISelectionFilter
    {
        //data
        private Document m_curDoc;
        /// <summary>
        /// Set only by the constructor that takes a reference model and a point; the other
        /// constructors leave these fields null.
        /// </summary>
        private MEPModelData m_refMep;
        private Point3D m_pt;
        /// <summary>
        /// Set only by the constructor that takes a list of instance ids.
        /// </summary>
        private List<string> m_refInstanceIds;

        private Dictionary<long, Autodesk.Revit.DB.RevitLinkInstance> LinkInstanceCache;
        private Dictionary<string, MEPModelData> MEPDatasCache;
        //constructor
        public MEPModelLinkedSelectionFilter(Document curDoc, MEPModelData RefMEPModel, Point3D pt)
        {
            m_curDoc = curDoc;
            m_refMep = RefMEPModel;
            m_pt = pt;
        }
        public MEPModelLinkedSelectionFilter(Document curDoc, List<string> refInstanceIds)
        {
            m_curDoc = curDoc;
            m_refInstanceIds = refInstanceIds;
        }
        public MEPModelLinkedSelectionFilter(Document curDoc)
        {
            m_curDoc = curDoc;
        }

        public virtual bool AllowElement(Element element)
        {

            // The runtime type must match exactly. Host elements other than link instances cannot
            // be picked, so elements inside a link are chosen through AllowReference.
            return element.GetType() == typeof(RevitLinkInstance);

        }

        /// <summary>A service inside a loaded link that a support can stand on.</summary>
        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            // The reference's ElementId names the link instance in the host document, and
            // LinkedElementId names the element inside the link. Each step turns a missing piece
            // into null: a non-link reference or an unloaded link gives a null document, and the
            // pick is rejected.
            RevitLinkInstance link = m_curDoc.GetElement(refer.ElementId) as RevitLinkInstance;
            Document linkDoc = link == null ? null : link.GetLinkDocument();
            Element element = linkDoc == null ? null : linkDoc.GetElement(refer.LinkedElementId);
            return element != null && SHRevitCommon.IsSHValidMepType(element);
        }
    }

    /// <summary>
    ///     从IFC链接文件中获取管件
    ///     目前获取管道、风管、桥架类别中非MEPCurve类型的对象
    /// </summary>
    class MEPModelFromIFCFilter : ISelectionFilter
    {
        //data
        private Document m_curDoc;
        //constructor
        public MEPModelFromIFCFilter(Document curDoc)
        {
            m_curDoc = curDoc;
        }

        public virtual bool AllowElement(Element element)
        {
            // Pipe, Duct, CableTray and other MEPCurve subclasses fail this test. Only other
            // objects carrying one of the three categories pass, and an element with no category
            // is always rejected.
            if (!element.GetType().IsSubclassOf(typeof(MEPCurve)) && element.Category != null)
            {
                // ElemId.GetCategoryValue maps the category id to a BuiltInCategory so it can be
                // compared with the three allowed values.
                BuiltInCategory value = ElemId.GetCategoryValue(element.Category.Id);
                // 获取管道、风管、桥架类别
                if (value == BuiltInCategory.OST_PipeCurves || value == BuiltInCategory.OST_DuctCurves || value == BuiltInCategory.OST_CableTray)
                    return true;
            }

            return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }

    /// <summary>
    /// 设备，管件，附件重新选择
    /// </summary>
    class MEPModelRePickSelectionFilter : ISelectionFilter
    {
        //data
        Document m_docment;

        /// <summary>
        /// prevent same modelData
        /// </summary>
        List<string> m_refInstanceIds;
        //constructor
        public MEPModelRePickSelectionFilter(Document curDoc, List<string> refInstanceIds)
        {
            m_docment = curDoc;
            m_refInstanceIds = refInstanceIds;
        }

        public virtual bool AllowElement(Element element)
        {
            if (SHRevitCommon.IsSHValidMepType(element))
            {
                // The element is in the current document, so it is converted with the identity
                // transform. A failed conversion (null) rejects the element.
                MEPModelData curModelData = ConvertUtility.ConvertMEPModelData(m_docment, Transform.Identity, element, null, null);
                if (curModelData == null)
                {
                    return false;
                }

                // An empty reference list accepts nothing. A match requires the converted data's
                // Id string to equal one of the listed ids exactly.
                if (m_refInstanceIds.Count > 0)
                {
                    foreach (var refId in m_refInstanceIds)
                    {
                        if (refId == curModelData.Id)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }


    /// <summary>
    /// 卫浴设施族过滤,通过族名过滤
    /// </summary>
    class SHFamilyNameFilter : ISelectionFilter
    {
        private string m_familyName;
        //constructor

        public SHFamilyNameFilter(string familyname)
        {
            m_familyName = familyname;
        }

        public virtual bool AllowElement(Element element)
        {
            // Only elements whose exact type is FamilyInstance pass, and they must also be in the
            // mechanical equipment category.
            if (element.GetType() == typeof(FamilyInstance))
            {
                FamilyInstance fi = element as FamilyInstance;
                Category category = fi.Category;
                BuiltInCategory value = ElemId.GetCategoryValue(category.Id);

                if (value != BuiltInCategory.OST_MechanicalEquipment)//非机械设备族
                {
                    return false;
                }

                // Both the symbol and its family must be present. The family name must equal the
                // constructor's name exactly, as a case-sensitive string comparison.
                if (fi.Symbol != null && fi.Symbol.Family != null && fi.Symbol.Family.Name == m_familyName)
                {
                    return true;
                }
            }

            return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
}
