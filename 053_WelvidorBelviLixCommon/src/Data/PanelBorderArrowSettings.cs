/*
 * Stores a group id and the element ids of two panels in a Revit element's extensible storage,
 * using the same element-settings schema as the other settings classes and a distinct key for each
 * value.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// captures data for analytical sheet symbols
    /// from wireless panels
    /// </summary>
    public class PanelBorderArrowSettings : ElementSettings
    {
        /// <summary>
        /// Uses the same schema id as ElecConnNodeSettings, so only the key strings below keep
        /// these values apart from other settings written to that entry.
        /// </summary>
        public PanelBorderArrowSettings(Autodesk.Revit.DB.Element instance) : base(instance, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings))
        {
        }

        /// <summary>
        /// group id
        /// </summary>
        public string GroupId
        {
            get { return GetValue("GroupId"); }
            set { SetValue("GroupId", value); }
        }

        /// <summary>
        /// neighbor ID1
        /// </summary>
        public string PrimaryPanelElementId
        {
            get { return GetValue("PrimaryPanelElementId"); }
            set { SetValue("PrimaryPanelElementId", value); }
        }

        /// <summary>
        /// neighbor ID2
        /// </summary>
        public string SecondaryPanelElementId
        {
            get { return GetValue("SecondaryPanelElementId"); }
            set { SetValue("SecondaryPanelElementId", value); }
        }
    }
}
