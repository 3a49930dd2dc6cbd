/*
 * Demands file permissions on a path through code access security; Demand throws SecurityException
 * when the permission is not granted, and Downloader.Download catches that exception.
 */
using System.Security.Permissions;

namespace CheckForUpdatesLib
{
    public class AccessCheck
    {
        public static void CheckAllAccess(string path)
        {
            FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.AllAccess, path);
            permission.Demand();
        }

        public static void CheckWriteAccess(string path)
        {
            FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.Write, path);
            permission.Demand();
        }
    }
}
