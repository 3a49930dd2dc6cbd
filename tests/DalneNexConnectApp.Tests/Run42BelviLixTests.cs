using System;
using System.IO;
using BelviLix.Plugins.McRevClient;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit;
using DalneNex.Connect.Revit.ELTEZA.Commands;
using Xunit;

namespace DalneNexConnectApp.Tests
{
    /// <summary>ELTEZA's insert for a void needs BelviLix: its API access, granted when both add-ins run in one session of the runner.</summary>
    public class Run42BelviLixTests
    {
        private static string Runner(params string[] args)
        {
            for (int i = 0; i < args.Length && args[i].EndsWith(".addin"); i++)
                args[i] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, args[i]);
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { RevitHost.Program.Main(args); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        /// <summary>The product selection's start of InsertForVoid, as its first step runs it.</summary>
        private static bool SelectionStarts()
        {
            var document = Model.Load(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "m42-void.txt")));
            var command = new InsertForVoid();
            return command.GetProductSelectionBase().Initialize(Model.CommandData(document));
        }

        [Fact]
        public void InsertForVoidIsRefusedWithoutBelviLixAndGetsItsApiAccessWhenBothAddInsAreLoaded()
        {
            var model = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "m42-void.txt");
            var access = typeof(McRevApiClient).GetProperty(nameof(McRevApiClient.ApiAccess));
            try
            {
                // The Connect add-in alone: no API access; its start initialises the ELTEZA module.
                access.SetValue(null, null);
                Runner("DalneNexConnectApp.addin", "--command", typeof(InsertForVoid).FullName, "--model", model);
                Assert.False(McRevApiClient.ApiAccessGranted);
                Assert.False(SelectionStarts());

                // Both add-ins in one session: BelviLix's access service answers Connect's client once
                // Revit is up and the model is open.
                var output = Runner("WelvidorBelviLix.addin", "DalneNexConnectApp.addin", "--command", typeof(InsertForVoid).FullName, "--model", model);
                Assert.Contains("OnStartup Welvidor.BelviLix.BelviLixforRevit", output);
                Assert.True(McRevApiClient.ApiAccessGranted, output);
                Assert.Equal(5, new DalneNex.Connect.Revit.Product.BelviLixAPIAccessWrapper(McRevApiClient.ApiAccess).ApiVersion.Major);
                Assert.True(SelectionStarts());
            }
            finally
            {
                access.SetValue(null, null);
                // Revit starts the add-ins once: later tests run their features without the hub.
                typeof(ConnectFeatureBase).GetField("OnFeatureCreated", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            }
        }
    }
}
