// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Exceptions.ArgumentOutOfRangeException, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.Exceptions
{
    public class ArgumentOutOfRangeException : ArgumentException
    {
        public ArgumentOutOfRangeException(string parameterName) : base("The input argument is out of range.", parameterName) { }
    }
}
