/*
 * Runs the interactive network command. First, if the assembly block is missing from the working
 * database, its definition is inserted from a drawing file. Next it checks that the calculation
 * service answers. It then builds a default network, hands it to a draw handler, and runs the jig.
 * Unless the jig is cancelled, the network is turned into a distribution bunch, a single line
 * diagram is generated from it, terminals are synchronized, and a topology is built and stored on
 * the ribbon. Finally, properties are propagated from the generated busbar component.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork.Model;
using System.Collections.Generic;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork
{
    internal class NetworkGenie
    {
        internal UtilityPanel UtilityRibbon { get; private set; }

        public NetworkGenie(UtilityPanel up)
        {
            UtilityRibbon = up;
        }

        internal void Call_NetworkGenie()
        {
            Database database = HostApplicationServices.WorkingDatabase;
            if (false == JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.IsBlockExist(database, UtilityRibbon.Ribbon.EditPanel.SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string file = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetDwgBlocksPath(UtilityRibbon.Ribbon.EditPanel.SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.InsertExternalBlock(database, file, "BlockLibrary", false);
            }

            // Any failure, whether getting the service or calling it, becomes a GenericException
            // with a localized message.
            try
            {
                   CalculationServiceReference.ICalculationService calculationService = PluginManager.Instance.GetCalculationService();
                    calculationService.IsEngineServiceRunning();
            }
            catch
            {
                throw new JaldeMex.EAP.Common.GenericException(Resources.CompositeApplicationResource.resTheCalculationEngineServiceIsNotAvailable);
            }

            MainDistributionGenie network = new MainDistributionGenie();
            // Creating the handler registers the global message filter at once, before the jig
            // starts.
            NetworkDrawHandler networkhandler = new NetworkDrawHandler(network);
            network.CreateDefaultNetwork(3);
            NetworkJig jig = new NetworkJig(networkhandler, new Point3d(0, 0, 0));
            Point3d ptB;
            PromptResult res = jig.GetDroppedPoint(out ptB);
            // Only Cancel skips generation; any other status, such as None from Enter, still
            // creates the network.
            if (res.Status != PromptStatus.Cancel)
            {
                DistributionBunch create = networkhandler.CreateNetwork();
                List<DistributionBunch> lst = new List<DistributionBunch>();
                lst.Add(create);
                SLDGenerator gen = new SLDGenerator(database);
                var lst2 = gen.Generate(lst, true);

                TerminalSynchronizer terminalSync = new TerminalSynchronizer(database);
                var list = terminalSync.Synchronize();

                TopologyBuilder tpB = new TopologyBuilder(database);
                UtilityRibbon.Ribbon.EditPanel.SLDBuilder.EditRibbon.Ribbon.Topology = tpB.Build(list);

                // The first generated component whose NetComponent is a NetBusbar becomes the
                // starting point for propagation.
                SLDComponent buss = lst2.Find(x => x.NetComponent is NetBusbar);
                List<SLDComponent> sld = new List<SLDComponent>();
                sld.Add(buss);
                UtilityRibbon.Ribbon.EditPanel.SLDBuilder.EditRibbon.Propogate(database, sld, false);
            }
        }
    }
}
