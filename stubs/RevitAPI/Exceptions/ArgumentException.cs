// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Exceptions.ArgumentException, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.Exceptions
{
    public class ArgumentException : ApplicationException
    {
        public ArgumentException() { }
        public ArgumentException(string message) : base(message) { }
        public ArgumentException(string message, string parameterName) : base(message) { ParamName = parameterName; }
        public string ParamName { get; }
    }
}
