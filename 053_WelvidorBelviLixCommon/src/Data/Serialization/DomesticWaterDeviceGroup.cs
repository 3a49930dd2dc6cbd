/*
 * Holds one named group of devices that is saved as XML, with a Guid identity, a derived integer
 * id, units, a type and the device list. Callers look devices up and remove them by element unique
 * id, take another group's settings with UpdateFrom, or take a Clone. UpdateFrom and Clone share
 * the same device objects rather than copying them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// Defines a single group
    /// </summary>
    public class DomesticWaterDeviceGroup : ICloneable
    {
        public DomesticWaterDeviceGroup()
        {
            DeviceList = new List<DomesticWaterDevice>();
        }

        public DomesticWaterDeviceGroup(Guid guid)
        {
            DeviceList = new List<DomesticWaterDevice>();
            Id = guid;
        }

        public delegate string FlowUIValueDelegate(double flow);

        public Guid Id { get; set; }

        /// <summary>
        /// Not serialized and recomputed from Id on every read, so changing Id changes IntId too.
        /// </summary>
        [XmlIgnore]
        public int IntId => GuidToIntId(Id);

        public string Name { get; set; }

        public virtual int Units { get; set; }

        public virtual int Type { get; set; }

        /// <summary>
        /// Each item is written as a Device element, or as a VAVDevice element when its runtime
        /// type is VAVDevice, so both kinds come back as the right type when read.
        /// </summary>
        [XmlArray(ElementName = "DeviceList", IsNullable = false)]
        [XmlArrayItem("Device", typeof(DomesticWaterDevice), IsNullable = false)]
        [XmlArrayItem("VAVDevice", typeof(VAVDevice), IsNullable = false)]
        public List<DomesticWaterDevice> DeviceList { get; set; }

        /// <summary>
        /// Math.Abs of the Guid hash, so two different Guids can give the same value, and a hash of
        /// int.MinValue makes Math.Abs throw OverflowException.
        /// </summary>
        public static int GuidToIntId(Guid guid)
        {
            return Math.Abs(guid.GetHashCode());
        }

        public bool DeviceExists(string elementUniqId)
        {
            if (string.IsNullOrEmpty(elementUniqId))
                return false;

            return DeviceList.Exists((dev) => string.Equals(dev.ElementUniqueId, elementUniqId, StringComparison.Ordinal));
        }

        public void AddDevice(DomesticWaterDevice dev)
        {
            DeviceList?.Add(dev);
        }

        /// <summary>
        /// Returns true when no device has that unique id, so false only means a match was found
        /// but could not be removed.
        /// </summary>
        public bool RemoveDevice(string elementUniqId)
        {
            DomesticWaterDevice found = DeviceList.Find((dev) => string.Equals(dev.ElementUniqueId, elementUniqId, StringComparison.Ordinal));
            return found == null || DeviceList.Remove(found);
        }

        /// <summary>
        /// Takes name, units and type from g and refills this list with the same device instances g
        /// holds; the list object itself is kept.
        /// </summary>
        public virtual void UpdateFrom(DomesticWaterDeviceGroup g, FlowUIValueDelegate flowValConverter)
        {
            this.Name = g.Name;
            this.Units = g.Units;
            this.Type =g.Type;
            
            DeviceList.Clear();
            DeviceList.AddRange(g.DeviceList);
        }

        /// <summary>
        /// Does nothing in this class; it is virtual so a derived group can refresh its flow
        /// values.
        /// </summary>
        public virtual void UpdateFlowData(FlowUIValueDelegate flowValConverter)
        {
        }

        /// <summary>
        /// The device list is a new list holding the same device objects, so a change to one device
        /// shows in both groups.
        /// </summary>
        public virtual object Clone()
        {
            var clone = new DomesticWaterDeviceGroup(Id)
            {
                Name = this.Name?.Clone()?.ToString(),
                Units = this.Units,
                Type = this.Type,
                DeviceList = new List<DomesticWaterDevice>(this.DeviceList),
            };
            return clone;
        }
    }
}
