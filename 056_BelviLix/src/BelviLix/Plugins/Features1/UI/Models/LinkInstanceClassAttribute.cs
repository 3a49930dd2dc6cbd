/*
 * Attaches to an item class a Revit category or list of categories, titles, a style name, and a
 * monitor flag that defaults to true.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace BelviLix.Plugins.Features1.UI.Models
{
    [AttributeUsage(AttributeTargets.Class)]
    public class LinkInstanceClassAttribute : Attribute
    {
        public BuiltInCategory Catecgory { get; set; }

        public string Title { get; set; }

        public bool IsHaveMonitor { get; set; } = true;

        public List<BuiltInCategory> Catecgorys { get; set; }

        public string StyleName { get; set; }

        public string GridTitle { get; set; }
    }
}
