/*
 * Maps the three command steps onto the product selection: the pre-operation initializes it from
 * the command data, the operation opens product browsing and the post-operation inserts the chosen
 * products, with a false result stopping the chain. A helper inserts a single pick while browsing
 * stays open.
 */
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Interfaces;
using static Autodesk.Revit.UI.Result;
using MCREV_API.Models;
using DalneNex.Connect.Revit.MCREVAPI;
using Autodesk.Revit.DB;
using RenriRix;
using MeldaBex.MCCs.Entities;
using MCREV_API.APIs;
using RenriRix.Data;
using MCREV_API;

namespace DalneNex.Connect.Revit.Commands;

public abstract class InsertCommandBase : CommandBase
{
    public override bool StartPreOperation(params object[] parameters)
    {
        return productSelection.Initialize(parameters[0] as ExternalCommandData);
    }
    public override bool StartOperation(params object[] parameters)
    {
        return productSelection.BrowseProducts();
    }
    public override bool StartPostOperation(params object[] parameters)
    {
        return productSelection.InsertProducts();
    }

    /// <summary>
    /// Inserts a product picked while the catalogue stays open (several inserts in one browse).
    /// </summary>
    protected RenriRix.Data.Cloud.InsertResult InsertProductWithoutClosingHandler(BrowseResult result)
    {
        // The pick replaces the selection's stored browse result before InsertProducts runs.
        productSelection.BrowseResult = result;
        bool success = productSelection.InsertProducts();
        return new RenriRix.Data.Cloud.InsertResult
        {
            Success = success,
            State = success ? RenriRix.Enums.InsertState.Inserted : RenriRix.Enums.InsertState.InsertFailed
        };
    }
}
