using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using SelvaLin;

namespace Welvidor.BelviLix.Features1
{
    /// <summary>
    /// The AHU's duct connectors take the size and flow of the dialog's connection of their system: supply air, extract
    /// (return) air, exhaust air, and outdoor air for the other-air connector. Sizes are entered in millimetres, flows in
    /// l/s or m³/h; Revit keeps feet and cubic feet per second.
    /// </summary>
    public partial class GAHUInterface
    {
        private void UpdateGAHUInstanceConnector(FamilyInstance fi)
        {
            ConnectorManager connectorManager = fi.MEPModel?.ConnectorManager;
            if (connectorManager == null || _GAHUData == null)
                return;
            using (Transaction transaction = new Transaction(_doc))
            {
                if (transaction.Start("Update Connectors") != TransactionStatus.Started)
                    return;
                foreach (Connector connector in connectorManager.Connectors)
                {
                    if (connector.Domain != Domain.DomainHvac)
                        continue;
                    GenericAHUConnectionData data = ConnectionOfSystem(connector.DuctSystemType);
                    if (data == null)
                        continue;
                    if (data.IsRectangular && connector.Shape != ConnectorProfileType.Round)
                    {
                        connector.Width = data.Width / CRevConstants.feetToMM;
                        connector.Height = data.Height / CRevConstants.feetToMM;
                    }
                    else if (!data.IsRectangular && connector.Shape == ConnectorProfileType.Round)
                    {
                        connector.Radius = data.Diameter / CRevConstants.feetToMM / 2;
                    }
                    // 1 ft³ = 28.316846592 l.
                    double litersPerSecond = _GAHUData.FlowUnit == FlowUnitEnum.CubicMetersPerHour ? data.Flow / 3.6 : data.Flow;
                    connector.AssignedFlow = litersPerSecond / 28.316846592;
                }
                transaction.Commit();
            }
        }

        private GenericAHUConnectionData ConnectionOfSystem(DuctSystemType systemType)
        {
            switch (systemType)
            {
                case DuctSystemType.SupplyAir: return _GAHUData.IfSupplyAir ? _GAHUData.SupplyAirConnection : null;
                case DuctSystemType.ReturnAir: return _GAHUData.IfExtractAir ? _GAHUData.ExtractAirConnection : null;
                case DuctSystemType.ExhaustAir: return _GAHUData.IfExhaustAir ? _GAHUData.ExhaustAirConnection : null;
                case DuctSystemType.OtherAir: return _GAHUData.IfOutdoorAir ? _GAHUData.OutdoorAirConnection : null;
                default: return null;
            }
        }
    }
}
