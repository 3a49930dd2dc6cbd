/*
 * Defines an abstract command base that makes each subclass name a CalculationMethod, and two
 * concrete commands built on it under separate command ids. Both commands use manual transactions,
 * skip view checking, demand a dataset and omit command data from journals.
 */
using Autodesk.Revit.Attributes;
using System.Windows;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    #region Ecodial calculation base
    public abstract partial class CExtElectricalCalculationBase : CExtBaseCommand
    {
        #region Protected Properties
        /// <summary>
        /// Abstract, so every non-abstract subclass, including the two commands below, has to
        /// supply this value before the program compiles.
        /// </summary>
        protected abstract CalculationMethod calculationMethod { get; }
        #endregion
    }
    #endregion

    #region Ecodial distribution calculation
    [Journaling(JournalingMode.NoCommandData)]

    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [CommandId(CommandId.CmdElectricalDistributionCalculation)]
    [ARevIgnoreViewChecking(true)]
    [ARevDatasetDemand(true)]

    public partial class CExtElectricalDistributionCalculation : CExtElectricalCalculationBase
    {
        #region Protected Properties
        #endregion

    }
    #endregion

    #region Ecodial calculation with circuits
    [Journaling(JournalingMode.NoCommandData)]

    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [CommandId(CommandId.CmdLoadCalculation)]
    [ARevIgnoreViewChecking(true)]
    [ARevDatasetDemand(true)]

    public partial class CExtElectricalCalculationWithCircuits : CExtElectricalCalculationBase
    {
        #region Protected Properties
        #endregion
    }
    #endregion
}
