// The BelviLix native core's own category enum (C++/CLI): its values are Revit's BuiltInCategory values.
public enum eRevitBuiltInCategory
{
    OST_ProjectInformation = Autodesk.Revit.DB.BuiltInCategory.OST_ProjectInformation
}
