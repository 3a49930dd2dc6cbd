namespace Welvidor.BelviLix.ViewModels
{
    public enum AlignmentTarget
    {
        AlignmentTop = 1,
        AlignmentCenter = 2,
        AlignmentBottom = 4
    };
}
