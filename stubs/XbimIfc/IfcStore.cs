// Stand-in for the IFC model library (Xbim.Ifc, not served): opens an IFC file in its STEP text form, and
// refuses a file that is not one. Its entity instances are read by label (StepReader); no typed model is built.
using System;
using System.Collections.Generic;
using System.IO;

namespace Xbim.Ifc
{
    public class IfcStore : IDisposable
    {
        private const string StepHeader = "ISO-10303-21;";

        public string FileName { get; private set; }

        /// <summary>The file's entity instances by label.</summary>
        public IReadOnlyDictionary<int, IfcEntity> Instances { get; private set; }

        private IfcStore(string fileName, Dictionary<int, IfcEntity> instances)
        {
            FileName = fileName;
            Instances = instances;
        }

        /// <summary>Opens the file; throws when it is missing or does not start with the STEP header.</summary>
        public static IfcStore Open(string path)
        {
            using (var reader = new StreamReader(path))
            {
                string first = reader.ReadLine();
                if (first == null || !first.Trim().StartsWith(StepHeader, StringComparison.Ordinal))
                {
                    throw new InvalidDataException(path + " is not an IFC (STEP) file.");
                }
                return new IfcStore(path, StepReader.Read(reader));
            }
        }

        public void Dispose()
        {
        }
    }
}
