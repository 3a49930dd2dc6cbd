/*
 * Declares the Vector3D class in the QPD namespace.
 */
namespace BelviLix.Plugins.QPD
{
    public class Vector3D
    {
    }
}
