using Welvidor.BelviLix.Electrical.Element;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    public class ShematicSubPanelNetwork : ShematicPanelNetwork
    {
        private ElectricalPanel subPanel;

        /// <summary>
        /// The base constructor runs first, and then the one chosen sub-panel is attached as the
        /// only child of the main panel. Symbols are set only for non-ELV diagrams.
        /// </summary>
        public ShematicSubPanelNetwork(ElectricalPanel mainPanelElem, ElectricalPanel subPanelElem, Settings defaultSettingsIn) : base(mainPanelElem, defaultSettingsIn)
        {
            subPanel = subPanelElem;
            BuildNetWork(MainPanel);
            if (defaultSettingsIn.ELVDiagramType == TypeOfELVSchematic.NotELVSchematic)
                SetSymbols();
        }

        protected override void DrawNetWork(View view)
        {
            DrawByFeederPanels(view, MainPanel);
            BringPanelSymbolsToFront(view);
        }

        /// <summary>
        /// Left empty so that the base class's tree build does not run. BuildNetWork builds this
        /// tree instead.
        /// </summary>
        protected override void Build(SchematicPanel oneNodePanel)
        {
            
        }

        /// <summary>
        /// Recursive call for building the panel network from selected panel.
        /// </summary>
        /// <param name="oneNodePanel">A node panel (the root panel as well)</param>
        private void BuildNetWork(SchematicPanel oneNodePanel)
        {
            // A new node for the selected sub-panel is registered and linked under the main panel.
            // Its own sub-tree is then built from that node.
            SchematicPanel subNode = new SchematicPanel(subPanel);
            AddToList(subNode, oneNodePanel);
            oneNodePanel.SchematicSubPanels.Add(subNode);
            BuildPanelNetWork(subNode);
        }

        protected override void SetSymbolsToPanel()
        {
            // sub panel do not has symbols, it body will be drawn inside of the main panel drawting
        }
    }
}
