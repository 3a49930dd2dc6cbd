/*
 * Declares the static class ListExtensions in the models' extensions namespace.
 */
namespace BelviLix.Plugins.Models.Extensions
{
    public static class ListExtensions
    {
    }
}
