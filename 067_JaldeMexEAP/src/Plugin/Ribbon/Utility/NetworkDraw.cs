/*
 * Builds a simple radial network from command-line prompts. The user picks a start point, then a
 * source kind, a load kind and a load count. A busbar bunch with that many loads of the chosen
 * kind is generated 100 units to the right of the pick. Arranged points from that generation then
 * place the source at a middle point and one load at every second point. Finally, the generated
 * load components are propagated through the SLD builder. Every prompt returns early unless its
 * status is OK, and the choices are carried as keyword names "1" to "3".
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility
{
    internal class NetworkDraw
    {
       internal UtilityPanel UtilityRibbon { get; private set; }
       internal Ribbon.Edit.SLDBuilder.SLDBuilder SLDBuilder { get; private set; }
        public NetworkDraw(UtilityPanel up)
        {
            UtilityRibbon = up;
        }
        public void Call_NetworkDraw()
        {
            Editor edit = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptPointOptions ppt = new PromptPointOptions("\n"+ Resources.CompositeApplicationResource.resNclickStartingLocationOfTheBusbar);
            PromptPointResult ppr = edit.GetPoint(ppt);
            if (ppr.Status != PromptStatus.OK) return;

            PromptKeywordOptions source = new PromptKeywordOptions("\n" + Resources.CompositeApplicationResource.resEntertypeofSource);

            // StringResult returns the keyword name, "1" to "3", which is later parsed with
            // Convert.ToInt32.
            source.Keywords.Add("1", "LV");
            source.Keywords.Add("2", "MV");
            source.Keywords.Add("3", "Generator");
            source.Keywords.Default = "1";

            PromptResult sourceResult = edit.GetKeywords(source);

            if (sourceResult.Status != PromptStatus.OK)
                return;
            PromptKeywordOptions loadType = new PromptKeywordOptions("\n" + Resources.CompositeApplicationResource.resEntertypeofLoad);

            loadType.Keywords.Add("1", "Passive");
            loadType.Keywords.Add("2", "Socket");
            loadType.Keywords.Add("3", "Motor");
            loadType.Keywords.Default = "1";

            PromptResult loadResult = edit.GetKeywords(loadType);
            if (loadResult.Status != PromptStatus.OK)
                return;
            // Zero and negatives are refused. Fractions are allowed: a count of 2.5 runs the loop
            // for i = 0, 1, 2 and creates three loads.
            PromptDoubleOptions loadcount = new PromptDoubleOptions("\n" + Resources.CompositeApplicationResource.reEnterNumberOfLoads)
            { AllowNegative = false, AllowZero = false, DefaultValue = 1.0 };
            PromptDoubleResult lcResult = edit.GetDouble(loadcount);
            if (lcResult.Status != PromptStatus.OK)
                return;
            if (lcResult.Value.Equals(0d)) return;
            //render static busbar for network to generate
            Point3d bb = new Point3d(ppr.Value.X + 100, ppr.Value.Y, 0.0);
            DistributionBunch busbar = new BusbarDistributionBunch();
            busbar.SetOrigin(bb);

            for (int i = 0; i < lcResult.Value; i++)
            {
                // Choice 1 adds passive loads, 2 adds sockets, and anything else adds asynchronous
                // motors.
                if (Convert.ToInt32(loadResult.StringResult) == 1)
                {

                    PassiveLoadBunch br = new PassiveLoadBunch();
                    busbar.Downstream.Add(br);
                }
                else if (Convert.ToInt32(loadResult.StringResult) == 2)
                {

                    SocketLoadBunch sb = new SocketLoadBunch();
                    busbar.Downstream.Add(sb);
                }
                else
                {
 
                    AsynchronousMotorLoadBunch amlb = new AsynchronousMotorLoadBunch();
                    busbar.Downstream.Add(amlb);
                }
            }
            //Generate DWG
            JaldeMex.EAP.SingleLineDiagram.SLDGenerator gen = new JaldeMex.EAP.SingleLineDiagram.SLDGenerator(HostApplicationServices.WorkingDatabase);
            Point3dCollection bunchArrangedPoints;
            List<JaldeMex.EAP.SingleLineDiagram.SLDComponent> loadsToPropagate = gen.Generate(busbar, true, out bunchArrangedPoints);
            //busbar drop point is center of all load.

            int midPos = bunchArrangedPoints.Count / 2;
            midPos += midPos % 2;
            Point3d loadDropPt = bunchArrangedPoints[midPos - 1];

            PlaceSourceComponent(loadDropPt, Convert.ToInt32(sourceResult.StringResult));
            // Load i uses arranged point 2i, so three loads use indices 0, 2 and 4. The collection
            // must therefore hold at least 2N - 1 points.
            int i1 = 0;
            for (int i = 0; i < lcResult.Value; i++)
            {
                Point3d pt = bunchArrangedPoints[i1];
                PlaceLoadComponent(pt, Convert.ToInt32(loadResult.StringResult));
                i1 += 2;
            }

            // Propagates only the components returned by the busbar generation, not the separately
            // placed source.
            UtilityRibbon.Ribbon.EditPanel.SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, loadsToPropagate, false);
        }

        /// <summary>
        /// Choice 2 makes an MV source and 3 a generator; any other value falls back to an LV
        /// source. Each is generated at dropPt with its own SLDGenerator.
        /// </summary>
        private void PlaceSourceComponent(Point3d dropPt, int sourceNumber)
        {
            if (sourceNumber == 2)
            {
                // The NetPowerTransformer configuration is requested into a case-insensitive
                // dictionary before the MV bunch is generated.
                Dictionary<string, string> netPropDict = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetPowerTransformer), netPropDict);
                MVSourceBunch mvBunch = new MVSourceBunch();
                mvBunch.SetOrigin(dropPt);
                JaldeMex.EAP.SingleLineDiagram.SLDGenerator gen = new JaldeMex.EAP.SingleLineDiagram.SLDGenerator(HostApplicationServices.WorkingDatabase);
                gen.Generate(mvBunch, true);
            }
            else if (sourceNumber == 3)
            {
                GeneratorSourceBunch generatorBunch = new GeneratorSourceBunch();
                generatorBunch.SetOrigin(dropPt);
                JaldeMex.EAP.SingleLineDiagram.SLDGenerator gen = new JaldeMex.EAP.SingleLineDiagram.SLDGenerator(HostApplicationServices.WorkingDatabase);
                gen.Generate(generatorBunch, true);
            }
            else
            {
                LVSourceBunch lvBunch = new LVSourceBunch();
                lvBunch.SetOrigin(dropPt);
                JaldeMex.EAP.SingleLineDiagram.SLDGenerator gen = new JaldeMex.EAP.SingleLineDiagram.SLDGenerator(HostApplicationServices.WorkingDatabase);
                gen.Generate(lvBunch, true);
            }
        }

        /// <summary>
        /// Choice 2 places a socket load and 3 a motor; anything else places a passive load. Each
        /// goes through the matching SLD builder placer, and the returned bunch is not used.
        /// </summary>
        private void PlaceLoadComponent(Point3d dropPt, int loadNumber)
        {
            if (loadNumber == 2)
            {
                SocketLoadBunch bunch;
                this.UtilityRibbon.Ribbon.EditPanel.SLDBuilder.SocketLoad.PlaceSocketLoad(dropPt, out bunch);
            }
            else if (loadNumber == 3)
            {
                AsynchronousMotorLoadBunch bunch;
                UtilityRibbon.Ribbon.EditPanel.SLDBuilder.MotorLoad.PlaceMotorLoad(dropPt, out bunch);
            }
            else
            {
                PassiveLoadBunch bunch;
                this.UtilityRibbon.Ribbon.EditPanel.SLDBuilder.PassiveLoad.PlacePassiveLoad(dropPt, out bunch);
            }
        }
    }
}
