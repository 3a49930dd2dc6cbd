using JaldeMex.EAP.Common;
using System;
using System.Web.Script.Serialization;
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
  #region ColEnum
  /// <summary>
  /// The values are single bits and can be combined. There is no 0x01, so Data starts at bit 1.
  /// </summary>
  [Flags]
  public enum ColumnDisplayFlag
  {
    None = 0x00,
    Data = 0x02,
    CalcResult = 0x04,
    Solution = 0x08,
    Engine = 0x10,
    // The calculation engine fills its components from the engine properties, and a switchboard
    // from the data properties (Range, IP, LvBoardName).
    StartupAlternatives = Engine,
    BusParameters = Data,
    // The plug-in's names: the default view shows the ratings (solution values), a changed breaker keeps the
    // visible data of the one it replaces, and a new block gets every shown and engine property as attributes.
    Rating = Solution,
    Visibility = Data,
    DISPLAY_IN_GRID = Data | CalcResult | Solution,
    DISPLAY_IN_PROPERTIES = Engine,
    // The plug-in's view switches (DATA/SOLUTION/CALCRESULT, BlockName for the default view with
    // no values), the values written back to attributes (TagAndProp), the library values of a load
    // (Library, GetProperties' default) and the properties migrated on import (public ones plus
    // the decorated engine ones).
    DATA = Data,
    SOLUTION = Solution,
    CALCRESULT = CalcResult,
    BlockName = None,
    TagAndProp = Data | CalcResult | Solution | Engine,
    Library = Data | Engine,
    PublicProperties = Data | CalcResult | Solution,
    DecoratedProperties = Engine,
    // The Revit add-in's (054) result columns: the values in European and in SI units.
    Eu = Data | CalcResult | Solution,
    Si = Engine
  }
  #endregion ColEnum

  #region StateEnum
  public enum DiscriminationStates
  {
    Full,
    Partial,
    None
  }
  #endregion StateEnum

  #region Criticality Enum
  public enum CriticalityEnumeration
  {
    /// <summary>
    /// The order sets the underlying values, 0 through 3, and Error sorts below Warning.
    /// </summary>
    Unknown,
    Information,
    Error,
    Warning,
    // The calculation engine's (063) value for a message of no known criticity.
    None
  }
  #endregion
}
