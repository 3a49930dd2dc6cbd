namespace Welvidor.BelviLix.GUI
{
    /// <summary>
    /// Names under which the add-in registers services in the ServiceProvider for the views.
    /// </summary>
    public static class ServiceNames
    {
        public const string SuggestInstallArrayLayout = "MCREV_Service_SuggestInstallArrayLayout";
    }
}
