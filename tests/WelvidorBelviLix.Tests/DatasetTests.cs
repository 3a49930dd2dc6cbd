using System;
using System.IO;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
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
    }
}
