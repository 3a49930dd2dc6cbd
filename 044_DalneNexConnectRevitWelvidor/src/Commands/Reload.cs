using DalneNex.Connect.Common.Commands;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.Welvidor.Commands;

namespace DalneNex.Connect.Revit.Welvidor
{
    /// <summary>
    /// Reloads the configuration and, with it, the ribbon (through the application's hooks).
    /// </summary>
    public class Reload : PageCommand
    {
        public static ConnectFeatureInfo FeatureInfo { get; set; }

        public override ConnectFeatureInfo Info
        {
            get { return FeatureInfo; }
            set { FeatureInfo = value; }
        }

        public override bool StartPreOperation(params object[] parameters) => true;

        public override bool StartOperation(params object[] parameters)
        {
            ReloadCommandLogic.ReloadConfig?.Invoke();
            ReloadCommandLogic.ReloadRibbonAfterChange?.Invoke();
            return true;
        }
    }
}
