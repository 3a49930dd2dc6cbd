/*
 * Contract through which a host is handed a UserControl to hold.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Interfaces
{
    public interface IRevUserControlHost
    {
        void SetUserControl(UserControl userControl);
    }
}
