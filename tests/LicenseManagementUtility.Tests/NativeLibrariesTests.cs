/*
 * Checks that the licence core can start from each project's build output with only the files that
 * output holds. For each of three project folders, it creates an application domain based on that
 * folder's output. It loads Probe from the test assembly into the domain and asks Probe to reach
 * the licence core's singleton. Each domain is unloaded afterwards, and the per-project results
 * are compared as strings.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace LicenseManagementUtility.Tests
{
    /// <summary>
    /// The licence core starts the native licensing libraries; each program or library that loads
    /// it from its own output folder finds them there.
    /// </summary>
    public class NativeLibrariesTests
    {
        /// <summary>Runs in an application domain based on one project's output folder.</summary>
        public class Probe : MarshalByRefObject
        {
            /// <summary>
            /// Reading Instance through reflection runs the singleton's startup. If that startup
            /// throws, reflection wraps the exception in TargetInvocationException, and the inner
            /// exception's type name is returned instead of "started".
            /// </summary>
            public string StartLicenceCore()
            {
                try
                {
                    Type utility = Assembly.Load("MaintenanceCheck").GetType("MaintenanceCheck.Utils.FlexnetUtility");
                    utility.GetProperty("Instance").GetValue(null);
                    return "started";
                }
                catch (TargetInvocationException error)
                {
                    return error.InnerException.GetType().Name;
                }
            }
        }

        [Fact]
        public void TheLicenceCoreStartsFromEachOutputThatHoldsIt()
        {
            // tests/LicenseManagementUtility.Tests/bin/<configuration>/net48 beside <part>/bin/<configuration>/net48
            var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Five parents climb from net48, through the configuration, bin, the test project and
            // tests, to the repository root.
            string root = output.Parent.Parent.Parent.Parent.Parent.FullName;
            // within is "bin/<configuration>/net48", which is reused under each project folder.
            string within = Path.Combine(output.Parent.Parent.Name, output.Parent.Name, output.Name);

            var started = new[] { "006_MaintenanceCheck", "011_CheckForUpdates", "015_LicenseManagementUtility" }.Select(part =>
            {
                AppDomain domain = AppDomain.CreateDomain(part, null, new AppDomainSetup { ApplicationBase = Path.Combine(root, part, within) });
                try
                {
                    // Probe derives from MarshalByRefObject, so it runs inside the new domain and
                    // a proxy is returned here.
                    var probe = (Probe)domain.CreateInstanceFromAndUnwrap(typeof(Probe).Assembly.Location, typeof(Probe).FullName);
                    return part + ": " + probe.StartLicenceCore();
                }
                finally
                {
                    // Unloading in finally frees the domain and its loaded libraries even when the
                    // probe throws.
                    AppDomain.Unload(domain);
                }
            }).ToArray();

            Assert.Equal(new[] { "006_MaintenanceCheck: started", "011_CheckForUpdates: started", "015_LicenseManagementUtility: started" }, started);
        }
    }
}
