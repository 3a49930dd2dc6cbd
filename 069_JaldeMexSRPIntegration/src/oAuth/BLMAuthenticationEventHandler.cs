/*
 * Event-handler delegate signature that passes a sender and BLMAuthenticationEventArgs to
 * subscribers.
 */
#region Using Directives
using JaldeMex.SRP.Integration.oAuth.Models;

#endregion Using Directives

namespace JaldeMex.SRP.Integration.oAuth
{
    public delegate void BLMAuthenticationEventHandler(object sender, BLMAuthenticationEventArgs e);
}
