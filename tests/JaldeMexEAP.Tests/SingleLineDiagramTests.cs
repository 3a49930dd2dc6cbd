/*
 * Places and edits single-line diagram components in-process, each scenario in a throw-away
 * AppDomain so that the project, the active document and singleton state of one scenario never
 * reach the next. InDomain runs a step and returns the string it stored under "result", or the
 * exception text, so a failure shows up in the assertion message. OpenProject writes BlankDrawing
 * as PSLD.dwg into a fresh temp folder, creates a project there and returns the active document's
 * database. Steps either generate components from a bunch given an origin or construct them
 * directly, call one propagator or updater through its interface, and read back a label attribute,
 * a dynamic property or a field of the net component. Cases that need several values back manage
 * their own domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.PluginProjectMigrator;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using Xunit;

namespace JaldeMexEAP.Tests
{
    /// <summary>
    /// Diagram components placed in-process on an open project's diagram, each in a domain of its own as the runner's
    /// placements, with the calculation service's host answering their defaults; then changed as the editor and the
    /// calculation change them.
    /// </summary>
    public partial class PlaceFromRunnerTests
    {
        [Fact]
        public void ABlockInTheSwitchVisibilityIsASwitch()
        {
            // The factory picks the class from both the block name and the visibility: a breaker
            // block in its "Switch" visibility gives an SLDSwitch.
            Assert.IsType<SLDSwitch>(new SLDComponentFactory().Create("NetCircuitBreaker", "Switch"));
        }

        /// <summary>The socket's LoadsNumber keeps the decoration its default was stored with ("ComponentCount:1").</summary>
        [Fact]
        public void ASocketWithItsDefaultLoadsNumberTakesTheRatedCurrent()
        {
            // The label attribute holds the property name with its value, so a rated current of 32
            // reads back as "Ir:32".
            Assert.Equal("Ir:32", InDomain(SocketRatedCurrentInDomain));
        }

        private static void SocketRatedCurrentInDomain()
        {
            Database db = OpenProject();
            var bunch = new SocketLoadBunch();
            bunch.SetOrigin(new Point3d(100, 200, 0));
            // A bunch generates several components; OfType followed by Single picks the one socket
            // and throws if there is none or more than one.
            var socket = new SLDGenerator(db).Generate(bunch, true).OfType<SLDSocketLoad>().Single();

            ((ISLDSourceRatedCurrentPropogator)socket).UpdateSourceRatedCurrent(db, "32");

            // The attribute is read by its tag from the attribute block that AttributeId points
            // at.
            AppDomain.CurrentDomain.SetData("result", Utils.Instance.Dwg.GetAttributes(db, socket.AttributeId.Value)["Ir"]);
        }

        /// <summary>The editor sets ContainsMotor as the boolean text that the placement reads ("True").</summary>
        [Fact]
        public void ALoadSetToContainMotorsShowsTheMotorSymbol()
        {
            // The result is the load block's visibility name after the edit.
            Assert.Equal("MOTORLOAD", InDomain(LoadContainsMotorInDomain));
        }

        private static void LoadContainsMotorInDomain()
        {
            Database db = OpenProject();
            var bunch = new PassiveLoadBunch();
            bunch.SetOrigin(new Point3d(100, 200, 0));
            var load = new SLDGenerator(db).Generate(bunch, true).OfType<SLDLoad>().Single();

            // The value is passed as the text "True", the form the placement reads.
            load.UpdateAttribute(db, "ContainsMotor", "True", false);

            AppDomain.CurrentDomain.SetData("result", Utils.Instance.Dwg.GetDynamicProperty(db, load.ComponentId.Value, "Visibility1").ToString());
        }

        [Fact]
        public void AOnePhaseCableAlreadyInItsTncStateKeepsOneSuffixUnderTn()
        {
            // The expected name equals the preset state, so the update under TNS must neither
            // append a second TNC suffix nor switch to another state.
            Assert.Equal("Cable_OnePhase_TNC", InDomain(CableEarthingInDomain));
        }

        private static void CableEarthingInDomain()
        {
            Database db = OpenProject();
            var bunch = new PassiveLoadBunch();
            bunch.SetOrigin(new Point3d(100, 200, 0));
            var cable = new SLDGenerator(db).Generate(bunch, true).OfType<SLDCable>().Single();
            // The cable is forced into its one-phase TNC state before the earthing update runs.
            Utils.Instance.Dwg.UpdateDynamicProperty(db, cable.ComponentId.Value, "Visibility1", "Cable_OnePhase_TNC");

            ((ISLDEarthingVisibilityUpdator)cable).UpdateVisibilityBasedOnEarthingSystem(db, SystemEarthingArrangementEnumeration.TNS);

            AppDomain.CurrentDomain.SetData("result", Utils.Instance.Dwg.GetDynamicProperty(db, cable.ComponentId.Value, "Visibility1").ToString());
        }

        /// <summary>The calculation's design current is on the breaker's label with its decoration ("ISizePhaseUser:25").</summary>
        [Fact]
        public void ABreakerKeepsItsDesignCurrentWhenTheSourceEarthingReachesIt()
        {
            // The design current set before the earthing update has to come out unchanged.
            Assert.Equal("25", InDomain(BreakerEarthingInDomain));
        }

        private static void BreakerEarthingInDomain()
        {
            Database db = OpenProject();
            var bunch = new PassiveLoadBunch();
            bunch.SetOrigin(new Point3d(100, 200, 0));
            var breaker = new SLDGenerator(db).Generate(bunch, true).OfType<SLDCircuitBreaker>().Single();
            ((ISLDCircuitBreakerIbPropagator)breaker).UpdateCircuitBreakerIb(db, "25");

            ((ISLDEarthingVisibilityUpdator)breaker).UpdateVisibilityBasedOnEarthingSystem(db, SystemEarthingArrangementEnumeration.TNS);

            // Read from the net component rather than from the drawing label, and without the
            // "ISizePhaseUser:" decoration the label carries.
            AppDomain.CurrentDomain.SetData("result", ((NetCircuitBreaker)breaker.NetComponent).ISizePhaseUser);
        }

        /// <summary>
        /// A single-phase load goes on the phase least loaded by the single-phase loads beside it; the loads keep their
        /// polarity and connection in the local form the editor writes (here "3Ph+N" for ThreePhasesNeutral, "L1-N" for
        /// L1N), and the three-phase-with-neutral one loads every phase, so it leaves L2 the least loaded.
        /// </summary>
        [Fact]
        public void ASinglePhaseLoadGoesOnThePhaseLeastLoadedBySinglePhaseLoads()
        {
            // If the three-phase load of 50 loads every phase equally, the phases carry L1 10+x,
            // L2 x and L3 20+x, so L2 is least loaded; counting that load on its own L2-N
            // connection instead would give L2 50 and pick L1-N.
            Assert.Equal("L2-N", InDomain(PhaseConnectionInDomain));
        }

        private static void PhaseConnectionInDomain()
        {
            // These dictionaries pair the service's keys (ThreePhasesNeutral, L1N, and so on) with
            // the local text the loads store.
            var polarity = new RegionalDictionary();
            polarity.Add("ThreePhasesNeutral", "3Ph+N", true);
            polarity.Add("OnePhase", "1Ph+N", true);
            var connection = new RegionalDictionary();
            connection.Add("L1N", "L1-N", true);
            connection.Add("L2N", "L2-N", true);
            connection.Add("L3N", "L3-N", true);
            connection.Add("L1L2L3N", "L1-L2-L3-N", true);
            // The load's configuration as the calculation service gives it, for this session.
            var configs = (Dictionary<Type, PropertyContainer>)typeof(ComponentPropertyManager).GetField("configs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ComponentPropertyManager.Instance);
            configs[typeof(NetLoad)] = new PropertyContainer
            {
                PropertyList = new List<ElectricalPropertyAttribute>
                {
                    new ElectricalPropertyAttribute { Id = "EC.CMP.ATT.Polarity", RangeValues = new RangeValues { Value = polarity } },
                    new ElectricalPropertyAttribute { Id = "CON.ATT.PhasesConnection", RangeValues = new RangeValues { Value = connection } }
                }
            };
            var switchboard = new BusbarDistributionBunch();
            // The sibling loads carry the local polarity and connection text together with powers
            // of 50, 10 and 20.
            foreach (var load in new[] { new NetLoad { Polarity = "3Ph+N", Connection = "L2-N", Sr = "50" }, new NetLoad { Polarity = "1Ph+N", Connection = "L1-N", Sr = "10" }, new NetLoad { Polarity = "1Ph+N", Connection = "L3-N", Sr = "20" } })
                switchboard.Downstream.Add(new PassiveLoadBunch { Load = load });
            // The edited load has a single-phase polarity and no connection yet, so the method has
            // to choose one.
            var edited = new SLDLoad(new NetLoad { Polarity = "1Ph+N" });

            // The chosen connection comes back as text in the same local form.
            AppDomain.CurrentDomain.SetData("result", ((SLDPolarityPropogator)edited).UpdatePhaseConnection(switchboard));
        }

        /// <summary>Runs the step in a domain of its own and gives back its result, or what it threw.</summary>
        private static string InDomain(CrossAppDomainDelegate step)
        {
            // The same setup information lets the new domain resolve the same assemblies as this
            // one.
            AppDomain domain = AppDomain.CreateDomain("placement", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(step);
                // A step that stores no result gives null; a result that isn't a string fails the
                // cast, which the catch below turns into text.
                return (string)domain.GetData("result");
            }
            catch (Exception ex)
            {
                // Returning the exception as text puts its cause into the failing assertion's
                // message instead of aborting the call.
                return ex.ToString();
            }
            finally
            {
                // Unloading in finally releases the domain whether or not the step failed.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>A new project with a blank diagram, open as the runner's placements have it.</summary>
        private static Database OpenProject()
        {
            // A fresh random folder per project keeps scenarios and parallel runs from sharing
            // files.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // The project's diagram is expected as PSLD.dwg in the project folder.
            File.WriteAllText(Path.Combine(folder, "PSLD.dwg"), RunnerCommandLineTests.BlankDrawing);
            // The cable and load parameters are given as empty objects rather than left null.
            ProjectHelper.Instance.New(folder, new PluginProject { ProjectName = "P", ProjectParameters = new ProjectParameters { CablesParameters = new CablesParameters(), LoadParameters = new LoadParameters() } }, false);
            // After the project is created its diagram is the active document, and that document's
            // database is returned.
            return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
        }

        /// <summary>Migrating the second of two loads of a bunch takes that load's visibility (the motor symbol), not the first's.</summary>
        [Fact]
        public void AMigratedLoadTakesTheVisibilityOfItsOwnSourceLoad()
        {
            // The expected visibility is the one given only to the second source load.
            Assert.Equal("MOTORLOAD", InDomain(MigrateLoadInDomain));
        }

        private static void MigrateLoadInDomain()
        {
            Database db = OpenProject();
            SLDLoad Place(double x)
            {
                var bunch = new PassiveLoadBunch();
                bunch.SetOrigin(new Point3d(x, 200, 0));
                return new SLDGenerator(db).Generate(bunch, true).OfType<SLDLoad>().Single();
            }
            // Three loads side by side: two serve as sources and the third is the destination.
            SLDLoad first = Place(100), second = Place(200), dest = Place(300);
            // Only the second load is switched to the motor symbol, so the destination's
            // visibility shows which source it was taken from.
            Utils.Instance.Dwg.UpdateDynamicProperty(db, second.ComponentId.Value, "Visibility1", "MOTORLOAD");
            var sources = new List<PPMComponentBase>
            {
                new PPMLoadCurrent { ComponentId = first.ComponentId, AttributeId = first.AttributeId },
                new PPMLoadCurrent { ComponentId = second.ComponentId, AttributeId = second.AttributeId },
            };
            // Source and destination share one database; SourceSldCompObjectId names the second
            // load out of the bunch's two.
            var param = new PPMMigrateParams { SourceDatabase = db, DestDatabase = db, SourceBunch = new PPMPassiveLoadBunch(sources), DestSldComp = dest, SourceSldCompObjectId = second.ComponentId.Value };

            // A fresh PPMLoadCurrent does the migration, and everything it works on reaches it
            // through param.
            new PPMLoadCurrent().Migrate(param);

            AppDomain.CurrentDomain.SetData("result", Utils.Instance.Dwg.GetDynamicProperty(db, dest.ComponentId.Value, "Visibility1").ToString());
        }

        /// <summary>A busbar trunking's defaults on a project with BTS parameters: their maximum voltage drop and air temperature.</summary>
        [Fact]
        public void ABtsTakesTheProjectsBtsMaximumVoltageDrop()
        {
            // The case uses its own domain because it brings back two values.
            AppDomain domain = AppDomain.CreateDomain("bts", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(BtsDefaultsInDomain);
            var deltaUMax = (string)domain.GetData("DeltaUMax");
            var airTemperature = (string)domain.GetData("AmbientTemperatureAir");
            AppDomain.Unload(domain);

            // The project's BTS parameters of 4 and 35 come back as the texts "4" and "35".
            Assert.Equal("4", deltaUMax);
            Assert.Equal("35", airTemperature);
        }

        private static void BtsDefaultsInDomain()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PSLD.dwg"), RunnerCommandLineTests.BlankDrawing);
            var parameters = new ProjectParameters { CablesParameters = new CablesParameters(), LoadParameters = new LoadParameters(), BTSParameters = new BTSParameters { BtsMaxDeltaU = 4, BtsAirAmbientTemperature = 35 } };
            ProjectHelper.Instance.New(folder, new PluginProject { ProjectName = "P", ProjectParameters = parameters }, false);
            // The BTS starts from an empty net component, so the values read afterwards come only
            // from UpdateDefaultValues.
            var bts = new SLDBts(new NetBts());

            bts.UpdateDefaultValues();

            AppDomain.CurrentDomain.SetData("DeltaUMax", ((NetBts)bts.NetComponent).DeltaUMax);
            AppDomain.CurrentDomain.SetData("AmbientTemperatureAir", ((NetBts)bts.NetComponent).AmbientTemperatureAir);
        }

        /// <summary>A single-phase load of 100 VA on a 400 V busbar draws 100 / (400 / √3) = 0.433 A.</summary>
        [Fact]
        public void ASmallSinglePhaseLoadsCurrentKeepsItsDecimals()
        {
            AppDomain domain = AppDomain.CreateDomain("current", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(LoadCurrentInDomain);
            var current = (string)domain.GetData("current");
            AppDomain.Unload(domain);

            // Worked value: 400 / √3 = 230.94 V phase-to-neutral, and 100 VA / 230.94 V = 0.433 A,
            // compared to three decimals.
            Assert.Equal(0.433, double.Parse(current), 3);
        }

        private static void LoadCurrentInDomain()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PSLD.dwg"), RunnerCommandLineTests.BlankDrawing);
            ProjectHelper.Instance.New(folder, new PluginProject { ProjectName = "P", ProjectParameters = new ProjectParameters { CablesParameters = new CablesParameters(), LoadParameters = new LoadParameters() } }, false);
            // Ks and Ku of 1 and a single load keep any coefficient from changing the 100 VA.
            var busbar = new SLDBusbar(new NetBusbar { Ks = "1" });
            var load = new SLDLoad(new NetLoad { Sr = "100", Ku = "1", LoadsNumber = "1", Polarity = "OnePhase" });
            // The link is made on both sides, busbar terminal 1 to the load and load terminal 1 to
            // the busbar, so the load can find its busbar.
            busbar.Terminals.Add(1, load);
            load.Terminals.Add(1, busbar);

            // The voltage is passed as text; the list holds only the load itself.
            string current = ((SLDCurrentPropagator)load).GetCurrentValue("400", new List<SLDComponent> { load });

            AppDomain.CurrentDomain.SetData("current", current);
        }

        /// <summary>A switchboard feeding two sub-switchboards of 10 and 20 kVA (Ks 1) carries both: 30 kVA.</summary>
        [Fact]
        public void AFeederBusbarSumsEachOfTheBusbarsItFeeds()
        {
            AppDomain domain = AppDomain.CreateDomain("powersum", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(PowerSumInDomain);
            var kva = (string)domain.GetData("kva");
            AppDomain.Unload(domain);

            Assert.Equal("30", kva);
        }

        private static void PowerSumInDomain()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PSLD.dwg"), RunnerCommandLineTests.BlankDrawing);
            ProjectHelper.Instance.New(folder, new PluginProject { ProjectName = "P", ProjectParameters = new ProjectParameters { CablesParameters = new CablesParameters(), LoadParameters = new LoadParameters() } }, false);
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            // Each placement yields a single busbar whose power fields are then set directly: Ks
            // 1, the given kVA and no reactive power.
            SLDComponent Place(double x, string kva)
            {
                var bunch = new BusbarDistributionBunch();
                bunch.SetOrigin(new Point3d(x, 200, 0));
                var placed = new SLDGenerator(db).Generate(bunch, false).Single();
                var busbar = (NetBusbar)placed.NetComponent;
                busbar.Ks = "1";
                busbar.KVA = kva;
                busbar.KVAR = "0";
                return placed;
            }
            var feeder = Place(100, "0");
            var first = Place(200, "10");
            var second = Place(300, "20");
            // The sub-switchboards hang by their upstream (even) terminal from the feeder's outgoing (odd) ones.
            feeder.Terminals.Add(1, first);
            first.Terminals.Add(2, feeder);
            feeder.Terminals.Add(3, second);
            second.Terminals.Add(2, feeder);
            // The traced paths map the feeder's net component to its outgoing paths, one list per
            // path, each holding a single busbar.
            var traced = new Dictionary<DistributionComponent, List<List<SLDComponent>>>
            {
                { (DistributionComponent)feeder.NetComponent, new List<List<SLDComponent>> { new List<SLDComponent> { first }, new List<SLDComponent> { second } } }
            };
            // The feeder sits at level 0 and both sub-switchboards at level 1, one level below it.
            var levels = new Dictionary<ObjectId, int> { { feeder.ComponentId.Value, 0 }, { first.ComponentId.Value, 1 }, { second.ComponentId.Value, 1 } };

            ((SLDPowerSumPropogator)feeder).PropogatePowerSumForBusbar(db, levels, traced, feeder);

            // With Ks 1 and no reactive power the feeder's own 0 plus 10 and 20 gives 30 kVA, read
            // back as text.
            AppDomain.CurrentDomain.SetData("kva", ((NetBusbar)feeder.NetComponent).KVA);
        }
    }
}
