namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Names the product families give their detail levels' subcategories.
    /// </summary>
    public static class CMcProductLODDefinitions
    {
        /// <summary>The subcategory that holds a level's geometry; empty for the levels drawn by parameters alone.</summary>
        public static string SubCategoryNameForLOD(LODLevel level)
        {
            switch (level)
            {
                case LODLevel.Modelbased_3D:
                    return "MC LOD 300";
                case LODLevel.oLod3:
                    return "MC LOD 350";
                default:
                    return string.Empty;
            }
        }
    }
}
