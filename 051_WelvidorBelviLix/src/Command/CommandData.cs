namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// What a direct command (IDirectCommand) is run with. No caller reads a member of it yet.
    /// </summary>
    public class CommandData
    {
    }
}
