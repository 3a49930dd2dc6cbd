namespace DalneNex.Connect.Common.Models
{
    /// <summary>
    /// The area measured in the drawing for a group of devices (a kitchen hood group or a
    /// ventilation ceiling), mm, and whether the user also picks the products in it.
    /// </summary>
    public class DeviceGroupArea
    {
        public double Length { get; set; }

        public double Width { get; set; }

        public bool SelectProducts { get; set; }
    }
}
