/*
 * Tests the cloud stress pieces: calculation-model JSON transport, reading results and model paths
 * through the static CloudCommonSettings, material templates, and report workbooks built with NPOI
 * from a manufacturer's template. Code that finds its model without an argument is run through
 * OnModelThread, which gives the thread the name the settings expect. ServeModel sets the shared
 * server path and the model map first. Every test writes under its own temp root, which Dispose
 * deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BrabeRex;
using CloudData;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using SHCalculateAPIModels;
using Xunit;

namespace CloudData.Tests
{
    // One class: the jobs share CloudCommonSettings' statics, so they run one after another.
    public class CloudDataTests : IDisposable
    {
        private readonly string m_root = Path.Combine(Path.GetTempPath(), "clouddata-" + Guid.NewGuid().ToString("N"));

        public CloudDataTests()
        {
            Directory.CreateDirectory(m_root);
        }

        public void Dispose()
        {
            Directory.Delete(m_root, true);
        }

        // Runs a job on a thread named the way the cloud service names its model threads.
        private static T OnModelThread<T>(string modelId, Func<T> job)
        {
            // Join blocks until the job ends, so result is assigned before it is returned.
            T result = default(T);
            // The thread name is the only place modelId is given.
            // CloudCalculationResult.Deserialize takes no arguments, yet it finds the m1 folder
            // this way.
            Thread thread = new Thread(() => result = job()) { Name = CloudCommonSettings.ModelThreadName + modelId };
            thread.Start();
            thread.Join();
            return result;
        }

        private void ServeModel(string modelId, string relativeModelFile)
        {
            // The root is used with a trailing "/", and the model path is relative to it. These
            // are statics, so each test sets them again.
            CloudCommonSettings.SHServerDataPath = m_root + "/";
            CloudCommonSettings.SetModelIdToModelDataPath(new Dictionary<string, string> { { modelId, relativeModelFile } });
        }

        [Fact]
        public void SupportModelTravelsAsCloudModelInTheCalculationRequest()
        {
            SHInstance sh = new SHInstance { InstanceID = "SH1" };
            sh.FamilyData.Code = "ab1";
            sh.SymbolData.TypeParameters["L"] = 500;
            sh.InstanceData.InstanceParameters["H"] = 300;
            JointData joint = new JointData
            {
                instanceId = "SH1",
                jointBoard = new JointBoard(0.2, 0.1, 0.01, new Vector3D(1, 0, 0)) { boardPartId = 3 },
                jointBolt = new JointBolt { iBoltNum = 2, BoltPartId = 4 }
            };
            ElementData beam = new ElementData { HostSH = sh };
            beam.PartNoList.Add(7);
            CalculationModel model = new CalculationModel();
            // Node 1 is fixed and carries the joint; node 2 is free and has none. Element 1 runs
            // from node 1 to node 2.
            model.m_nodeList.Add(1, new NodeData(new Point3D(0, 0, 0), true, joint));
            model.m_nodeList.Add(2, new NodeData(new Point3D(0, 0, -1), false, null));
            model.m_calElements.Add(1, new CalModelElement { StartNode = 1, EndNode = 2, BusiEle = beam });
            model.m_mepLoadList.Add(1, new MEPLoad { LoadRange = 2000 });

            SHCalculateAPIModel request = new SHCalculateAPIModel
            {
                projectName = "P",
                modelId = "m1",
                calculateResult = new ShCloudModel(model, "M", false, new Dictionary<string, string> { { "1", "Water" } },
                    new CloudCalculationPlane(), true, false, true)
            };
            string json = JsonConvert.SerializeObject(request);
            Assert.Contains("\"calculateResult\":{", json);

            CloudCalculationModel cloud = JsonConvert.DeserializeObject<SHCalculateAPIModel>(json).calculateResult.cloudCalModel;
            // UpdateCalModelElementData is called after deserializing, before the elements'
            // business data is read.
            cloud.UpdateCalModelElementData();
            CloudCalModelElement element = cloud.m_calElements["1"];
            Assert.Equal("2", element.EndNode);
            Assert.Equal("SH1", element.BusiEle.HostSH.InstanceID);
            // The family code "ab1" comes back upper-cased with a prefix: "MCSH-AB1".
            Assert.Equal("MCSH-AB1", element.BusiEle.HostSH.GetFamilyName());
            // Type parameter L and instance parameter H are merged into one dictionary.
            Assert.Equal(new Dictionary<string, double> { { "H", 300 }, { "L", 500 } }, element.BusiEle.HostSH.GetAllParameters());
            Assert.Equal(new[] { "7" }, element.BusiEle.PartNoList);
            Assert.Equal("Water", cloud.m_mepLoadList["1"].mepSystemName);
            // Only the fixed joint node numbers a plate and a bolt.
            BoltBoardsInfo boltBoards = Assert.Single(cloud.m_calNodeBoltBoards).Value;
            Assert.Equal(new[] { "1", "1", "1" }, new[] { boltBoards.NodeNum, boltBoards.BoardIndex, boltBoards.BoltIndex });
            Assert.Equal(3, cloud.m_calBoards["1"].boardPartId);
            Assert.Equal(2, cloud.m_calBolts["1"].iBoltNum);
        }

        [Fact]
        public void CalculationResultIsReadFromTheModelTempFolder()
        {
            ServeModel("m1", "UserData/u1/m1/model.json");
            // With no result file present yet, Deserialize returns null rather than throwing.
            Assert.Null(OnModelThread("m1", CloudCalculationResult.Deserialize));

            Directory.CreateDirectory(Path.Combine(m_root, "UserData/u1/m1/m1/GSapFile"));
            // The result sits under the model file's folder, then the model id, then GSapFile:
            // UserData/u1/m1 + m1/GSapFile/calRes.out.
            File.WriteAllText(Path.Combine(m_root, "UserData/u1/m1/m1/GSapFile/calRes.out"),
                "{\"EleCalResults\":{\"1\":{\"SecPosList\":[0,0.5],\"LoadCaseToSecOffset\":{\"2\":[{\"X\":0,\"Y\":0,\"Z\":-1.5}]}}}}");
            CloudCalculationResult result = OnModelThread("m1", CloudCalculationResult.Deserialize);

            CloudElementCalResult element = result.EleCalResults["1"];
            Assert.Equal(new[] { 0.0, 0.5 }, element.SecPosList);
            Assert.Equal(-1.5, element.LoadCaseToSecOffset["2"][0].Z);
        }

        [Fact]
        public void ModelPathsAreSavedUnderTheInstallPathAndGiveTheUser()
        {
            ServeModel("m1", "UserData/u1/m1/model.json");
            // PublicData is created before SaveModelPaths runs, and the saved list is read back
            // through XMLModelPaths.Deserialize.
            Directory.CreateDirectory(Path.Combine(m_root, "PublicData"));
            CloudCommonSettings.SaveModelPaths();

            XMLModelPath saved = Assert.Single(XMLModelPaths.Deserialize().ModelPaths);
            Assert.Equal("m1", saved.ModelId);
            Assert.Equal("UserData/u1/m1/model.json", saved.ModelPath);
            // The user id is the folder after UserData in the model path: UserData/u1/... gives
            // "u1".
            Assert.Equal("u1", CloudCommonSettings.GetUserId("m1"));
        }

        [Fact]
        public void MaterialTemplatesAreSavedAndReadBack()
        {
            string file = Path.Combine(m_root, "SH.matcfg");
            CloudXMLTypeMaterial pipes = new CloudXMLTypeMaterial { Language = "en", MaterialType = MepMaterialTypeNames.PipeTypes };
            pipes.Materials.Add(new CloudXMLMaterial("g1", "Steel", 7850));

            // One pipe-type material list, with density 7850, is written and read back unchanged.
            Assert.True(CloudShMaterialConfig.SaveMaterialTemplates(new List<CloudXMLTypeMaterial> { pipes }, file));
            CloudXMLTypeMaterial read = Assert.Single(CloudShMaterialConfig.GetAllTypeMaterial(file));
            Assert.Equal(MepMaterialTypeNames.PipeTypes, read.MaterialType);
            CloudXMLMaterial steel = Assert.Single(read.Materials);
            Assert.Equal(7850, steel.Density);
            // A file that does not exist gives null, not an empty list.
            Assert.Null(CloudShMaterialConfig.GetAllTypeMaterial(Path.Combine(m_root, "missing.matcfg")));
        }

        /// <summary>
        /// Counts Increment calls; the report below expects exactly one step.
        /// </summary>
        private class Progress : IProgressBase
        {
            public int Steps;
            public void Increment() { Steps++; }
        }

        /// <summary>
        /// Base64 picture bytes, used as the content that replaces the [Logo] placeholder.
        /// </summary>
        private const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEUlEQVR4nGP4z8AARAxg8j8AG/ID/fPnS7EAAAAASUVORK5CYII=";

        [Fact]
        public void ReportWorkbookIsMergedFromTheTemplateSheets()
        {
            // The manufacturer's template: a cover with placeholders and a picture cell, and a beam block.
            HSSFWorkbook template = new HSSFWorkbook();
            ISheet cover = template.CreateSheet("Cover");
            cover.CreateRow(0).CreateCell(0).SetCellValue("Project [ProjectName]");
            cover.AddMergedRegion(new CellRangeAddress(0, 0, 0, 2));
            IRow coverRow = cover.CreateRow(1);
            coverRow.CreateCell(0).SetCellValue(3.5);
            coverRow.CreateCell(1).SetCellValue("[Logo]");
            template.CreateSheet("BeamInfo").CreateRow(0).CreateCell(0).SetCellValue("Beam [EleName] of [ProjectName]");
            // Templates are looked up as CloudStress/EN/<manufacturerCode>.xls under
            // templateFilePath, so 'M1' selects this file.
            Directory.CreateDirectory(Path.Combine(m_root, "CloudStress/EN"));
            using (FileStream stream = File.Create(Path.Combine(m_root, "CloudStress/EN/M1.xls")))
            {
                template.Write(stream);
            }

            // The export data as the calculation service sends it.
            SHOutputExcelData data = JsonConvert.DeserializeObject<SHOutputExcelData>(@"{
                'shOutputData': { 'ReplaceStrList': { '[ProjectName]': 'P1' } },
                'mepOutputDatas': {}, 'nodeOutputDatas': {},
                'eleOutputDatas': { '1': { 'ElementType': 0, 'ReplaceStrList': { '[EleName]': 'B1' } } },
                'stressOutput': {
                    'SHLevels': [ { 'Order': 1, 'GroupNo': 1, 'SheetName': 'Report', 'FileConfig': 'Cover' } ],
                    'SHElementLevel': { 'Order': 2, 'GroupNo': 1, 'CheckElements': [ { 'MemberType': 0, 'InfoFileConfig': 'BeamInfo' } ] },
                    'SHNodeLevel': { 'Order': 3, 'GroupNo': 2, 'SheetName': 'Nodes' } },
                'manufacturerCode': 'M1' }");
            data.shOutputData.ReplacePicList = new Dictionary<string, List<byte>> { { "[Logo]", new List<byte>(Convert.FromBase64String(Png)) } };
            // The trailing "/" matters, because the template path is built on from this prefix.
            data.templateFilePath = m_root + "/";
            Progress progress = new Progress();
            string output = Path.Combine(m_root, "report.xls");

            Assert.True(new SHOutputExcel(data, progress).SaveAs(output));

            HSSFWorkbook report;
            using (FileStream stream = File.OpenRead(output))
            {
                report = new HSSFWorkbook(stream);
            }
            ISheet sheet = report.GetSheet("Report");
            Assert.Equal("Project P1", sheet.GetRow(0).GetCell(0).StringCellValue);
            // The cover's merged region and its numeric cell are copied unchanged.
            Assert.Equal("A1:C1", sheet.GetMergedRegion(0).FormatAsString());
            Assert.Equal(3.5, sheet.GetRow(1).GetCell(0).NumericCellValue);
            // The [Logo] cell is left blank and the picture is added to the workbook instead.
            Assert.Equal(NPOI.SS.UserModel.CellType.Blank, sheet.GetRow(1).GetCell(1).CellType);
            // The beam block follows the cover's two rows at row 2. [EleName] comes from the
            // element's list and [ProjectName] from the shared list.
            Assert.Equal("Beam B1 of P1", sheet.GetRow(2).GetCell(0).StringCellValue);
            Assert.Single(report.GetAllPictures());
            Assert.NotNull(report.GetSheet("Nodes"));
            Assert.Equal(1, progress.Steps);
        }

        [Fact]
        public void ASectionAfterTheNodesInTheSameSheetStartsBelowThem()
        {
            HSSFWorkbook template = new HSSFWorkbook();
            template.CreateSheet("Cover").CreateRow(0).CreateCell(0).SetCellValue("Cover");
            template.CreateSheet("NodeInfo").CreateRow(0).CreateCell(0).SetCellValue("Nodes");
            template.CreateSheet("Summary").CreateRow(0).CreateCell(0).SetCellValue("Summary");
            Directory.CreateDirectory(Path.Combine(m_root, "CloudStress/EN"));
            using (FileStream stream = File.Create(Path.Combine(m_root, "CloudStress/EN/M1.xls")))
            {
                template.Write(stream);
            }

            SHOutputExcelData data = JsonConvert.DeserializeObject<SHOutputExcelData>(@"{
                'shOutputData': { 'ReplaceStrList': {} }, 'mepOutputDatas': {}, 'nodeOutputDatas': {}, 'eleOutputDatas': {},
                'stressOutput': {
                    'SHLevels': [ { 'Order': 1, 'GroupNo': 1, 'SheetName': 'Report', 'FileConfig': 'Cover' } ],
                    'SHNodeLevel': { 'Order': 2, 'GroupNo': 1, 'FileConfig': 'NodeInfo' },
                    'SHResultLevels': [ { 'Order': 3, 'GroupNo': 1, 'FileConfig': 'Summary' } ],
                    'SHElementLevel': { 'Order': 4, 'GroupNo': 1 } },
                'manufacturerCode': 'M1' }");
            data.templateFilePath = m_root + "/";
            string output = Path.Combine(m_root, "report.xls");

            Assert.True(new SHOutputExcel(data, new Progress()).SaveAs(output));

            HSSFWorkbook report;
            using (FileStream stream = File.OpenRead(output))
            {
                report = new HSSFWorkbook(stream);
            }
            ISheet sheet = report.GetSheet("Report");
            // The node block lands in row 1, right below the cover, even with no node data. The
            // summary follows in row 2, so it starts below the nodes.
            Assert.Equal("Nodes", sheet.GetRow(1).GetCell(0).StringCellValue);
            Assert.Equal("Summary", sheet.GetRow(2).GetCell(0).StringCellValue);
        }
    }
}
