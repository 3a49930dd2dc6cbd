// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): ids of the layer's own texts, asked for with their default texts.
namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>
    /// The text ids run without gaps from 90001 to 90027. Each value must stay unique, because a
    /// duplicated number would make two names ask for the same text.
    /// </summary>
    public enum CommonTxtId
    {
        /// <summary>
        /// None, CTI_NULL, Undefined and kDefaultStr share the value 0. They compare equal, cannot
        /// be separate case labels in one switch, and Enum.ToString of 0 gives only one of these
        /// names.
        /// </summary>
        None = 0,
        CTI_NULL = None,
        Undefined = None,
        kDefaultStr = None,
        CanOnlyBeUsedIfWorkPlaneIsSet = 90001,
        ClassificationShParamsUpdated = 90002,
        FireHydrantToDesignAreasMultipleSystems = 90003,
        FireHydrantToDesignAreasNoDesignAreasFound = 90004,
        FireHydrantToDesignAreasSelectFireHydrants = 90005,
        FireHydrantToDesignAreasSystemInfoNotValid = 90006,
        GasDiversityTransaction = 90007,
        GasDiversityTxt = 90008,
        GenDistBox_NoLevel = 90009,
        GenMhRectInstallInvalidTemplateRfa = 90010,
        GenMhRectPickPosition = 90011,
        GenMhRectTemplateNotFound = 90012,
        GenMhRectTransaction = 90013,
        GenMhRectUpdateSelect = 90014,
        HOST_ERROR_TITLE = 90015,
        IDS_ConnSwapPick = 90016,
        IDS_DispchConnError = 90017,
        IDS_NUM_ELEMS_NOT_UPDATED = 90018,
        IDS_NUM_ELEMS_UPDATED = 90019,
        IDS_SwapConnectors = 90020,
        IDS_SystemTypeUpdateFailed = 90021,
        NoneTxt = 90022,
        SystemTypeManager = 90023,
        SystemTypeModified = 90024,
        SystemTypeModifying = 90025,
        TxtInviewSpaceTxtId = 90026,
        Valx = 90027,
    }
}
