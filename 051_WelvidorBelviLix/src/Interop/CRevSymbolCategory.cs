// BelviLix element and calculation layer (Welvidor.BelviLix): a group of user symbols and the range of symbol ids it holds.
namespace Welvidor.BelviLix
{
    public partial class CRevSymbolCategory
    {
        public enum GroupType
        {
            ProductSymbols,
            SldSchematics,
            SldSymbols,
            Schematics
        }

        public CRevSymbolCategory(GroupType type, string name, int firstId, int lastId)
        {
            this.type = type;
            this.name = name;
            this.firstId = firstId;
            this.lastId = lastId;
        }

        public GroupType type { get; }

        public string name { get; }

        public int firstId { get; }

        public int lastId { get; }

        /// <summary>Whether the symbol id falls in the group's range.</summary>
        public bool contains(int symbolId) => symbolId >= firstId && symbolId <= lastId;
    }
}
