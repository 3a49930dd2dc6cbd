namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The shared parameters of spaces that the space import writes: total sensible load, supply
    /// air dry temperature, heating and cooling dry temperatures (each named as its member).
    /// </summary>
    public enum SpaceSharedParam
    {
        TSENSIBLE_SPACE,
        SAD_SPACE,
        HEAT_DRY_SPACE,
        COOL_DRY_SPACE
    }
}
