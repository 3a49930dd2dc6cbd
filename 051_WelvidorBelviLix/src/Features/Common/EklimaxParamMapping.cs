/*
 * Pairs an Eklimax parameter id from serialized data with the Revit parameter its value maps to.
 * Each constructor fixes `ParamIdType` as a shared parameter id, a built-in parameter, or a
 * default mapping. For the default mapping, `ParamId` is not read from storage for the ids listed
 * in its switch. Instead it is derived from `XMLParamId` each time it is read.
 */
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Features.Common
{
    public class EklimaxParamMapping
    {
        /// <summary>
        /// Maps to an explicit shared parameter. `ParamId` then returns exactly the stored value,
        /// because the switch in its getter applies only to `DefaultParam`.
        /// </summary>
        public EklimaxParamMapping(BelviLix.Common.Data.Serialization.EklimaxParameterId xmlId, CSharedParamId paramId)
        {
            XMLParamId = xmlId;
            ParamId = paramId;
            ParamIdType = ParamNameType.SharedparamId;
        }

        /// <summary>
        /// Maps to a built-in Revit parameter. The `ParamId` backing field is not assigned here, so
        /// `ParamId` returns its default value unless it is set later.
        /// </summary>
        public EklimaxParamMapping(BelviLix.Common.Data.Serialization.EklimaxParameterId xmlId, Autodesk.Revit.DB.BuiltInParameter paramId)
        {
            XMLParamId = xmlId;
            BIParameterId = paramId;
            ParamIdType = ParamNameType.BuiltInParameterId;
        }

        /// <summary>
        /// Default mapping: `ParamId` is computed from `xmlId` by the switch in its getter, so no
        /// target id is passed.
        /// </summary>
        public EklimaxParamMapping(BelviLix.Common.Data.Serialization.EklimaxParameterId xmlId)
        {
            XMLParamId = xmlId;
            ParamIdType = ParamNameType.DefaultParam;
        }

        public BelviLix.Common.Data.Serialization.EklimaxParameterId XMLParamId { get; set; }

        public ParamNameType ParamIdType { get; set; }

        public Autodesk.Revit.DB.BuiltInParameter BIParameterId { get; set; }

        /// <summary>
        /// When `ParamIdType` is `DefaultParam`, the getter returns a fixed shared id for every
        /// Eklimax id listed in the switch. A value assigned through the setter is ignored for
        /// those ids. For example, `XMLParamId = HangerSize` yields `CSharedParamId.HangerSize`.
        /// Ids outside the switch fall through to the stored field, and so does every id when the
        /// type is `SharedparamId` or `BuiltInParameterId`.
        /// </summary>
        public CSharedParamId ParamId
        {
            get
            {
                if(ParamIdType == ParamNameType.DefaultParam)
                {
                    switch (XMLParamId)
                    {
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.HangerManufacturer:
                            return CSharedParamId.HangerManufacturer;
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.HangerSymbol:
                            return CSharedParamId.HangerSymbol;
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.HangerSize:
                            return CSharedParamId.HangerSize;
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.HangerLength:
                            return CSharedParamId.HangerLength;
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.pipeHangerSuspensionType:
                            return CSharedParamId.pipeHangerSuspensionType;
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.HangerRequired:
                            return CSharedParamId.HangerRequired;
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.HangerSpacingSize:
                            return CSharedParamId.HangerSpacingSize;
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.HangerType:
                            return CSharedParamId.HangerType;
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.HeatingInsulation_material:
                            return CSharedParamId.HeatingInsulation_material;
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.HeatingInsulation_heatLoss:
                            return CSharedParamId.HeatingInsulation_heatLoss;
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.HeatingInsulation_symbol:
                            return CSharedParamId.HeatingInsulation_symbol;
                        // Three Eklimax ids collapse onto the single `ConstructionInfo` shared
                        // parameter. Mapping back from `ParamId` alone therefore cannot tell
                        // ceiling, crosswall and wall data apart.
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.CeilingInfo:
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.CrosswallInfo:
                        case BelviLix.Common.Data.Serialization.EklimaxParameterId.WallInfo:
                            return CSharedParamId.ConstructionInfo;
                    }
                }

                return sparamId;
            }
            set
            {
                sparamId = value;
            }
        }

        /// <summary>
        /// Backing store for `ParamId`. It is read only when the default switch does not produce a
        /// value.
        /// </summary>
        CSharedParamId sparamId;
    }
}
