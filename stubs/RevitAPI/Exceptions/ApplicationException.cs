// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Exceptions.ApplicationException, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException() { }
        public ApplicationException(string message) : base(message) { }
        public ApplicationException(string message, Exception innerException) : base(message, innerException) { }
        public string FunctionId => TargetSite?.Name ?? "";
    }
}
