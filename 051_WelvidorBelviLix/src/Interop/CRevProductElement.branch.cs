// BelviLix element and calculation layer (Welvidor.BelviLix): a fitting's bend angle.
namespace Welvidor.BelviLix
{
    public partial class CRevProductElement
    {
        /// <summary>Sets the fitting's angle between its ends (radians), its family's "Angle" parameter.</summary>
        public bool setConnectorAngle(double angle) => element.LookupParameter("Angle")?.Set(angle) ?? false;
    }
}
