namespace Welvidor.RevitAPI.Unit
{
    using System.Reflection;
    using Autodesk.Revit.DB;

    /// <summary>
    /// Units and specs by their names in UnitTypeId and SpecTypeId, as settings files name them.
    /// </summary>
    public static class ForgeTypes
    {
        /// <summary>
        /// The unit or spec of the name; null for an unknown name.
        /// </summary>
        public static ForgeTypeId Get(string name)
        {
            foreach (var holder in new[] { typeof(UnitTypeId), typeof(SpecTypeId) })
            {
                PropertyInfo property = holder.GetProperty(name, BindingFlags.Public | BindingFlags.Static);
                if (property != null && property.PropertyType == typeof(ForgeTypeId))
                {
                    return (ForgeTypeId)property.GetValue(null);
                }
            }
            return null;
        }
    }
}
