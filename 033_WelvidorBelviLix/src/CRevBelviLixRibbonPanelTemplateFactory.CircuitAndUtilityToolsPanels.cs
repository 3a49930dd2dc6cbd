/*
 * Builds the templates for two BelviLix ribbon panels, one for switchboard schematics and circuits
 * and one for utility tools, as read-only properties on the partial factory class. Each getter
 * follows the same path. CommandUtils turns a label resource id, an English fallback label, a
 * tooltip id, a fallback tooltip and the command type from getCmdType into button data. That data
 * is wrapped in a CRevRibbonButtonModel with an id and images. The model is then either added
 * straight to the panel or placed in a CRevRibbonCompositeButtonModel built on split-button data,
 * and that composite joins the panel once its sub-items are in. The getters share no state beyond
 * the factory instance that getCmdType is called on.
 */
namespace Welvidor.BelviLix
{
    using System;
    using Autodesk.Revit.UI;
    using BelviLix.Command;

    /// <summary>
    /// Manufactures BelviLix Ribbon panels.
    /// </summary>
    public partial class CRevBelviLixRibbonPanelTemplateFactory
    {
        #region Public properties

        /// <summary>
        /// BelviLix switchboard schematics / circuits panel.
        /// </summary>
        public CRevRibbonPanelTemplate circuitPanelTemplate

