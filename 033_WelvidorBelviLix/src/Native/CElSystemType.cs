// Layout of the BelviLix native core's CElSystemType (C++/CLI): the system type ids a connection node stands for.
public enum CElSystemType
{
    /// <summary>Any system that is not an air node.</summary>
    OtherType = 0,

    /// <summary>An outdoor air node.</summary>
    OutdoorNode = 1,

    /// <summary>An intake air node.</summary>
    IntakeNode = 2
}
