// BelviLix element and calculation layer (Welvidor.BelviLix): an updater that watches the curves of one category added while a tool runs.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveUpdater : CRevUpdater
    {
        private readonly BuiltInCategory m_category;

        /// <summary>An updater for the curves of the category; applyCurveData tells whether the tool's curve settings are written to the curves added.</summary>
        public CRevCurveUpdater(BuiltInCategory category, UpdaterId id, bool applyCurveData) : base(id)
        {
            m_category = category;
            this.applyCurveData = applyCurveData;
        }

        public bool applyCurveData { get; }

        /// <summary>Registers the updater for the document, triggered by every curve of the category added.</summary>
        public override void registerUpdater(Document document)
        {
            if (UpdaterRegistry.IsUpdaterRegistered(GetUpdaterId())) return;
            UpdaterRegistry.RegisterUpdater(this, document);
            UpdaterRegistry.AddTrigger(GetUpdaterId(), document, new ElementCategoryFilter(m_category), Element.GetChangeTypeElementAddition());
        }
    }
}
