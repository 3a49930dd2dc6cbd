using System;

namespace BelviLix.Plugins.Revit
{
    /// <summary>A pressure loss method registered with one of Revit's loss services: its server id and name.</summary>
    public class LossMethod
    {
        public Guid id { get; set; }

        public string name { get; set; }
    }
}
