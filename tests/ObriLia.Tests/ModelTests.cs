/*
 * Checks the plain helpers of the model: text-to-tag parsing, the discipline of a category, the
 * fixed-depth TreeDictionary, and projection of a point onto a segment with its position codes.
 */
using System.Collections.Generic;
using ObriLia;
using Xunit;

namespace ObriLia.Tests
{
    public class ModelTests
    {
        [Fact]
        public void TagParsing_IgnoresCaseAndGivesUnknowForOtherStrings()
        {
            Assert.Equal(IFCGroupTag.IFCLocalPlacement, XMLPredefinedString.GetIFCGroupTagByStr("[ifclocalplacement]"));
            // Without brackets the group name is not recognised, while the operator and ID-type
            // names below match without them.
            Assert.Equal(IFCGroupTag.Unknow, XMLPredefinedString.GetIFCGroupTagByStr("IFCObject"));
            Assert.Equal(IFCPropertyTag.RefDirection, XMLPredefinedString.GetIFCPropertyTagByStr("[REFDIRECTION]"));
            Assert.Equal(RevitPropertyTag.SizeListe, XMLPredefinedString.GetRevitPropertyTagByStr("[SizeList]"));
            Assert.Equal(UnitTag.inch, XMLPredefinedString.GetUnitTagByStr("[Inch]"));
            Assert.Equal(OperatorTag.GreaterEqual, XMLPredefinedString.GetOperatorTagByStr("greaterequal"));
            Assert.Equal(OperatorTag.Unknow, XMLPredefinedString.GetOperatorTagByStr("="));
            Assert.Equal(IDTypeTag.GlobalId, XMLPredefinedString.GetIDTypeTagByStr("GlobalID"));
            // A null string gives Unknow rather than an exception.
            Assert.Equal(RelationOperator.Unknow, XMLPredefinedString.GetRelationOperatorTagByStr(null));

            // The property falls back to OR where the category condition keeps Unknow.
            Assert.Equal(RelationOperator.OR, new XmlProperty { Relation = "XOR" }.GetRelationTag());
            Assert.Equal(RelationOperator.Unknow, new XmlCategoryCondition { Relation = "XOR" }.GetRelationTag());
        }

        [Fact]
        public void Discipline_MatchesTheNamesTheGroupingTests()
        {
            Assert.Equal(EnumDiscipline.DISCIPLINE_PIPING, IFCCommonOperation.GetDisciplineByCategory(EnumRevitCategory.PipeFittingAccess));
            Assert.Equal(EnumDiscipline.DISCIPLINE_MECHANICAL, IFCCommonOperation.GetDisciplineByCategory(EnumRevitCategory.DuctCurves));
            Assert.Equal(EnumDiscipline.DISCIPLINE_ELECTRICAL, IFCCommonOperation.GetDisciplineByCategory(EnumRevitCategory.ConduitFittings));
            Assert.Equal(EnumDiscipline.Unknown, IFCCommonOperation.GetDisciplineByCategory(EnumRevitCategory.Unkonw));
        }

        [Fact]
        public void TreeDictionary_StoresOneValuePerFullKeyPath()
        {
            // A tree of depth 3 stores values only at paths of exactly three keys.
            var tree = new TreeDictionary(3);
            Assert.True(tree.AddValue(new List<string> { "IFCPIPEFITTING", "Elbow", "DN50" }, "a"));
            Assert.True(tree.AddValue(new List<string> { "IFCPIPEFITTING", "Tee", "DN50" }, "b"));
            // The same full path a second time is refused and the first value stays, as the lookup
            // below shows.
            Assert.False(tree.AddValue(new List<string> { "IFCPIPEFITTING", "Elbow", "DN50" }, "c"));
            Assert.False(tree.AddValue(new List<string> { "IFCPIPEFITTING", "Elbow" }, "d"));

            Assert.Equal("a", tree.SearchValue(new List<string> { "IFCPIPEFITTING", "Elbow", "DN50" }));
            Assert.Null(tree.SearchValue(new List<string> { "IFCPIPEFITTING", "Elbow" }));
            // Lists the keys one level below the given path; an unknown path gives null, not an
            // empty list.
            Assert.Equal(new[] { "Elbow", "Tee" }, tree.SearchChildIndexes(new List<string> { "IFCPIPEFITTING" }));
            Assert.Null(tree.SearchChildIndexes(new List<string> { "IFCVALVE" }));
        }

        [Fact]
        public void ClosestPtOnSegment_ProjectsInsideAndClampsToTheEnds()
        {
            var sp = new Point3D(0, 0, 0);
            var ep = new Point3D(10, 0, 0);
            double t = 0;
            var ret = new Point3D();

            // Segment from the origin to (10,0,0): (4,3,0) projects to (4,0,0), so t = 4/10 = 0.4,
            // the distance is 3, and code 0 means the foot lies inside.
            Assert.Equal(0, new Point3D(4, 3, 0).ClosestPtOnSegment(sp, ep, ref t, ref ret));
            Assert.Equal(0.4, t, 9);
            Assert.Equal(3.0, new Point3D(4, 3, 0).DistanceTo(ret), 9);

            // Here t would be -0.2, so it is clamped to 0, the result is the start point and the
            // code is -1.
            Assert.Equal(-1, new Point3D(-2, 1, 0).ClosestPtOnSegment(sp, ep, ref t, ref ret));
            Assert.Equal(0.0, t);
            Assert.Equal(sp, ret);

            // Projecting exactly onto the end point gives 2, while (12,0,0) lies past it at t =
            // 1.2, is clamped to 1 and gives -2.
            Assert.Equal(2, new Point3D(10, 5, 0).ClosestPtOnSegment(sp, ep, ref t, ref ret));
            Assert.Equal(-2, new Point3D(12, 0, 0).ClosestPtOnSegment(sp, ep, ref t, ref ret));
            Assert.Equal(1.0, t);
            Assert.Equal(ep, ret);
        }
    }
}
