/*
 * Marks a type that exposes its ConnectorComponent through a read-only property.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
  public interface IConnectorConnectable
  {
    ConnectorComponent Connector { get; }
  }
}
