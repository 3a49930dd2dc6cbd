using System;
using System.Runtime.Serialization;

namespace c
{
  /// <summary>
  /// A second failure raised while the module is already failing to load; keeps the first one too.
  /// </summary>
  [Serializable]
  class ModuleLoadExceptionHandlerException : ModuleLoadException
  {
    public System.Exception NestedException { get; }

    protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public ModuleLoadExceptionHandlerException( string message, System.Exception innerException, System.Exception nestedException ) : base(message, innerException)
    {
      NestedException = nestedException;
    }
  }
}
