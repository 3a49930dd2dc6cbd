/*
 * Supplies fixed name strings for Revit DataStorage elements that hold extensible storage data,
 * plus a helper that creates such an element in a document under one of these names. Every
 * property returns a constant literal, so the names serve as keys: code that looks up a
 * DataStorage by name must use exactly the string it was created with. Create writes the name into
 * the document, so changing a literal here means elements already saved under the old text no
 * longer match the new one.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.BelviLix.Common.Data
{
    public sealed class DataStorageNames
    {     
        /// <summary>
        /// Datastorage for Project mapping data in the Controller project.
        /// The data holds the Mapping Table describing the all the linked
        /// MEP and Structural projects and their Sub Project IDs
        /// </summary>
        public static string SchemaProjectMappingTable
        {
            get { return "MC Project Mapping Table"; }
        }

        public static string SchemaProjectId
        {
            get { return "MC Schematic Project Id"; }
        }

        public static string SchematicSettings
        {
            get { return "MC Schematic Settings"; }
        }

        public static string VentBalancingMethods
        {
            get { return "MC Ventilation Balancing Methods"; }
        }

        public static string HeatBalancingMethods
        {
            get { return "MC Heating/Cooling Balancing Methods"; }
        }

        public static string ElectricalCalculationProject
        {
            get { return "MC Electrical Calculation Data"; }
        }

        public static string SheetManagerSettings
        {
            get { return "MC Sheet Manager Settings"; }
        }

        public static string DomWaterDeviceGroups
        {
            get { return "MC Domestic Water Device Groups"; }
        }

        public static string StandardConnectionSettings
        {
            get { return "MC Standard Connection Tool Settings"; }
        }
        public static string DeviceConnectionSettings
        {
            get { return "MC Device Connection Tool Settings"; }
        }
        public static string DrainageConnectionSettings
        {
            get { return "MC Drainage Connection Tool Settings"; }
        }

        public static string GasTypes
        {
            get { return "MC Gas Types"; }
        }

        public static string FluidTypes
        {
            get { return "MC Fluid Types"; }
        }

        public static string GasDiversity
        {
            get { return "MC Gas Diversity"; }
        }

        public static string DINDomWaterDeviceGroups
        {
            get { return "MC DIN Domestic Water Device Groups"; }
        }

        public static string RiserDiagramSettings
        {
            get { return "MC Riser Diagram Settings"; }
        }

        public static string ObjectStatus
        {
            get { return "MC Object Status"; }
        }

        public static string SchematicDeviceGroups
        {
            get { return "MC Schematic Device Element Groups"; }
        }

        public static string SchematicSymbolGroups
        {
            get { return "MC Schematic Symbol Element Groups"; }
        }

        public static string ConnectionNodeLinkProjectData
        {
            get { return "MC Connection Node Link Project Data"; }
        }

        public static string VAVZones
        {
            get { return "MC VAV Zones"; }
        }

        public static string SchematicSheetCreationSettings
        {
            get { return "MC Schematic Sheet Creation Settings"; }
        }

        public static string PipeBendSymbolCreationSettings
        {
            get { return "MC Pipe Bend Symbol Creation Settings"; }
        }

        public static string BendChangerSettings
        {
            get { return "MC Bend Changer Settings"; }
        }

        /// <summary>
        /// Makes a new DataStorage element in doc and gives it the supplied name. It adds an
        /// element to the document, so under the Revit API it must run inside an open transaction
        /// on doc.
        /// </summary>
        public static DataStorage Create(Document doc, string name)
        {
            var ds = DataStorage.Create(doc);
            // The name is assigned as given, with no check for an existing element of the same
            // name, so two calls with one name leave two DataStorage elements that share it.
            ds.Name = name;
            return ds;
        }
    }
}
