// Layout of the BelviLix native core's MgcObjectTypeValues (C++/CLI): the kind of object a BelviLix family is, kept in its object type parameter.
public enum MgcObjectTypeValues
{
    /// <summary>The family has not been given a kind.</summary>
    NotDefined = 0,

    /// <summary>A model object that is not a 2D symbol, such as a connection node.</summary>
    Non2DObject = 1
}
