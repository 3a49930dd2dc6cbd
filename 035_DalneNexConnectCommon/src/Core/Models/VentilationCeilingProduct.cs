using BelviLix.Plugins;
using Newtonsoft.Json;
using RenriRix.Constants;
using System.Windows.Media.Media3D;

namespace DalneNex.Connect.Common.Models
{
    /// <summary>
    /// One product of a ventilation ceiling made in the selection tool: what it does, its airflow,
    /// where it goes and the system it joins.
    /// </summary>
    public class VentilationCeilingProduct : SelectionToolProduct
    {
        public CeilingProductType ProductType { get; set; }

        /// <summary>Class of the product in the catalogue (dExtractType, dSupplyType, dOtherPartType).</summary>
        public string ClassName { get; set; }

        /// <summary>Airflow in l/s.</summary>
        public double Airflow { get; set; }

        /// <summary>Insertion point, mm.</summary>
        public Point3D Position { get; set; }
        public Vector3D Direction { get; set; } = new Vector3D(1, 0, 0);
        public string SelectedLevel { get; set; }
        public BelviLixProjectSystem System { get; set; }

        [JsonIgnore]
        public object FamilySymbol { get; set; }

        [JsonIgnore]
        public object FamilyInstance { get; set; }
    }
}
