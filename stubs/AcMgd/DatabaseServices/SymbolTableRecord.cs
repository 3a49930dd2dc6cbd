// Stand-in for the AutoCAD .NET API (host not available here): a named record of a symbol table.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class SymbolTableRecord : DBObject
    {
        private string name = "";

        public string Name
        {
            get => name;
            set { Database?.TransactionManager.TopTransaction?.Touch(this); name = value; }
        }
    }
}
