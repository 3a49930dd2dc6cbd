// Layout of the BelviLix native core's transition alternatives (C++/CLI), compared with the int that
// TransitionFittingEccentricity.Alternative holds: 6 is the eccentric class whose offsets are set.
public static class Alternative
{
    public const int Offset = 6;
}
