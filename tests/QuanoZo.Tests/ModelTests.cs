using System.Collections.Generic;
using System.Linq;
using System.Text;
using BrabeRex;
using Xunit;

namespace QuanoZo.Tests
{
    public class ModelTests
    {
        [Fact]
        public void BusinessModelTakesOneElementPerMemberOfTheFamilyModel()
        {
            var sh = Support.Hanger();
            // The family's 3D model in the kernel stand-in's text form: a column and a beam.
            sh.FamilyData.QmodelBufferfor3D = Encoding.ASCII.GetBytes("member 0 0 0 0 0 1000 1\nmember 0 0 1000 800 0 1000 2\n").ToList();
            var elements = new List<ElementData>();
            Assert.True(new CalBusinessModel(new List<SHInstance> { sh }).GetBusinessModel(ref elements));

            Assert.Equal(2, elements.Count);
            Assert.Equal(new[] { 1, 2 }, elements.Select(e => e.PartNoList.Single()));
            Assert.Equal(1000, elements[1].StartNode.NodePos.Z);
            Assert.Equal(800, elements[1].EndNode.NodePos.X);
            Assert.All(elements, e => Assert.Same(sh, e.HostSH));

            // A support with no family model gives no element.
            var none = new List<ElementData>();
            Assert.True(new CalBusinessModel(new List<SHInstance> { Support.Hanger() }).GetBusinessModel(ref none));
            Assert.Empty(none);
        }
    }
}
