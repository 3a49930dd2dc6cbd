/*
 * Describes one spreadsheet row as string properties, with some defaults set in the constructor.
 * Header and Row both walk the same GetProperties list, so names and values come out in matching
 * order. Ecoreal writes each Row list across the cells in that order, which means adding or
 * reordering a property shifts the columns.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using JaldeMex.EAP.Plugin.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Interoperability
{
    using Excel = Microsoft.Office.Interop.Excel;
    public class EcorealExcelRow
    {
        public string id { get; set; }
        public string Name { get; set; }
        public string Label1 { get; set; }
        public string Label2 { get; set; }
        public string TypicalDiagramType { get; set; }
        public string TypicalDiagramAssociated { get; set; }
        public string Type { get; set; }
        public string MethodToDetermineIntensity { get; set; }
        public string DeviceNominalRating { get; set; }
        public string ActualLineAmpacity { get; set; }
        public string ReactivePower { get; set; }
        public string Function { get; set; }
        public string Size { get; set; }
        public string Width { get; set; }
        /// <summary>
        /// The backing field starts empty, so the getter never returns null before the setter runs.
        /// </summary>
        string _distributedNeutral = string.Empty;
        public string DistributedNeutral
        {
            get
            {
                return _distributedNeutral;
            }
            set
            {
                // A leading apostrophe makes Excel keep the cell as text. For example, "true" is
                // stored as "'true", while "'true" is kept unchanged, so the prefix is never
                // doubled.
                if (!value.StartsWith("'"))
                {
                    _distributedNeutral = "'" + value;
                }
                else
                {
                    _distributedNeutral = value;
                }
            }
        }
        public string Quantity { get; set; }

        public string PowerForMotor { get; set; }

        public EcorealExcelRow()
        {
            id = "";
            TypicalDiagramType = "PCC/ACB";
            TypicalDiagramAssociated = "ACB-A";
            Type = "Full Functional Unit";
            MethodToDetermineIntensity = "Device Nominal Rating";
            // This goes through the setter, so the default is stored as "'true".
            DistributedNeutral = "true";
            Quantity = "1";
        }

        //Return the list of all the headers for each row
        public static List<string> Header()
        {
            List<string> fields = new List<string>();
            // Only public properties are listed, so the private field _distributedNeutral gives no
            // column.
            var properties = typeof(EcorealExcelRow).GetProperties();

            foreach (var prop in properties)
            {
                fields.Add(prop.Name);
            }

            return fields;
        }

        public List<string> Row()
        {
            List<string> fields = new List<string>();
            var properties = typeof(EcorealExcelRow).GetProperties();

            foreach (var prop in properties)
            {
                var item = prop.GetValue(this);
                // Properties left null become empty strings, so each property still gets a cell
                // and later values stay in their columns.
                string propValue = item != null ? item.ToString() : "";
                fields.Add(propValue);
            }

            return fields;
        }
    }
}
