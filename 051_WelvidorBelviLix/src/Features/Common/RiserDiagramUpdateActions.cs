/*
 * Actions for updating a riser diagram: four inserts, two updates, Delete, Exist and NotDefined.
 */
namespace Welvidor.BelviLix.Features.Common
{
  public enum RiserDiagramUpdateActions
  {
    InsertMainPanel,
    InsertSubPanel,
    InsertCircuit,
    InsertDevice,
    UpdateCircuit,
    UpdateLink,
    Delete,
    Exist,
    NotDefined
  }
}
