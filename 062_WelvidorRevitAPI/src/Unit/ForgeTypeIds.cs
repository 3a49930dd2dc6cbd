namespace Welvidor.RevitAPI.Unit.ForgeSupport
{
    using Autodesk.Revit.DB;

    /// <summary>
    /// Fixed type ids.
    /// </summary>
    public static class ForgeTypeIds
    {
        /// <summary>The empty id: no type.</summary>
        public static ForgeTypeId INVALID_VALUE => new ForgeTypeId();
    }
}
