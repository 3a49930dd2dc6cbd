// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Exceptions.ArgumentNullException, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.Exceptions
{
    public class ArgumentNullException : ArgumentException
    {
        public ArgumentNullException(string parameterName) : base("The input argument is null.", parameterName) { }
    }
}
