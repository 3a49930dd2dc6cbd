/*
 * Sets the default view discipline for each install command as a fixed override: mechanical for
 * ventilation, plumbing for piping and electrical for electrical products.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Install
{
    public partial class CExtVentilationProductInstall
    {
        protected override ViewDiscipline defaultDiscipline => ViewDiscipline.Mechanical;
    }

    public partial class CExtPipingProductInstall
    {
        protected override ViewDiscipline defaultDiscipline => ViewDiscipline.Plumbing;
    }

    public partial class CExtElectricalProductInstall
    {
        protected override ViewDiscipline defaultDiscipline => ViewDiscipline.Electrical;
    }
}
