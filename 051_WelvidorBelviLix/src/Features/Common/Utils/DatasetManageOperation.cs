using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix.ConnectivityInterface;
using Welvidor.BelviLix.PipeSystems.Data;
using Welvidor.BelviLix.PipeSystems.MEPSystem;
using Welvidor.BelviLix.PipeSystems.Model;
using Welvidor.RevitAPI;
using Welvidor.BelviLix.ModelFeatureUtilities;
using Welvidor.BelviLix.Integration.Common.Data;
using RALBEREN.Interop.BelviLix;
using Welvidor.Integration.Common;
using Welvidor.BelviLix.DataInterface;
using Welvidor.BelviLix.DataConversion;
using Welvidor.BelviLix.MEPSystem;
using Welvidor.RevitAPI.DataStorage;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Addon;
using Welvidor.BelviLix.Common.Project.DatasetManager;
using Welvidor.BelviLix.Common.ProductSelection;
using System.Windows;

namespace Welvidor.BelviLix.Features.Common.Utils
{
    public class DatasetManageOperation
    {
        /// <summary>
        /// Wraps a chosen dataset reference as a Use operation; the result stays Unknown until the
        /// operation is carried out.
        /// </summary>
        public DatasetManageOperation(DatasetReference reference)
        {
            Type = Welvidor.BelviLix.ViewModels.DatasetOperationType.Use;
            Reference = reference;
            Result = DatasetOperationResult.Unknown;
        }
        /// <summary>
        /// For operation types that need no existing reference, so Reference starts as null.
        /// </summary>
        public DatasetManageOperation(Welvidor.BelviLix.ViewModels.DatasetOperationType type)
        {
            Type = type;
            Reference = null;
            Result = DatasetOperationResult.Unknown;
        }

        public Welvidor.BelviLix.ViewModels.DatasetOperationType Type { get; set; }
        public DatasetReference Reference { get; set; }
        public DatasetOperationResult Result { get; set; }
    }
}
