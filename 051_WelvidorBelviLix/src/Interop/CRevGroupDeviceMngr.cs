// BelviLix element and calculation layer (Welvidor.BelviLix): the devices of device groups, made from the model's elements.
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
    public static class CRevGroupDeviceMngr
    {
        /// <summary>
        /// The group device of an element: a VAV device in the mechanical discipline, else a domestic
        /// water device, with the element's ids, name, type name and space.
        /// </summary>
        public static DomesticWaterDevice newDevice(Document document, ViewDiscipline discipline, string uniqueId)
        {
            DomesticWaterDevice device = discipline == ViewDiscipline.Mechanical ? new VAVDevice() : new DomesticWaterDevice();
            var element = document.GetElement(uniqueId);
            device.ElementUniqueId = uniqueId;
            device.UpdateElementData(element);
            device.TypeName = element == null ? string.Empty : document.GetElement(element.GetTypeId())?.Name ?? string.Empty;
            device.Space = (element as FamilyInstance)?.Space;
            return device;
        }
    }
}