        {
            // Every read runs the whole build again and returns a new CRevRibbonPanelTemplate, so
            // two reads give two separate panel objects with their own models. A caller that wants
            // one panel should read once and keep the result. The six top-level items go to
            // addItem in this order: the Create / Regen Schematic dropdown, Update Circuits, the
            // Manage Circuits dropdown, Set Circuit Properties, Add Detail Symbol and the Move
            // Single dropdown. The three standalone buttons use the four-image model constructor
            // with dark and light variants at 16x16 and 32x32. Every dropdown sub-item uses the
            // two-image form.
            get 
            {
                // The three working variables below are declared once and rebound for each button
                // rather than declared per block. Each button block assigns aPushBtnData from a
                // new CreatePushBtnData call before using it. Each dropdown block assigns both
                // aSplitBtnData and aCompositeModel anew. A block added later must do the same,
                // since skipping an assignment would pass the previous button's data or composite
                // to the next addItem or addSubItem call. aRet stays null only until the panel is
                // constructed just below.
                CRevRibbonPanelTemplate aRet = null;
                //---------------------------------------------------
                PulldownButtonData aSplitBtnData = null;
                //---------------------------------------------------
                CRevRibbonCompositeButtonModel aCompositeModel = null;
                //---------------------------------------------------
                PushButtonData aPushBtnData = null;
                //---------------------------------------------------
                aCompositeModel = null;
                // These two resets repeat the null values already set in the declarations and
                // change nothing. The panel title below comes from CRevString.localStr with
                // resource id 21280 and an English fallback. Every button in this getter pairs a
                // number with fallback text the same way, once for the label and once for the
                // tooltip. For the first dropdown, the split-button data and the composite both
                // use 21282, the Create / Regen Schematic label id. The composite shows the
                // manage-circuits images rather than the images of either of its two sub-items.
                aPushBtnData = null;
                // ------------------------------------------------
                aRet = new CRevRibbonPanelTemplate(CRevString.localStr(21280, "Switchboard schematics / Circuits"));

                // Composite pushbutton with dropdown
                // Create dropdown pushbutton data
                aSplitBtnData = CommandUtils.CreateSplitBtnData(CommandGroupId.ID005__CreateOrRegenSchematic, 
                                                                21282, 
                                                                "Create / Regen Schematic", 
                                                                21283,
                                                                "Create and regenerate switchboard schematics");

                // Create composite model with dropdown model
                aCompositeModel = new CRevRibbonCompositeButtonModel(21282,
                                                                    aSplitBtnData,
                                                                    QuateZo.RibbonImages.manageCircuits_16x16,
                                                                    QuateZo.RibbonImages.manageCircuits_32x32);

                // Create pushbutton data
                aPushBtnData = CommandUtils.CreatePushBtnData(21282,
                                                              "Create / Regen Schematic",
                                                              21283,
                                                              "Create and regenerate switchboard schematics",
                                                              getCmdType("Welvidor.BelviLix.CExtCreateSwbSchematic"));
                // Add pushbutton model to composite model
                aCompositeModel.addSubItem(new CRevRibbonButtonModel(4006,
                                                                    aPushBtnData,
                                                                    QuateZo.RibbonImages.swbschematiccreate16x16,
                                                                    QuateZo.RibbonImages.swbschematiccreate32x32));



                ////Create pushbutton data
                aPushBtnData = CommandUtils.CreatePushBtnData(74824,
                                                              "Create Printouts",
                                                              74825,
                                                              "Create switchboard schematic printouts",
                                                              getCmdType("Welvidor.BelviLix.CExtCreateSwbPrintout"));
                ////Add pushbutton model to composite model
                aCompositeModel.addSubItem(new CRevRibbonButtonModel(4006,
                                                                    aPushBtnData,
                                                                    QuateZo.RibbonImages.swbSchematicCreatePrintouts_16x16,
                                                                    QuateZo.RibbonImages.swbSchematicCreatePrintouts_32x32));                
                // Add composite model to panel
                aRet.addItem(aCompositeModel);

                // ------------------------------------------------
                // Create pushbutton data
                aPushBtnData = CommandUtils.CreatePushBtnData(21284,
                                                              "Update Circuits",
                                                              21284,
                                                              "Update Circuits",
                                                              getCmdType("Welvidor.BelviLix.CExtUpdateSchematic"));
                // Add pushbutton model to panel
                aRet.addItem(new CRevRibbonButtonModel(4008,
                                                        aPushBtnData,
                                                        QuateZo.RibbonImages.circuitupdate16x16_dark,
                                                        QuateZo.RibbonImages.circuitupdate16x16_light,
                                                        QuateZo.RibbonImages.circuitupdate32x32_dark,
                                                        QuateZo.RibbonImages.circuitupdate32x32_light));

                // ------------------------------------------------
                // Create a dropdown composite model -- Manage circuits
                ////Create split button data
                aSplitBtnData = CommandUtils.CreateSplitBtnData(CommandGroupId.ID004__ManageCircuits,
                                                                21292,
                                                                "Manage Circuits",
                                                                21293,
                                                                "Manage circuits");

                //Create composite model
                aCompositeModel = new CRevRibbonCompositeButtonModel(21292,
                                                                     aSplitBtnData,
                                                                     QuateZo.RibbonImages.manageCircuits_16x16,
                                                                     QuateZo.RibbonImages.manageCircuits_32x32);
                //------------------------------------
                //Create pushbutton data
                aPushBtnData = CommandUtils.CreatePushBtnData(21292,
                                                                "Manage Circuits",
                                                                21293,
                                                                "Manage circuits",
                                                                getCmdType("Welvidor.BelviLix.CExtManageCircuits"));
                ////Add pushbutton model to composite model
                aCompositeModel.addSubItem(new CRevRibbonButtonModel(CommandId.ManageCircuits, 
                                                                aPushBtnData, 
                                                                QuateZo.RibbonImages.manageCircuits_16x16, 
                                                                QuateZo.RibbonImages.manageCircuits_32x32));
                //------------------------------------                
                //Create pushbutton data
                aPushBtnData = CommandUtils.CreatePushBtnData(74750,
                                                                "Manage Links",
                                                                74752,
                                                                "Manage links",
                                                                getCmdType("Welvidor.BelviLix.CExtManageLinks"));
                ////Add pushbutton model to composite model
                aCompositeModel.addSubItem(new CRevRibbonButtonModel(4043,
                                                                aPushBtnData,
                                                                QuateZo.RibbonImages.manage_links_16x16,
                                                                QuateZo.RibbonImages.manage_links_32x32));

                //Add composite model to panel
                aRet.addItem(aCompositeModel);


                // ------------------------------------------------                             
                // Create pushbutton data
                aPushBtnData = CommandUtils.CreatePushBtnData(21288,
                                                              "Set Circuit Properties",
                                                              21289,
                                                              "Set circuit properties",
                                                              getCmdType("Welvidor.BelviLix.CExtSetCircuitProperties"));
                // Add pushbutton model to panel
                aRet.addItem(new CRevRibbonButtonModel(CommandId.SetCircuitProperties,
                                                       aPushBtnData,
                                                       QuateZo.RibbonImages.setcircuitproperties16x16_dark,
                                                       QuateZo.RibbonImages.setcircuitproperties16x16_light,
                                                       QuateZo.RibbonImages.setcircuitproperties32x32_dark,
                                                       QuateZo.RibbonImages.setcircuitproperties32x32_light));

                // ------------------------------------------------
                // Create pushbutton data
                aPushBtnData = CommandUtils.CreatePushBtnData(21290,
                                                              "Add Detail Symbol",
                                                              21290,
                                                              "Add Detail Symbol",
                                                              getCmdType("Welvidor.BelviLix.CExtAddDetailSymbol"));
                // Add pushbutton model to panel
                aRet.addItem(new CRevRibbonButtonModel(4007,
                                                        aPushBtnData,
                                                        QuateZo.RibbonImages.schematicsymboldetail16x16_dark,
                                                        QuateZo.RibbonImages.schematicsymboldetail16x16_light,
                                                        QuateZo.RibbonImages.schematicsymboldetail32x32_dark,
                                                        QuateZo.RibbonImages.schematicsymboldetail32x32_light));

                //=================================================================================

                //// Create a dropdown composite model -- Move Single Circuit
                //////Create split button data
                aSplitBtnData = CommandUtils.CreateSplitBtnData(CommandGroupId.ID045__MoveSingle,
                                                                74802,
                                                                "Move Single",
                                                                74803,
                                                                "Move single circuit");
                //////Create composite model
                aCompositeModel = new CRevRibbonCompositeButtonModel(69650,
                                                                     aSplitBtnData,
                                                                     QuateZo.RibbonImages.move_single_16x16,
                                                                     QuateZo.RibbonImages.move_single_32x32); 
                //------------------------------------
                ////Create pushbutton data 
                aPushBtnData = CommandUtils.CreatePushBtnData(74802,
                                                                "Move Single",
                                                                74803,
                                                                "Move single circuit",
                                                                getCmdType("Welvidor.BelviLix.CExtMoveSingleCircuit"));
                ////Add pushbutton model to composite model
                aCompositeModel.addSubItem(new CRevRibbonButtonModel(CommandId.MoveSingleCircuit,
                                                                aPushBtnData,
                                                                QuateZo.RibbonImages.move_single_16x16,
                                                                QuateZo.RibbonImages.move_single_32x32));                
                //------------------------------------
                ////Create pushbutton data                
                aPushBtnData = CommandUtils.CreatePushBtnData(74804,
                                                                "Move Multiple",
                                                                74805,
                                                                "Move multiple circuits",
                                                                getCmdType("Welvidor.BelviLix.CExtMoveMultipleCircuits"));
                ////Add pushbutton model to composite model
                aCompositeModel.addSubItem(new CRevRibbonButtonModel(CommandId.MoveMultipleCircuits,
                                                                aPushBtnData, 
                                                                QuateZo.RibbonImages.move_multi_16x16,
                                                                QuateZo.RibbonImages.move_multi_32x32));


                //Add composite model to panel
                aRet.addItem(aCompositeModel);


                // GC.KeepAlive marks the factory instance as reachable up to this point, so the
                // runtime does not treat it as eligible for collection while the getter is still
                // running, even though no code after the last getCmdType call uses it. Removing
                // the call would not change which buttons are built; it only shortens how long
                // this instance is guaranteed to stay alive. By now the panel holds all six items.
                // Each dropdown carries two sub-items: create schematic and printouts, manage
                // circuits and links, and move single and multiple.
                GC.KeepAlive(this);

                // Returns the fully built panel. The getter never returns null, because aRet is
                // assigned by a constructor call before any item is added and no branch skips that
                // assignment. Nothing here catches exceptions, so a failure in getCmdType,
                // CommandUtils or a model constructor leaves the getter without a result. Command
                // classes are named by strings such as Welvidor.BelviLix.CExtUpdateSchematic. A
                // renamed command class is therefore not caught by the compiler, and the mismatch
                // can only show when getCmdType runs.
                return aRet; 
            }
        }

