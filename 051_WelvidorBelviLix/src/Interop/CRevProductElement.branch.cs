// BelviLix element and calculation layer (Welvidor.BelviLix): a fitting's bend angle, the product it is, and its size lock.
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevProductElement
    {
        /// <summary>Sets the fitting's angle between its ends (radians), its family's "Angle" parameter.</summary>
        public bool setConnectorAngle(double angle) => element.LookupParameter("Angle")?.Set(angle) ?? false;

        /// <summary>The product the element's type is: a component for a duct or pipe accessory; null without a family type.</summary>
        public CRevProduct product => Symbol == null ? null : isAccessory() ? new CRevComponent(Symbol) : CRevProduct.create(Symbol);

        /// <summary>The lock that keeps sizing from changing the element (0: unlocked).</summary>
        public int sizeLock
        {
            get
            {
                int value = 0;
                Parameters.tryGetValue(CSharedParamId.MC_INSTANCE_ADJUSTMENT_LOCK, ref value);
                return value;
            }
            set => Parameters.setValue(CSharedParamId.MC_INSTANCE_ADJUSTMENT_LOCK, value);
        }
    }
}
