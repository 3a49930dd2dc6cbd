using System.Reflection;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The licence management command: its dialog is the native core's, whose stand-in refuses.</summary>
    public class LicenceTests
    {
        public LicenceTests() { StartedSession.Start(); }

        /// <summary>
        /// The command reaches the native licence dialog (a missing entry would fail the run) and leaves the model
        /// as it was; the dialog, asked with the same owner window, gives back 0: the licence is refused.
        /// </summary>
        [Fact]
        public void LicenceDialogRefuses()
        {
            var document = AddIn.Load("plan.txt");
            var (result, _) = AddIn.Run(new CExtLicenseManagement(), document);
            Assert.Equal(Result.Succeeded, result);
            Assert.False(document.IsModified);
            MethodInfo dialog = typeof(BelviLixforRevit).Assembly.GetType("Module1").GetMethod("lfm", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(0, dialog.Invoke(null, new object[] { BelviLixforRevit.instance.WindowHandle }));
        }
    }
}
