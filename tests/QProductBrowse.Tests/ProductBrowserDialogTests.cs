/*
 * Opens the product browser on a local database folder and drives it from a Windows Forms timer,
 * because the modal show call blocks the test until the dialog closes. The timer ticks on the
 * dialog's message loop. The first tick after the form appears records the listed products and
 * selects the second; the next tick reads the property grid and closes the dialog with OK. Any
 * exception is kept and all forms are closed, so show returns and the assertions report it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MagiQpdSrv;
using QProductBrowse;
using Xunit;

namespace QProductBrowse.Tests
{
    public class ProductBrowserDialogTests
    {
        /// <summary>
        /// Flattens the whole control tree depth first, so nested list, grid and tab controls are
        /// found wherever they sit.
        /// </summary>
        private static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public void BrowserListsTheDatabaseProductsAndShowsTheSelectedOnesProperties()
        {
            var settings = new CBrowseSettings(new List<int> { (int)partClassId.FAN }, CloudMode.MeldaBexOnly)
            {
                localFolder = AppDomain.CurrentDomain.BaseDirectory,
            };
            List<string> listed = null;
            Dictionary<string, string> properties = null;
            Exception failure = null;
            var timer = new Timer { Interval = 500 };
            int step = 0;
            timer.Tick += (s, e) =>
            {
                try
                {
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Product browser");
                    // Ticks before the dialog is shown do nothing and do not advance step.
                    if (form == null) return;
                    var list = All(form).OfType<ListView>().Single();
                    if (step++ == 0)
                    {
                        listed = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
                        // Selecting here and reading the grid on the next tick gives the dialog a
                        // full interval to load the selected product.
                        list.Items[1].Selected = true;
                        return;
                    }
                    timer.Stop();
                    var grid = All(form).OfType<PropertyGrid>().Single();
                    All(form).OfType<TabControl>().Single().SelectedIndex = 0;
                    // Lets the tab change and grid refresh run before the values are read.
                    Application.DoEvents();
                    properties = TypeDescriptor.GetProperties(grid.SelectedObject).Cast<PropertyDescriptor>()
                        .ToDictionary(p => p.DisplayName, p => Convert.ToString(p.GetValue(grid.SelectedObject)));
                    using (var shot = new Bitmap(form.Width, form.Height))
                    using (var g = Graphics.FromImage(shot))
                    {
                        g.CopyFromScreen(form.Location, Point.Empty, form.Size);
                        shot.Save(Path.Combine(Path.GetTempPath(), "qproductbrowse-dialog.png"));
                    }
                    form.DialogResult = DialogResult.OK;
                }
                catch (Exception ex)
                {
                    failure = ex;
                    timer.Stop();
                    Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close());
                }
            };
            timer.Start();

            bool selected = CQproductBrowser.show(settings);

            Assert.Null(failure);
            Assert.True(selected);
            Assert.Equal(new[] { "SUP-100", "EXH-200" }, listed);
            Assert.Equal("Extract valve", properties["Description"]);
            Assert.Equal("Bravo", properties["Manufacturer"]);
            Assert.Equal("http://127.0.0.1/exh", properties["weblink"]);
        }
    }
}
