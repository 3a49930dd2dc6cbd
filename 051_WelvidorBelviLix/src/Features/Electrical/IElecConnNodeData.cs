using System.Drawing;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// What a connection node and a node of the catalogue share: its names, codes, system and
    /// symbol.
    /// </summary>
    public interface IElecConnNodeData
    {
        string Name { get; set; }

        string RfaName { get; set; }

        string UserCode { get; set; }

        string Description { get; set; }

        string DefaultSystem { get; set; }

        Category Category { get; set; }

        MEPSystemClassification SystemClassification { get; set; }

        string SymbolId { get; set; }

        Image SymbolImage { get; set; }
    }
}
