using Welvidor.BelviLix.Electrical.Element;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    public class ShematicPanelNetworkForCircuit : ShematicPanelNetwork
    {
        /// <summary>
        /// Nothing is added below the main panel, and DrawNetWork draws nothing. Only non-ELV
        /// diagrams get symbols.
        /// </summary>
        public ShematicPanelNetworkForCircuit(ElectricalPanel mainPanelElem, Settings defaultSettingsIn) : base(mainPanelElem, defaultSettingsIn)
        {
            if (defaultSettingsIn.ELVDiagramType == TypeOfELVSchematic.NotELVSchematic)
                SetSymbols();
        }

        protected override void DrawNetWork(View view)
        {

        }

        protected override void Build(SchematicPanel oneNodePanel)
        {
        }

        protected override void SetSymbolsToPanel()
        {
            //circuit do not has symbols, it body will be drawn inside of the main panel drawting
        }
    }
}
