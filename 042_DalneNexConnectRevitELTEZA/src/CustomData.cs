/*
 * Holds a ProvisionProducts collection as one settable property.
 */
using BelviLix.Plugins.Models.Provision;

namespace DalneNex.Connect.Revit.ELTEZA
{
    public class CustomData
    {        
        public ProvisionProducts Products { get; set; }
    }
}
