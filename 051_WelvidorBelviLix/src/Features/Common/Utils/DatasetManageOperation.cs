/*
 * Carries one dataset operation: its type, the dataset reference it applies to, and a result that
 * starts as Unknown until set later.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.RevitAPI;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.Common.Data;
using System.Windows;

namespace Welvidor.BelviLix.Features.Common.Utils
{
    public class DatasetManageOperation
    {
        /// <summary>
        /// Passing a reference fixes the type to Select, while the other constructor takes only a
        /// type and leaves Reference null.
        /// </summary>
        public DatasetManageOperation(DatasetReference reference)
        {
            Type = Welvidor.BelviLix.ViewModels.DatasetOperationType.Select;
            Reference = reference;
            Result = DatasetOperationResult.Unknown;
        }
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
