/*
 * Runs the tag tool with its modal dialog answered by an idle handler, then checks that the tag
 * override is stored as "1" in the project information's extensible storage entity.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class TagToolCommandTests
    {
        /// <summary>
        /// The tag tool's dialog, answered as a user would (tag override ticked, OK), saves the
        /// settings on the project information.
        /// </summary>
        [Fact]
        public void TagToolSavesTheTagOverrideOnTheProjectInformation()
        {
            var document = StartedSession.Load("tag-settings.txt");
            // The handler is declared first so that it can unsubscribe itself.
            EventHandler answer = null;
            answer = (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.Modal && f.Visible);
                // Idle fires repeatedly until a visible modal form exists; the handler detaches on
                // that first hit, so it answers the dialog only once.
                if (dialog == null) return;
                Application.Idle -= answer;
                ((CheckBox)dialog.GetType().GetField("m_chkTagsEnabled", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Checked = true;
                ((Button)dialog.AcceptButton).PerformClick();
            };
            Application.Idle += answer;
            try
            {
                var (result, message) = AddIn.Run(new CExtTagTool(), document);
                Assert.Equal(Result.Succeeded, result);
            }
            finally { Application.Idle -= answer; }

            var schema = Schema.Lookup(new Guid("DDDB80A4-9866-48AF-A737-FC80ECDD3C43"));
            var entity = document.ProjectInformation.GetEntity(schema);
            Assert.Equal("1", entity.Get<string>("tagsEnabled"));
        }
    }
}
