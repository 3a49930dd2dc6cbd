// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FailuresAccessor, written from the add-ins' calls.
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
    /// Holds the failure messages; GetSeverity gives the highest severity present, or None when the
    /// list is empty.
    /// </summary>
    public class FailuresAccessor : APIObject
    {
        internal readonly List<FailureMessageAccessor> messages = new List<FailureMessageAccessor>();
        internal Document document;
        public Document GetDocument() => document;
        public IList<FailureMessageAccessor> GetFailureMessages() => messages.ToList();
        public IList<FailureMessageAccessor> GetFailureMessages(FailureSeverity severity) => messages.Where(m => m.GetSeverity() == severity).ToList();
        public void DeleteWarning(FailureMessageAccessor failure) => messages.Remove(failure);
        public void DeleteAllWarnings() => messages.RemoveAll(m => m.GetSeverity() == FailureSeverity.Warning);
        /// <summary>
        /// Only drops the message, while Revit applies the failure's resolution.
        /// </summary>
        public void ResolveFailure(FailureMessageAccessor failure) => messages.Remove(failure);
        public FailureSeverity GetSeverity() => messages.Count == 0 ? FailureSeverity.None : messages.Max(m => m.GetSeverity());
        public string GetTransactionName() => "";
        public bool IsFailureResolutionPermitted(FailureMessageAccessor failure) => false;
        public IList<FailureResolutionType> GetAttemptedResolutionTypes(FailureMessageAccessor failure) => new List<FailureResolutionType>();
    }
}
