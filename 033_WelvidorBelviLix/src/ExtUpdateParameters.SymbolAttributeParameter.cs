using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
  public partial class CExtUpdateParameters
  {
    /// <summary>
    /// Copies the source parameter's value into the symbol attribute parameter (as text where
    /// their storage differs); true when the attribute's value changed.
    /// </summary>
    private bool updateSymbolAttributeParameter(CParameter source, CParameter target)
    {
      if (source == null || target == null || !source.paramExists || !target.paramExists)
      {
        return false;
      }
      string before = target.asString();
      bool set = source.storageType == target.storageType
        ? target.copyValueFrom(source)
        : target.setValueString(source.asString() ?? string.Empty);
      return set && target.asString() != before;
    }
  }
}
