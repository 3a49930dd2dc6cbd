namespace Welvidor.WPFAPI.Views.Interfaces
{
    /// <summary>
    /// Told when the user enters and leaves a tool.
    /// </summary>
    public interface IEnterLeaveHandler
    {
        void OnEnter(object param);

        void OnLeave(object param);
    }
}
