namespace Welvidor.RevitCommonUtils
{
    public partial class CElementParameters
    {
        /// <summary>Writes the value to the element's shared parameter of the id (a double in internal units).</summary>
        public bool tryGetValue(Autodesk.Revit.DB.BuiltInParameter id, ref string value) => TryReadInto(element?.get_Parameter(id), null, ref value);

        public bool copyValueFrom(Autodesk.Revit.DB.BuiltInParameter id, Autodesk.Revit.DB.Element source) => parameter(id).copyValueFrom(new CParameter(source?.get_Parameter(id)));

        public static bool setValue<T>(Autodesk.Revit.DB.Element element, CSharedParamId id, T value) => Write(element?.LookupParameter(id.ToString()), value, null);
    }
}
