namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The level of detail shown by the add-in's product families. The level dialog sets the LOD
    /// names; the level command reads the plain names, which stand for the same levels.
    /// </summary>
    public enum LODLevel
    {
        Lod200EnableBoundingBox,
        Lod200DisableBoundingBox,
        Lod300DisableBoundingBox,
        Lod350,
        Blockwork = Lod200EnableBoundingBox,
        Schematic = Lod200DisableBoundingBox,
        Modelbased_3D = Lod300DisableBoundingBox,
        oLod3 = Lod350
    }
}
