// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.Notifying
{
    using System;

    public enum MessageType { Network, Panelboard, Switchboard }
}
