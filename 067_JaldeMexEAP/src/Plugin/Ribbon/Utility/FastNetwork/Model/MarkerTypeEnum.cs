/*
 * Lists marker shapes; None is zero and so the default shape.
 */
namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork.Model
{
    /// <summary>
    /// Marker type.
    /// </summary>
    public enum MarkerTypeEnum
    {
        None,
        Circle,
        Cross,
        Diamond
    }
}
