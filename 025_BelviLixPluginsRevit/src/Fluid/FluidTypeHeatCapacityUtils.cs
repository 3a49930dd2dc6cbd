/*
 * Finds a fluid type's specific heat capacity at a given temperature. It first searches an XML
 * table stored in the document's extensible storage, deserialized into the McRevFluid classes
 * below, for the fluid by name. It returns the capacity of an entry whose temperature is within
 * 0.001 of the requested one. If no entry matches, it falls back to four min and max values stored
 * on the fluid type itself and interpolates linearly between them. Missing or unparseable values
 * return 0.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace BelviLix.Plugins.Revit.Fluid
{
    public class FluidTypeHeatCapacityUtils
    {
        public static double ReadFluidSpecificHeatCapacity(FluidType fluidType, double fluidTemperature)
        {
            // 0 is also what every failed lookup below returns.
            if (fluidType == null)
                return 0;

            var fluidTypes = McRevFluidTypes.GetFluidTypes(fluidType.Document);

            if (fluidTypes.Itemlist != null)
            {
                foreach(var item in fluidTypes.Itemlist)
                {
                    // The name comparison is exact and case-sensitive. Table rows are not
                    // interpolated, so a temperature lying between two rows falls through to the
                    // stored min and max values.
                    if (fluidType.Name.Equals(item.Name))
                    {
                        foreach(var fr in item.Temperatures)
                        {
                            double res = fluidTemperature - fr.Temperature;
                            if (Math.Abs(res) < 0.001)
                            {
                                return fr.SpecificHeatCapacity;
                            }
                        }
                    }
                }
            }

            // read the old way
            Welvidor.RevitAPI.ExtStorage.ElementSettings elSettings =
                new Welvidor.RevitAPI.ExtStorage.ElementSettings(fluidType, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));

            // get the additional properties of Fluid Type from Extensible Storage
            string minTemp = elSettings.GetValue("MinTemp");
            string minTempValue = elSettings.GetValue("MinTempValue");
            string maxTemp = elSettings.GetValue("MaxTemp");
            string maxTempValue = elSettings.GetValue("MaxTempValue");

            if(string.IsNullOrEmpty(minTemp) || string.IsNullOrEmpty(minTempValue) || string.IsNullOrEmpty(maxTemp) || string.IsNullOrEmpty(maxTempValue))
            {
                return 0;
            }
            else
            {
                double Tmin;
                double Tmax;
                double Sh_min;
                double Sh_max;

                // Parsing with the invariant culture means the stored values must use a period as
                // the decimal separator.
                if (!double.TryParse(minTemp, NumberStyles.Float, CultureInfo.InvariantCulture, out Tmin))
                    return 0;

                if (!double.TryParse(maxTemp, NumberStyles.Float, CultureInfo.InvariantCulture, out Tmax))
                    return 0;

                if (!double.TryParse(minTempValue, NumberStyles.Float, CultureInfo.InvariantCulture, out Sh_min))
                    return 0;

                if (!double.TryParse(maxTempValue, NumberStyles.Float, CultureInfo.InvariantCulture, out Sh_max))
                    return 0;

                // make a linear approximation of fluid specific heat capacity
                double kX = Tmax - Tmin;

                // Equal temperatures would make the slope divide by zero, so 0 is returned
                // instead.
                if (kX == 0)
                    return 0;

                double kY = Sh_max - Sh_min;

                // A flat capacity needs no slope and is returned as it is.
                if (kY == 0)
                    return Sh_min;

                double tangent = kY / kX;

                double SH = 0;
                // This equals Sh_max - (Tmax - T) * slope, a line through both stored points with
                // no clamping, so temperatures outside the range extrapolate. For example, Tmin 0,
                // Tmax 100, Sh_min 4.0 and Sh_max 4.2 give a slope of 0.002. At T 50 the
                // expression is (100 - 50) * 0.002 - 4.2 = -4.1, which is negated to 4.1.
                SH = (Tmax - fluidTemperature) * tangent - Sh_max;
                SH *= -1;
                return SH;
            }
        }
    }

    /// <summary>
    /// Represents one row of a fluid's property table, read from XML attributes whose names differ
    /// from some of the property names.
    /// </summary>
    [XmlRoot(ElementName = "CRevFluidTemperatureItem")]
    public class McRevFluidTemperatureItem
    {
        [XmlAttribute(AttributeName = "Temperature")]
        public double Temperature { get; set; }

        [XmlAttribute(AttributeName = "Specificheat")]
        public double SpecificHeatCapacity { get; set; }

        [XmlAttribute(AttributeName = "Density")]
        public double Density { get; set; }

        [XmlAttribute(AttributeName = "Viscosity")]
        public double DynViscosity { get; set; }

        public McRevFluidTemperatureItem() { }

        public McRevFluidTemperatureItem(double temperature, double specificheat, double density, double dynviscosity)
        {
        }
    }

    [XmlRoot(ElementName = "FluidType")]
    public class McRevFluidType
    {
        [XmlAttribute(AttributeName = "Id")]
        public int Id { get; set; }

        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "Descr")]
        public string Description { get; set; }

        [XmlAttribute(AttributeName = "FluidType")]
        public int FluidType { get; set; }

        /// <summary>
        /// XmlElement on a list makes each row its own Temperatures element directly inside the
        /// fluid type, with no wrapper element.
        /// </summary>
        [XmlElement(ElementName = "Temperatures")]
        public System.Collections.Generic.List<McRevFluidTemperatureItem> Temperatures;

        public McRevFluidType() { }

        public McRevFluidType(int id, string name, string descr)
        {

        }
    }

    [XmlRoot(ElementName = "FluidTypes")]
    public class McRevFluidTypes
    {
        /// <summary>
        /// In the same way, each fluid type is a Type element directly under FluidTypes. A newly
        /// constructed instance leaves this list null, which the reader checks.
        /// </summary>
        [XmlElement(ElementName = "Type")]
        public System.Collections.Generic.List<McRevFluidType> Itemlist { get; set; }

        /// <summary>
        /// Never returns null. A null result or any exception while reading or deserializing
        /// produces an empty instance whose Itemlist is null.
        /// </summary>
        public static McRevFluidTypes GetFluidTypes(Document doc)
        {
            McRevFluidTypes fldTypes = null;

            try
            {
                string fldTypesXML = GetFluidTypesDataAsXml(doc);

                fldTypes = XmlSerializeUtils.DeserializeObjectUnicode<McRevFluidTypes>(fldTypesXML);

                if(fldTypes == null)
                    fldTypes = new McRevFluidTypes();
            }
            catch (Exception )
            {
                fldTypes = new McRevFluidTypes();
            }

            return fldTypes;
        }

        private static string GetFluidTypesDataAsXml(Document doc)
        {
            // Finds the data storage by this fixed name under the element settings schema and
            // reads the XML text from its MC Options field. Without that storage it returns an
            // empty string.
            DataStorage dataStorage = ElementIter.DataStorageByName(doc, CSchemaFactory.SchemaId_ElementSettings, "MC Fluid Types");

            if (dataStorage != null)
            {
                Welvidor.RevitAPI.ExtStorage.ElementSettings elSettings =
                    new Welvidor.RevitAPI.ExtStorage.ElementSettings(dataStorage, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));

                string text = elSettings.GetValue("MC Options");

                return text;
            }

            return string.Empty;
        }
    }
}
