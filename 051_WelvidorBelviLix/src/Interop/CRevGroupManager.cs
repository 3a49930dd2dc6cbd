// BelviLix element and calculation layer (Welvidor.BelviLix): the element groups of a project, kept as XML in a named data storage of the document.
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevGroupManager
    {
        private const string GroupsSetting = "Groups";

        public CRevGroupManager(Document document, string storageName)
        {
            this.document = document;
            this.storageName = storageName;
        }

        public Document document { get; }

        /// <summary>The name of the data storage that holds the groups.</summary>
        public string storageName { get; }

        /// <summary>The groups saved in the document; an empty list when none are.</summary>
        public ElementGroups readGroups()
        {
            var storage = document.DataStorageByName(storageName);
            var xml = storage == null ? null : new CRevElementSettings(storage).value(GroupsSetting);
            return string.IsNullOrEmpty(xml) ? new ElementGroups() : SerializeXmlBase.FromXmlString<ElementGroups>(xml);
        }

        /// <summary>Saves the groups in the document, inside the transaction already open.</summary>
        public void saveGroups(ElementGroups groups)
        {
            var storage = document.DataStorageByName(storageName) ?? DataStorageNames.Create(document, storageName);
            groups.SaveToString(out var xml);
            var settings = new CRevElementSettings(storage);
            settings.setValue(GroupsSetting, xml);
            settings.saveWithoutCommit();
        }

        /// <summary>Fills in the item's element data (name, family, part class, id) from the element with its unique id.</summary>
        public void updateChangingDeviceData(ElementGroupItem item)
        {
            var element = document.GetElement(item.UniqueId);
            if (element == null) return;
            var revElement = new CRevElement(element);
            item.ElementId = element.Id.Value;
            item.ElementName = element.Name;
            item.FamilyName = revElement.Symbol?.FamilyName ?? string.Empty;
            item.PartClassName = CRevUtil.getPartClassName(revElement.PartTypeQpd);
        }
    }
}
