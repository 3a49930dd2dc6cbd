using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Developer
{
  /// <summary>
  /// Holds size and angle data read from a source file, as raw lines, a flat pair list and grids
  /// with and without header records.
  /// </summary>
  class CRevProductDataSource : IDisposable
  {
    string m_sourceFilePath;
    List<List<Tuple<double, double>>> m_sizesAndAnglesGrid; //The size and angle grid 
    List<List<Tuple<double, double>>> m_sizesAndAnglesHeaderGrid; //The size and angle grid with header records
    List<string> m_sizesAndAglesRawData; //The raw data from the file
    List<Tuple<double, double>> m_sizesAndAnglesList; //The size and angle list 
    List<double> m_sizes; //The size list
    List<double> m_angles; //The angle list

    public List<double> sizes
    {
      get
      {
        var result = m_sizes;
        GC.KeepAlive(this);
        return result;
      }
    }

    public List<double> angles
    {
      get
      {
        var result = m_angles;
        GC.KeepAlive(this);
        return result;
      }
    }

    /// <summary>
    /// The separator is always a dot, whatever the current culture is.
    /// </summary>
    public string numberDecimalSeparator
    {
      get
      {
        GC.KeepAlive(this);
        return ".";
      }
    }

    public List<List<Tuple<double, double>>> sizesAndAnglesGrid
    {
      get
      {
        var result = m_sizesAndAnglesGrid;
        GC.KeepAlive(this);
        return result;
      }
    }

    public List<List<Tuple<double, double>>> sizesAndAnglesGridHeader
    {
      get
      {
        var result = m_sizesAndAnglesHeaderGrid;
        GC.KeepAlive(this);
        return result;
      }
    }

    /// <summary>
    /// Holds no resources to release; this exists so derived classes can override it.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }

    /// <summary>
    /// Suppresses finalization even though no finalizer is declared here.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
}
