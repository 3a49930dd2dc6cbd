/*
 * Serializable exception type that adds nothing to System.Exception; each constructor passes its
 * arguments unchanged to the base constructor.
 */
using System.Runtime.Serialization;
using System;

namespace CrtImplementationDetails
{
  [Serializable]
  class Exception : System.Exception
  {
    /// <summary>
    /// Deserialization constructor used by the [Serializable] pattern.
    /// </summary>
    protected Exception(
      SerializationInfo info,
      StreamingContext context)
      : base(info, context)
    {
    }

    public Exception(
      string message,
      System.Exception innerException)
      : base(message, innerException)
    {
    }

    public Exception(
     string message)
      : base(message)
    {
    }
  }
}
