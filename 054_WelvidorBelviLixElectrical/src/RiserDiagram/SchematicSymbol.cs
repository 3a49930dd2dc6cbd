namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    using Autodesk.Revit.DB;

    /// <summary>
    /// The two dimensional family symbol drawn for one kind of diagram item.
    /// </summary>
    public class SchematicSymbol
    {
        public SchematicSymbol(FamilySymbol familySymbol, SchematicSymbolType type)
        {
            FamilySymbol = familySymbol;
            Type = type;
        }

        public FamilySymbol FamilySymbol { get; }

        public SchematicSymbolType Type { get; }
    }
}
