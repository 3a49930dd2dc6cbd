namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// Values of a list item's Role that say how it is shown: not decided, as usual, accepted or rejected.
    /// </summary>
    public static class ItemDisplayRole
    {
        public const int Undefined = 0;
        public const int Default = 1;
        public const int Accepted = 2;
        public const int Rejected = 3;
    }
}
