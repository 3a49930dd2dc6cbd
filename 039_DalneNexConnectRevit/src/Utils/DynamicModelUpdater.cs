/*
 * Collects family instances of one category as they are added to a document, using Revit's dynamic
 * updater framework. Register registers this updater inside its own transaction and then installs
 * a single addition trigger. Revit then calls Execute, which appends the new elements to a private
 * list, and GetCollectedElements returns those that are still valid. UnRegister removes the
 * updater by its id.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneNex.Connect.Revit.Utils
{
    public class DynamicModelUpdater : IUpdater
    {
        private readonly UpdaterId updaterId;
        private readonly List<Element> elements;

        public DynamicModelUpdater(AddInId addInId)
        {
            // A fresh GUID per instance, so each updater object registers separately.
            updaterId = new UpdaterId(addInId, Guid.NewGuid());
            elements = new List<Element>();
        }

        public void Register(Document doc, BuiltInCategory category)
        {
            using (Transaction transaction = new Transaction(doc, "Dynamic model updater registering"))
            {
                transaction.Start();
                if (!UpdaterRegistry.IsUpdaterRegistered(updaterId))
                {
                    UpdaterRegistry.RegisterUpdater(this, doc);
                }
                transaction.Commit();
            }

            // Runs after the registration transaction has committed and replaces any earlier
            // trigger.
            AddTriggerForUpdater(doc, typeof(FamilyInstance), category);
        }

        public void UnRegister()
        {
            UpdaterRegistry.UnregisterUpdater(updaterId);
        }

        public List<Element> GetCollectedElements()
        {
            // Elements deleted or undone after being collected are no longer valid objects, so
            // they are filtered out here, though they stay in the list.
            return elements.Where(element => element.IsValidObject).ToList();
        }

        public void AddTriggerForUpdater(Document doc, System.Type type, BuiltInCategory category)
        {
            // Removing all triggers first keeps exactly one filter active: instances of the given
            // type and category in doc, firing on additions only.
            UpdaterRegistry.RemoveAllTriggers(updaterId);

            ElementClassFilter instanceFilter = new ElementClassFilter(type);
            ElementCategoryFilter categoryFilter = new ElementCategoryFilter(category);

            LogicalAndFilter filter = new LogicalAndFilter(instanceFilter, categoryFilter);

            UpdaterRegistry.AddTrigger(updaterId, doc, filter, Element.GetChangeTypeElementAddition());
        }

        public void Execute(UpdaterData data)
        {
            Document doc = data.GetDocument();
            ICollection<ElementId> added = data.GetAddedElementIds();
            foreach (ElementId id in added)
            {
                elements.Add(doc.GetElement(id));
            }
        }

        public UpdaterId GetUpdaterId()
        {
            return updaterId;
        }

        public ChangePriority GetChangePriority()
        {
            return ChangePriority.MEPAccessoriesFittingsSegmentsWires;
        }

        public string GetUpdaterName()
        {
            return "BelviLix Connect Dynamic Model Updater";
        }

        public string GetAdditionalInformation()
        {
            return "Collects the installed elements (family instances) according to filter definition";
        }
    }
}
