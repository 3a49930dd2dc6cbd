/*
 * Lists the two hit kinds; the @ lets the keyword event serve as a member name.
 */
namespace JaldeMex.EAP.GAConnector
{
    public enum HitType
    {
        @event,
        pageview,
    }
}
