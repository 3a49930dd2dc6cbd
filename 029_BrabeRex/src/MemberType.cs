namespace BrabeRex
{
    /// <summary>
    /// Kind of a structural member of a support; report configs (XMLSingleElement.MemberType) store it as an int.
    /// </summary>
    public enum MemberType
    {
        Beam,
        Column,
        Brace
    }
}
