using System;

using System.Collections.Generic;
using System.Text;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Class that allows combining string segments into one string by separating the segments with a separator string.
  /// </summary>
  class CRevProductIdentifier
  {
    /// <summary>
    /// The stored prefix.
    /// </summary>
    private string m_prefix;

    /// <summary>
    /// Separator string for separating the string segments.
    /// </summary>
    private static string SEPARATOR = "_";

    /// <summary>
    /// Identifier string segments are collected here.
    /// </summary>
    private readonly List<string> m_segments = new List<string>();

    /// <summary>
    /// Creates a product identifier copy from another product identifier.
    /// </summary>
    /// <param name="obj">The source product identifier.</param>
    public CRevProductIdentifier(CRevProductIdentifier obj)
    {
      // Reassigning is harmless but redundant: the field initializer already created a list.
      m_segments = new List<string>();
      // Concatenating with an empty string turns a null prefix into an empty string.
      m_prefix  = string.Concat(obj.m_prefix, string.Empty);
      // The segments are copied into a new list, so adding segments to the copy leaves the source
      // unchanged.
      m_segments.AddRange((IEnumerable<string>) obj.m_segments);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Creates a product identifier.
    /// </summary>
    /// <param name="prefix">The prefix to initiate the identifier with.</param>
    public CRevProductIdentifier(string prefix)
    {
      // A null prefix is stored as empty, so ToString never has to handle null.
      if (string.IsNullOrEmpty(prefix))
      {
        m_prefix = string.Empty;
      }
      else
      {
        m_prefix = prefix;
      }
    }

    /// <summary>
    /// Adds a segment to the identifier.
    /// </summary>
    /// <param name="seg">Lastly added segment.</param>
    public void addSegment(string seg)
    {
      // Null or empty segments are accepted. They still get a separator, for example "A", "", "B"
      // gives "A__B".
      m_segments.Add(seg);
      GC.KeepAlive(this);
    }

    public override string ToString()
    {
      StringBuilder str = new StringBuilder(m_prefix);
      foreach (string mString in m_segments)
      {
        // No separator goes before the first segment when the prefix is empty. For example, prefix
        // "P" with segments "x" and "y" gives "P_x_y", and an empty prefix with the same segments
        // gives "x_y".
        if (str.Length != 0)
        {
          str.Append(SEPARATOR);
        }
        str.Append(mString);
      }
      string retVal = str.ToString();
      GC.KeepAlive(this);
      return retVal;
    }
  }
}
