/*
 * Builds the project wizard on a document with a survey point and a project base point. It checks
 * that the two pages come in order with their apply buttons hidden, and that the project page
 * converts the base point values and tracks edits to them.
 */
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Features1.UI;
using BelviLix.Plugins.Features1.UI.ViewModels;
using Xunit;

namespace BelviLix.Tests
{
    public class WizardPagesTests
    {
        [Fact]
        public void The_wizard_s_pages_come_in_order_and_its_project_page_reads_and_tracks_the_base_points()
        {
            var doc = Model.Load(
                "60 BasePoint name=Survey p:BASEPOINT_NORTHSOUTH_PARAM=10",
                "61 BasePoint name=Project p:BASEPOINT_EASTWEST_PARAM=5 p:BASEPOINT_ANGLETON_PARAM=1.5707963267948966");
            // Marking element 60 as shared makes it the survey point, and element 61 stays the
            // project base point.
            typeof(BasePoint).GetProperty("IsShared").SetValue(doc.GetElement(new ElementId(60)), true);

            var director = new ProjectWizardDirector(new UIDocument(doc));

            var pages = director.ViewModel.Datas.Cast<MainInfo>().ToList();
            Assert.Equal(new[] { "BelviLix Settings", "Project Settings" }, pages.Select(p => p.ExtraInfo.Name));
            Assert.All(pages, p => Assert.Equal(System.Windows.Visibility.Collapsed, p.BaseVm.IsApplyButtonVisibile));
            // The project page (an internal class) shows the base points in millimetres and degrees.
            var project = pages[1].BaseVm;
            PropertyInfo Property(string name) => project.GetType().GetProperty(name);
            // InitData loads the base points into the page's properties before they are read. 10
            // feet gives 3048 mm, 5 feet gives 1524 mm, and π/2 radians gives 90 degrees.
            project.InitData();
            Assert.Equal(3048, (double)Property("SurveyPointNS").GetValue(project), 6);
            Assert.Equal(1524, (double)Property("BasePointEW").GetValue(project), 6);
            Assert.Equal(90, (double)Property("BasePointAngle").GetValue(project), 6);
            // Apply stays disabled until a value differs from the one read, here BasePointNS set
            // to 1000.
            Assert.False(project.IsApplyBtnEnable);
            Property("BasePointNS").SetValue(project, 1000.0);
            Assert.True(project.IsApplyBtnEnable);
        }
    }
}
