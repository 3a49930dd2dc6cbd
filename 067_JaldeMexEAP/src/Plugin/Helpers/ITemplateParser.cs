/*
 * Declares how a template file is read into a calculation request and how it is validated.
 */
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.Plugin.Helpers
{
    public interface ITemplateParser
    {
        CalculationRequest ReadTemplateFile(string pathToTemplateFile);
        bool ValidateTemplate(string pathToTemplateFile);
    }
}
