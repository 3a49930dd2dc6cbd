using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.Welvidor.Commands;

namespace DalneNex.Connect.Revit.Welvidor
{
    /// <summary>
    /// The about page of the application.
    /// </summary>
    public class About : PageCommand
    {
        public static ConnectFeatureInfo FeatureInfo { get; set; }

        public override ConnectFeatureInfo Info
        {
            get { return FeatureInfo; }
            set { FeatureInfo = value; }
        }
    }
}
