/*
 * Declares an empty LightingLoad class that has no members or behavior.
 */
namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    class LightingLoad
    {
    }
}
