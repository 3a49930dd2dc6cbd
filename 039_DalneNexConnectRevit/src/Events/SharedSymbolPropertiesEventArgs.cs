/*
 * Event data for a family symbol, carrying a list that handlers fill with its shared properties.
 * Each SymbolProperty pairs a name and a type id with an optional value.
 */
using Autodesk.Revit.DB;
using DalneNex.Connect.Revit.Data.Symbol;
using System;
using System.Collections.Generic;

namespace DalneNex.Connect.Revit.Events
{
    public class SymbolCreatedEventArgs : EventArgs
    {
        public SymbolCreatedEventArgs(Document document, FamilySymbol familySymbol)
        {
            // The list starts empty and has no setter, so subscribers add to this same instance.
            SymbolSharedProperties = new List<SymbolProperty>();
            Document = document;
            FamilySymbol = familySymbol;
        }

        public List<SymbolProperty> SymbolSharedProperties { get; }
        public Document Document { get; set; }
        public FamilySymbol FamilySymbol { get; set; }
    }

    public class SymbolProperty
    {
        public string Name { get; set; }
        public ForgeTypeId Type { get; set; }
        public SymbolPropertyValueBase Value { get; set; }
        /// <summary>
        /// This is false when no value object is attached, or when the attached one reports no
        /// value.
        /// </summary>
        public bool HasValue => Value != null && Value.HasValue;

    }
}
