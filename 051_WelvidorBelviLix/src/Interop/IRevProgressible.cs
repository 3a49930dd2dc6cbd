// BelviLix element and calculation layer (Welvidor.BelviLix): a task that reports its progress by events. No code here subscribes to them, so it names none.
namespace Welvidor.BelviLix
{
    public interface IRevProgressible
    {
    }
}
