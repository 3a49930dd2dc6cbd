/*
 * Exercises the support model: the per-document instance database and its parent and child
 * lookups, the condition matchers alone and combined, the regeneration tree wrapper, the copy
 * constructors of symbol and instance properties, and the fallback from a language to a UI
 * culture. Small hierarchies are built from one helper that gives each support at most one parent
 * link. The database test works on the object GetDB returns and ends by clearing its document. The
 * language test restores the static settings and the thread's UI culture it changes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using BrabeRex;
using Xunit;

namespace BrabeRex.Tests
{
    public class SupportModelTests
    {
        /// <summary>
        /// With a parentId, the support gets one assembling link that names itself as SelfId and
        /// that single parent. With null, no relationship is added and the support acts as a root,
        /// as "R" and "D" do below.
        /// </summary>
        private static SHInstance Support(string id, string parentId)
        {
            SHInstance sh = new SHInstance();
            sh.InstanceID = id;
            if (parentId != null)
            {
                AssemblingSHRelationship rel = new AssemblingSHRelationship { SelfId = id };
                rel.ParentIds.Add(parentId);
                sh.InstanceData.Relationships.Add(rel);
            }
            return sh;
        }

        [Fact]
        public void InstanceDatabaseFindsParentAndChildrenAndRemovesPerDocument()
        {
            const int doc = 4711;
            // NewDBData registers the document with empty maps first, because the instances below
            // are added into that document.
            SHInstanceDB db = SHInstanceDB.GetDB();
            db.NewDBData(doc, new Dictionary<string, SHInstance>(), new Dictionary<long, string>(),
                new Dictionary<long, string>(), new Dictionary<long, Line3D>(), new Dictionary<long, Line3D>());

            SHInstance root = Support("R", null);
            // The root names its child through an integrated-root link, and the child names its
            // parent through the helper's link, so the relation is recorded on both sides.
            IntegratedRootSHRelationship rootRel = new IntegratedRootSHRelationship { SelfId = "R" };
            rootRel.ChildrenIds.Add("C");
            root.InstanceData.Relationships.Add(rootRel);
            // AddSHInstance takes a numeric key as well as the string id. Removal below goes by
            // the key 2, while lookups go by the ids.
            db.AddSHInstance(doc, 1, "R", root);
            db.AddSHInstance(doc, 2, "C", Support("C", "R"));

            Assert.Equal("R", SHInstanceDB.getRootSHId("C", doc));
            Assert.Equal(new HashSet<string> { "R", "C" }, SHInstanceDB.getAllRelatedSH("C", doc));
            // getChildSHIds takes the document's map of instances, not the document key.
            Assert.Equal(new HashSet<string> { "C" }, SHInstanceDB.getChildSHIds("R", db.GetAllSHInDocument(doc)));

            // Removing key 2 drops only "C". "R" must still come back as the same object that was
            // added.
            db.RemoveSHInstance(doc, 2);
            Assert.Null(db.GetSHInstanceById("C", doc));
            Assert.Same(root, db.GetSHInstanceById("R", doc));

            db.ClearSH(doc);
            Assert.False(db.IsExistedDocument(doc));
        }

        [Fact]
        public void ConditionsMatchIntDoubleStringAndTheirCombinations()
        {
            // LessThanEquals 3 matches "3" but not "4". Text that is not an integer, such as
            // "three", gives false instead of an exception.
            ConditionMatch layers = new IntConditionMatch(Operator.LessThanEquals, 3);
            ConditionMatch notThree = new IntConditionMatch(Operator.NotEqualOperator, 3);
            ConditionMatch below10 = new DoubleConditionMatch(Operator.LessEqual, 10);
            ConditionMatch steel = new StringConditionMatch(Operator.IS, "Q235", true);

            Assert.True(layers.IsMatch("3"));
            Assert.False(layers.IsMatch("4"));
            Assert.False(layers.IsMatch("three"));
            // "10.0005" passes LessEqual 10 yet fails Less 10, so the double matcher treats a
            // value this close to 10 as equal to it.
            Assert.True(below10.IsMatch("10.0005"));
            Assert.False(new DoubleConditionMatch(Operator.Less, 10).IsMatch("10.0005"));
            // IS with true as its third argument matches "q235" to "Q235", while Equal with false
            // does not.
            Assert.True(steel.IsMatch("q235"));
            Assert.False(new StringConditionMatch(Operator.Equal, "Q235", false).IsMatch("q235"));

            // For "3", layers holds and notThree fails, so And gives false and Or gives true. For
            // "2", both hold.
            Assert.False(new LogicalAndconditionMatch(layers, notThree).IsMatch("3"));
            Assert.True(new LogicalAndconditionMatch(layers, notThree).IsMatch("2"));
            Assert.True(new LogicalOrconditionMatch(notThree, layers).IsMatch("3"));
            Assert.False(new LogicalOrconditionMatch(notThree, null).IsMatch("2"));
        }

        [Fact]
        public void RegenerationTreeFindsRootAndDescendants()
        {
            // R <- A <- B, R <- C; D stands alone.
            var all = new Dictionary<string, SHInstance>
            {
                { "R", Support("R", null) }, { "A", Support("A", "R") }, { "B", Support("B", "A") },
                { "C", Support("C", "R") }, { "D", Support("D", null) }
            };
            using (var tree = new RegenSHObjectContainerWrapper(all, new HashSet<string>(all.Keys)))
            {
                // B's parent is A, and A's parent is R, so the root of B is R. An id that is not
                // in the map gives null.
                Assert.Equal("R", tree.SearchRootId("B"));
                Assert.Null(tree.SearchRootId("X"));
                // The tree of B is everything under its root R, so it includes the sibling branch
                // C but not the standalone D.
                Assert.Equal(new HashSet<string> { "R", "A", "B", "C" }, tree.GetRegenTreeAllIds("B"));
                // The starting id is not part of its own descendants.
                Assert.Equal(new HashSet<string> { "B" }, tree.SearchDescendantIds("A"));
                // Descendants of R come level by level: its direct children A and C, then B under
                // A. R itself is left out.
                Assert.Equal(new List<string> { "A", "C", "B" }, tree.SearchAllIdsByOrder("R"));
            }
            // Only related ids hang in the tree.
            using (var tree = new RegenSHObjectContainerWrapper(all, new HashSet<string> { "A" }))
                Assert.Equal(new HashSet<string> { "A" }, tree.SearchDescendantIds("R"));
        }

        [Fact]
        public void ASymbolReadBackFromTheProductFilesXmlFormCopies()
        {
            SHSymbolProperty symbol = new SHSymbolProperty { ID = "DN50", Name = "DN50" };
            symbol.TypeParameters.Add(SHPredefinedParam.pLT, 1000);
            DataContractSerializer serializer = new DataContractSerializer(typeof(SHSymbolProperty));
            SHSymbolProperty read;
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, symbol);
                // WriteObject leaves the stream positioned after what it wrote, so the stream is
                // rewound before ReadObject.
                stream.Position = 0;
                read = (SHSymbolProperty)serializer.ReadObject(stream);
            }

            // DataContractSerializer does not run the type's constructors when reading. The copy
            // constructor still has to give the copy an empty TypeParameters from such an
            // instance.
            SHSymbolProperty copy = new SHSymbolProperty(read);

            Assert.Equal("DN50", copy.Name);
            // Type parameters are not kept in the file.
            Assert.Empty(copy.TypeParameters);
        }

        [Fact]
        public void ACopysPipeLinkMovesToItsNewPipeAndTheSourceKeepsItsOwn()
        {
            SHInstanceProperty source = new SHInstanceProperty();
            source.Relationships.Add(new SHRelationShipWithMEP("S1", "pipe-1", null, false));

            SHInstanceProperty copy = new SHInstanceProperty(source);
            // The copy is retargeted from "pipe-1" to "pipe-2", while the source keeps "pipe-1".
            // The copy therefore needs relationship objects of its own.
            copy.replaceMEPRelation("pipe-1", "pipe-2");

            Assert.Equal("pipe-2", Assert.Single(copy.getRelationshipWithMep()).MEPModelId);
            Assert.Equal("pipe-1", Assert.Single(source.getRelationshipWithMep()).MEPModelId);
        }

        [Fact]
        public void ASymbolCopiesAPartSpecListMadeFromItsIdAlone()
        {
            SHSymbolProperty symbol = new SHSymbolProperty { ID = "DN50" };
            // The part spec is built from id 7 alone. With no further data, the copy is expected
            // to accept any family and spec pair, such as "F1" and "S1".
            symbol.SubPartSpecEDList.Add(1, new SubPartSpecED(7));

            SHSymbolProperty copy = new SHSymbolProperty(symbol);

            Assert.Equal(7, copy.SubPartSpecEDList[1].ID);
            Assert.True(copy.SubPartSpecEDList[1].IsAvailableSpec("F1", "S1"));
        }

        [Fact]
        public void ALanguageWithoutTextsOfItsOwnShowsTheEnglishOnes()
        {
            // The language, the check material and the thread's UI culture are state shared beyond
            // this test, so they are saved here and put back in finally.
            Language language = SHCommonSettings.CurrentLanguage;
            string material = SHCommonSettings.CurrentCheckMaterial;
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                SHCommonSettings.CurrentLanguage = Language.DANISH;
                // The language id is derived before the culture is set from it.
                SHCommonSettings.setCurrentLngId();
                SHCommonSettings.setCurrentCulture();
                Assert.Equal("en", Thread.CurrentThread.CurrentUICulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
                SHCommonSettings.CurrentLanguage = language;
                SHCommonSettings.CurrentCheckMaterial = material;
            }
        }
    }
}
