// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ProjectInfo, written from the add-ins' calls.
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
    public class ProjectInfo : Element
    {
        internal ProjectInfo() { }
        public string Number { get; set; } = "";
        public string ClientName { get; set; } = "";
        public string Address { get; set; } = "";
        public string Status { get; set; } = "";
        public string IssueDate { get; set; } = "";
        public string BuildingName { get; set; } = "";
        public string Author { get; set; } = "";
        public string OrganizationName { get; set; } = "";
    }
}
