namespace Welvidor.WPFAPI.Utils
{
    /// <summary>The values a modal dialog's view model leaves in its DialogResult.</summary>
    public static class ModalDlgResults
    {
        public const int None = 0;
        public const int OK = 1;
        public const int Cancel = 2;
    }
}