        /// <summary>
        /// Builds the Utility Tools panel the same way as circuitPanelTemplate, with a new panel
        /// and new models on every read. This panel is flat: six push buttons are added directly
        /// with addItem and there is no dropdown, so the getter needs no split-button or composite
        /// variables. Every command type string here lies under Welvidor.BelviLix.Developer. Unlike
        /// the circuit panel, the ids come from named CommandResourceStringId constants. Each
        /// button model gets the same constant as its label, so label id and model id change
        /// together.
        /// </summary>
        public CRevRibbonPanelTemplate utilityToolsPanelTemplate

        {
            // Buttons appear in the order they are added: Preview, Instance, 3rd-Party Rfa
            // Editing, Qmodel Extractor, Save BelviLix Data, Remove Parameters. All of them share
            // the same 16x16 and 32x32 images. The "\n" in some fallback labels splits the caption
            // onto two lines on the ribbon.
            get
            {
                // aRet is assigned the panel in the first statement after the declarations, with
                // resource id 56952 and the fallback title Utility Tools. aPushBtnData is the only
                // other local and is overwritten by each button block before that block's addItem
                // call. Each block uses two different constants, one for the label and one for the
                // tooltip, such as ID56954 and ID56956 for the Preview Tool. A new button needs
                // its own pair of constants, and passing the label constant to its model keeps the
                // pattern used by the other five.
                CRevRibbonPanelTemplate aRet = null;
                //---------------------------------------------------                
                //---------------------------------------------------
                PushButtonData aPushBtnData = null;
                //---------------------------------------------------
                aRet = new CRevRibbonPanelTemplate(CRevString.localStr(56952, "Utility Tools"));
                // ------------------------------------------------
                // Create pushbutton data                
                aPushBtnData = CommandUtils.CreatePushBtnData(CommandResourceStringId.ID56954__PREVIEW_TOOL,
                                                              "Preview Tool",
                                                              CommandResourceStringId.ID56956__PREVIEW_TOOL,
                                                              "Tool for saving preview image of the element's type.",
                                                              getCmdType("Welvidor.BelviLix.Developer.CExtPreviewTool"));
                // Add pushbutton model to panel
                aRet.addItem(new CRevRibbonButtonModel(CommandResourceStringId.ID56954__PREVIEW_TOOL,
                                                       aPushBtnData,
                                                       QuateZo.RibbonImages.buildingAutomation16x16,
                                                       QuateZo.RibbonImages.buildingAutomation32x32));

                // ------------------------------------------------
                // Create pushbutton data                
                aPushBtnData = CommandUtils.CreatePushBtnData(CommandResourceStringId.ID56970__INSTANCE_TOOL,
                                                              "Instance Tool",
                                                              CommandResourceStringId.ID56972__INSTANCE_TOOL,
                                                              "Tool for creating one instance to the project of each type from family.",
                                                              getCmdType("Welvidor.BelviLix.Developer.CExtInstanceTool"));
                // Add pushbutton model to panel
                aRet.addItem(new CRevRibbonButtonModel(CommandResourceStringId.ID56970__INSTANCE_TOOL,
                                                       aPushBtnData,
                                                       QuateZo.RibbonImages.buildingAutomation16x16,
                                                       QuateZo.RibbonImages.buildingAutomation32x32));

                // ------------------------------------------------
                // Create pushbutton data
                aPushBtnData = CommandUtils.CreatePushBtnData(CommandResourceStringId.ID56962__3RD_PARTY_RFA_EDITING_TOOL,
                                                              "3rd-Party Rfa \nEditing Tool",
                                                              CommandResourceStringId.ID56964__3RD_PARTY_RFA_EDITING_TOOL,
                                                              "Updating BelviLix paramters to 3rd-Party Rfa and Creating QPD.",
                                                              getCmdType("Welvidor.BelviLix.Developer.CExt3rdPartyRfaEditingTool"));
                // Add pushbutton model to panel
                aRet.addItem(new CRevRibbonButtonModel(CommandResourceStringId.ID56962__3RD_PARTY_RFA_EDITING_TOOL,
                                                       aPushBtnData,
                                                       QuateZo.RibbonImages.buildingAutomation16x16,
                                                       QuateZo.RibbonImages.buildingAutomation32x32));

                // ------------------------------------------------
                // Create pushbutton data                
                aPushBtnData = CommandUtils.CreatePushBtnData(CommandResourceStringId.ID56980__QMODEL_EXTRACTOR,
                                                              "Qmodel Extractor",
                                                              CommandResourceStringId.ID56982__QMODEL_EXTRACTOR,
                                                              "Tool to extract Qpd database and Qmodel from family",
                                                              getCmdType("Welvidor.BelviLix.Developer.CExtQmodelExtractor"));
                // Add pushbutton model to panel
                aRet.addItem(new CRevRibbonButtonModel(CommandResourceStringId.ID56980__QMODEL_EXTRACTOR,
                                                       aPushBtnData,
                                                       QuateZo.RibbonImages.buildingAutomation16x16,
                                                       QuateZo.RibbonImages.buildingAutomation32x32));

                // ------------------------------------------------
                // Create pushbutton data
                aPushBtnData = CommandUtils.CreatePushBtnData(CommandResourceStringId.ID56988__SAVE_VIRTUAL_DB,
                                                              "Save \nBelviLix Data",
                                                              CommandResourceStringId.ID56990__SAVE_VIRTUAL_DB,
                                                              "Collect BelviLix QPD data from project and save it to disk. Select elements before starting this command to collect data of selected elements. Start without selection to collect data of all elements in the project.",
                                                              getCmdType("Welvidor.BelviLix.Developer.CExtSaveVirtualDb"));
                // Add pushbutton model to panel
                aRet.addItem(new CRevRibbonButtonModel(CommandResourceStringId.ID56988__SAVE_VIRTUAL_DB,
                                                       aPushBtnData,
                                                       QuateZo.RibbonImages.buildingAutomation16x16,
                                                       QuateZo.RibbonImages.buildingAutomation32x32));

                // ------------------------------------------------
                // Create pushbutton data
                aPushBtnData = CommandUtils.CreatePushBtnData(CommandResourceStringId.ID56996__UNREGISTER_PARAM,
                                                              "Remove \nParameters",
                                                              CommandResourceStringId.ID56998__UNREGISTER_PARAM,
                                                              "Remove shared parameters from project.",
                                                              getCmdType("Welvidor.BelviLix.Developer.CExtDeleteParameter"));
                // Add pushbutton model to panel
                aRet.addItem(new CRevRibbonButtonModel(CommandResourceStringId.ID56996__UNREGISTER_PARAM,
                                                       aPushBtnData,
                                                       QuateZo.RibbonImages.buildingAutomation16x16,
                                                       QuateZo.RibbonImages.buildingAutomation32x32));

                

               // As in the circuit getter, GC.KeepAlive keeps the factory instance reachable until
               // every getCmdType and addItem call has finished, and it has no effect on the
               // panel's contents. The Save BelviLix Data tooltip describes selection-dependent
               // behaviour: selected elements only, or the whole project when nothing is selected.
               // This getter only attaches that text, and the behaviour itself belongs to the
               // command type it names.
               GC.KeepAlive(this);

                // Returns a non-null panel with exactly six push buttons in the order they were
                // added. As in circuitPanelTemplate, there is no exception handling, so a failure
                // in CreatePushBtnData, getCmdType or a model constructor propagates to the caller
                // and no partly built panel is returned.
                return aRet;
            }
        }

        #endregion
    }
}
