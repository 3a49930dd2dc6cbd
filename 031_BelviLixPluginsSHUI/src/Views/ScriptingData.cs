namespace BelviLix.Plugins.SH.UI.Views
{
    /// <summary>What the cloud calculation page is given (as JSON): the model, the session token and the user.</summary>
    public class ScriptingData
    {
        public string ModelId { get; set; }

        public string UserToken { get; set; }

        public string UserId { get; set; }
    }
}
