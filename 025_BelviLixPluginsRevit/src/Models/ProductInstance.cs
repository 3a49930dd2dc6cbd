using System.Windows.Media.Media3D;

namespace BelviLix.Plugins.Models
{
    /// <summary>A product placed in the model: its element, variant, system, position (mm) and orientation, and the operation planned for it.</summary>
    public class ProductInstance
    {
        public enum OperationType
        {
            None,
            Insert,
            Update,
            Delete
        }
    
        public string ElementId { get; set; }
    
        public string VariantId { get; set; }
    
        public string SystemId { get; set; }
    
        public Point3D Position { get; set; }
    
        public Vector3D Direction { get; set; }
    
        public Vector3D Normal { get; set; }
    
        public OperationType Operation { get; set; }
    
        public bool CanExecuteOperation { get; set; }
    }
}
