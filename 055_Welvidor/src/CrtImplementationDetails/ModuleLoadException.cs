/*
 * Serializable exception for a C++ module failing to load; each constructor forwards its arguments
 * unchanged to System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace CrtImplementationDetails
{
  [Serializable]
  class ModuleLoadException : System.Exception
  {
    /// <summary>
    /// Fixed message text kept as a public constant; nothing in this class reads it.
    /// </summary>
    public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

    protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public ModuleLoadException( string message, System.Exception innerException ) : base(message, innerException)
    {
    }

    public ModuleLoadException( string message ) : base(message)
    {
    }
  }
}
