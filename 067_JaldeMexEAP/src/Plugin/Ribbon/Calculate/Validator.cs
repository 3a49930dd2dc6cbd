/*
 * Validates the single-line diagram in the working database and shows any defects found in a
 * dockable AutoCAD palette. Call_ValidateNetwork first synchronizes terminals, builds the topology
 * from the result, and runs NetworkValidator. It collects defects either from the returned list or
 * from a thrown DefectException into _defects. Call_ViewNetworkDefects then reads that shared
 * list. It creates the palette and its view model the first time there is something to show, and
 * on later calls it only refreshes or hides them.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using System;
using JaldeMex.EAP.SingleLineDiagram;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.AutoCAD.ApplicationServices.Core;
using JaldeMex.EAP.Plugin.Views;
using JaldeMex.EAP.Plugin.ViewModels;

namespace JaldeMex.EAP.Plugin.Ribbon.Calculate
{
    /// <summary>
    /// Defines the <see cref="Validator" />
    /// </summary>
    internal class Validator
    {
        #region Fields

        /// <summary>
        /// Gets or sets the CalculateRibbon
        /// </summary>
        private CalculatePanel CalculateRibbon { get; set; }

        /// <summary>
        /// Defines the _defects
        /// </summary>
        private readonly List<Defect> _defects = new List<Defect>();

        /// <summary>
        /// Defines the _defectsViewPaletteSet
        /// </summary>
        private PaletteSet _defectsViewPaletteSet = null;

        /// <summary>
        /// Defines the dvm
        /// </summary>
        private DefectViewModel dvm = null;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Validator"/> class.
        /// </summary>
        /// <param name="cr">The <see cref="CalculatePanel"/></param>
        public Validator(CalculatePanel cr)
        {
            // Kept for logging the "network is valid" message to the ribbon console.
            CalculateRibbon = cr;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The Call_ValidateNetwork
        /// </summary>
        public void Call_ValidateNetwork()
        {
            try
            {
                // Cleared first so defects from an earlier run never mix with this run's results.
                _defects.Clear();
                
                PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ValidateNetwork, PluginManager.PerformanceMeasureAction.Start);
                // Order matters: terminal synchronization produces the ComponentInfo list that
                // TopologyBuilder needs, and the built topology is what the validator checks.
                TerminalSynchronizer terminalSynchronizer = new TerminalSynchronizer(HostApplicationServices.WorkingDatabase);
                List<ComponentInfo> agC = terminalSynchronizer.Synchronize();
                TopologyBuilder topologyManager = new TopologyBuilder(HostApplicationServices.WorkingDatabase);
                SLDTopology sldt = topologyManager.Build(agC);

                NetworkValidator networkValidator = new NetworkValidator(HostApplicationServices.WorkingDatabase);
                List<Defect> ldDefect = networkValidator.Validate(sldt, true);
                // If a DefectException is thrown before this line, the End measurement is never
                // logged.
                PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ValidateNetwork, PluginManager.PerformanceMeasureAction.End);

                if (ldDefect.Count > 0)
                {
                    _defects.AddRange(ldDefect);
                    Call_ViewNetworkDefects();
                }
                else
                {
                    CalculateRibbon.Ribbon.LogToConsole("\n" + Plugin.Resources.CompositeApplicationResource.resNnetworkIsValid);
                    // Called even with no defects so that a palette left open from an earlier run
                    // is hidden.
                    Call_ViewNetworkDefects();
                }
          
            }
            catch(DefectException de)
            {
                foreach(Defect defect in de.Defects)
                {
                    // Contains relies on Defect's equality, so duplicates within the exception's
                    // list are added only once.
                    if (!_defects.Contains(defect))
                        _defects.Add(defect);
                }
                Call_ViewNetworkDefects();
            }
        
        }

        /// <summary>
        /// The Call_ViewNetworkDefects
        /// </summary>
        public void Call_ViewNetworkDefects()
        {
            // With no defects the palette is only hidden, never disposed, so it can be shown again
            // later.
            if (!(_defects.Count > 0))
            {
                if (_defectsViewPaletteSet != null)
                    _defectsViewPaletteSet.Visible = false;
            }
            else
            {
                // The palette set, control and view model are created once and reused by every
                // later call.
                if (_defectsViewPaletteSet == null)
                {
                    // The fixed GUID gives the palette set a stable identity, which AutoCAD uses
                    // to restore its size and docking state.
                    Guid paletteSetGuid = new Guid("6BBA6156-3FDA-48eb-8E83-FA762EB86E99");
                    _defectsViewPaletteSet = new PaletteSet("Network Defects", paletteSetGuid);
                    _defectsViewPaletteSet.Size = new Size(400, 600);
                    _defectsViewPaletteSet.DockEnabled = Autodesk.AutoCAD.Windows.DockSides.Left|Autodesk.AutoCAD.Windows.DockSides.Right;
                    DefectViewControl dvc = new DefectViewControl();
                    // Uses a view model the control already carries; otherwise it creates one and
                    // attaches it, so dvm always matches the control's DataContext.
                    if (dvc.DataContext != null)
                    {
                        this.dvm = dvc.DataContext as DefectViewModel;
                    }
                    else
                    {
                        this.dvm = new DefectViewModel();
                        dvc.DataContext = dvm;
                    }
                        foreach (Defect defect in _defects)
                        {
                            dvm.Defects.Add(defect);
                        }
                    


                    System.Windows.Forms.Integration.ElementHost elementHost = new System.Windows.Forms.Integration.ElementHost();
                    elementHost.AutoSize = true;
                    elementHost.Dock = DockStyle.Fill;
                    elementHost.Child = dvc;

                    _defectsViewPaletteSet.Add("Defects", elementHost);
                }

                // Clearing and refilling keeps the view in step with _defects; on the first
                // creation this replaces the copies added above, so each defect appears once.
                if (dvm != null)
                {
                     dvm.Defects.Clear();
                    foreach (Defect defect in _defects)
                    {
                        dvm.Defects.Add(defect);
                    }
                    
                }
                // KeepFocus is set before showing so the palette holds focus when it appears.
                _defectsViewPaletteSet.KeepFocus = true;
                _defectsViewPaletteSet.Visible = true;
                
                
            }
        }
        #endregion
    }
}
