/*
 * Ribbon button data that carries its own connection settings: each button starts with a fresh
 * ConnectionSettings holding the defaults, and ConnInfo hands that same object to the common base
 * class.
 */
using System.Collections.Generic;
using DalneNex.Connect.Common;
using DalneNex.Connect.Revit.Enums;
using RenriRix;
using RenriRix.Data;

namespace DalneNex.Connect.Revit
{
    public class RevitButton : Button
    {
        public RevitButton() : base() { this.ConnSettings = new ConnectionSettings(); }

        public ConnectionSettings ConnSettings { get; set; }

        public override DalneNexConnectionInfo ConnInfo { get { return ConnSettings; } }

        /// <summary>The part classes whose products this button inserts; none means any.</summary>
        public List<PartProperty> PartProperties { get; set; } = new List<PartProperty>();
    }
}
