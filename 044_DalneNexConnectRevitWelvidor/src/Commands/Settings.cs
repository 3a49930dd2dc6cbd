using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.Welvidor.Commands;

namespace DalneNex.Connect.Revit.Welvidor
{
    /// <summary>
    /// The settings page of the plug-in.
    /// </summary>
    public class Settings : PageCommand
    {
        public static ConnectFeatureInfo FeatureInfo { get; set; }

        public override ConnectFeatureInfo Info
        {
            get { return FeatureInfo; }
            set { FeatureInfo = value; }
        }
    }
}
