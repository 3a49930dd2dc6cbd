using System.Windows.Forms;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork
{
    /// <summary>
    /// Event delegate.
    /// </summary>
    /// <param name="m"> Message. </param>
    public delegate bool EventMessageFilterDelegate(Message m);
}
