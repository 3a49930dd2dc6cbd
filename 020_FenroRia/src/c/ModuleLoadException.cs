/*
 * An exception type with the three usual constructors: message only, message with inner exception,
 * and the protected one that, with [Serializable], lets formatter-based serialization rebuild an
 * instance.
 */
using System;
using System.Runtime.Serialization;

namespace c
{
  /// <summary>
  /// Raised when the module's native start-up fails.
  /// </summary>
  [Serializable]
  class ModuleLoadException : System.Exception
  {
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
