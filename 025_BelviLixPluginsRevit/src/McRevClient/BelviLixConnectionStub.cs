namespace BelviLix.Plugins.McRevClient
{
    public class BelviLixConnectionStub
    {
    }
}
