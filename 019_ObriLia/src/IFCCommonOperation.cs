/*
 * Sorts a Revit category into a discipline: the four pipe categories go to Piping, the four duct
 * categories go to Ventilation, and cable tray, conduit and their fittings go to Electrical. Every
 * other value, including Unkonw, FlexPipeCurves and FlexDuctCurves, goes to Unknown. Aliases such
 * as PipeCurves share their base value, so they sort the same way.
 */
using ObriLia;
using System.Xml.Serialization;

namespace ObriLia
{
    public class IFCCommonOperation
    {
        public static EnumDiscipline GetDisciplineByCategory(EnumRevitCategory category)
        {
            if(category == EnumRevitCategory.Pipe 
            || category == EnumRevitCategory.PipeFitting 
            || category == EnumRevitCategory.PipeAccessory
            || category == EnumRevitCategory.Sprinkler) 
            {
                return EnumDiscipline.Piping;
            }

            if(category == EnumRevitCategory.Duct
            || category == EnumRevitCategory.DuctFitting
            || category == EnumRevitCategory.DuctAccessory
            || category == EnumRevitCategory.DuctTerminal) 
            {
                return EnumDiscipline.Ventilation;
            }

            if(category == EnumRevitCategory.CableTray 
            || category == EnumRevitCategory.CableTrayFitting
            || category == EnumRevitCategory.Conduit
            || category == EnumRevitCategory.ConduitFitting) 
            {
                return EnumDiscipline.Electrical;
            }

            return EnumDiscipline.Unknown;
        }
    }
}
