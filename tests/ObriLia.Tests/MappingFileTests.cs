/*
 * Checks that a mapping file read from XML gives the expected category set, condition, property
 * and connector, and that writing it out and reading it back gives the same model. Check holds the
 * expected values and runs on both the first parse and the reparse, so any field lost on write
 * shows up there. The test works in a fresh temporary folder that it always deletes.
 */
using System;
using System.IO;
using ObriLia;
using Xunit;

namespace ObriLia.Tests
{
    public class MappingFileTests
    {
        /// <summary>
        /// One PipeCurves category set with one single condition, one property with one definition
        /// and one connector, so each list in Check must hold exactly one entry.
        /// </summary>
        const string File1 =
@"<?xml version=""1.0""?>
<IFCConfiguratonConfig>
  <CategorySet RevitCategory=""PipeCurves"">
    <CategoryCondition RelationOperator=""or"">
      <SingleCondition Operator=""Equal"" Value=""IFCPIPESEGMENTTYPE"" IsDigit=""false"">
        <PropertyDefinition GroupName=""[IFCType]"" PropertyName=""[Class]"" />
      </SingleCondition>
    </CategoryCondition>
    <Property Name=""[Diameter]"" Unit=""[mm]"" RelationOperator=""AND"">
      <PropertyDefinition GroupName=""Pset_Pipe"" PropertyName=""NominalDiameter"" Separator=""="" Index=""1"" />
    </Property>
    <Connector IDType=""Lable"">
      <PropertyDefinition GroupName=""[IFCObject]"" PropertyName=""[GlobalId]"" />
    </Connector>
  </CategorySet>
</IFCConfiguratonConfig>";

        static void Check(IFCConfiguratonConfig config)
        {
            XmlCategorySet set = Assert.Single(config.CatergoryList);
            // The file names the category PipeCurves, yet it is read as Pipe.
            Assert.Equal(EnumRevitCategory.Pipe, set.RevitCategory);

            XmlCategoryCondition condition = Assert.Single(set.CateConditionList);
            // The lower-case or in the file still reads as OR.
            Assert.Equal(RelationOperator.OR, condition.GetRelationTag());
            XmlSingleCondition single = Assert.Single(condition.ConditionList);
            Assert.Equal(OperatorTag.Equal, single.GetOperatorTag());
            Assert.Equal("IFCPIPESEGMENTTYPE", single.Value);
            Assert.Equal(IFCGroupTag.IFCType, single.PropertyDef.GetIFCGroupTag());
            Assert.Equal(IFCPropertyTag.Class, single.PropertyDef.GetIFCPropertyTag());

            XmlProperty property = Assert.Single(set.PropertyList);
            Assert.Equal(RevitPropertyTag.Diameter, property.GetRevitPropertyTag());
            Assert.Equal(UnitTag.mm, property.GetUnitTag());
            Assert.Equal(RelationOperator.AND, property.GetRelationTag());
            XmlIFCPropertyDef def = Assert.Single(property.PropertyDefList);
            // An unbracketed name keeps its raw text and reads as the Unknow property tag, while
            // bracketed names such as [Class] and [GlobalId] map to tags.
            Assert.Equal("NominalDiameter", def.PropertyName);
            Assert.Equal(IFCPropertyTag.Unknow, def.GetIFCPropertyTag());
            Assert.Equal("=", def.Separator);
            // Separator and Index come from the attribute text, with Index parsed to the number 1.
            Assert.Equal(1, def.Index);

            XmlConnector connector = Assert.Single(set.Connectors);
            Assert.Equal(IDTypeTag.Lable, connector.GetIDTypeTag());
            Assert.Equal(IFCPropertyTag.GlobalId, connector.PropertyDef.GetIFCPropertyTag());
        }

        [Fact]
        public void MappingFile_RoundTripsThroughSerializeAndDeserialize()
        {
            // A Guid in the folder name keeps parallel or repeated runs from sharing files.
            string dir = Path.Combine(Path.GetTempPath(), "ObriLiaTests_" + Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(dir);
                string first = Path.Combine(dir, "mapping.xml");
                File.WriteAllText(first, File1);

                IFCConfiguratonConfig config = IFCConfiguratonConfig.Deserialize(first);
                Assert.NotNull(config);
                Check(config);

                // Serialize makes the missing folder and writes the category under its first name.
                string second = Path.Combine(dir, "out", "mapping.xml");
                Assert.True(IFCConfiguratonConfig.Serialize(config, second));
                Assert.Contains("RevitCategory=\"Pipe\"", File.ReadAllText(second));
                Check(IFCConfiguratonConfig.Deserialize(second));

                // A file that is not a mapping file, or no file at all, gives null.
                File.WriteAllText(first, "<Other />");
                Assert.Null(IFCConfiguratonConfig.Deserialize(first));
                Assert.Null(IFCConfiguratonConfig.Deserialize(Path.Combine(dir, "missing.xml")));
            }
            finally
            {
                // Deletes the folder and everything in it even when an assertion failed.
                Directory.Delete(dir, true);
            }
        }
    }
}
