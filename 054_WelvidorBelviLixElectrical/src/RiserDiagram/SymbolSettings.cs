/*
 * Keeps two symbol lookups for drawing. One is keyed by symbol type and throws ArgumentException
 * for a missing type. The other is keyed by device family type id and returns null when the id is
 * unknown. Both setters overwrite any existing entry for the same key.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    /// <summary>
    /// Mapping of symbols by device type to be used when drawing.
    /// </summary>
    public class SymbolSettings
    {
        /// <summary>
        /// The capacity of 3 is only an initial size, so more symbol types can still be added.
        /// </summary>
        private Dictionary<SchematicSymbolType, SchematicSymbol> symbols = new Dictionary<SchematicSymbolType, SchematicSymbol>(3);
        private Dictionary<ElementId, SchematicSymbol> symbolsByProduct = new Dictionary<ElementId, SchematicSymbol>();

        public SchematicSymbol SymbolByType(SchematicSymbolType type)
        {
            if (!symbols.ContainsKey(type))
            {
                throw new ArgumentException("Symbol missing for the given type", "type");
            }
            return symbols[type];
        }

        
        public SchematicSymbol SymbolByProduct(ElementId familySymbolId)
        {
            if (!symbolsByProduct.ContainsKey(familySymbolId))
            {
                return null;
            }
            return symbolsByProduct[familySymbolId];
        }
        

        public void SetSymbol(SchematicSymbol ss)
        {
            symbols[ss.Type] = ss;
        }

        public void AddSymbolByProduct(ElementId familySymbolId, SchematicSymbol ss)
        {
            symbolsByProduct[familySymbolId] = ss;
        }
    }
}
