/*
 * Pick filter for Revit selection that runs in one of two modes chosen at construction. In normal
 * mode, AllowElement runs every registered IElementValidation and accepts only when all pass,
 * while AllowReference rejects everything. In link mode, AllowElement accepts only
 * RevitLinkInstance elements. AllowReference then resolves the picked reference to the element
 * inside the linked document before running the same validators. Link instances found along the
 * way are cached by element id in a Hashtable.
 */
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// 拾取过滤器
    /// </summary>
    internal sealed class SelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// 选择图元有效性验证器集合
        /// </summary>
        private ICollection<IElementValidation> _arrValidation = null;
        /// <summary>
        /// 链接实例文档
        /// </summary>
        private Hashtable _arrId2LinkedInstance = null;
        /// <summary>
        /// 为链接文档选择
        /// </summary>
        private bool _if4LinkDoc = false;
        /// <summary>
        /// 当前文档
        /// </summary>
        private Document _doc = null;

        /// <summary>
        /// 构造函数.
        /// </summary>
        /// 
        /// <param name="doc">当前文档</param>
        /// <param name="if4LinkDoc">是否为链接选择元素</param>
        public SelectionFilter(Document doc, bool if4LinkDoc)
        {
            // The validator list and link cache are created here, so the other constructor and
            // Add/Remove can use them without null checks.
            _arrValidation = new List<IElementValidation>();
            _arrId2LinkedInstance = new Hashtable();
            _if4LinkDoc = if4LinkDoc;
            _doc = doc;
        }

        /// <summary>
        /// 构造函数.
        /// </summary>
        /// 
        /// <param name="doc">当前文档</param>
        /// <param name="iValidation">选择图元有效性验证器</param>
        /// <param name="if4LinkDoc">是否为链接选择元素</param>
        public SelectionFilter(Document doc, IElementValidation iValidation, bool if4LinkDoc)
            : this(doc, if4LinkDoc)
        {
            // Chains to the first constructor so the collections exist before the validator is
            // added.
            _arrValidation.Add(iValidation);
        }

        /// <summary>
        /// 增加验证器
        /// </summary>
        /// <param name="elemValidation">验证器</param>
        public void AddElementValidation(IElementValidation elemValidation)
        {
            _arrValidation.Add(elemValidation);
        }

        /// <summary>
        /// 移除验证器
        /// </summary>
        /// <param name="elemValidation">验证器</param>
        public void RemoveElementValidation(IElementValidation elemValidation)
        {
            foreach (IElementValidation item in _arrValidation)
            {
                // Items are matched by hash code, then List.Remove removes by equality. The break
                // is required because changing the list inside foreach would throw
                // InvalidOperationException on the next step.
                if (item.GetHashCode() == elemValidation.GetHashCode())
                {
                    _arrValidation.Remove(elemValidation);
                    break;
                }
            }
        }

        /// <summary>
        /// 接口方法
        /// </summary>
        /// <param name="elem">要过滤的元素</param>
        /// <returns></returns>
        public bool AllowElement(Element elem)
        {
            // In link mode the validators are not applied here; they run on the linked element in
            // AllowReference.
            if (_if4LinkDoc)
            {
                return (elem.GetType() == typeof(RevitLinkInstance));
            }

            // An empty validator list lets every element pass; the first failing validator ends
            // the check.
            foreach (IElementValidation validation in _arrValidation)
            {
                if (false == validation.IsValid(elem))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 接口方法
        /// </summary>
        /// <param name="reference"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public bool AllowReference(Reference reference, XYZ position)
        {
            if (_if4LinkDoc)
            {
                Element elem = GetElementForLink(reference);
                if (null == elem)
                {
                    return false;
                }
                foreach (IElementValidation validation in _arrValidation)
                {
                    if (false == validation.IsValid(elem))
                    {
                        return false;
                    }
                }

                return true;
            }

            // Outside link mode, reference picks are refused.
            return false;
        }

        /// <summary>
        /// 根据Reference获取相应的Element
        /// </summary>
        /// <param name="ref"></param>
        /// <returns></returns>
        private Element GetElementForLink(Reference @ref)
        {
            // Only references into a linked document have a valid LinkedElementId; ElementId then
            // names the link instance in the host document.
            if (_if4LinkDoc && (@ref.LinkedElementId != ElementId.InvalidElementId))
            {
                ElementId elemIdLinInstance = @ref.ElementId;
                // On the first reference through a given link instance, the method only caches it
                // and returns null, so AllowReference refuses that pick. Later references through
                // the same instance reach the else branch and resolve the linked element.
                if (false == _arrId2LinkedInstance.ContainsKey(elemIdLinInstance))
                {
                    Element elem = _doc.GetElement(elemIdLinInstance);
                    if (elem.GetType() == typeof(RevitLinkInstance))
                    {
                        _arrId2LinkedInstance.Add(elemIdLinInstance, elem as RevitLinkInstance);
                    }
                }
                else
                {
                    Document docLinked = (_arrId2LinkedInstance[elemIdLinInstance] as RevitLinkInstance).GetLinkDocument();
                    // If GetLinkDocument returns null, the method returns null.
                    if (docLinked != null)
                    {
                        return docLinked.GetElement(@ref.LinkedElementId);
                    }
                }
            }

            return null;
        }
    }
}
