/*
 * Lists the electrical properties of a newly created electrical distribution as a
 * PropertyContainer. GetProperties first sets the thread's culture and the shared regulation area
 * from the parameter, then uses reflection to keep the distribution's properties whose type
 * derives from ElectricalProperty, filling one ElectricalPropertyAttribute per property.
 */
using System.Collections.Generic;
using System.Linq;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Utilities;
using JaldeMex.CustomerSoftware.Kernel.ElectricalResources.Neutral.Utilities;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Reflection;

namespace JaldeMex.EAP.CalculationEngine
{
    public class ProjectParametersHandler
    {
        private readonly PropertyMapper pm = new PropertyMapper();

        public PropertyContainer GetProperties(PropertyContainerParam param)
        {
            SetCultureandRegulationArea(param);
            PropertyContainer pc = new PropertyContainer();
            ElectricalDistribution ed = ElectricalComponentFactory.Instance.CreateElectricalDistribution();
            List<PropertyInfo> proplist = ed.GetType().GetProperties().ToList();
            // IsSubclassOf skips a property typed exactly as ElectricalProperty; only derived
            // types are kept.
            List<PropertyInfo> elecPropList = proplist.Where(x => x.PropertyType.IsSubclassOf(typeof(ElectricalProperty))).ToList();

            foreach (PropertyInfo prop in elecPropList)
            {
                // The as cast gives null if the getter returns null, and that null is still passed
                // to pm.Map.
                ElectricalProperty electricalProperty = prop.GetValue(ed, null) as ElectricalProperty;
                ElectricalPropertyAttribute epa = new ElectricalPropertyAttribute();
                foreach (PropertyInfo p in prop.PropertyType.GetProperties())
                {
                    pm.Map(epa, electricalProperty, p.Name);
                }
                pc.PropertyList.Add(epa);
            }
            return pc;
        }

        /// <summary>
        /// An unknown language name makes the CultureInfo constructor throw, so GetProperties fails
        /// before reading any property.
        /// </summary>
        private void SetCultureandRegulationArea(PropertyContainerParam param)
        {
            // Set the Current thread Culture to target the language (user interface and user formattings defined in the library..)
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(param.Language);

            // Initialization of the regulations
                ElectricalResourcesResources.Instance.IsRegulationAreaSupported = true;
                // The setting stays on the shared singleton after this call returns.
                ElectricalResourcesResources.Instance.RegulationAreaSetting = param.RegulationArea;
        }
    }
}
