/*
 * Holds a scope box choice for a Revit element bound to the UI, together with the value read when
 * the element was loaded, and writes a choice back to the element's attached scope box parameter.
 * InitScopeBoxData reads the element's current scope box and records it as the baseline. After
 * that, the ScopeBox setter, used for user edits, calls the subclass's ScopeBoxActionInvoke, while
 * the SetScopeBox overload and the copy methods change the value without triggering that action.
 * HasScopeBoxChanged compares the current choice with the baseline by name, and two read-only
 * properties report the element's monitor relationships.
 */
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.Models;
using System.Collections.Generic;

namespace BelviLix.Plugins.Features1.UI.Models
{
    public abstract class ScopeBoxData : BaseData
    {
        /// <summary>
        /// Baseline captured by InitScopeBoxData and carried along by both copy methods;
        /// HasScopeBoxChanged compares against it by name.
        /// </summary>
        public ScopeBoxInfo m_initScopeBox = null;

        public abstract void ScopeBoxActionInvoke();

        /// <summary>
        /// Resolves the scope box by name through dictScopeBox, and a null scope box or a name
        /// missing from the dictionary resolves to InvalidElementId. The parameter is written only
        /// when its current id differs, and an element without the parameter is left untouched.
        /// Since this changes the model, it needs an open Revit transaction.
        /// </summary>
        public static void SetScopeBox(Element element, ScopeBoxInfo scopeBox, Dictionary<string, ElementId> dictScopeBox)
        {
            ElementId scopeBoxElementId = ElementId.InvalidElementId;
            if (scopeBox != null && dictScopeBox.ContainsKey(scopeBox.Name))
            {
                scopeBoxElementId = dictScopeBox[scopeBox.Name];
            }

            Autodesk.Revit.DB.Parameter para = element.get_Parameter(BuiltInParameter.VIEWPORT_ATTACHED_SCOPEBOX);
            if (para != null)
            {
                if (para.AsElementId() != scopeBoxElementId)
                {
                    para.Set(scopeBoxElementId);
                }
            }
        }

        private ScopeBoxInfo m_scopeBox = ScopeBoxInfo.Create(null);
        public ScopeBoxInfo ScopeBox
        {
            get { return m_scopeBox; }
            // User-facing setter that runs the subclass hook after storing the value; callers that
            // must not trigger the hook use SetScopeBox instead.
            set
            {
                m_scopeBox = value;
                ScopeBoxActionInvoke();
            }
        }

        public void SetScopeBox(ScopeBoxInfo scopeBox)
        {
            m_scopeBox = scopeBox;
            // Raises change notification for ScopeBox without calling ScopeBoxActionInvoke.
            OnPropertyChanged(nameof(ScopeBox));
        }

        public void CopyScopeBoxFrom(ScopeBoxData data)
        {
            this.m_initScopeBox = data.m_initScopeBox;
            this.SetScopeBox(data.ScopeBox);
        }

        public void CopyScopeBoxTo(ScopeBoxData data)
        {
            data.m_initScopeBox = this.m_initScopeBox;
            data.SetScopeBox(this.ScopeBox);
        }

        public bool HasScopeBoxChanged()
        {
            // Null-safe on both sides: when both are null or both names match, it reports no
            // change.
            return m_initScopeBox?.Name != ScopeBox?.Name;
        }

        public void InitScopeBoxData(Element element)
        {
            if (element != null && element.IsValidObject)
            {
                var parameter = element.get_Parameter(BuiltInParameter.VIEWPORT_ATTACHED_SCOPEBOX);
                if (parameter != null)
                {
                    var scopeBoxElement = element.Document.GetElement(parameter.AsElementId());
                    this.SetScopeBox(ScopeBoxInfo.Create(scopeBoxElement));
                }
            }

            // Runs even when the element is null, invalid or lacks the parameter, and in that case
            // the current ScopeBox becomes the baseline unchanged.
            this.m_initScopeBox = this.ScopeBox;
        }

        public Element Element { get; set; }

        public bool MonitorStatus
        {
            get
            {
                // An element in a linked document always reports false; otherwise it reports true
                // as soon as it monitors any linked or local element.
                if (Element != null && Element.IsValidObject && !Element.Document.IsLinked)
                {
                    var linkIds = Element.GetMonitoredLinkElementIds();
                    {
                        if (linkIds.Count > 0)
                            return true;
                    }

                    var localIds = Element.GetMonitoredLocalElementIds();
                    {
                        if (localIds.Count > 0)
                            return true;
                    }
                }
                return false;
            }
        }

        public List<string> DisplayMonitoredNames
        {
            get
            {
                List<string> names = new List<string>();
                if (Element != null && Element.IsValidObject && !Element.Document.IsLinked)
                {
                    var linkIds = Element.GetMonitoredLinkElementIds();
                    for (int i = 0; i < linkIds.Count; i++)
                    {
                        var member = Element.Document.GetElement(linkIds[i]);
                        // Each entry is the link label, a colon, then the element name; link
                        // entries are listed before local ones.
                        names.Add(NorroVan.NorroVanRes.MonitorLinkDisplay + ":" + member.Name);
                    }
                    var localIds = Element.GetMonitoredLocalElementIds();
                    for (int i = 0; i < localIds.Count; i++)
                    {
                        var member = Element.Document.GetElement(localIds[i]);
                        names.Add(NorroVan.NorroVanRes.MonitorLocalDisplay + ":" + member.Name);
                    }
                }

                return names;
            }
        }
    }
}
