// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DefinitionFile, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class DefinitionFile : APIObject
    {
        // The shared-parameter file: tab-separated GROUP and PARAM lines, as the add-ins write it.
        internal string path;
        public string Filename => path;
        public DefinitionGroups Groups { get; } = new DefinitionGroups();
        internal static DefinitionFile Load(string path)
        {
            var file = new DefinitionFile { path = path };
            if (!System.IO.File.Exists(path)) return null;
            var groups = new Dictionary<string, DefinitionGroup>();
            foreach (var line in System.IO.File.ReadAllLines(path))
            {
                var f = line.Split('\t');
                if (f[0] == "GROUP" && f.Length >= 3) groups[f[1]] = file.Groups.Create(f[2]);
                else if (f[0] == "PARAM" && f.Length >= 6 && groups.TryGetValue(f[5], out var g))
                    ((Definitions)g.Definitions).Add(new ExternalDefinition(f[2], new Guid(f[1]), g) { dataType = new ForgeTypeId(f[3]) });
            }
            return file;
        }
        internal void Save()
        {
            var lines = new List<string> { "# This is a Revit shared parameter file.", "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME" };
            int i = 1; var ids = new Dictionary<DefinitionGroup, int>();
            foreach (DefinitionGroup g in Groups) { ids[g] = i; lines.Add("GROUP\t" + i++ + "\t" + g.Name); }
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE");
            foreach (DefinitionGroup g in Groups)
                foreach (ExternalDefinition d in g.Definitions) lines.Add("PARAM\t" + d.GUID + "\t" + d.Name + "\t" + d.GetDataType().TypeId + "\t\t" + ids[g] + "\t1\t" + d.Description + "\t1");
            if (!string.IsNullOrEmpty(path)) System.IO.File.WriteAllLines(path, lines);
        }
    }
}
