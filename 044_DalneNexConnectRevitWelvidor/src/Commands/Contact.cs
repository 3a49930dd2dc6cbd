using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.Welvidor.Commands;

namespace DalneNex.Connect.Revit.Welvidor
{
    /// <summary>
    /// The contact page, for suggestions and problems.
    /// </summary>
    public class Contact : PageCommand
    {
        public static ConnectFeatureInfo FeatureInfo { get; set; }

        public override ConnectFeatureInfo Info
        {
            get { return FeatureInfo; }
            set { FeatureInfo = value; }
        }
    }
}
