using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views.Windows
{
    /// <summary>
    /// The report of an electrical network import: the panels read and what changed; OK commits
    /// the import.
    /// </summary>
    public class ElectricalImport : WindowBase
    {
    }
}
