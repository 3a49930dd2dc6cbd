// BelviLix element and calculation layer (Welvidor.BelviLix): the dataset data a document carries, in its extensible-storage entities.
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.BelviLix
{
    public class CRevDatasetSource
    {
        private readonly Document m_document;

        public CRevDatasetSource(Document document)
        {
            m_document = document;
        }

        /// <summary>The size in bytes of the string data the document's elements keep in extensible storage.</summary>
        public double calculateSize()
        {
            if (m_document == null)
                return 0;
            long bytes = 0;
            foreach (Element element in new FilteredElementCollector(m_document).WhereElementIsNotElementType().ToElements())
            {
                foreach (var guid in element.GetEntitySchemaGuids())
                {
                    Schema schema = Schema.Lookup(guid);
                    if (schema == null)
                        continue;
                    Entity entity = element.GetEntity(schema);
                    foreach (Field field in schema.ListFields().Where(f => f.ContainerType == ContainerType.Simple && f.ValueType == typeof(string)))
                        bytes += Encoding.UTF8.GetByteCount(entity.Get<string>(field) ?? string.Empty);
                }
            }
            return bytes;
        }
    }
}
