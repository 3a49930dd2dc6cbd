// Layout of the BelviLix native core's partClassId (C++/CLI): the class of a product part.
public enum partClassId
{
    pcNone = 0,
}
