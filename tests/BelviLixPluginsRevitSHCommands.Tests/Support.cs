using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using AlveVia;
using BrabeRex;
using DrareRex;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    /// <summary>The model file of the support tests, and a support placed on its pipe as the install dialog places one.</summary>
    internal static class Support
    {
        public const string Model =
            "1 Level name=\"Level 1\" category=OST_Levels elevation=0\n" +
            "2 Level name=\"Level 2\" category=OST_Levels elevation=13.1234\n" +
            "3 ViewPlan name=\"Level 1 plan\" level=1 active\n" +
            // two DN100 cold-water pipes 9 ft up along X, 1 ft apart, under the slab of level 2
            "10 Pipe name=\"Cold water\" category=OST_PipeCurves level=1 curve=0,0,9;20,0,9 p:RBS_PIPE_DIAMETER_PARAM=0.328084 p:RBS_PIPE_OUTER_DIAMETER=0.374016 p:RBS_PIPE_INNER_DIAM_PARAM=0.341207 p:RBS_SYSTEM_NAME_PARAM=\"Domestic Cold Water\"\n" +
            "11 Pipe name=\"Cold water 2\" category=OST_PipeCurves level=1 curve=0,1,9;20,1,9 p:RBS_PIPE_DIAMETER_PARAM=0.328084 p:RBS_PIPE_OUTER_DIAMETER=0.374016 p:RBS_PIPE_INNER_DIAM_PARAM=0.341207 p:RBS_SYSTEM_NAME_PARAM=\"Domestic Cold Water\"\n" +
            "20 Floor name=\"Slab\" category=OST_Floors level=2 box=-5,-5,12.5;25,5,13.1234\n" +
            // a support family loaded into the model, with its type
            "30 Family name=\"MCSH-HG1\" category=OST_MechanicalEquipment\n" +
            "31 FamilySymbol name=\"DN100\" category=OST_MechanicalEquipment family=30\n";

        public static Document Open()
        {
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            string file = Path.Combine(Revit.Root, "model.txt");
            Directory.CreateDirectory(Revit.Root);
            File.WriteAllText(file, Model);
            return RevitHost.ModelFile.Load(application, file);
        }

        /// <summary>The model with a rod hanger on pipe 10, 5 ft along it, its top under the slab; the new support's element.</summary>
        public static Document WithAHanger(out Element hanger)
        {
            // the start-up's resource texts (transaction names), as SHInitilize loads them
            SHCommonSettings.SHResourceManager = new System.Resources.ResourceManager("BelviLix.Plugins.SH.Res.SHRes", System.Reflection.Assembly.Load("BelviLix.Plugins.SH.Res"));
            var doc = Open();
            var host = new RevitSHInteration(null, doc);
            SHInteractionManager.GetInstance().SHInteraction = host;
            var sh = new SHInstance();
            sh.FamilyData.Code = "hg1";
            sh.FamilyData.ID = "HG1";
            sh.FamilyData.ManufacturerCode = "M1";
            sh.FamilyData.InstallMode = SHInstallMode.SupportWithHanger;
            sh.SymbolData.Name = "DN100";
            var placement = sh.InstancePlacement;
            placement.Location = new Point3D(1524, 0, 3810);
            sh.InstancePlacement = placement;
            using (var t = new Transaction(doc, "family"))
            {
                t.Start();
                host.restoreFamilySchemaData(doc.GetElement(new ElementId(30)).UniqueId, sh.FamilyData);
                host.restoreSymbolSchemaData(doc.GetElement(new ElementId(31)).UniqueId, sh.SymbolData);
                t.Commit();
            }
            Point3D at = new Point3D(1524, 0, 2743.2);
            var pipe = host.getMEPModelData(new ElementIdentify(doc.GetElement(new ElementId(10)).UniqueId, ""), ref at);
            if (!host.createInstanceInTransaction(sh, new List<MEPModelData> { pipe }, true)) throw new InvalidOperationException("no support placed");
            host.SyncSHInstanceDB();
            hanger = doc.GetElement(sh.InstanceID);
            return doc;
        }
    }
}
