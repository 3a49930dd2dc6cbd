using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// A group of VAV devices that are controlled together.
    /// </summary>
    public class VAVZone : DomesticWaterDeviceGroup
    {
        public VAVZone()
        {
        }

        public VAVZone(Guid guid) : base(guid)
        {
        }

        public string Description { get; set; }

        public override object Clone()
        {
            // Shallow like the group's clone: the devices are shared.
            return new VAVZone(Id)
            {
                Name = Name,
                Description = Description,
                Units = Units,
                Type = Type,
                DeviceList = new List<DomesticWaterDevice>(DeviceList),
            };
        }
    }
}
