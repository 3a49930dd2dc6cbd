// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FailureHandlingOptions, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Only stores the preprocessor and flags; forced modal handling starts true.
    /// </summary>
    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor preprocessor;
        internal bool clearAfterRollback, delayedMiniWarnings, forcedModalHandling = true;
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { this.preprocessor = preprocessor; return this; }
        public IFailuresPreprocessor GetFailuresPreprocessor() => preprocessor;
        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback) { this.clearAfterRollback = clearAfterRollback; return this; }
        public FailureHandlingOptions SetDelayedMiniWarnings(bool delayedMiniWarnings) { this.delayedMiniWarnings = delayedMiniWarnings; return this; }
        public FailureHandlingOptions SetForcedModalHandling(bool forcedModalHandling) { this.forcedModalHandling = forcedModalHandling; return this; }
    }
}
