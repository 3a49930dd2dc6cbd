/*
 * Holds a program name with optional lowest and highest versions, which UpdateCompare.VersionMatch
 * reads as inclusive major.minor bounds.
 */
namespace CheckForUpdatesLib
{
    public class ProgramVersion
    {
        public string ProgramName
        {
            get;
            set;
        }

        public string ProgramMinVersion
        {
            get;
            set;
        }

        public string ProgramMaxVersion
        {
            get;
            set;
        }
    }
}
