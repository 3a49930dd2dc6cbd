/*
 * Answers Revit's family-load prompts so that loading a family, shared or not, goes ahead and
 * overwrites existing parameter values, with shared families taken from the family being loaded.
 */
using System.Linq;
using Autodesk.Revit.DB;

/// <summary>
/// 加载族的选项
/// </summary>
class FamilyLoadOpts : IFamilyLoadOptions
{
    public bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues)
    {
        //STEP.6 + 设置覆盖参数值。
        overwriteParameterValues = true;
        return true;
    }

    public bool OnSharedFamilyFound(Family sharedFamily,bool familyInUse, out FamilySource source, out bool overwriteParameterValues)
    {
        //STEP.7 + 作为文件载入族（from file）。
        source = FamilySource.Family;
        //STEP.8 + 覆盖参数值。
        overwriteParameterValues = true;
        return true;
    }
};
