namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The add-ins' shared parameters; each is found on an element by its name, which is the member's name.
    /// </summary>
    public enum CSharedParamId
    {
        Dataset_ReferenceString,
        FabricationProductCode,
        FabricationHangerType1,
        FabricationHangerType2,
        FabricationHangerType3,
        FabricationHangerType4,
        SURFACE_AREA,
        SprinklerOperAreaRadius,
        SprinklerOperAreaType,
        SprinklerOperAreaAngle,
        SprinklerOperAreaLength,
        SprinklerOperAreaWidth
    }
}
