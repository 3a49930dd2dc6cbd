/*
 * Defines two models for scope boxes. ScopeBoxInfo is a name and id pair taken from an element, or
 * a 'none' placeholder with an invalid id when the element is null, and it compares by name only.
 * ScopeBoxesModel wraps a scope box element from the host or from a linked model. It keeps the
 * name captured at load time so that IsEdited can detect a later rename or deletion. SetOtherData
 * marks the model as linked, and the transform and link document are then read live from the
 * stored link instance.
 */
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.Models;
using NorroVan.Utils;
using Newtonsoft.Json;
using System;

namespace NorroVan.Models
{
    public class ScopeBoxInfo : NotifyPropertyChanged
    {
        public static ScopeBoxInfo Create(Element element)
        {
            var info = new ScopeBoxInfo();
            if (element == null)
            {
                info.Name = NorroVanRes.UI_Value_None;
                info.Id = ElementId.InvalidElementId;
            }
            else
            {
                info.Name = element.Name;
                info.Id = element.Id;
            }
            return info;
        }

        public ElementId Id { get; set; }

        public string Name { get; set; } = NorroVanRes.UI_Value_None;
        /// <summary>
        /// Equality and hash use only Name, so two boxes with different ids but the same name count
        /// as equal in any collection that relies on these.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ScopeBoxInfo info)
                return Name.Equals(info.Name);
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }

    [LinkInstanceClass(Catecgory = BuiltInCategory.OST_VolumeOfInterest, Title = "Inherit Scope Boxes", GridTitle = "Link Scope Boxes", IsHaveMonitor = false, StyleName = "ScopeBoxesFromLinkedModelStyle")]
    public class ScopeBoxesModel : BaseData
    {
        public Element Element { get; set; }

        /// <summary>
        /// Transform
        /// </summary>
        [JsonIgnore]
        public Transform Transform => LinkInstance?.GetTransform();

        /// <summary>
        /// LinkDoc
        /// </summary>
        [JsonIgnore]
        public Document LinkDoc => LinkInstance?.GetLinkDocument();

        /// <summary>
        /// Is current
        /// </summary>
        public bool IsCurrent { get; set; } = true;

        /// <summary>
        /// Is newly created
        /// </summary>
        public bool IsNewlyAdded { get; set; }

        /// <summary>
        /// Is deleted
        /// </summary>
        public bool IsDeleted { get; set; }

        public bool IsEdited
        {
            get
            {
                // A deleted element counts as edited. Otherwise the model is edited when the
                // element's current name differs from the Name captured in the constructor or in
                // SetOtherData.
                if (!Element.IsValidObject)
                    return true;

                return Name != this.Element.Name;

            }
        }

        /// <summary>
        /// LinkIntance of element
        /// </summary>
        [JsonIgnore]
        public RevitLinkInstance LinkInstance { get; set; }

        public ScopeBoxesModel() : base()
        {
        }

        public ScopeBoxesModel(Element elem)
        {
            this.Element = elem;
            Name = elem.Name;
            // Pinned elements start disabled, and DefaultEnable remembers that starting state.
            IsEnable = !elem.Pinned;
            DefaultEnable = IsEnable;
        }

        #region External

        /// <summary>
        /// Set LinkInstance and offset
        /// </summary>
        /// <param name="linkInstance"></param>
        public override void SetOtherData(RevitLinkInstance linkInstance, Element element)
        {
            // Used for elements from a linked document. IsCurrent becomes false, and storing
            // LinkInstance is what gives Transform and LinkDoc a source.
            Name = element.Name;
            Element = element;
            IsCurrent = false;
            LinkInstance = linkInstance;
            IsEnable = !element.Pinned;
            DefaultEnable = IsEnable;
        }

        #endregion
    }
}
