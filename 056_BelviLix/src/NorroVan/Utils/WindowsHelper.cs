/*
 * Declares an empty internal helper class in the Utils namespace, with no members.
 */
namespace NorroVan.Utils
{
    internal class WindowsHelper
    {
    }
}
