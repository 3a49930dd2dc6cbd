/*
 * Placement modes for an array; Undefined, zero, is the default of an unassigned variable.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum ArrayLayoutOption
    {
        Undefined = 0,
        StartPoint,
        Center,
        GivenNumber,
        MaxDistances,
        Exact,
        ExactCenter,
        Distance
    }
}
