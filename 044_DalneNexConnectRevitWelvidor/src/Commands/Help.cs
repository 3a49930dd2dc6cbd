using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.Welvidor.Commands;

namespace DalneNex.Connect.Revit.Welvidor
{
    /// <summary>
    /// The online help.
    /// </summary>
    public class Help : PageCommand
    {
        public static ConnectFeatureInfo FeatureInfo { get; set; }

        public override ConnectFeatureInfo Info
        {
            get { return FeatureInfo; }
            set { FeatureInfo = value; }
        }
    }
}
