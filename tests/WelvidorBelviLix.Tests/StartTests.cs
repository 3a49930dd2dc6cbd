using System;
using System.IO;
using System.Linq;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class StartTests
    {
        /// <summary>
        /// OnStartup builds the BelviLix tab: the factory's 22 panels, each with its buttons. Its
        /// last step binds the WPF windows' owner, which fails where WPF is missing (Mono).
        /// </summary>
        [Fact]
        public void OnStartupBuildsTheRibbon()
        {
            var controlled = AddIn.Controlled(AddIn.NewApplication());
            Exception error = Record.Exception(() => new BelviLixforRevit().OnStartup(controlled));
            Assert.True(error == null || error is FileNotFoundException && error.Message.Contains("PresentationFramework"), error?.ToString());

            var panels = controlled.GetRibbonPanels(BelviLixforRevit.TabName);
            Assert.Equal(22, panels.Count);
            Assert.Equal("Project Management", panels[0].Name);
            Assert.All(panels, p => Assert.NotEmpty(p.GetItems()));
            Assert.NotNull(BelviLixforRevit.instance);
        }
    }
}
