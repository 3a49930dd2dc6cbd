// BelviLix element and calculation layer (Welvidor.BelviLix): a Revit updater the add-in registers, with its triggers; it keeps the ids of the elements added while it runs.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevUpdater : IUpdater
    {
        public enum CRevChangeTypeFlag
        {
            CRevChangeTypeAdded = 0,
            added = CRevChangeTypeAdded,
            CRevChangeTypeDeleted = 1,
            deleted = CRevChangeTypeDeleted,
            CRevChangeTypeAny = 2,
            any = CRevChangeTypeAny,
        }

        private readonly UpdaterId m_id;

        public CRevUpdater(UpdaterId id)
        {
            m_id = id;
        }

        /// <summary>An updater of the add-in whose id is made from the updater's name, the same in every session.</summary>
        public CRevUpdater(AddInId addInId)
        {
            using (var md5 = MD5.Create())
            {
                m_id = new UpdaterId(addInId, new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(GetUpdaterName()))));
            }
        }

        /// <summary>The elements added since the updater was registered.</summary>
        public List<ElementId> addedElementIds { get; } = new List<ElementId>();

        public virtual void registerUpdater()
        {
            if (!UpdaterRegistry.IsUpdaterRegistered(m_id)) UpdaterRegistry.RegisterUpdater(this);
        }

        public void unRegisterUpdater()
        {
            if (UpdaterRegistry.IsUpdaterRegistered(m_id)) UpdaterRegistry.UnregisterUpdater(m_id);
        }

        public void addTrigger(ElementFilter filter, CRevChangeTypeFlag change)
        {
            var type = change == CRevChangeTypeFlag.CRevChangeTypeAdded ? Element.GetChangeTypeElementAddition()
                : change == CRevChangeTypeFlag.CRevChangeTypeDeleted ? Element.GetChangeTypeElementDeletion()
                : Element.GetChangeTypeAny();
            UpdaterRegistry.AddTrigger(m_id, filter, type);
        }

        public void removeAllTriggers() => UpdaterRegistry.RemoveAllTriggers(m_id);

        public virtual void Execute(UpdaterData data) => addedElementIds.AddRange(data.GetAddedElementIds());

        public UpdaterId GetUpdaterId() => m_id;

        public virtual ChangePriority GetChangePriority() => ChangePriority.MEPAccessoriesFittingsSegmentsWires;

        public virtual string GetUpdaterName() => "BelviLix for Revit updater";

        public virtual string GetAdditionalInformation() => string.Empty;
    }
}
