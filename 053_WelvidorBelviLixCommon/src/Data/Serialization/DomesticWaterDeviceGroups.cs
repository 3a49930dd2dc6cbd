using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public class DomesticWaterDeviceGroups : SerializeXmlBase
    {
        #region Constructors

        public DomesticWaterDeviceGroups(string app, string version)
            : this(app, version, ViewDiscipline.Plumbing)
        {
        }

        /// <summary>
        /// The base constructor sets Format to the same value as Version.
        /// </summary>
        public DomesticWaterDeviceGroups(string app, string version, ViewDiscipline discipline)
            : base(app, version)
        {
            GroupList = new List<DomesticWaterDeviceGroup>();
            Discipline = discipline;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public DomesticWaterDeviceGroups()
        {
            // Discipline is not serialized, so every loaded instance starts as Plumbing.
            GroupList = new List<DomesticWaterDeviceGroup>();
            Discipline = ViewDiscipline.Plumbing;
        }

        #endregion


        #region Serializable properties
         
        /// <summary>
        /// No wrapper element: each group is a direct child of the root, written as Zone for
        /// VAVZone and as Group otherwise, and the element name picks the type on load.
        /// </summary>
        [XmlElement(typeof(VAVZone), ElementName = "Zone", IsNullable = false)]
        [XmlElement(typeof(DomesticWaterDeviceGroup), ElementName = "Group", IsNullable = false)]
        public List<DomesticWaterDeviceGroup> GroupList { get; set; }

        #endregion

        #region Non Serializable properties

        [XmlIgnore]
        public ViewDiscipline Discipline { get; set; }

        #endregion

        #region Group management methods

        /// <summary>
        /// Method to find a specific DeviceGroup by its Guid id.
        /// </summary>
        /// <param name="id">Guid of the DeviceGroup that under work</param>
        /// <returns>Returns the found DeviceGroup or null</returns>
        public DomesticWaterDeviceGroup FindGroup(Guid id)
        {
            // Returns the first match, or null when GroupList is null.
            return GroupList?.Find((group) => group.Id.Equals(id));
        }

        /// <summary>
        /// Method to find a specific DeviceGroup by its element's UniqueId.
        /// </summary>
        /// <param name="elementUniqId">Element's UniqueId</param>
        /// <returns>Returns the found DeviceGroup or null</returns>
        public DomesticWaterDeviceGroup FindGroup(string elementUniqId)
        {
            // Returns the first group holding the device; null or empty ids find nothing.
            return GroupList?.Find((group) => group.DeviceExists(elementUniqId));
        }

        /// <summary>
        /// Method to add a new DeviceGroup to the list.
        /// New Guid for the new DeviceGroup is created. Method generates new Guid for
        /// the DeviceGroup to make sure its id is unique in the system.
        /// </summary>
        /// <returns>Returns the created DeviceGroup or null if the Guid is not correct</returns>
        public DomesticWaterDeviceGroup AddGroup()
        {
            Guid newGuid = Guid.NewGuid();
            DomesticWaterDeviceGroup newGroup = null;

            int tries = 0;
            // A Guid is rejected if it or its IntId already belongs to a group; regeneration stops
            // after ten rejections.
            for (; !AcceptableGuid(newGuid) && tries < 10; newGuid = Guid.NewGuid(), tries++)
            {
            }

            // After ten rejected Guids, no group is created and null is returned.
            if (tries < 10)
            {
                // The concrete group type comes from GroupObjectFactory, based on Discipline.
                newGroup = GroupObjectFactory.NewGroup(newGuid, Discipline);
                GroupList.Add(newGroup);
            }

            return newGroup;
        }

        public bool AddDevice(Guid groupId, DomesticWaterDevice dev)
        {
            var group = FindGroup(groupId);
            if (group == null)
                return false;
            group.AddDevice(dev);
            return true;
        }

        public bool RemoveDevice(string elementUniqId)
        {
            var group = FindGroup(elementUniqId);
            // True when no group holds the device, so false only means the removal failed.
            return group == null || group.RemoveDevice(elementUniqId);
        }

        public bool RemoveGroup(Guid groupId)
        {
            var group = FindGroup(groupId);
            // An unknown group id also returns true.
            return group == null || GroupList.Remove(group);
        }

        private bool AcceptableGuid(Guid newGuid)
        {
            return !GroupList.Exists(delegate(DomesticWaterDeviceGroup group)
            {
                return group.Id.Equals(newGuid) || group.IntId.Equals(DomesticWaterDeviceGroup.GuidToIntId(newGuid));
            });
        }

        #endregion // Group management methods
    }
}
