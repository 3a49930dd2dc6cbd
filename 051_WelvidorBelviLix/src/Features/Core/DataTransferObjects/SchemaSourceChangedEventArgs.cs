/*
 * Event arguments that carry only a settable Revit Document.
 */
namespace Welvidor.BelviLix.Features.Core.DataTransferObjects
{
  using System;
  using Autodesk.Revit.DB;

  public class SchemaSourceChangedEventArgs : EventArgs
  {
    public Document Document
    {
      get;
      set;
    }
  }
}
