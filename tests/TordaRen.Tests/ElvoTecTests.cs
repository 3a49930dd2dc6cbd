/*
 * Runs ElvoTec's static calls against an in-process CalculationServer listening on the prefix that
 * App.config names. One test serialises a one-element cantilever, submits it and checks the solved
 * tip deflection read back as JSON. The other submits an input with no frame and expects both job
 * calls to refuse it. isConnectionValid is checked during and after the server's lifetime, to show
 * that it reflects a live server.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using CalculateDataConvert;
using TordaRen;
using Xunit;

namespace TordaRen.Tests
{
    /// <summary>ElvoTec against the local calculation server that App.config points it at.</summary>
    public class ElvoTecTests
    {
        /// <summary>
        /// Must match the address App.config gives ElvoTec, or the calls reach nothing.
        /// </summary>
        private const string Prefix = "http://127.0.0.1:47613/StressCalculation/";

        [Fact]
        public void PingAnswersAndCalculationJobComesBackSolved()
        {
            // A 2 m cantilever along X (N, m; E = 2e11, I = 1e-5) with 1 kN down at its tip.
            var data = new XMLAysInputData();
            // Node 1 is the support at the origin; node 2 sits 2 m along X and carries load index
            // 0, the first entry in AnysNodeLoadDatas.
            data.AnysNodeDatas.Add(new XmlAysNodeBaseData { iNo = 1, bSupport = true });
            data.AnysNodeDatas.Add(new XmlAysNodeBaseData { iNo = 2, dX = 2, AysLoadIndexList = new List<long> { 0 } });
            data.AnysSectionDatas.Add(new XmlAysSection { iNo = 1, dArea = 1e-2, dIy = 1e-5, dIz = 1e-5, dJ = 2e-5 });
            data.AnysMaterialDatas.Add(new XmlAysMaterial { iNo = 1, dE = 2e11, dG = 8e10 });
            // The element joins nodes 1 and 2 and refers to section 1 and material 1 by their iNo
            // values.
            data.AnysElementDatas.Add(new XmlAysElementBaseData { iNo = 1, iStartPtNo = 1, iEndPtNo = 2, iSectNo = 1, iMatNo = 1 });
            // The load belongs to load case 1, declared next; dFz = -1000 points down.
            data.AnysNodeLoadDatas.Add(new XmlAysLoadNode { iNo = 1, iLoadCaseNo = 1, dFz = -1000 });
            data.AnysLoadCaseDatas.Add(new XmlAysLoadCase { iNo = 1 });
            var input = new XMLAysInputFile();
            input.CheckConfigs.Add(data);
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string inPath = Path.Combine(dir, "calc.in"), outPath = Path.Combine(dir, "calc.out");
            // Serialize must succeed before the server runs, since the job reads this file.
            Assert.True(XMLAysInputFile.Serialize(inPath, input));

            using (new CalculationServer.CalculationServer(Prefix))
            {
                Assert.True(ElvoTec.isConnectionValid());
                Assert.True(ElvoTec.submitCalculationJob(inPath, outPath));
            }
            // Once the server is disposed the ping fails, so the earlier true came from the live
            // server.
            Assert.False(ElvoTec.isConnectionValid());

            XMLAysOutputFile output;
            using (var stream = File.OpenRead(outPath))
            {
                // The output is JSON. Its last displacement result is the tip's, and the expected
                // -8000 / 6e6 m is scaled by 1000, so dUz comes back in millimetres.
                output = (XMLAysOutputFile)new DataContractJsonSerializer(typeof(XMLAysOutputFile)).ReadObject(stream);
            }
            // Tip deflection P·L³/(3EI) = 1.333 mm down.
            Assert.Equal(-1000 * 8 / (3 * 2e11 * 1e-5) * 1000, output.ElementDatas.Single().AysLoadCaseResults.Single().AysDispResults.Last().dUz, 9);
        }

        [Fact]
        public void RefusedJobsReturnFalse()
        {
            // An input file without a frame: the service answers 400.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string inPath = Path.Combine(dir, "calc.in"), outPath = Path.Combine(dir, "calc.out");
            // An empty XMLAysInputFile still serialises, so the refusal comes from the service,
            // not the file.
            Assert.True(XMLAysInputFile.Serialize(inPath, new XMLAysInputFile()));
            Stream output = null;

            using (new CalculationServer.CalculationServer(Prefix))
            {
                Assert.False(ElvoTec.submitCalculationJob(inPath, outPath));
                // The check job takes an open stream and answers through the ref output.
                Assert.False(ElvoTec.submitCheckJob(File.OpenRead(inPath), ref output));
            }
            // A refused calculation job still leaves an output file, and it is empty.
            Assert.Equal("", File.ReadAllText(outPath));
        }
    }
}
