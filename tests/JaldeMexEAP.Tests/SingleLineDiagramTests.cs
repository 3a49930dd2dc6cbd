using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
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
            Assert.IsType<SLDSwitch>(new SLDComponentFactory().Create("NetCircuitBreaker", "Switch"));
        }

        /// <summary>The socket's LoadsNumber keeps the decoration its default was stored with ("ComponentCount:1").</summary>
        [Fact]
        public void ASocketWithItsDefaultLoadsNumberTakesTheRatedCurrent()
        {
            Assert.Equal("Ir:32", InDomain(SocketRatedCurrentInDomain));
        }

        private static void SocketRatedCurrentInDomain()
        {
            Database db = OpenProject();
            var bunch = new SocketLoadBunch();
            bunch.SetOrigin(new Point3d(100, 200, 0));
            var socket = new SLDGenerator(db).Generate(bunch, true).OfType<SLDSocketLoad>().Single();

            ((ISLDSourceRatedCurrentPropogator)socket).UpdateSourceRatedCurrent(db, "32");

            AppDomain.CurrentDomain.SetData("result", Utils.Instance.Dwg.GetAttributes(db, socket.AttributeId.Value)["Ir"]);
        }

        /// <summary>The editor sets ContainsMotor as the boolean text that the placement reads ("True").</summary>
        [Fact]
        public void ALoadSetToContainMotorsShowsTheMotorSymbol()
        {
            Assert.Equal("MOTORLOAD", InDomain(LoadContainsMotorInDomain));
        }

        private static void LoadContainsMotorInDomain()
        {
            Database db = OpenProject();
            var bunch = new PassiveLoadBunch();
            bunch.SetOrigin(new Point3d(100, 200, 0));
            var load = new SLDGenerator(db).Generate(bunch, true).OfType<SLDLoad>().Single();

            load.UpdateAttribute(db, "ContainsMotor", "True", false);

            AppDomain.CurrentDomain.SetData("result", Utils.Instance.Dwg.GetDynamicProperty(db, load.ComponentId.Value, "Visibility1").ToString());
        }

        [Fact]
        public void AOnePhaseCableAlreadyInItsTncStateKeepsOneSuffixUnderTn()
        {
            Assert.Equal("Cable_OnePhase_TNC", InDomain(CableEarthingInDomain));
        }

        private static void CableEarthingInDomain()
        {
            Database db = OpenProject();
            var bunch = new PassiveLoadBunch();
            bunch.SetOrigin(new Point3d(100, 200, 0));
            var cable = new SLDGenerator(db).Generate(bunch, true).OfType<SLDCable>().Single();
            Utils.Instance.Dwg.UpdateDynamicProperty(db, cable.ComponentId.Value, "Visibility1", "Cable_OnePhase_TNC");

            ((ISLDEarthingVisibilityUpdator)cable).UpdateVisibilityBasedOnEarthingSystem(db, SystemEarthingArrangementEnumeration.TNS);

            AppDomain.CurrentDomain.SetData("result", Utils.Instance.Dwg.GetDynamicProperty(db, cable.ComponentId.Value, "Visibility1").ToString());
        }

        /// <summary>The calculation's design current is on the breaker's label with its decoration ("ISizePhaseUser:25").</summary>
        [Fact]
        public void ABreakerKeepsItsDesignCurrentWhenTheSourceEarthingReachesIt()
        {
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

            AppDomain.CurrentDomain.SetData("result", ((NetCircuitBreaker)breaker.NetComponent).ISizePhaseUser);
        }

        /// <summary>Runs the step in a domain of its own and gives back its result, or what it threw.</summary>
        private static string InDomain(CrossAppDomainDelegate step)
        {
            AppDomain domain = AppDomain.CreateDomain("placement", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(step);
                return (string)domain.GetData("result");
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>A new project with a blank diagram, open as the runner's placements have it.</summary>
        private static Database OpenProject()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PSLD.dwg"), RunnerCommandLineTests.BlankDrawing);
            ProjectHelper.Instance.New(folder, new PluginProject { ProjectName = "P", ProjectParameters = new ProjectParameters { CablesParameters = new CablesParameters(), LoadParameters = new LoadParameters() } }, false);
            return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
        }
    }
}
