/*
 * Builds the tree of schematic panels for a riser diagram from one main electrical panel and lays
 * it out. Build creates the network through the overridable CreatePanel, then runs a fixed
 * sequence of passes over it: vertical direction from level elevations, name sorting of siblings,
 * end-panel counting, symbol lengths, row and column numbers, vertical offsets, horizontal
 * placement and trimming. The passes pass results to each other only through fields on each
 * SchematicPanel and on the network, so their order matters. The two subclasses only change which
 * network type CreatePanel returns.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Electrical.Element;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    public class SchematicNetworkBuilder
    {
        /// <summary>
        /// Settings parameter and flat network list which holds all panels
        /// </summary>
        private Settings defaultSettings;
        private List<ShematicPanelNetwork> flatNetwork = new List<ShematicPanelNetwork>();
        /// <summary>
        /// Contructor with no variable.
        /// </summary>
        public SchematicNetworkBuilder()
        {
            
        }

        /// <summary>
        /// The main panel is the starting entry point.
        /// Calculate all needed informations from diagram to this panel and its subitems
        /// recursive builds the column and rows, calculate location for each panels.
        /// And after build all location, calaculate the main panel location including the subpanels.
        /// At the end is to trim offset points in the main panel.
        /// </summary>
        /// <param name="mainPanel"></param>
        /// <param name="defaultSettingsIn"></param>
        /// <returns>Returns by Main panel node base flat network</returns>
        public ShematicPanelNetwork Build(ElectricalPanel mainPanel, Settings defaultSettingsIn)
        {
            flatNetwork.Clear();
            defaultSettings = defaultSettingsIn;
            // The base CreatePanel returns null unless IsAllowForNetWork accepts the panel, and
            // that null goes straight back to the caller.
            ShematicPanelNetwork network = CreatePanel(mainPanel, defaultSettingsIn);
            if (network == null)
                return null;

            // Runs before any position pass so every subpanel has a vertical direction; the root
            // keeps the DirectionY of +1 that the SchematicPanel constructor gives it.
            GetDirectionY(network.MainPanel);
            // Sorting must come before CalculateRow, which numbers columns in list order.
            SortSubPanelsByName(network);
            AddSoltsByEndPanels(network);
            network.CalaculateSymbolLength();
            CalculateRow(network, network.MainPanel);
            CalculateLocationUp(network.MainPanel, defaultSettingsIn);
            network.CalculateLocationRight();
            network.TrimPanelByLastCircuit();
            return network;
        }

        /// <summary>
        /// Walks the tree depth-first. A subpanel on another level points up (+1) when its level is
        /// higher than the feeder's, and down (-1) otherwise, including when two different levels
        /// share an elevation. A subpanel on the feeder's level inherits the feeder's direction.
        /// Example: feeder at elevation 0 and subpanel at 12 gives +1, and a grandchild on that
        /// subpanel's level also gets +1.
        /// </summary>
        private static void GetDirectionY(SchematicPanel feederPanel)
        {
            if (feederPanel.HasSubItems)
            {
                foreach (SchematicPanel panel in feederPanel.SchematicSubPanels)
                {
                    if (feederPanel.InstanceLevel.Id != panel.InstanceLevel.Id)
                    {
                        Level feederInstanceLevel = feederPanel.ElcPanel.Instance.Document.GetElement(feederPanel.InstanceLevel.Id) as Level;
                        Level panelInstanceLevel = panel.ElcPanel.Instance.Document.GetElement(panel.InstanceLevel.Id) as Level;
                        if (feederInstanceLevel.ProjectElevation < panelInstanceLevel.ProjectElevation)
                            panel.Orientation.DirectionY = +1;
                        else
                            panel.Orientation.DirectionY = -1;
                    }
                    else
                    {
                        panel.Orientation.DirectionY = feederPanel.Orientation.DirectionY;
                    }
                    GetDirectionY(panel);
                }
            }
        }

        /// <summary>
        /// The comparer is built with ByPanelName, which sets neither of its flags, so siblings end
        /// up in case-insensitive ordinal name order. A panel with an empty name compares equal to
        /// every other panel, and List.Sort does not keep the prior order of equal items.
        /// </summary>
        private static void SortSubPanelsByName(ShematicPanelNetwork network)
        {
            foreach (SchematicPanel feederPanel in network.AllPanels)
            {
                if (feederPanel.SchematicSubPanels.Count > 1)
                {
                    SchematicPanelComparer panelComp = new SchematicPanelComparer(SortingKey.ByPanelName);
                    feederPanel.SchematicSubPanels.Sort(panelComp);
                }
            }
        }

        /// <summary>
        /// Each descendant's LocationUp is its feeder's value plus DefaultPanelVerticalGap, so a
        /// panel d levels below the root sits d gaps from it. Example: root at 0 and gap 2.5 put a
        /// grandchild at 5.
        /// </summary>
        private static void CalculateLocationUp(SchematicPanel onePanel, Settings defaultSettings)
        {
            if (onePanel.HasSubItems)
            {
                foreach (SchematicPanel subPanel in onePanel.SchematicSubPanels)
                {
                    subPanel.Orientation.LocationUp = onePanel.Orientation.LocationUp + defaultSettings.DefaultPanelVerticalGap;
                    CalculateLocationUp(subPanel, defaultSettings);
                }
            }
        }

        /// <summary>
        /// Gives each subpanel Row = feeder Row + 1 and a 1-based Column counted among its siblings
        /// only, so columns restart at 1 under every feeder. NumberOfRows ends as the deepest row
        /// reached. The entry test reads the electrical panel's SubPanels, while the loop walks
        /// SchematicSubPanels.
        /// </summary>
        private static void CalculateRow(ShematicPanelNetwork network, SchematicPanel feederPanel)
        {
            if (feederPanel.ElcPanel.SubPanels.Count > 0)
            {
                int column = 1;
                foreach (SchematicPanel panel in feederPanel.SchematicSubPanels)
                {
                    panel.Row = feederPanel.Row + 1;
                    if (network.NumberOfRows < panel.Row)
                        network.NumberOfRows = panel.Row;

                    panel.Column = column;
                    CalculateRow(network, panel);
                    column++;
                }
            }
        }

        /// <summary>
        /// Counts the leaf panels under each feeder. Every leaf starts a walk to the root carrying
        /// 1, and CollectEndPanels adds the carried count to the feeder and hands it upward. With
        /// counters starting at zero, each ancestor gains exactly 1 per leaf below it. Example: a
        /// root with one leaf child and one child that has two leaves ends with 3, and that child
        /// with 2.
        /// </summary>
        private static void AddSoltsByEndPanels(ShematicPanelNetwork network)
        {
            foreach (SchematicPanel oneLeaf in network.AllPanels)
            {
                if (!oneLeaf.HasSubItems)
                {
                    oneLeaf.PassingNmbOfEndPanels = 1;
                    CollectEndPanels(oneLeaf);
                }
            }
        }

        private static void CollectEndPanels(SchematicPanel schPnl)
        {
            if (schPnl.FeederPanel != null)
            {
                schPnl.FeederPanel.NumberOfAllDownwardEndPanels += schPnl.PassingNmbOfEndPanels;
                schPnl.FeederPanel.PassingNmbOfEndPanels += schPnl.PassingNmbOfEndPanels;
                // Zeroing the carrier here means a panel passes each leaf upward once. The root,
                // where the recursion stops, keeps the running total.
                schPnl.PassingNmbOfEndPanels = 0;

                CollectEndPanels(schPnl.FeederPanel);
            }
        }

        protected virtual ShematicPanelNetwork CreatePanel(ElectricalPanel mainPanel, Settings defaultSettings)
        {
            if (IsAllowForNetWork(mainPanel, defaultSettings))
                return new ShematicPanelNetwork(mainPanel, defaultSettings);

            return null;
        }

        /// <summary>
        /// Public and static so callers can test a panel before building. It rejects null, then any
        /// panel that is neither a switchboard nor a type supported for calculation. What remains
        /// must be a main panel for ordinary diagrams, or an ELV main panel when an ELV diagram
        /// type is chosen.
        /// </summary>
        public static bool IsAllowForNetWork(ElectricalPanel mainPanel, Settings defaultSettings)
        {
            if (mainPanel == null)
                return false;

            if (mainPanel.PanelType != Autodesk.Revit.DB.PartType.SwitchBoard && !mainPanel.IsSupportedPanelTypeForCalculation)
                return false;

            if ((defaultSettings.ELVDiagramType == TypeOfELVSchematic.NotELVSchematic && mainPanel.IsMainPanel) ||
                (defaultSettings.ELVDiagramType != TypeOfELVSchematic.NotELVSchematic && mainPanel.IsELVMainPanel))
                return true;

            return false;
        }
    }

    public class SchematicNetworkBuilderForSubPanel : SchematicNetworkBuilder
    {
        private ElectricalPanel subPanel;

        public SchematicNetworkBuilderForSubPanel(Autodesk.Revit.DB.Element subPanel)
        {
            this.subPanel = new ElectricalPanel(subPanel);
        }

        /// <summary>
        /// Does not consult IsAllowForNetWork, so it always returns a network holding the main
        /// panel with this one subpanel attached under it.
        /// </summary>
        protected override ShematicPanelNetwork CreatePanel(ElectricalPanel mainPanel, Settings defaultSettings)
        {
            return new ShematicSubPanelNetwork(mainPanel, subPanel, defaultSettings);
        }
    }

    public class SchematicNetworkBuilderForCircuit : SchematicNetworkBuilder
    {
        public SchematicNetworkBuilderForCircuit()
        {

        }

        /// <summary>
        /// Always returns a network. That network type's Build and DrawNetWork overrides do
        /// nothing, and it loads symbols only for non-ELV diagrams.
        /// </summary>
        protected override ShematicPanelNetwork CreatePanel(ElectricalPanel mainPanel, Settings defaultSettings)
        {
            return new ShematicPanelNetworkForCircuit(mainPanel, defaultSettings);
        }
    }
}
