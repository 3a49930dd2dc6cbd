/*
 * Describes one electrical-network parameter. It records the host category, group, operation and
 * name, and where the value lives: a Revit built-in parameter or a shared parameter id, plus an
 * optional unit. Two constructor pairs choose the source. The overloads that take a unit first
 * chain to the matching unit-less constructor and then set Unit. All setters are private, so an
 * item is fixed once built.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Electrical.ElectricalNetwork
{
    public class ElecNWParamConfigItem
    {
        public ElecNWParamConfigItem(BuiltInCategory hostElementCategory, ElecNWParamGroup paramGroup, ElecNWParamOperation operation, string name, BuiltInParameter builtInParamId, ForgeTypeId unit)
            : this(hostElementCategory, paramGroup, operation, name, builtInParamId)
        {
            // The chained constructor runs first and sets Unit to null, so this assignment must
            // come after it to take effect.
            Unit = unit;
        }

        public ElecNWParamConfigItem(BuiltInCategory hostElementCategory, ElecNWParamGroup paramGroup, ElecNWParamOperation operation, string name, BuiltInParameter builtInParamId)
        {
            HostElementCategory = hostElementCategory;
            ParamGroup = paramGroup;
            Operation = operation;
            Name = name;
            BuiltInParamId = builtInParamId;
            // Storing CSharedParameter_General here marks the item as built-in, which makes
            // IsSharedParam false.
            SharedParamId = CSharedParamId.CSharedParameter_General;
            IsInstance = true;
            Unit = null;
        }

        public ElecNWParamConfigItem(BuiltInCategory hostElementCategory, ElecNWParamGroup paramGroup, ElecNWParamOperation operation, string name, CSharedParamId sharedParamId, ForgeTypeId unit)
            : this(hostElementCategory, paramGroup, operation, name, sharedParamId)
        {
            Unit = unit;
        }

        public ElecNWParamConfigItem(BuiltInCategory hostElementCategory, ElecNWParamGroup paramGroup, ElecNWParamOperation operation, string name, CSharedParamId sharedParamId)
        {
            HostElementCategory = hostElementCategory;
            ParamGroup = paramGroup;
            Operation = operation;
            Name = name;
            // INVALID signals that no built-in parameter backs this item.
            BuiltInParamId = BuiltInParameter.INVALID;
            SharedParamId = sharedParamId;
            IsInstance = true;
            Unit = null;            
        }        

        public BuiltInCategory HostElementCategory { get; private set; }
        public ElecNWParamGroup ParamGroup { get; private set; }
        public ElecNWParamOperation Operation { get; private set; }
        public string Name { get; private set; }
        public BuiltInParameter BuiltInParamId { get; private set; }
        public CSharedParamId SharedParamId { get; private set; }
        /// <summary>
        /// Depends only on SharedParamId. If CSharedParameter_General is passed to a
        /// shared-parameter constructor, this gives false while BuiltInParamId stays INVALID.
        /// </summary>
        public bool IsSharedParam => SharedParamId != CSharedParamId.CSharedParameter_General;
        /// <summary>
        /// Every constructor shown sets this to true.
        /// </summary>
        public bool IsInstance { get; private set; }
        public ForgeTypeId Unit { get; private set; }
    }
}
