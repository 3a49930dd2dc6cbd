/*
 * Empty abstract base that CUIXChecker derives from; it adds no members.
 */
namespace JaldeMex.EAP.Plugin.Helpers.CUIXFixer
{
    abstract class CUIXFixerBase
    {

    }
}
