/*
 * A NetLoad whose Code override returns the same "AA".
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [System.Serializable()]
    public class NetSocket : NetLoad
    {
        public override string Code
        {
            get { return "AA"; }
        }
    }
}
