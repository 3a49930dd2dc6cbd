/*
 * Exposes a settable string flag for whether a solution is locked.
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
  public interface IManualControllable
  {
    String IsSolutionLocked { get; set; }
  }
}
