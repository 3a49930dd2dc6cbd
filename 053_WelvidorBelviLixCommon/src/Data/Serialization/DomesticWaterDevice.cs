using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI.Element;
using System;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    using Element = Autodesk.Revit.DB.Element;

    /// <summary>
    /// Mechanical device related data.
    /// 
    /// Note: REVIT API has problems serializing structures that have circular
    /// references inside. Therefore avoid referring to elements and
    /// their properties if it is possible, but use element Ids instead. This
    /// is also the standard practice with REVIT API.
    /// </summary>
    [XmlType("Device")]
    public class DomesticWaterDevice : IEquatable<DomesticWaterDevice>, IEquatable<Element>
    {
        /// <summary>
        /// XmlSerializer calls this constructor; only the id attributes come from XML, and
        /// everything else is filled in later.
        /// </summary>
        public DomesticWaterDevice()
        {
            Type = 0;
            TypeName = String.Empty;
            PartClassName = String.Empty;
        }

        [XmlAttribute(AttributeName = "Id")]
        public long ElementWeakId { get; set; }

        [XmlAttribute(AttributeName = "UniqueId")]
        public string ElementUniqueId { get; set; }

        /// <summary>
        /// XmlSerializer's Specified pattern: returning false means the Id attribute is never
        /// written, so only UniqueId is saved.
        /// </summary>
        [XmlIgnore]
        public bool ElementWeakIdSpecified => false; // Don't serialize weak element id

        [XmlIgnore]
        public string ElementName { get; set; }

        [XmlIgnore]
        public int Type { get; set; }

        [XmlIgnore]
        public string TypeName { get; set; }

        [XmlIgnore]
        public Space Space { get; set; }

        [XmlIgnore]
        public bool ElementDataUpdated { get; private set; }

        /// <summary>
        /// Returns the zone defined for the space when running
        /// the material estimator.
        /// </summary>
        [XmlIgnore]
        public Zone Zone => Space?.Zone;

        [XmlIgnore]
        public string PartClassName { get; set; }

        /// <summary>
        /// Update only once using the UpdateElement() function
        /// </summary>
        /// <param name="elem"></param>
        public virtual void UpdateElementData(Element elem)
        {
            // The flag is set before the validity check, so a call with a null or invalid element
            // still uses up the single allowed update.
            if (ElementDataUpdated) throw new InvalidOperationException("Element data update not allowed to be performed twice."); 
            ElementDataUpdated = true;
            // On a null or invalid element, the ids and name keep their current values.
            if (elem?.IsValidObject != true) // Clear data
                return;
            ElementUniqueId = elem.UniqueId;
            ElementWeakId = ElemId.GetValue(elem.Id);
            ElementName = elem.Name;
        }

        #region Comparator operations and hash code

        /// <summary>
        /// Matches some primitive properties of the element if the unique id's don't exist.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(DomesticWaterDevice other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // If both are empty, compare weak ids
            if (string.IsNullOrEmpty(ElementUniqueId) && string.IsNullOrEmpty(other.ElementUniqueId))
                return ElementWeakId == other.ElementWeakId;

            // If only one side has a unique id, the devices are not equal.
            return string.Equals(ElementUniqueId, other.ElementUniqueId, StringComparison.Ordinal);
        }

        public bool Equals(Element other)
        {
            if (other is null)
                return false;

            // Without its own unique id, only the numeric id is compared, even when the element
            // has a unique id.
            if (string.IsNullOrEmpty(ElementUniqueId))
                return ElementWeakId == ElemId.GetValue(other.Id);

            return string.Equals(ElementUniqueId, other.UniqueId, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() == GetType())
                return Equals((DomesticWaterDevice)obj);

            if (obj.GetType() == typeof(Element))
                return Equals((Element)obj);
            
            return false;
        }

        /// <summary>
        /// ElementUniqueId / ElementWeakId mechanism prevents using element data prior with UpdateElement()
        /// </summary>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public override int GetHashCode()
        {
            // Throws until UpdateElementData has run, so a device cannot be put in a hash set or
            // used as a dictionary key before that.
            if (!ElementDataUpdated) 
                throw new InvalidOperationException("Hash code generation not allowed prior calling the UpdateElementData()");
            // Hashes the unique id when present, otherwise the numeric id, following the same
            // choice Equals makes.
            if (!string.IsNullOrEmpty(ElementUniqueId))
                return ElementUniqueId.GetHashCode();
            return ElementWeakId.GetHashCode();
        }

        #endregion
    }
}
