// BelviLix element and calculation layer (Welvidor.BelviLix): the domestic water device groups, kept in the document's data storage.
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevDomesticWaterDeviceGroupMngr
    {
        private const string GroupsSetting = "Groups";

        public Document document => m_document;

        private readonly Document m_document;

        private readonly string m_storageName;

        public CRevDomesticWaterDeviceGroupMngr(Document document)
            : this(document, DataStorageNames.DomWaterDeviceGroups)
        {
        }

        protected CRevDomesticWaterDeviceGroupMngr(Document document, string storageName)
        {
            m_document = document;
            m_storageName = storageName;
        }

        /// <summary>The groups saved in the document; an empty list when none are.</summary>
        public DomesticWaterDeviceGroups readGroups()
        {
            var storage = m_document.DataStorageByName(m_storageName);
            var xml = storage == null ? null : new CRevElementSettings(storage).value(GroupsSetting);
            return string.IsNullOrEmpty(xml) ? new DomesticWaterDeviceGroups() : SerializeXmlBase.FromXmlString<DomesticWaterDeviceGroups>(xml);
        }

        /// <summary>Saves the groups in the document, inside the transaction already open.</summary>
        public void saveGroups(DomesticWaterDeviceGroups groups)
        {
            var storage = m_document.DataStorageByName(m_storageName) ?? DataStorageNames.Create(m_document, m_storageName);
            groups.SaveToString(out var xml);
            var settings = new CRevElementSettings(storage);
            settings.setValue(GroupsSetting, xml);
            settings.saveWithoutCommit();
        }
    }
}
