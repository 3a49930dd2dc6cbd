/*
 * Checks when a connection-node link between two project models counts as valid. Node loads its
 * own small model with elements 20 and 21 and stores a project link in it; LinkTo writes onto one
 * element the project and unique id of the element it points at. A link is Permanent when both
 * nodes point at each other, and Incomplete when the other side has no pointer back. It is Broken
 * when the other side points back but the first node points at a different element.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;
using Xunit;

namespace WelvidorBelviLixCommon.Tests
{
    public class ConnectionNodeLinkTests
    {
        private static Element Node(string projectId, string otherProjectId, string otherPath)
        {
            var doc = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "20 FamilyInstance name=\"Node\" category=OST_MechanicalEquipment level=1 point=0,0,0",
                "21 FamilyInstance name=\"Other\" category=OST_MechanicalEquipment level=1 point=5,0,0");
            // The link is kept in the document's data storage with the partner's project id and
            // path; that path is what GetLinkedElementProjectPath later returns.
            Model.InTransaction(doc, () =>
            {
                new DocumentLinkManager(doc, ConnectionNodeLinkUtils.ConnectionNodeLinkProjectDataStorageName).CreateLink(projectId, otherProjectId, otherPath);
                return 0;
            });
            return doc.GetElement(new ElementId(20));
        }

        private static void LinkTo(Element node, string projectId, Element other)
        {
            // The pointer is saved as XML text under a fixed storage name in the element's
            // settings.
            new LinkedElement { ProjectId = projectId, UniqueId = other.UniqueId }.SaveToString(out var xml);
            Model.InTransaction(node.Document, () =>
            {
                var settings = new ElementSettings(node, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));
                settings.SetValue(ConnectionNodeLinkUtils.ConnectionNodeLinkElementStorageName, xml);
                settings.SaveSettings();
                return 0;
            });
        }

        [Fact]
        public void A_node_link_is_whole_only_when_both_nodes_point_at_each_other()
        {
            var node1 = Node("P1", "P2", "/models/p2.rvt");
            var node2 = Node("P2", "P1", "/models/p1.rvt");
            LinkTo(node1, "P2", node2);

            Assert.False(ConnectionNodeLinkUtils.IsLinkValid(node1, node2, out var status));
            Assert.Equal(LinkStatus.Incomplete, status);

            LinkTo(node2, "P1", node1);
            Assert.True(ConnectionNodeLinkUtils.IsLinkValid(node1, node2, out status));
            Assert.Equal(LinkStatus.Permanent, status);
            Assert.Equal("/models/p2.rvt", ConnectionNodeLinkUtils.GetLinkedElementProjectPath(node1));

            Assert.False(ConnectionNodeLinkUtils.IsLinkValid(node1, node2.Document.GetElement(new ElementId(21)), out status));
            Assert.Equal(LinkStatus.Incomplete, status);
            LinkTo(node2.Document.GetElement(new ElementId(21)), "P1", node1);
            Assert.False(ConnectionNodeLinkUtils.IsLinkValid(node1, node2.Document.GetElement(new ElementId(21)), out status));
            Assert.Equal(LinkStatus.Broken, status);
        }
    }
}
