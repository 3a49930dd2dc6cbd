// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ExternalService.ExternalServices, written from the add-ins' calls.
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
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.ExternalService
{
    /// <summary>
    /// Gives fixed IDs for four built-in services; each property returns the same object on every
    /// read.
    /// </summary>
    public static class ExternalServices
    {
        public static class BuiltInExternalServices
        {
            public static ExternalServiceId DirectContext3DService { get; } = new ExternalServiceId(new Guid("0a6c61d0-1b8a-4c54-a6c3-9f8c2f2d0001"));
            public static ExternalServiceId DuctFittingAndAccessoryPressureDropService { get; } = new ExternalServiceId(new Guid("0a6c61d0-1b8a-4c54-a6c3-9f8c2f2d0002"));
            public static ExternalServiceId PipeFittingAndAccessoryPressureDropService { get; } = new ExternalServiceId(new Guid("0a6c61d0-1b8a-4c54-a6c3-9f8c2f2d0003"));
            public static ExternalServiceId IFCExporterService { get; } = new ExternalServiceId(new Guid("0a6c61d0-1b8a-4c54-a6c3-9f8c2f2d0004"));
        }
    }
}
