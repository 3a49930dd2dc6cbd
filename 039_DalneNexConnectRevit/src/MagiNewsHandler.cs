/*
 * Starts and stops a MagiNewsStarter for Revit. LaunchMagiNews does this only when a BelviLix
 * version was given. CloseMagiNews shuts down whatever instance the last launch created.
 */
using DalneNex.Connect.Common;
using DalneNex.Connect.Revit;
using System.Windows;

namespace DalneNex.Connect.Revit
{
    public class MagiNewsHandler
    {
        MagiNewsStarter maginews;
        private string belvilixVersion;
        private string revitVersion;
        public MagiNewsHandler(string versionNumber, string magiVersion) 
        {
            this.revitVersion = versionNumber;
            this.belvilixVersion= magiVersion;
        }

        public void LaunchMagiNews()
        {
            if (!string.IsNullOrWhiteSpace(belvilixVersion))
            {
                // For revitVersion "2019" the caller name is "Revit2019".
                string caller = string.Format("{0}{1}", "Revit", revitVersion);
                maginews = new MagiNewsStarter("DalneNex", caller, belvilixVersion);
                maginews.StartMagiNews();
            }
        }

        public void CloseMagiNews()
        {
            // If LaunchMagiNews never ran, or skipped an empty version, nothing is shut down.
            if (maginews != null)
                maginews.ShutDownMagiNews();
        }

    }
}
