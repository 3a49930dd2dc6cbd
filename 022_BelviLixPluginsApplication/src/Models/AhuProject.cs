using System.Collections.Generic;

namespace BelviLix.Plugins.Models.AHU
{
    /// <summary>
    /// An air handling unit project: the units and their drawings.
    /// </summary>
    public class AhuProject
    {
        public List<Ahu> Ahus { get; set; } = new List<Ahu>();
    }

    public class Ahu
    {
        public string DxfFileName { get; set; }

        public List<Ahu> Childs { get; set; } = new List<Ahu>();
    }
}
