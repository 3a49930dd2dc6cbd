/*
 * Builds the analysis input for one 2 m beam and runs it through AnalysisExchange. Input sets the
 * nodes, section, material, element and one load case; callers then add loads and may change
 * values. Run writes the input file into a folder, runs the analysis there and reads back the JSON
 * output.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using Xunit;

namespace CalculateDataConvert.Tests
{
    /// <summary>
    /// One 2 m element along X (units N, m) with E = 2e11, A = 1e-2, Iy = Iz = 1e-5 and no shear
    /// deformation, one load case; node 1 at the origin, node 2 at x = 2.
    /// </summary>
    internal static class Beam
    {
        public const double E = 2e11, I = 1e-5, L = 2;

        /// <summary>
        /// fixedEnd and supportedEnd set the support flags of nodes 1 and 2; jointValue goes to
        /// both element ends, 0 for the cantilever and 1 for the hinged span.
        /// </summary>
        public static XMLAysInputData Input(bool fixedEnd, bool supportedEnd, double jointValue)
        {
            var data = new XMLAysInputData();
            data.AnysNodeDatas.Add(new XmlAysNodeBaseData { iNo = 1, dX = 0, bSupport = fixedEnd });
            data.AnysNodeDatas.Add(new XmlAysNodeBaseData { iNo = 2, dX = L, bSupport = supportedEnd });
            data.AnysSectionDatas.Add(new XmlAysSection { iNo = 1, dArea = 1e-2, dIy = I, dIz = I, dJ = 2e-5 });
            data.AnysMaterialDatas.Add(new XmlAysMaterial { iNo = 1, dE = E, dG = 8e10 });
            // The element's load index list starts empty, so callers add the indexes of the
            // element loads they attach.
            data.AnysElementDatas.Add(new XmlAysElementBaseData
            {
                iNo = 1, iStartPtNo = 1, iEndPtNo = 2, iSectNo = 1, iMatNo = 1, dJointI = jointValue, dJointJ = jointValue,
                AysLoadIndexList = new List<long>(),
            });
            // Load case 1 is the case every load in the tests names.
            data.AnysLoadCaseDatas.Add(new XmlAysLoadCase { iNo = 1 });
            return data;
        }

        public static XMLAysOutputFile Run(XMLAysInputData data, string dir)
        {
            var input = new XMLAysInputFile();
            input.CheckConfigs.Add(data);
            Directory.CreateDirectory(dir);
            // Serialize reports success as a bool, and the input file must be in the folder before
            // Execute runs there.
            Assert.True(XMLAysInputFile.Serialize(dir + XMLAysInputFile.FileName(), input));
            Assert.True(AnalysisExchange.Execute(dir, dir));
            using (var stream = File.OpenRead(dir + XMLAysOutputFile.FileName()))
            {
                return (XMLAysOutputFile)new DataContractJsonSerializer(typeof(XMLAysOutputFile)).ReadObject(stream);
            }
        }

        public static string TempDir()
        {
            // The trailing separator lets callers append file names directly.
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
        }
    }
}
