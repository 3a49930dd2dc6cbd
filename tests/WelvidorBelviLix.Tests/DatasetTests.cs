using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.API;
using Welvidor.BelviLix.Common.Project;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>How the public API adds products to the project's own dataset and finds them again.</summary>
    public class DatasetTests
    {
        /// <summary>A product added twice under one id gets a free id the second time, and both are found in the stored dataset.</summary>
        [Fact]
        public void ProductAddedUnderATakenIdGetsAFreeOneAndIsFound()
        {
            var document = AddIn.Load("plan.txt");
            using (var transaction = new Transaction(document, "New dataset"))
            {
                transaction.Start();
                CRevDatasetUtils.createNewDataset(IntPtr.Zero, document, DatasetReference.GetDatasetReference(document, false));
                transaction.Commit();
            }
            var crev = CRevDocument.get(document);
            CRevDatasetUtils.refreshDataset(crev);

            string first = "AB", second = "AB";
            Assert.Equal(1, CRevDocumentUtil.showDatasetPropertiesNewDlg(crev, 201, "", ref first, new MemoryStream(new byte[] { 1 }), null, true));
            Assert.Equal(1, CRevDocumentUtil.showDatasetPropertiesNewDlg(crev, 201, "", ref second, new MemoryStream(new byte[] { 2 }), null, true));
            Assert.Equal("AB_2", second);

            bool exists = false;
            Assert.True(CRevDatasetUtils.productFoundFromDataset(document, "AB_2", 201, ref exists));
            Assert.True(exists);
            Assert.True(CRevDatasetUtils.productFoundFromDataset(document, "AB", 202, ref exists));
            Assert.False(exists);
        }

        /// <summary>A project family added to the dataset through the API (its id confirmed in the dialog) is reported added, with its id.</summary>
        [Fact]
        public void FamilyAddedThroughTheApiIsReportedWithItsId()
        {
            StartedSession.Start();
            var (document, _) = StartedSession.LoadInFolder("family-to-dataset.txt");
            EventHandler confirm = null;
            confirm = (s, e) =>
            {
                var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.Text == "Dataset" && f.Visible);
                if (dialog == null) return;
                System.Windows.Forms.Application.Idle -= confirm;
                ((System.Windows.Forms.Button)dialog.AcceptButton).PerformClick();
            };
            System.Windows.Forms.Application.Idle += confirm;

            string id = "ST";
            var status = ((Welvidor.BelviLix.API.V2.IProductApi)new ProductApi()).AddFamilyToDataset("Supply terminal", 201, "", ref id);
            System.Windows.Forms.Application.Idle -= confirm;

            Assert.Equal(Welvidor.BelviLix.API.V2.ApiStatusCode.Succeed, status);
            Assert.Equal("ST", id);
            bool exists = false;
            Assert.True(CRevDatasetUtils.productFoundFromDataset(document, "ST", 201, ref exists));
            Assert.True(exists);
        }
    }
}
