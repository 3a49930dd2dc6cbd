// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Exceptions.InternalException, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.Exceptions
{
    public class InternalException : ApplicationException
    {
        public InternalException(string message) : base(message) { }
    }
}
