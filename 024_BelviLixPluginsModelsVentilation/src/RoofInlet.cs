using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BelviLix.Plugins.Statistics;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
	/// klass to store Roof inlet element. Exends the DBCommon element
	/// klass defines inlet related database elements
	/// </summary>
    public class RoofInlet : DBCommon, IStatistics
    {
        /// <summary>
        /// unique variant for inlet element
        /// </summary>
        [XmlElement("variant")]
        public ProductVariant Variant { get; set; }

        /// <summary>
        /// funtion to check is the model ready to insert or does the user decides the connection
        /// </summary>
        /// <returns></returns>
        public bool IsModelReadyToInsert() => Variant.GeometryModelParams.Contains("PF=2");

        /// <summary>
        /// Both connection lists must be non-null before StatisticsProductClass runs.
        /// </summary>
        [XmlArray("exhaust_connections")]
        [XmlArrayItem(typeof(NConnection), ElementName = "connection")]
        public List<NConnection> ExhaustConnections { get; set; }

        [XmlArray("outdoor_connections")]
        [XmlArrayItem(typeof(NConnection), ElementName = "connection")]
        public List<NConnection> OutdoorConnections { get; set; }

        [XmlIgnore]
        public ProductVariant GetVariant => Variant;

        public string StatisticsProductClass()
        {
            var classList = new List<string>();
            // Returns "dExhaustType;dOutdoorType" when both lists have entries, and an empty
            // string when neither has.
            if (ExhaustConnections.Any())
            {
                classList.Add("dExhaustType");
            }
            if (OutdoorConnections.Any())
            {
                classList.Add("dOutdoorType");
            }

            return string.Join(";", classList);
        }

        public string StatisticsCustomClass() =>
            "roofDuct";
    }
}
