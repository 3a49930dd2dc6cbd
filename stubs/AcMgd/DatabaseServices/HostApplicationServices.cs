// Stand-in for the AutoCAD .NET API (host not available here): the database the host works on.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public static class HostApplicationServices
    {
        private static Database working;

        /// <summary>The database set last, else the active document's.</summary>
        public static Database WorkingDatabase
        {
            get => working ?? Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Database;
            set => working = value;
        }
    }
}
