namespace Welvidor.BelviLix.Command
{
    using Welvidor.RevitAPI.Application;

    /// <summary>
    /// A command that is run without arguments and identified by CommandId.
    /// </summary>
    public interface IRevitCommand
    {
        /// <summary>
        /// This should be one of the defined CommandId values. UnknownCommand is the only member
        /// reserved for no match.
        /// </summary>
        CommandId Id { get; }

        /// <summary>
        /// Returns whether the run succeeded.
        /// </summary>
        bool Run();
    }

    /// <summary>
    /// Direct call commands
    /// </summary>
    public interface IDirectCommand
    {
        /// <summary>
        /// Execute command
        /// </summary>
        /// <param name="data">Command data</param>
        void Execute(CommandData data);
    }
}
