/*
 * Manages the dockable single-line-diagram tool palette and when it is shown or hidden. SLDPalette
 * subscribes to ribbon state changes when it is built. The handler shows the palette for the
 * import and migrated states and hides it for the project-open and unknown states. The palette set
 * is cached in ProjectHelper's DwgProjectInfo under the key ToolPaletteSet, which both methods
 * read and ShowSLDToolPaletteSet also writes. ShowSLDToolPaletteSet builds a button table grouped
 * by category and, when no visible cached palette exists, creates a new AutoCAD palette set
 * hosting a WPF control bound to that table.
 */
using Autodesk.AutoCAD.Windows;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.Plugin.Ribbon.Prerequisite;
using JaldeMex.EAP.Plugin.Views;
using JaldeMex.EAP.SingleLineDiagram;
using System.Collections.Generic;
using System.Windows.Forms;
using JaldeMex.EAP.Plugin.ViewModels;
using System.Drawing;
using System.Windows.Forms.Integration;
using JaldeMex.EAP.Plugin.Resources;
using System;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    /// <summary>
    /// Holds no palette object of its own; the palette set lives in the shared DwgProjectInfo
    /// dictionary, so anything reading that key sees the same instance.
    /// </summary>
    internal class SLDPalette
    {
        private EditPanel EditRibbon { get; set; }

        public SLDPalette(EditPanel er)
        {
            // Subscribing in the constructor means the palette reacts to every ribbon state change
            // from the moment this object exists.
            PluginManager.Instance.RibbonResource.OnRibbonStateChanged += new RibbonResource.RibbonStateChangedDelegegate(RibbonResource_OnRibbonStateChanged);
            EditRibbon = er;
        }

        void RibbonResource_OnRibbonStateChanged(RibbonStateEnum ribbonState)
        {
            // found only tells whether a palette set has been cached, not whether it is currently
            // shown.
            bool found = ProjectHelper.Instance.DwgProjectInfo.ContainsKey("ToolPaletteSet");

            // Import and migrated states need the palette. A missing one is built from scratch,
            // while a cached but hidden one, for example one closed through its close button, is
            // only made visible again.
            if (ribbonState == RibbonStateEnum.ImportState || ribbonState == RibbonStateEnum.MigratedState)
            {
                if (!found)
                {
                    ShowSLDToolPaletteSet();
                }
                else
                {
                    ProjectInfo pi = ProjectHelper.Instance.DwgProjectInfo["ToolPaletteSet"];
                    if (!pi.ToolPaletteSet.Visible)
                    {
                        pi.ToolPaletteSet.Visible = true;   
                    }
                }
            }
            else if ((ribbonState == RibbonStateEnum.ProjectOpenState || ribbonState == RibbonStateEnum.Unknown) && found)
            {
                ProjectInfo pi = ProjectHelper.Instance.DwgProjectInfo["ToolPaletteSet"];

                if (pi.ToolPaletteSet.Visible)
                {
                    pi.ToolPaletteSet.Visible = false;
                }
            }
        }


        /// <summary>
        /// Builds the category-to-buttons table and, unless a visible palette set is already
        /// cached, a new palette set hosting the WPF tool palette. When a visible one exists, the
        /// table is built but the existing palette is kept.
        /// </summary>
        internal void ShowSLDToolPaletteSet()
        {
            #region Prepare Lookup table
            Dictionary<SLDPaletteElementEnumeration, List<SLDPaletteElement>> dictSldPaletteElement = new
                Dictionary<SLDPaletteElementEnumeration, List<SLDPaletteElement>>();

            // Image paths are relative strings handed to the view model. Each button pairs a
            // button image, a tooltip image, tooltip text and the AutoCAD command the button runs.
            string imageDirPath = "../Images/Palette/";

            // Favourites repeats entries from other categories (LV and MV sources, busbar, passive
            // load), so a command can appear in two tabs; both buttons run the same command.
            List<SLDPaletteElement> lstFav = new List<SLDPaletteElement>
            {
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "LVSource.png",
                    ToolTipImage = imageDirPath + "LVSourceToolTip.png",
                    ToolTipName = CompositeApplicationResource.resLV_Source,
                    CommandName = "ECODIALPLACELVSOURCE"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "MVSource.png",
                    ToolTipImage = imageDirPath + "MVSourceToolTip.png",
                    ToolTipName = CompositeApplicationResource.resMV_Source,
                    CommandName = "ECODIALPLACEMVSOURCE"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "BusBar.png",
                    ToolTipImage = imageDirPath + "BusBarToolTip.png",
                    ToolTipName = CompositeApplicationResource.resBusbar,
                    CommandName = "ECODIALPLACESWITCHBOARD"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "Load.png",
                    ToolTipImage = imageDirPath + "LoadToolTip.png",
                    ToolTipName = CompositeApplicationResource.resCB_Cable_Passive_Load,
                    CommandName = "ECODIALPLACEPASSIVELOAD"
                }

            };

            // Source category: LV and MV sources, the emergency generator and the LV capacitor
            // bank.
            List<SLDPaletteElement> lstSource = new List<SLDPaletteElement>
            {
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "LVSource.png",
                    ToolTipImage = imageDirPath + "LVSourceToolTip.png",
                    ToolTipName = CompositeApplicationResource.resLV_Source,
                    CommandName = "ECODIALPLACELVSOURCE"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "MVSource.png",
                    ToolTipImage = imageDirPath + "MVSourceToolTip.png",
                    ToolTipName = CompositeApplicationResource.resMV_Source,
                    CommandName = "ECODIALPLACEMVSOURCE"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "Generator.png",
                    ToolTipImage = imageDirPath + "GeneratorToolTip.png",
                    ToolTipName = CompositeApplicationResource.resEmergency_Generator,
                    CommandName = "ECODIALPLACEGENERATOR"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "Capacitor.png",
                    ToolTipImage = imageDirPath + "CapacitorToolTip.png",
                    ToolTipName = CompositeApplicationResource.resLvCapacitorBank,
                    CommandName = "ECODIALPLACECAPACITOR"
                }
            };

            // Switchboard category: the plain busbar plus the horizontal distribution and riser
            // BTS entries.
            List<SLDPaletteElement> lstSwitchboard = new List<SLDPaletteElement>
            {
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "BusBar.png",
                    ToolTipImage = imageDirPath + "BusbarToolTip.png",
                    ToolTipName = CompositeApplicationResource.resBusbar,
                    CommandName = "ECODIALPLACESWITCHBOARD"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "HorizontalDistributionBts.png",
                    ToolTipImage = imageDirPath + "HorizontalDistributionBtsToolTip.png",
                    ToolTipName = CompositeApplicationResource.resHorizontalBts,
                    CommandName = "ECODIALPLACESWITCHBOARDBTS"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "RiserBts.png",
                    ToolTipImage = imageDirPath + "RiserBtsToolTip.png",
                    ToolTipName = CompositeApplicationResource.resBtsRiser,
                    CommandName = "_ECODIALPLACESWITCHBOARDRISERBTS"
                }
            };

            // Load tooltip text comes from UIResources rather than CompositeApplicationResource;
            // only the passive and socket loads are listed.
            List<SLDPaletteElement> lstLoad = new List<SLDPaletteElement>
            {
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "Load.png",
                    ToolTipImage = imageDirPath + "LoadToolTip.png",
                    ToolTipName = UIResources.txtCB_Cable_Passive_Load,
                    CommandName = "ECODIALPLACEPASSIVELOAD"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "SocketLoad.png",
                    ToolTipImage = imageDirPath + "SocketLoadToolTip.png",
                    ToolTipName = UIResources.txtCB_Cable_Socket_Load,
                    CommandName = "ECODIALPLACESOCKETLOAD"
                },
            };

            // Interconnection tooltips are fixed English strings, not resource lookups.
            List<SLDPaletteElement> lstInterConnection = new List<SLDPaletteElement>
            {
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "InterSwitch.png",
                    ToolTipImage = imageDirPath + "InterSwitchToolTip.png",
                    ToolTipName = "Protection/Wiring System/Switch",
                    CommandName = "ECODIALPLACEINTERCONNECTION"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "InterCB.png",
                    ToolTipImage = imageDirPath + "InterCBToolTip.png",
                    ToolTipName = "Protection/Wiring System/Protection",
                    CommandName = "ECODIALPLACEINTERCONNECTIONCB"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "ProtectionWiringSystem.png",
                    ToolTipImage = imageDirPath + "ProtectionWiringSystemToolTip.png",
                    ToolTipName = "Protection/Wiring System",
                    CommandName = "ECODIALPLACEINTERCONNECTIONWIRING"
                },
                new SLDPaletteElement
                {
                    ButtonImage = imageDirPath + "ProtectionWiringBTSSystem.png",
                    ToolTipImage = imageDirPath + "ProtectionWiringBTSSystemToolTip.png",
                    ToolTipName = "Protection/cable/BTS",
                    CommandName = "ECODIALPLACEINTERCONNECTIONWIRINGBTS"
                }
            };
            
            // Dictionary.Add throws on a repeated key, so each category enum can be added only
            // once.
            dictSldPaletteElement.Add(SLDPaletteElementEnumeration.Favourites, lstFav);
            dictSldPaletteElement.Add(SLDPaletteElementEnumeration.Source, lstSource);
            dictSldPaletteElement.Add(SLDPaletteElementEnumeration.Switchboard, lstSwitchboard);
            dictSldPaletteElement.Add(SLDPaletteElementEnumeration.Load, lstLoad);
            dictSldPaletteElement.Add(SLDPaletteElementEnumeration.InterConnection, lstInterConnection);
            #endregion

            #region create palette set

            // A cached but hidden palette set is dropped from the cache and rebuilt below, so the
            // user gets a freshly built palette. A cached visible one is left untouched.
            ProjectInfo ppi = null;
            bool sldPaletteSetFound = ProjectHelper.Instance.DwgProjectInfo.ContainsKey("ToolPaletteSet");
            if (sldPaletteSetFound)
            {
                ppi = ProjectHelper.Instance.DwgProjectInfo["ToolPaletteSet"];
                if (!ppi.ToolPaletteSet.Visible)
                {
                    ProjectHelper.Instance.DwgProjectInfo.Remove("ToolPaletteSet");
                    sldPaletteSetFound = false;
                }
            }
            if(!sldPaletteSetFound)
            {
                ppi = new ProjectInfo();
                // The fixed GUID identifies this palette set to AutoCAD, which keys a palette
                // set's saved size, position and dock state to that id, so every rebuilt palette
                // shares one saved layout.
                Guid g = new Guid("f6acf0ab-99f0-4167-8357-407a7c55e6c3");
                ppi.ToolPaletteSet = new PaletteSet(CompositeApplicationResource.resSLD_Palette, g);
                // Starts at 200 by 900 and cannot be shrunk below 100 by 400; docking is allowed
                // only on the left and right sides.
                ppi.ToolPaletteSet.Size = new Size(200, 900);
                // The close button lets the user hide the palette, which leaves Visible false; the
                // state handler and the cache check above both react to that state.
                ppi.ToolPaletteSet.Style = PaletteSetStyles.ShowPropertiesMenu | PaletteSetStyles.ShowAutoHideButton | PaletteSetStyles.ShowCloseButton | PaletteSetStyles.NameEditable | PaletteSetStyles.Snappable | PaletteSetStyles.UsePaletteNameAsTitle;
                ppi.ToolPaletteSet.MinimumSize = new Size(100, 400);
                ppi.ToolPaletteSet.DockEnabled = DockSides.Left | DockSides.Right;


                // The WPF tool palette gets its buttons from the view model built over the
                // category table.
                SLDToolPalette innerUserControl = new SLDToolPalette();
                innerUserControl.DataContext = new SLDToolPaletteViewModel(dictSldPaletteElement);//Assigning a ViewModel
                // PaletteSet.Add takes a Windows Forms control here, so the WPF control is wrapped
                // in an ElementHost that fills the palette.
                ElementHost eh = new ElementHost()
                {
                    AutoSize = true,
                    Dock = DockStyle.Fill,
                    Child = innerUserControl
                };
                ppi.ToolPaletteSet.Add(CompositeApplicationResource.resSLD_Palette, eh);
                ppi.ToolPaletteSet.Visible = true;
                // The set is cached only after it is shown; the state handler and later calls find
                // it under ToolPaletteSet.
                ProjectHelper.Instance.DwgProjectInfo.Add("ToolPaletteSet", ppi);
                #endregion


            }


            
            
        }
    }
}
