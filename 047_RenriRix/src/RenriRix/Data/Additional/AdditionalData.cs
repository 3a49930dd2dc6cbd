/*
 * Plain JSON-mapped data: a user code, a height, and ventilation data holding a system ID and an
 * air flow.
 */
using Newtonsoft.Json;

namespace RenriRix.Data.Additional
{
    public class AdditionalData
    {
        public string UserCode { get; set; }
        public Position Position { get; set; }
        public VentilationData VentilationData { get; set; }
    }

    public class Position
    {
        /// <summary>
        /// Mapped from the JSON field HeightMm, and no unit conversion happens here.
        /// </summary>
        [JsonProperty("HeightMm")]
        public int Height { get; set; }
    }

    public class SystemData
    {
        [JsonProperty("Id")]
        public string Id { get; set; }
    }

    public class VentilationData
    {
        public SystemData SystemData { get; set; }
        /// <summary>
        /// Mapped from AirFlowLs, and the float is kept as sent.
        /// </summary>
        [JsonProperty("AirFlowLs")]
        public float AirFlow { get; set; }
    }
}
