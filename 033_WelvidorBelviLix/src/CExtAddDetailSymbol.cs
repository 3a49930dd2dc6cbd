/*
 * Prompts the user to place a detail symbol family, then fills the placed instances' parameters
 * with circuit data inside one transaction. For each placed instance, its location point is passed
 * to getCircuit, which may return a circuit, a switchboard schematic row container, both, or
 * neither. Each parameter value is taken from the circuit first; if the circuit gives nothing, the
 * same-named parameter on the container's instance is used instead. Values are written only to
 * parameters that are not read-only. The command's transaction group name comes from a localized
 * string.
 */
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Command for adding detail symbol to the model.
    /// </summary>
    [CommandId(CommandId.DetailSymbol)]
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [ARevIgnoreViewChecking(true)]
    [Journaling(JournalingMode.NoCommandData)]
    public partial class CExtAddDetailSymbol : CExtAddSymbolBase
    {
        /// <summary>
        /// Installs symbol
        /// </summary>
        /// <param name="createdSymbol">created symbol</param>
        /// <returns>false if symbol hasn't been installed</returns>
        protected override bool installSymbol(FamilySymbol createdSymbol)
        {
            // The installer works on the UI document held by the base class. The list it returns
            // holds the placed elements, and a null list is treated as nothing installed.
            CRevProductInstaller installer = new CRevProductInstaller(m_uiDocument);
            List<Element> list = installer.promptToInstall(createdSymbol, false);

            using (Transaction transaction = new Transaction(m_document, "Create detail symbol"))
            {
                transaction.Start();
                // On a null list the method returns false inside the using block, so the
                // transaction is disposed without Commit and nothing is written.
                if (list == null)
                {
                    return false;
                }

                foreach (Element element in list)
                {
                    // Find parameters for circuit
                    FamilyInstance familyInstance = (FamilyInstance)element;
                    // The casts require every returned element to be a FamilyInstance with a point
                    // location; any other element or location type throws an InvalidCastException.
                    XYZ point = ((LocationPoint)familyInstance.Location).Point;
                    CRevSwbSchematicRow container = null;
                    // getCircuit can fill container through ref even when it returns no circuit,
                    // and either source alone is enough to go on.
                    ElectricalSystem circuit = getCircuit(m_document, point, ref container);

                    // No data
                    if ((circuit == null) && (container == null))
                    {
                        continue;
                    }

                    // Set symbol parameters
                    ParameterSet parameters = ((Element)familyInstance).Parameters;
                    foreach (Parameter symbolParam in parameters)
                    {
                        if (symbolParam.Definition.Name != null)
                        {
                            CRevCircuitParameter circuitParam = null;
                            if (circuit != null)
                            {
                                circuitParam = CRevSwbSchematicSheets.getCircuitParameter(circuit, symbolParam.Definition.Name);
                            }

                            // Fallback order: the circuit's value wins, and the container
                            // instance's parameter of the same name is looked up only when the
                            // circuit gave none.
                            if (circuitParam == null && container != null)
                            {
                                Parameter containerParam = ((Element)container.instance).LookupParameter(symbolParam.Definition.Name);
                                if (containerParam != null)
                                {
                                    circuitParam = new CRevCircuitParameter(containerParam);
                                }
                            }

                            // Read-only parameters and parameters with no source value are skipped
                            // without notice.
                            if (!symbolParam.IsReadOnly && circuitParam != null)
                            {
                                CRevSwbSchematicSheets.setSymbolParameter(symbolParam, circuitParam);
                            }
                        }
                    }
                }

                // All instances' writes commit together. The method returns true even when some or
                // all instances had no data.
                transaction.Commit();
                return true;
            }
        }

        /// <summary>
        /// Gets name for command group transaction.
        /// </summary>
        /// <returns>name</returns>
        protected override string transactionGroupText()
        {
            return CRevString.localStr(60104, "Add Detail Symbol");
        }
    }
}
