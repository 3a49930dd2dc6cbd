namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The add-ins' family parameters; each is found on an element by its name, which is the member's name.
    /// </summary>
    public enum CParamId
    {
        AI_partClassID,
        BELVILIX_PRODUCT_CLASSID,
        PCMCQpdPartTypesCommon_PCMCQpdPartType_KeyInDescriptor_Int,
        IgsPartClassId,
        BasePoint,
        ClassParameter,
        DBMbelviLixObjectType,
        DBMbelviLixPlugInVersion,
        DBRconnectionAngle,
        DBRconnectionHeightFromFloor,
        DBRconnectionProtocolText,
        DBRconnectionRadialAngle,
        DBRgenericModelModelsInPart,
        DBRtypeArticleNumber,
        DBRtypeQuotePrice,
        DBRtypeVolumePricing,
        PartType,
        kPartClass,
        PRODUCT_CHANGE_COUNTER,
        PRODUCT_FAMILY_INDEX,
        PRODUCT_PROJECT_DATA
    }
}
