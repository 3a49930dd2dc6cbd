namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// The plug-in's drawing helper (Utils.Instance.Dwg): reads and writes blocks, attributes and dynamic
    /// properties of the single-line diagram's block references.
    /// </summary>
    public class DWGUtils
    {
    }
}
