/*
 * Tests that dataset bytes and document links written inside a transaction can be read afterwards
 * by a new reader on the same document. Each reader is created after the commit, so what it
 * reports comes from the document and not from the writer's memory.
 */
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Common.Project;
using Xunit;

namespace WelvidorBelviLixCommon.Tests
{
    public class ProjectStorageTests
    {
        [Fact]
        public void Dataset_data_is_kept_in_one_storage_element_of_its_group()
        {
            var doc = Model.Load("1 Level name=\"Level 1\" category=OST_Levels elevation=0");
            // A model with only a level has no storage groups yet.
            Assert.False(new DocumentDatasetStorage(doc).GroupsInitialized);

            Model.InTransaction(doc, () =>
            {
                // Created inside the transaction because it adds an element to the document.
                var element = new DocumentDatasetStorage(doc).CreateStorageElement(DataGroup.Dataset, false);
                element.SaveData(new List<byte> { 1, 2, 3 });
                return element;
            });

            var storage = new DocumentDatasetStorage(doc);
            Assert.True(storage.GroupsInitialized);
            Assert.False(storage.AmbiguousGroups);
            Assert.Equal(new byte[] { 1, 2, 3 }, storage.DataStorageElement(DataGroup.Dataset).Data.ToArray());
            // A group that has no storage element gives null.
            Assert.Null(storage.DataStorageElement(DataGroup.UnInitialized));
        }

        [Fact]
        public void A_document_link_is_stored_in_the_project_data_and_read_back()
        {
            var doc = Model.Load("1 Level name=\"Level 1\" category=OST_Levels elevation=0");
            // The second argument names the project data storage, and a reader must use the same
            // name to find the links.
            var links = new DocumentLinkManager(doc, "MC Test Link Data");
            Assert.Null(links.ProjectId());

            Model.InTransaction(doc, () => { links.CreateLink("P1", "P2", "/models/p2.rvt"); return 0; });
            // Moves the link target from P2 to P3 with its new path, in its own transaction after
            // the creation.
            Model.InTransaction(doc, () => { links.UpdateTargetProjectId("P2", "P3", "/models/p3.rvt"); return 0; });

            var again = new DocumentLinkManager(doc, "MC Test Link Data");
            Assert.Equal("P1", again.ProjectId());
            Assert.Equal("/models/p3.rvt", again.DocumentSettings().LinkedDocumentPath("P3"));
            // After the update P2 is no longer found, so the link was replaced rather than a
            // second one added.
            Assert.Null(again.DocumentSettings().FindLinkedDocument("P2"));
        }
    }
}
