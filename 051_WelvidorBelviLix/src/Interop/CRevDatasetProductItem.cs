// BelviLix element and calculation layer (Welvidor.BelviLix): an item of the dataset's product tree: a product not yet in the project, named by its family file and type.
using System.IO;

namespace Welvidor.BelviLix
{
    public class CRevDatasetProductItem : CRevProjectItem
    {
        public CRevDatasetProductItem(long id, string familyPath, string typeName) : base(id, typeName)
        {
            this.familyPath = familyPath;
            this.typeName = typeName;
        }

        public string familyPath { get; }

        public string familyName => Path.GetFileNameWithoutExtension(familyPath);

        public string typeName { get; }
    }
}
