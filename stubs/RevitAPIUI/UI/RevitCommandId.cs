// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.RevitCommandId, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.UI
{
    public class RevitCommandId
    {
        private RevitCommandId(string name, int id) { Name = name; Id = id; }
        public string Name { get; }
        public int Id { get; }
        public bool CanHaveBinding => true;
        public bool HasBinding => false;
        public static RevitCommandId LookupPostableCommandId(PostableCommand postableCommand) => new RevitCommandId(postableCommand.ToString(), (int)postableCommand);
        /// <summary>
        /// Any name yields an id here; Revit returns null for unknown command names.
        /// </summary>
        public static RevitCommandId LookupCommandId(string name) => new RevitCommandId(name, name.GetHashCode());
    }
}
