using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Document
{
  /// <summary>
  /// One transaction group in each of several documents, started, kept or undone together.
  /// Groups still open when it is disposed are rolled back.
  /// </summary>
  public class MultiTransactionGroup : IDisposable
  {
    private readonly List<TransactionGroup> groups;

    public MultiTransactionGroup(DocumentSet documents, string name)
    {
      groups = documents.Cast<Autodesk.Revit.DB.Document>().Select(d => new TransactionGroup(d, name)).ToList();
    }

    /// <summary>Starts every group; false when one of them does not start.</summary>
    public bool Start()
    {
      return groups.All(g => g.Start() == TransactionStatus.Started);
    }

    /// <summary>Merges each group's transactions into one; false when one of them fails.</summary>
    public bool Assimilate()
    {
      return groups.Select(g => g.Assimilate()).ToList().All(s => s == TransactionStatus.Committed);
    }

    /// <summary>Undoes every group's transactions.</summary>
    public void RollBack()
    {
      foreach (TransactionGroup g in groups.Where(g => g.HasStarted() && !g.HasEnded()))
      {
        g.RollBack();
      }
    }

    public void Dispose()
    {
      groups.ForEach(g => g.Dispose());
    }
  }
}
