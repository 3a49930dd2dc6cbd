/*
 * Holds the settings of one running index as an XML-serializable record: its name and Id, group
 * and format text, how numbering starts, whether the same index may repeat across systems, system
 * types, spaces or levels, two integer options, and lists of selected levels, systems and filter
 * items. Equality and hashing use only Id, so two items with the same Id are treated as one in
 * comparisons and hash-based collections, whatever their other settings. The parameterless
 * constructor serves XmlSerializer, while the two-argument one fills every setting with defaults.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public class RunningIndexConfigItem : IEquatable<RunningIndexConfigItem>
    {
        /// <summary>
        /// Creates only the filter list, so Clear works right after this constructor.
        /// SelectedLevels, SelectedSystems and the strings stay null unless the XML being read
        /// supplies them.
        /// </summary>
        public RunningIndexConfigItem()
        {
            RunningIndexFilterItems = new List<RunningIndexFilterItem>();
        }

        /// <summary>
        /// Name and Id are set before the defaults are applied, and InitDefaultValues never
        /// overwrites them.
        /// </summary>
        public RunningIndexConfigItem(string name, string id)
        {
            Name = name;
            Id = id;
            InitDefaultValues();
        }

        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "Id")]
        public string Id { get; set; }

        [XmlElement(ElementName = "GroupName")]
        public string GroupName { get; set; }

        [XmlElement(ElementName = "GroupDescription")]
        public string GroupDescription { get; set; }

        [XmlElement(ElementName = "FormatName")]
        public string FormatName { get; set; }

        [XmlElement(ElementName = "FormatDescription")]
        public string FormatDescription { get; set; }

        [XmlElement(ElementName = "StartFromFirstAvailableNumber")]
        public bool StartFromFirstAvailableNumber { get; set; }

        [XmlElement(ElementName = "StartFromGivenNumberOrNextAvailable")]
        public bool StartFromGivenNumberOrNextAvailable { get; set; }

        /// <summary>
        /// Stored as a long, so a start value above the int range is kept as written.
        /// </summary>
        [XmlElement(ElementName = "StartFromGivenNumberOrNextAvailableValue")]
        public long StartFromGivenNumberOrNextAvailableValue { get; set; }

        [XmlElement(ElementName = "AllowTheSameIndexInDifferentSystem")]
        public bool AllowTheSameIndexInDifferentSystem { get; set; }

        [XmlElement(ElementName = "AllowTheSameIndexInDifferentSystemTypes")]
        public bool AllowTheSameIndexInDifferentSystemTypes { get; set; }

        [XmlElement(ElementName = "AllowTheSameIndexInDifferentSpaces")]
        public bool AllowTheSameIndexInDifferentSpaces { get; set; }

        [XmlElement(ElementName = "AllowTheSameIndexInDifferentLevels")]
        public bool AllowTheSameIndexInDifferentLevels { get; set; }

        [XmlElement(ElementName = "ResetExistingIndexesStartingFromFirstOrGivenNumber")]
        public bool ResetExistingIndexesStartingFromFirstOrGivenNumber { get; set; }

        [XmlElement(ElementName = "ShowIndexAfterInstallation")]
        public bool ShowIndexAfterInstallation { get; set; }

        [XmlElement(ElementName = "UseAutomaticNumbering")]
        public bool UseAutomaticNumbering { get; set; }

        [XmlElement(ElementName = "Guide")]
        public int Guide { get; set; }

        [XmlElement(ElementName = "UseParameterFilter")]
        public bool UseParameterFilter { get; set; }

        [XmlElement(ElementName = "Range")]
        public int Range { get; set; }

        /// <summary>
        /// Serialized as a SelectedLevels element with one Level child per string. SelectedSystems
        /// below follows the same pattern with SystemCode children.
        /// </summary>
        [XmlArray("SelectedLevels")]
        [XmlArrayItem(typeof(string), ElementName = "Level")]
        public List<string> SelectedLevels { get; set; }

        [XmlArray("SelectedSystems")]
        [XmlArrayItem(typeof(string), ElementName = "SystemCode")]
        public List<string> SelectedSystems { get; set; }

        [XmlArray("RunningIndexFilterItems")]
        [XmlArrayItem(typeof(RunningIndexFilterItem), ElementName = "RunningIndexFilterItem")]
        public List<RunningIndexFilterItem> RunningIndexFilterItems { get; set; }

        /// <summary>
        /// Empties only the filter items; every other setting, including the level and system
        /// lists, keeps its value.
        /// </summary>
        public void Clear()
        {
            RunningIndexFilterItems.Clear();
        }

        /// <summary>
        /// Two items are equal when their Id strings match exactly (ordinal, case-sensitive). A
        /// null Id on this instance makes the call throw, while a null Id only on the other item
        /// gives false.
        /// </summary>
        public bool Equals(RunningIndexConfigItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Id.Equals(other.Id);
        }

        /// <summary>
        /// The GetType check means an instance of a derived class never equals a base-class
        /// instance through this overload, even with the same Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((RunningIndexConfigItem)obj);
        }

        /// <summary>
        /// Consistent with Equals because both use only Id. Changing Id while the item is a
        /// dictionary key or in a HashSet puts it in the wrong bucket, so later lookups miss it.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Names default to the " - " placeholder and descriptions to empty. Each call creates new
        /// lists, so no two instances share a list.
        /// </summary>
        private void InitDefaultValues()
        {
            GroupName = " - ";
            FormatName = " - ";
            GroupDescription = string.Empty;
            FormatDescription = string.Empty;
            StartFromFirstAvailableNumber = false;
            StartFromGivenNumberOrNextAvailable = false;
            StartFromGivenNumberOrNextAvailableValue = 0;
            AllowTheSameIndexInDifferentSystem = false;
            AllowTheSameIndexInDifferentSystemTypes = false;
            AllowTheSameIndexInDifferentSpaces = false;
            AllowTheSameIndexInDifferentLevels = false;
            ResetExistingIndexesStartingFromFirstOrGivenNumber = false;
            ShowIndexAfterInstallation = false;
            UseAutomaticNumbering = false;
            Guide = 0;
            Range = 0;
            UseParameterFilter = false;
            SelectedLevels = new List<string>();
            SelectedSystems = new List<string>();
            RunningIndexFilterItems = new List<RunningIndexFilterItem>();
        }
    }
}
