// Stand-in for the AutoCAD .NET API (host not available here): making a group and putting entities in it.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Group
    {
        public Group()
        {
        }

        public Group(string description, bool selectable)
        {
            Description = description;
            Selectable = selectable;
        }

        public string Description { get; set; }

        public bool Selectable { get; set; }

        public void Append(ObjectIdCollection ids)
        {
            Database?.TransactionManager.TopTransaction?.Touch(this);
            foreach (ObjectId id in ids)
            {
                if (!entityIds.Contains(id))
                {
                    entityIds.Add(id);
                }
            }
        }
    }
}
