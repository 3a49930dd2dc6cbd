namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// A circuit's cable as the tray filling counts it: its type, weight (kg/m) and section (mm).
    /// </summary>
    public class CableData
    {
        public CableData(string cableType, double weight, double width, double height)
        {
            this.cableType = cableType;
            this.weight = weight;
            this.width = width;
            this.height = height;
        }

        public string cableType { get; }
        public double weight { get; }
        public double width { get; }
        public double height { get; }
    }
}
