/*
 * Builds the contextual ribbon panel template inside one property getter. For each tool, the
 * getter creates push-button data bound to a command type resolved from a class name and wraps it
 * in a CRevRibbonButtonModel with its icons. It then attaches visibility conditions and adds the
 * model to the panel. Conditions come from selection-criteria flags, category lists and custom
 * element filters made of rules, and a button's several conditions are joined through its
 * multiConditionRule. Some condition objects and category lists are built once and handed to
 * several consecutive buttons. The locals tmpBtn, btnModel and bics are reused from button to
 * button, so each model has to be added to the panel before btnModel is reassigned.
 */
using Welvidor.BelviLix.Interop;
using Autodesk.Revit.UI;
using QuateZo;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Install;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Analysis;
using System.Windows.Media;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Windows.Controls;

namespace Welvidor.BelviLix
{
    public partial class CRevBelviLixRibbonPanelTemplateFactory
    {
        /// <summary>
        /// Each read runs the whole getter and returns a newly constructed panel template holding
        /// newly constructed button models and conditions. No field caches the result, so two reads
        /// give two independent panels, and a caller that needs the same panel again has to keep
        /// the returned instance.
        /// </summary>
        public CRevRibbonPanelTemplate contextualPanelTemplate
        {
            get
            {
                // These five locals are reassigned from button to button and at any moment hold
                // only the most recent push-button data, model, condition and category list;
                // selConditions is written only for Create Similar.
                CRevRibbonPanelTemplate panel = null;
                PushButtonData tmpBtn = null;
                CRevRibbonItemModel btnModel = null;
                CRevSelectionCondition selConditions = null;
                List<BuiltInCategory> bics = null;

                // The panel title is a localized string, with "BelviLix" as the fallback text.
                panel = new CRevRibbonPanelTemplate(CRevString.localStr(1, "BelviLix"));

                // Each push button is built from two number-and-text pairs and a command type that
                // getCmdType resolves from a fully qualified class name; because that name is a
                // plain string, a misspelled or renamed command class is not caught by the
                // compiler.
                tmpBtn = CommandUtils.CreatePushBtnData(21359, "Properties", 21356, "Show product properties", this.getCmdType("Welvidor.BelviLix.CExtShowProductProperties"));

                // new custom button for CExtShowProductProperties
                btnModel = new CRevRibbonButtonModel(1026, tmpBtn, RibbonImages.productproperties16x16_dark, RibbonImages.productproperties16x16_light, RibbonImages.productproperties32x32_dark, RibbonImages.productproperties32x32_light);
                // FirstCriteria and ContainsMCProduct are joined with a bitwise OR into one
                // criteria value for a single condition. That differs from adding two separate
                // conditions, which the model would then combine under its multiConditionRule.
                btnModel.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria | CRevSelectionCriteria.ContainsMCProduct));
                panel.addItem(btnModel);

                // Linked Properties gets a new condition with the same two criteria as Properties
                // rather than sharing that condition object. Its model uses the two-image
                // constructor, with one 16x16 and one 32x32 icon instead of dark and light
                // variants.
                tmpBtn = CommandUtils.CreatePushBtnData(21361, "Linked\nProperties", 21363, "Show linked properties", this.getCmdType("Welvidor.BelviLix.CExtShowCloudProperties"));
                btnModel = new CRevRibbonButtonModel(1265, tmpBtn, RibbonImages.Search_16x16, RibbonImages.Search_32x32);
                btnModel.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria | CRevSelectionCriteria.ContainsMCProduct));
                panel.addItem(btnModel);

                //Create similar
                tmpBtn = CommandUtils.CreatePushBtnData(21353, "Create Similar", 21353, "Create Similar", this.getCmdType("Welvidor.BelviLix.Install.CExtCreateSimilar"));
                // The model's first argument is a CommandId member here, while many other buttons
                // pass a bare number such as 1026 or 1265; the constructor accepts both forms, and
                // both are mixed across this getter.
                btnModel = new CRevRibbonButtonModel(CommandId.CreateSimilar, tmpBtn, RibbonImages.create_similar_16x16_dark, RibbonImages.create_similar_16x16_light, RibbonImages.create_similar_32x32_dark, RibbonImages.create_similar_32x32_light);

                // This product condition is the first of two conditions on Create Similar; the
                // category condition below is the second, and the button's rule decides how the
                // two combine.
                selConditions = new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria | CRevSelectionCriteria.ContainsMCProduct);
                btnModel.visibilityConditions.addCondition(selConditions);

                // Categories for which Create Similar is offered even without a product match.
                // This list is combined with the product condition through the OR rule below.
                CRevSelectionCondition categoryCriterion = new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria |
                                                                                                 CRevSelectionCriteria.ContainsCategory);
                // A new list is created for this button, so these eight categories belong only to
                // Create Similar's category condition; for the next button bics is pointed at a
                // different list rather than cleared, so this list object is not touched again in
                // the getter.
                bics = new List<BuiltInCategory>() {
                        BuiltInCategory.OST_PipeCurves,
                        BuiltInCategory.OST_FlexPipeCurves,
                        BuiltInCategory.OST_DuctCurves,
                        BuiltInCategory.OST_FlexDuctCurves,
                        BuiltInCategory.OST_CableTray,
                        BuiltInCategory.OST_Conduit,
                        BuiltInCategory.OST_Wire,
                        BuiltInCategory.OST_DetailComponents
                    };
                categoryCriterion.setCategoryFilter(bics);
                btnModel.visibilityConditions.addCondition(categoryCriterion);
                // The button shows when either the product condition or the listed-category
                // condition holds, and when both do (a product pipe).
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolOr;
                // The model is added only after both conditions and the OR rule are in place and
                // before btnModel is reassigned for the next button; moving addItem below that
                // reassignment would add the next button's model in its place.
                panel.addItem(btnModel);

                //Create User Symbol
                tmpBtn = CommandUtils.CreatePushBtnData(60110, "Symbol\nUserConverter", 60112, "Create User Symbol", this.getCmdType("Welvidor.BelviLix.CExtCreateUserSymbol"));
                // Create User Symbol shows only for a selection that meets both its category list
                // and the back-box condition, because its two conditions are joined with AND
                // below.
                btnModel = new CRevRibbonButtonModel(1142, tmpBtn, RibbonImages.symbolCreate16x16_dark, RibbonImages.symbolCreate16x16_light, RibbonImages.symbolCreate32x32_dark, RibbonImages.symbolCreate32x32_light);

                CRevSelectionCondition categoryCriterion1 = new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria |
                                                                 CRevSelectionCriteria.ContainsCategory);

                // new List<BuiltInCategory>(mepParts) copies the group's elements, so the Adds and
                // Removes that follow change only this copy, and later buttons that copy mepParts
                // again get its contents without these edits.
                bics = new List<BuiltInCategory>(CRevCategoryGroupUtils.mepParts);
                // Generic annotations and detail components are added on top of the copied MEP
                // part group; if the group already held either one, List.Add would leave it listed
                // twice.
                bics.Add(BuiltInCategory.OST_GenericAnnotation);
                bics.Add(BuiltInCategory.OST_DetailComponents);
                // List.Remove drops only the first matching entry and returns false without
                // throwing when the entry is absent. These five calls therefore strip conduit,
                // duct, pipe, wire and cable tray from the copy whether or not mepParts held all
                // of them.
                bics.Remove(BuiltInCategory.OST_Conduit);
                bics.Remove(BuiltInCategory.OST_DuctCurves);
                bics.Remove(BuiltInCategory.OST_PipeCurves);
                bics.Remove(BuiltInCategory.OST_Wire);
                bics.Remove(BuiltInCategory.OST_CableTray);
                // The finished list, the MEP parts minus five categories plus two added ones,
                // becomes this condition's category filter.
                categoryCriterion1.setCategoryFilter(bics);

                btnModel.visibilityConditions.addCondition(categoryCriterion1);
                // createCustomCondition wraps the shared CRevElementFilter.backBoxFilter in a
                // condition. Most buttons in this getter pass false as the second argument with
                // this filter; Manage Back Boxes is the one that passes true with it.
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, false));
                // BoolAnd requires the category condition and the back-box condition to hold
                // together, unlike the OR rule on Create Similar above.
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);


                //Selection filter
                tmpBtn = CommandUtils.CreatePushBtnData(21366, "Selection Filter", 21368, "Selection Filter", this.getCmdType("Welvidor.BelviLix.CExtGenericSelectionFilter"));
                btnModel = new CRevRibbonButtonModel(1028, tmpBtn, RibbonImages.selectionfilter16x16, RibbonImages.selectionfilter32x32);
                // Selection Filter has a single condition built from IsMulti alone, with no
                // category list or custom filter.
                btnModel.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.IsMulti));
                panel.addItem(btnModel);

                //3d section box
                tmpBtn = CommandUtils.CreatePushBtnData(21430, "3D Section Box", 21430, "3D Section Box", this.getCmdType("Welvidor.BelviLix.CExt3DSectionBox"));
                btnModel = new CRevRibbonButtonModel(CommandId.ThreeDBox, tmpBtn, RibbonImages._3dSectionBox16x16, RibbonImages._3dSectionBox32x32);
                // 3D Section Box likewise depends on one criterion, IsMultiOrSingle, with no
                // category list.
                btnModel.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle));
                panel.addItem(btnModel);

                //IDA ICE space view
                tmpBtn = CommandUtils.CreatePushBtnData(25180, "IDA ICE - Space Information", 25180, "IDA-ICE, Space information", this.getCmdType("Welvidor.BelviLix.CExtSpaceIdaView"));
                btnModel = new CRevRibbonButtonModel(CommandId.SpaceIdaView, tmpBtn, RibbonImages.spaceIdaView16x16, RibbonImages.spaceIdaView32x32);

                // IDA ICE space information uses FirstCriteria with a one-element list holding MEP
                // spaces. The DIALux export and switchboard-space buttons reach the same category
                // through the setCategoryFilter overload that takes a single BuiltInCategory.
                CRevSelectionCondition categoryCriterion2 = new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria |
                                                         CRevSelectionCriteria.ContainsCategory);
                bics = new List<BuiltInCategory>() { BuiltInCategory.OST_MEPSpaces };
                categoryCriterion2.setCategoryFilter(bics);
                btnModel.visibilityConditions.addCondition(categoryCriterion2);
                panel.addItem(btnModel);

                //Change properties
                tmpBtn = CommandUtils.CreatePushBtnData(21358, "Change Properties", 21360, "Change Properties", this.getCmdType("Welvidor.BelviLix.CExtChangeProperty"));
                btnModel = new CRevRibbonButtonModel(1027, tmpBtn, RibbonImages.setpropertytool16x16, RibbonImages.setpropertytool32x32);

                // Change Properties uses ContainsCategory without FirstCriteria, over an unedited
                // copy of the whole MEP part group.
                CRevSelectionCondition categoryCriterion3 = new CRevSelectionCondition(CRevSelectionCriteria.ContainsCategory);
                bics = new List<BuiltInCategory>(CRevCategoryGroupUtils.mepParts);
                categoryCriterion3.setCategoryFilter(bics);
                btnModel.visibilityConditions.addCondition(categoryCriterion3);

                panel.addItem(btnModel);

                //Find and replace
                tmpBtn = CommandUtils.CreatePushBtnData(21436, "Find and Replace", 21438, "Find and Replace", this.getCmdType("Welvidor.BelviLix.CExtFindAndReplace"));
                // Find and Replace copies mepParts again instead of reusing Create User Symbol's
                // list, which had five categories removed and two added.
                btnModel = new CRevRibbonButtonModel(CommandId.FindAndReplace, tmpBtn, RibbonImages.find_replace_16, RibbonImages.find_replace_32);

                CRevSelectionCondition categoryCriterion4 = new CRevSelectionCondition(CRevSelectionCriteria.ContainsCategory);
                bics = new List<BuiltInCategory>(CRevCategoryGroupUtils.mepParts);
                // The integer -2000267 is cast to BuiltInCategory and added beside the copied MEP
                // parts; the same cast value is also added to the circuit buttons' category list
                // further down.
                bics.Add((BuiltInCategory)(-2000267));
                categoryCriterion4.setCategoryFilter(bics);
                btnModel.visibilityConditions.addCondition(categoryCriterion4);
                // Find and Replace, like Create User Symbol, requires its category condition and
                // the back-box condition together.
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, false));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //Merge parameters
                tmpBtn = CommandUtils.CreatePushBtnData(34002, "Merge\nParameters", 34004, "Merge Parameters", this.getCmdType("Welvidor.BelviLix.CExtMergeParameters"));
                // Merge Parameters and Update Parameters are added with no visibility conditions
                // at all, as are Bill of Materials, Spread Sheet Export, Legend Tool and Tag Tool
                // further down.
                btnModel = new CRevRibbonButtonModel(1141, tmpBtn, RibbonImages.merge_parameters_16, RibbonImages.merge_parameters_32);

                panel.addItem(btnModel);

                //Update parameters
                tmpBtn = CommandUtils.CreatePushBtnData(21386, "Update\nparameters", 21388, "Update\nparameters", this.getCmdType("Welvidor.BelviLix.CExtUpdateParameters"));
                // Update Parameters shares its four icons with Synchronize Parameters further
                // down; the two differ in command type, numbers and conditions.
                btnModel = new CRevRibbonButtonModel(1138, tmpBtn, RibbonImages.updateParams16x16_dark, RibbonImages.updateParams16x16_light, RibbonImages.updateParams32x32_dark, RibbonImages.updateParams32x32_light);

                panel.addItem(btnModel);

                //POV automatic
                tmpBtn = CommandUtils.CreatePushBtnData(49001, "Provision for Voids", 49001, "Provision for Voids", this.getCmdType("Welvidor.BelviLix.CExtAutoPOV"));
                // The automatic provision button is offered when the selection contains a category
                // from mepForPfv and also meets the back-box condition, since the two conditions
                // below are joined with AND.
                btnModel = new CRevRibbonButtonModel(CommandId.PovAutomatic, tmpBtn, RibbonImages.provision_for_voids_automatic_16_dark, RibbonImages.provision_for_voids_automatic_16_light, RibbonImages.provision_for_voids_automatic_32x32_dark, RibbonImages.provision_for_voids_automatic_32x32_light);

                CRevSelectionCondition categoryCriterion5 = new CRevSelectionCondition(CRevSelectionCriteria.ContainsCategory);
                // mepForPfv is handed to setCategoryFilter directly and without a copy; nothing is
                // added to or removed from it in this getter.
                categoryCriterion5.setCategoryFilter(CRevCategoryGroupUtils.mepForPfv);
                btnModel.visibilityConditions.addCondition(categoryCriterion5);
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, false));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //POV edit provision
                tmpBtn = CommandUtils.CreatePushBtnData(51216, "Edit Provision", 51218, "Modify provision parameters", this.getCmdType("Welvidor.BelviLix.CExtEditPOV"));
                btnModel = new CRevRibbonButtonModel(CommandId.EditProvision, tmpBtn, RibbonImages.edit_provisions_for_void_16x16_dark, RibbonImages.edit_provisions_for_void_16x16_light, RibbonImages.edit_provisions_for_void_32x32_dark, RibbonImages.edit_provisions_for_void_32x32_light);
                // getProvisionFilter is called once per read of this property, and its filter
                // becomes Edit Provision's only condition, wrapped with the same false flag the
                // back-box conditions use.
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevPOVExt.getProvisionFilter(), false));

                panel.addItem(btnModel);

                //Split Segments
                tmpBtn = CommandUtils.CreatePushBtnData(21426, "Split\nSegments", 21426, "Split Segments", this.getCmdType("Welvidor.BelviLix.CExtSplitSegments"));
                btnModel = new CRevRibbonButtonModel(CommandId.SplitSegments, tmpBtn, RibbonImages.splitSegment16x16, RibbonImages.splitSegment32x32);

                CRevSelectionCondition categoryCriterion6 = new CRevSelectionCondition(CRevSelectionCriteria.ContainsCategory);
                // Split Segments filters on the curves group as given, with ContainsCategory and
                // no selection-count criterion.
                categoryCriterion6.setCategoryFilter(CRevCategoryGroupUtils.curves);
                btnModel.visibilityConditions.addCondition(categoryCriterion6);

                panel.addItem(btnModel);

                //Vertical Crossing
                tmpBtn = CommandUtils.CreatePushBtnData(29216, "Vertical\nCrossing", 29217, "Vertical Crossing", this.getCmdType("Welvidor.BelviLix.CExtMultiVerticalCrossing"));
                btnModel = new CRevRibbonButtonModel(1055, tmpBtn, RibbonImages.multicrossing_16x16_dark, RibbonImages.multicrossing_16x16_light, RibbonImages.multicrossing_32x32_dark, RibbonImages.multicrossing_32x32_light);

                // Vertical Crossing combines IsMultiOrSingle and ContainsCategory in one condition
                // over the four listed run categories.
                CRevSelectionCondition categoryCriterion7 = new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle | CRevSelectionCriteria.ContainsCategory);
                bics = new List<BuiltInCategory>() {
                    BuiltInCategory.OST_PipeCurves,
                    BuiltInCategory.OST_DuctCurves,
                    BuiltInCategory.OST_CableTray,
                    BuiltInCategory.OST_Conduit
                };
                categoryCriterion7.setCategoryFilter(bics);
                btnModel.visibilityConditions.addCondition(categoryCriterion7);

                panel.addItem(btnModel);

                //Horizontal Crossing
                tmpBtn = CommandUtils.CreatePushBtnData(65920, "Horizontal\nCrossing", 65921, "Horizontal Crossing", this.getCmdType("Welvidor.BelviLix.CExtMultiHorizontalCrossing"));
                btnModel = new CRevRibbonButtonModel(CommandId.MultiHorizontalCrossing, tmpBtn, RibbonImages.multi_horizontal_crossing_16x16_dark, RibbonImages.multi_horizontal_crossing_16x16_light,
                    RibbonImages.multi_horizontal_crossing_32x32_dark, RibbonImages.multi_horizontal_crossing_32x32_light);
                {//scope
                    // These braces only open a scope for the locals declared inside, so later
                    // blocks can declare names such as filterCriterion, combinedFilter or scrit
                    // again without clashing.
                    CRevSelectionCondition categoryCriterion8 = new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle | CRevSelectionCriteria.ContainsCategory);
                    // bics still refers to the four-category list built for Vertical Crossing,
                    // because nothing has reassigned it since. The same list object is therefore
                    // handed to both crossing buttons, and reassigning bics before this line would
                    // change Horizontal Crossing's categories.
                    categoryCriterion8.setCategoryFilter(bics);
                    btnModel.visibilityConditions.addCondition(categoryCriterion8);
                    panel.addItem(btnModel);
                }

                //Power symbol organizer
                tmpBtn = CommandUtils.CreatePushBtnData(60901, "Symbol\nOrganizer", 60902, "Symbol Organizer", this.getCmdType("Welvidor.BelviLix.CExtSymbolOrganizer"));
                btnModel = new CRevRibbonButtonModel(1137, tmpBtn, RibbonImages.symbol_organizer_16_dark, RibbonImages.symbol_organizer_16_light, RibbonImages.symbol_organizer_32_dark, RibbonImages.symbol_organizer_32_light);

                // Symbol Organizer uses ContainsOnlyCategory, not ContainsCategory, against the
                // electrical device group, with no other condition.
                CRevSelectionCondition categoryCriterion9 = new CRevSelectionCondition(CRevSelectionCriteria.ContainsOnlyCategory);
                categoryCriterion9.setCategoryFilter(CRevCategoryGroupUtils.allElectricalDevices);
                btnModel.visibilityConditions.addCondition(categoryCriterion9);
                panel.addItem(btnModel);

                //Manage back boxes
                tmpBtn = CommandUtils.CreatePushBtnData(70314, "Manage Back Boxes", 70314, "Manage Back Boxes", this.getCmdType("Welvidor.BelviLix.CExtManageBackBoxes"));
                btnModel = new CRevRibbonButtonModel(4029, tmpBtn, RibbonImages.Manage_back_boxes_16x16, RibbonImages.Manage_back_boxes_32x32);

                // ContainsMCProduct and ContainsOnlyCategory are joined into one criteria value
                // here. The back-box filter is wrapped with true instead of false, and BoolAnd
                // makes both conditions necessary.
                CRevSelectionCondition categoryCriterion10 = new CRevSelectionCondition(CRevSelectionCriteria.ContainsMCProduct | CRevSelectionCriteria.ContainsOnlyCategory);
                categoryCriterion10.setCategoryFilter(CRevCategoryGroupUtils.allElectricalDevices);
                btnModel.visibilityConditions.addCondition(categoryCriterion10);
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, true));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //Manage circuits
                tmpBtn = CommandUtils.CreatePushBtnData(21292, "Manage Circuits", 21293, "Manage circuits", this.getCmdType("Welvidor.BelviLix.CExtManageCircuits"));
                // Manage Circuits' model is created here but gets its conditions and is added to
                // the panel only after Manage Links and Set Circuit Properties are built. btnModel
                // must keep pointing at it until then, and the next two models are held in
                // btnModel3 and btnModel4 so that btnModel is left untouched.
                btnModel = new CRevRibbonButtonModel(CommandId.ManageCircuits, tmpBtn, RibbonImages.manageCircuits_16x16, RibbonImages.manageCircuits_32x32);

                //Manage links
                tmpBtn = CommandUtils.CreatePushBtnData(74750, "Manage Links", 74752, "Manage links", this.getCmdType("Welvidor.BelviLix.CExtManageLinks"));
                // Reassigning tmpBtn does not affect Manage Circuits, whose model already received
                // its PushButtonData as a constructor argument.
                CRevRibbonButtonModel btnModel3 = new CRevRibbonButtonModel(4043, tmpBtn, RibbonImages.manage_links_16x16, RibbonImages.manage_links_32x32);

                //Set circuit properties
                tmpBtn = CommandUtils.CreatePushBtnData(21288, "Set Circuit Properties", 21289,
                         "Set circuit properties", this.getCmdType("Welvidor.BelviLix.CExtSetCircuitProperties"));
                // Set Circuit Properties is the third model that stays pending while the shared
                // circuit conditions are built below.
                CRevRibbonButtonModel btnModel4 = new CRevRibbonButtonModel(CommandId.SetCircuitProperties, tmpBtn, RibbonImages.setcircuitproperties16x16_dark,
                    RibbonImages.setcircuitproperties16x16_light, RibbonImages.setcircuitproperties32x32_dark,
                    RibbonImages.setcircuitproperties32x32_light);

                // The first shared circuit condition uses ContainsOnlyCategory over the electrical
                // device group extended with electrical circuits and the same cast category value
                // that Find and Replace uses.
                CRevSelectionCondition categoryCriterion11 = new CRevSelectionCondition(CRevSelectionCriteria.ContainsOnlyCategory);
                bics = CRevCategoryGroupUtils.allElectricalDevices;
                bics.Add(BuiltInCategory.OST_ElectricalCircuit);
                bics.Add((BuiltInCategory)(-2000267));
                categoryCriterion11.setCategoryFilter(bics);

                // One condition instance is given to all three circuit models, so Manage Circuits,
                // Manage Links and Set Circuit Properties test exactly the same category condition
                // object.
                btnModel.visibilityConditions.addCondition(categoryCriterion11);
                btnModel3.visibilityConditions.addCondition(categoryCriterion11);
                btnModel4.visibilityConditions.addCondition(categoryCriterion11);

                CRevFamilyNameFilterRule switchBoardRowRule =
                    new CRevFamilyNameFilterRule();
                // Three switchboard row identifiers from CRevSwitchBoardSchematic become filter
                // texts, and matchExactly is turned off, whereas the border-arrow and move-circuit
                // family rules below turn it on.
                switchBoardRowRule.addFilterText(CRevSwitchBoardSchematic.RowFamilyIdentifier);
                switchBoardRowRule.addFilterText(CRevSwitchBoardSchematic.DataRowFamilyIdentifier);
                switchBoardRowRule.addFilterText(CRevSwitchBoardSchematic.FeederRowFamilyIdentifier);
                switchBoardRowRule.matchExactly = false;

                // This filter holds two rules, the switchboard-row family rule and a
                // generic-annotation category rule; how rules combine inside a CRevElementFilter
                // is decided by that class, not here.
                CRevElementFilter conduitsFilter = new CRevElementFilter();
                conduitsFilter.addRule(switchBoardRowRule);
                conduitsFilter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_GenericAnnotation));

                // Reassigning categoryCriterion11 to a new custom condition does not take the
                // first condition away from the three models, which already hold a reference to
                // it; each now also receives this second condition.
                categoryCriterion11 = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                categoryCriterion11.setCustomFilter(conduitsFilter);

                // Each circuit model now holds two conditions: the category condition first and
                // the switchboard-row custom condition second.
                btnModel.visibilityConditions.addCondition(categoryCriterion11);
                btnModel3.visibilityConditions.addCondition(categoryCriterion11);
                btnModel4.visibilityConditions.addCondition(categoryCriterion11);

                // With exactly two conditions under exclusive-or, each circuit button shows when
                // one condition holds and the other does not. For example, a selection that meets
                // the category condition but not the switchboard-row filter qualifies, while one
                // that meets both does not.
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolXor;
                btnModel3.visibilityConditions.multiConditionRule = MultiConditionRule.BoolXor;
                btnModel4.visibilityConditions.multiConditionRule = MultiConditionRule.BoolXor;
                // The three circuit models are added only now, after each has both conditions and
                // its rule, in the order Manage Circuits, Manage Links, Set Circuit Properties.
                panel.addItem(btnModel);
                panel.addItem(btnModel3);
                panel.addItem(btnModel4);

                //DIALux export
                tmpBtn = CommandUtils.CreatePushBtnData(28428, "Export to DIALux", 28430, "Export spaces to STF file", this.getCmdType("Welvidor.BelviLix.CExtDialuxExport"));
                btnModel = new CRevRibbonButtonModel(4004, tmpBtn, RibbonImages.dialuxExport16x16_dark,
                    RibbonImages.dialuxExport16x16_light,
                    RibbonImages.dialuxExport32x32_dark, RibbonImages.dialuxExport32x32_light);
                CRevSelectionCondition categoryCriterion12 = new CRevSelectionCondition(CRevSelectionCriteria.ContainsCategory);
                // DIALux export passes OST_MEPSpaces through the single-category overload of
                // setCategoryFilter instead of building a list.
                categoryCriterion12.setCategoryFilter(BuiltInCategory.OST_MEPSpaces);
                btnModel.visibilityConditions.addCondition(categoryCriterion12);
                panel.addItem(btnModel);

                //Bill of Materials
                tmpBtn = CommandUtils.CreatePushBtnData(46684, "Bill of\nMaterials", 46684, "Bill of Materials", this.getCmdType("Welvidor.BelviLix.CExtBillOfMaterial"));
                btnModel = new CRevRibbonButtonModel(1051, tmpBtn, RibbonImages.billofmaterials16x16_dark, RibbonImages.billofmaterials16x16_light, RibbonImages.billofmaterials32x32_dark, RibbonImages.billofmaterials32x32_light);

                panel.addItem(btnModel);

                //Excel export
                tmpBtn = CommandUtils.CreatePushBtnData(33504, "Spread Sheet Export", 33504, "Spread Sheet Export", this.getCmdType("Welvidor.BelviLix.CExtExcelExport"));
                btnModel = new CRevRibbonButtonModel(CommandId.SpreadSheetExport, tmpBtn, RibbonImages.spreadsheet_export_16x16_dark, RibbonImages.spreadsheet_export_16x16_light, RibbonImages.spreadsheet_export_32x32_dark, RibbonImages.spreadsheet_export_32x32_dark);

                panel.addItem(btnModel);

                //LegendTool
                tmpBtn = CommandUtils.CreatePushBtnData(21428, "Legend\nTool", 21428, "Legend Tool", this.getCmdType("Welvidor.BelviLix.CExtLegendTool"));
                btnModel = new CRevRibbonButtonModel(CommandId.LegendTool, tmpBtn, RibbonImages.legend16x16, RibbonImages.legend32x32);

                panel.addItem(btnModel);

                //Running index
                tmpBtn = CommandUtils.CreatePushBtnData(11001, "Running\nIndex", 11018, "Running Index", this.getCmdType("Welvidor.BelviLix.CExtInstallRunningIndex"));
                // The four running-index buttons split in two groups. Add, remove and show share
                // the two conditions built here, while hide gets a condition of its own.
                btnModel = new CRevRibbonButtonModel(CommandId.RunningIndexInsert, tmpBtn, RibbonImages.running_index_add_16_dark, RibbonImages.running_index_add_16_light, RibbonImages.running_index_add_32_dark, RibbonImages.running_index_add_32_light);
                // An unedited copy of the MEP part group drives the category side of the shared
                // running-index conditions.
                bics = new List<BuiltInCategory>(CRevCategoryGroupUtils.mepParts);
                CRevSelectionCondition rindexCriterion = new CRevSelectionCondition(CRevSelectionCriteria.ContainsCategory);
                rindexCriterion.setCategoryFilter(bics);

                // rindexFilter collects a part-class rule and a generic-model category rule into
                // one custom filter, which the custom condition below wraps.
                CRevElementFilter rindexFilter = new CRevElementFilter();
                //add part filter so that others than mep parts could be filtered out
                CRevPartClassFilterRule partClassRule = new CRevPartClassFilterRule(852);
                // This part-class rule takes the single number 852 in its constructor. The valve
                // tool instead creates its rule empty and adds numbers with addCondition, and pipe
                // component sizing passes a List<int>.
                rindexFilter.addRule(partClassRule);
                //add category filter to custom filter so that parts that should not have running index could be filtered out
                CRevCategoryFilterRule categoryFilterRule = new CRevCategoryFilterRule(BuiltInCategory.OST_GenericModel);
                rindexFilter.addRule(categoryFilterRule);
                CRevSelectionCondition rindexCustomCriterion = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                rindexCustomCriterion.setCustomFilter(rindexFilter);

                btnModel.visibilityConditions.addCondition(rindexCriterion);
                btnModel.visibilityConditions.addCondition(rindexCustomCriterion);
                // With BoolOr the add button shows when either the MEP part category condition or
                // the custom part-class and generic-model condition holds.
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolOr;
                panel.addItem(btnModel);

                //Remove Running Index
                tmpBtn = CommandUtils.CreatePushBtnData(11086, "Remove\nRunning Index", 11088, "Remove Running Index", this.getCmdType("Welvidor.BelviLix.CExtRemoveRunningIndex"));
                btnModel = new CRevRibbonButtonModel(CommandId.RunningIndexRemove, tmpBtn, RibbonImages.running_index_remove_16_dark, RibbonImages.running_index_remove_16_light, RibbonImages.running_index_remove_32_dark, RibbonImages.running_index_remove_32_light);
                //reuse conditions in "Add Running Index" button
                btnModel.visibilityConditions.addCondition(rindexCriterion);
                btnModel.visibilityConditions.addCondition(rindexCustomCriterion);
                // multiConditionRule is set again on each of these models because it is reached
                // through each model's own visibilityConditions, even though the two conditions
                // inside are shared objects.
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolOr;
                panel.addItem(btnModel);

                //Show Running Index
                tmpBtn = CommandUtils.CreatePushBtnData(11090, "Show\nRunning Index", 11092, "Show Running Index", this.getCmdType("Welvidor.BelviLix.CExtShowRunningIndex"));
                btnModel = new CRevRibbonButtonModel(CommandId.RunningIndexShow, tmpBtn, RibbonImages.runningindex16x16_dark, RibbonImages.runningindex16x16_light, RibbonImages.runningindex32x32_dark, RibbonImages.runningindex32x32_light);
                //reuse conditions in "Add Running Index" button
                btnModel.visibilityConditions.addCondition(rindexCriterion);
                btnModel.visibilityConditions.addCondition(rindexCustomCriterion);
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolOr;
                panel.addItem(btnModel);

                //Hide Running Index
                tmpBtn = CommandUtils.CreatePushBtnData(11094, "Hide\nRunning Index", 11096, "Hide Running Index", this.getCmdType("Welvidor.BelviLix.CExtHideRunningIndex"));
                btnModel = new CRevRibbonButtonModel(CommandId.RunningIndexHide, tmpBtn, RibbonImages.running_index_hide_16_dark, RibbonImages.running_index_hide_16_light, RibbonImages.running_index_hide_32_dark, RibbonImages.running_index_hide_32_light);

                // Hide Running Index does not reuse the shared running-index conditions; its only
                // condition checks for text notes through the single-category overload.
                CRevSelectionCondition rindexBackBoxCriterion = new CRevSelectionCondition(CRevSelectionCriteria.ContainsCategory);
                rindexBackBoxCriterion.setCategoryFilter(BuiltInCategory.OST_TextNotes);
                btnModel.visibilityConditions.addCondition(rindexBackBoxCriterion);
                panel.addItem(btnModel);

                //tag tool
                tmpBtn = CommandUtils.CreatePushBtnData(21374, "Tag\nTool", 21376, "Tag Tool", this.getCmdType("Welvidor.BelviLix.CExtTagTool"));
                btnModel = new CRevRibbonButtonModel(CommandId.TagTool, tmpBtn, RibbonImages.tagtool16x16_dark, RibbonImages.tagtool16x16_light, RibbonImages.tagtool32x32_dark, RibbonImages.tagtool32x32_light);
                panel.addItem(btnModel);

                //Device connection
                tmpBtn = CommandUtils.CreatePushBtnData(21104, "Device connection", 21106, "Connection wizard for air terminals, cooling beams, fans and AHUs", this.getCmdType("Welvidor.BelviLix.CExtDuctConnection"));
                // Device connection shows for duct terminals or mechanical equipment that also
                // pass a custom HVAC filter, because its two conditions are joined with AND.
                btnModel = new CRevRibbonButtonModel(2014, tmpBtn, RibbonImages.terminals_connect_16, RibbonImages.terminals_connect_32);
                {//scope
                    CRevSelectionCondition filterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle | CRevSelectionCriteria.ContainsCategory);
                    bics = new List<BuiltInCategory>(){
                        BuiltInCategory.OST_DuctTerminal,
                        BuiltInCategory.OST_MechanicalEquipment
                    };
                    filterCriterion.setCategoryFilter(bics);
                    btnModel.visibilityConditions.addCondition(filterCriterion);
                    CRevElementFilter combinedFilter = new CRevElementFilter();
                    // The connector-count rule uses a count of 1 in the Free state with
                    // matchExactly off and its connectorDomain set to HVAC, and it sits beside a
                    // separate HVAC domain rule in the same filter.
                    CRevConnectorCountFilterRule countRule = new CRevConnectorCountFilterRule(1, CRevConnectionState.Free);
                    countRule.matchExactly = false;
                    countRule.connectorDomain = Domain.DomainHvac;
                    combinedFilter.addRule(new CRevDomainFilterRule(Domain.DomainHvac));
                    combinedFilter.addRule(countRule);
                    // filterCriterion is reassigned only after the category condition has gone to
                    // the model, so the model keeps both conditions; from here the variable refers
                    // to the custom condition.
                    filterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                    filterCriterion.setCustomFilter(combinedFilter);
                    btnModel.visibilityConditions.addCondition(filterCriterion);
                    btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                    panel.addItem(btnModel);
                }
                //Pipe connection
                tmpBtn = CommandUtils.CreatePushBtnData(21202, "Pipe Connection", 21204, "Pipe connection wizard for radiators", this.getCmdType("Welvidor.BelviLix.CExtPipeConnection"));
                btnModel = new CRevRibbonButtonModel(CommandId.PipeCon, tmpBtn, RibbonImages.pipe_connection_16x16, RibbonImages.pipe_connection_32x32);
                {//scope
                    // Pipe Connection uses ContainsOnlyCategory over plumbing fixtures and
                    // mechanical equipment, joined by AND with a custom filter on system
                    // classification and piping connectors.
                    CRevSelectionCondition filterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.ContainsOnlyCategory);
                    bics = new List<BuiltInCategory>(){BuiltInCategory.OST_PlumbingFixtures, BuiltInCategory.OST_MechanicalEquipment};
                    filterCriterion.setCategoryFilter(bics);
                    btnModel.visibilityConditions.addCondition(filterCriterion);
                    // The system classification rule receives five classifications one at a time
                    // through addCondition, whereas the sewer button passes its single
                    // classification to the constructor.
                    CRevSystemClassificationFilterRule scRule = new CRevSystemClassificationFilterRule();
                    scRule.addCondition(MEPSystemClassification.SupplyHydronic);
                    scRule.addCondition(MEPSystemClassification.ReturnHydronic);
                    scRule.addCondition(MEPSystemClassification.DomesticColdWater);
                    scRule.addCondition(MEPSystemClassification.DomesticHotWater);
                    scRule.addCondition(MEPSystemClassification.OtherPipe);
                    CRevConnectorCountFilterRule ccRule = new CRevConnectorCountFilterRule(1, CRevConnectionState.Connected);
                    ccRule.matchExactly = false;
                    ccRule.connectorDomain = Domain.DomainPiping;
                    // Of the connector-count rules in this getter, this is the only one with
                    // componentPassTrough set to true, and its state is Connected where the
                    // device, sewer and sprinkler rules use Free.
                    ccRule.componentPassTrough = true;
                    CRevElementFilter combinedFilter = new CRevElementFilter();
                    combinedFilter.addRule(scRule);
                    combinedFilter.addRule(ccRule);
                    filterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                    filterCriterion.setCustomFilter(combinedFilter);
                    btnModel.visibilityConditions.addCondition(filterCriterion);
                    btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                    panel.addItem(btnModel);
                }

                //Sewer Connection
                tmpBtn = CommandUtils.CreatePushBtnData(21244, "Sewer Connection", 21246, "Connection wizard for sewer and sewer pipes", this.getCmdType("Welvidor.BelviLix.CExtSewerConnection"));
                btnModel = new CRevRibbonButtonModel(CommandId.SewerDeviceCon, tmpBtn, RibbonImages.drain_connection_16x16, RibbonImages.drain_connection_32x32);
                {//scope
                    // Sewer Connection combines FirstCriteria and ContainsCategory over plumbing
                    // fixtures in one condition. Through AND, it then requires a custom filter on
                    // free piping connectors and the Sanitary classification.
                    CRevSelectionCondition filterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria | CRevSelectionCriteria.ContainsCategory);
                    filterCriterion.setCategoryFilter(BuiltInCategory.OST_PlumbingFixtures);
                    btnModel.visibilityConditions.addCondition(filterCriterion);
                    CRevElementFilter combinedFilter = new CRevElementFilter();
                    CRevConnectorCountFilterRule ccRule = new CRevConnectorCountFilterRule(1, CRevConnectionState.Free);
                    ccRule.matchExactly = false;
                    ccRule.connectorDomain = Domain.DomainPiping;
                    combinedFilter.addRule(ccRule);
                    // This classification rule is created with its only classification as a
                    // constructor argument.
                    combinedFilter.addRule(new CRevSystemClassificationFilterRule(MEPSystemClassification.Sanitary));
                    filterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                    filterCriterion.setCustomFilter(combinedFilter);
                    btnModel.visibilityConditions.addCondition(filterCriterion);
                    btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                    panel.addItem(btnModel);
                }

                //Sprinkler connection
                tmpBtn = CommandUtils.CreatePushBtnData(21496, "Sprinkler Connection", 21498, "Connection wizard for Sprinklers", this.getCmdType("Welvidor.BelviLix.CExtSmartConnection"));
                btnModel = new CRevRibbonButtonModel(CommandId.SprinklerCon, tmpBtn, RibbonImages.sprinkler_connect_16_dark, RibbonImages.sprinkler_connect_16_light, RibbonImages.sprinkler_connect_32_dark, RibbonImages.sprinkler_connect_32_light);
                {//scope
                    CRevElementFilter combinedFilter = new CRevElementFilter();

                    // Sprinkler Connection requires ContainsOnlyCategory for sprinklers together
                    // with a custom filter holding one connector-count rule.
                    CRevSelectionCondition sprinklerCriterion = new CRevSelectionCondition(CRevSelectionCriteria.ContainsOnlyCategory);
                    sprinklerCriterion.setCategoryFilter(BuiltInCategory.OST_Sprinklers);
                    btnModel.visibilityConditions.addCondition(sprinklerCriterion);

                    // Unlike the device, pipe and sewer rules, this connector-count rule gets no
                    // connectorDomain; it has a count of 1, the Free state and matchExactly off.
                    CRevConnectorCountFilterRule ruleSingle = new CRevConnectorCountFilterRule(1, CRevConnectionState.Free);
                    ruleSingle.matchExactly = false;

                    combinedFilter.addRule(ruleSingle);

                    CRevSelectionCondition conduitFilterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                    conduitFilterCriterion.setCustomFilter(combinedFilter);
                    btnModel.visibilityConditions.addCondition(conduitFilterCriterion);
                    btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;

                    panel.addItem(btnModel);
                }

                //Convert to flex pipe
                tmpBtn = CommandUtils.CreatePushBtnData(74401, "Convert To Flex", 74402, "Convert To Flex", this.getCmdType("Welvidor.BelviLix.CExtRigidToFlexPipe"));
                btnModel = new CRevRibbonButtonModel(CommandId.RigidToFlexPipe, tmpBtn, RibbonImages.rigid_to_flex_pipe_16x16_dark,
                         RibbonImages.rigid_to_flex_pipe_16x16_light, RibbonImages.rigid_to_flex_pipe_32x32_dark,
                         RibbonImages.rigid_to_flex_pipe_32x32_light);
                {//scope
                    CRevElementFilter combinedFilter = new CRevElementFilter();

                    // Convert To Flex repeats the sprinkler block's variable names, which its
                    // separate braced scope allows. It checks sprinklers again, this time with a
                    // connector-count rule in the RigidPipeConnection state.
                    CRevSelectionCondition sprinklerCriterion = new CRevSelectionCondition(CRevSelectionCriteria.ContainsOnlyCategory);
                    sprinklerCriterion.setCategoryFilter(BuiltInCategory.OST_Sprinklers);
                    btnModel.visibilityConditions.addCondition(sprinklerCriterion);
                    CRevConnectorCountFilterRule flexConnectorRule = new CRevConnectorCountFilterRule(1, CRevConnectionState.RigidPipeConnection);
                    flexConnectorRule.matchExactly = false;

                    combinedFilter.addRule(flexConnectorRule);

                    CRevSelectionCondition flexFilterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                    flexFilterCriterion.setCustomFilter(combinedFilter);
                    btnModel.visibilityConditions.addCondition(flexFilterCriterion);
                    btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;

                    panel.addItem(btnModel);
                }

                //Standard connections

                tmpBtn = CommandUtils.CreatePushBtnData(21378, "Standard Connection", 21380, "Standard Connection", this.getCmdType("Welvidor.BelviLix.CExtSpecialConnections"));
                btnModel = new CRevRibbonButtonModel(1054, tmpBtn, RibbonImages.specialCon16x16, RibbonImages.specialCon32x32);

                // Standard Connection joins IsMulti and ContainsOnlyCategory in one condition over
                // conduit, duct and pipe runs.
                CRevSelectionCondition categoryCriterion14 = new CRevSelectionCondition(CRevSelectionCriteria.IsMulti | CRevSelectionCriteria.ContainsOnlyCategory);
                bics = new List<BuiltInCategory>() {
                        BuiltInCategory.OST_Conduit,
                        BuiltInCategory.OST_DuctCurves,
                        BuiltInCategory.OST_PipeCurves
                    };
                categoryCriterion14.setCategoryFilter(bics);

                btnModel.visibilityConditions.addCondition(categoryCriterion14);

                panel.addItem(btnModel);

                //radiator valve tool
                tmpBtn = CommandUtils.CreatePushBtnData(21178, "Valve Tool", 21180, "Add valves to radiators automatically", this.getCmdType("Welvidor.BelviLix.CExtAddValveToRadiator"));
                btnModel = new CRevRibbonButtonModel(3018, tmpBtn, RibbonImages.radiator_valve_16x16, RibbonImages.radiator_valve_32x32);

                // Valve Tool first requires ContainsOnlyCategory for mechanical equipment, then
                // reuses valveCategoryCriterion for a custom part-class condition; both reach the
                // model, and AND joins them.
                CRevSelectionCondition valveCategoryCriterion = new CRevSelectionCondition(CRevSelectionCriteria.ContainsOnlyCategory);
                valveCategoryCriterion.setCategoryFilter(BuiltInCategory.OST_MechanicalEquipment);
                btnModel.visibilityConditions.addCondition(valveCategoryCriterion);

                CRevElementFilter valveFilter = new CRevElementFilter();

                CRevPartClassFilterRule valvePartClassRule = new CRevPartClassFilterRule();
                // Part classes 301 and 302 are added to the rule one at a time after the empty
                // constructor.
                valvePartClassRule.addCondition(301);
                valvePartClassRule.addCondition(302);
                valveFilter.addRule(valvePartClassRule);

                valveCategoryCriterion = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                valveCategoryCriterion.setCustomFilter(valveFilter);

                btnModel.visibilityConditions.addCondition(valveCategoryCriterion);
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;

                panel.addItem(btnModel);

                //Cable tray filling
                tmpBtn = CommandUtils.CreatePushBtnData(68018, "Edit\nCable Layout", 68020, "Edit Cable Layout", this.getCmdType("Welvidor.BelviLix.CExtEditCableTrayFilling"));
                btnModel = new CRevRibbonButtonModel(4036, tmpBtn, RibbonImages.cable_layout_edit_16x16_dark,
                          RibbonImages.cable_layout_edit_16x16_light, RibbonImages.cable_layout_edit_32x32_dark,
                          RibbonImages.cable_layout_edit_32x32_light);
                // Edit Cable Layout starts with a FirstCriteria condition; the variable is then
                // reused for a custom filter made of a casework category rule and a DirectShape
                // element-type rule, and the two conditions are joined by AND.
                CRevSelectionCondition editCableTrayFillingCriterion = new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria);
                btnModel.visibilityConditions.addCondition(editCableTrayFillingCriterion);


                CRevElementFilter edit = new CRevElementFilter();
                CRevCategoryFilterRule editFilterRule = new CRevCategoryFilterRule(BuiltInCategory.OST_Casework);
                edit.addRule(editFilterRule);
                // typeof(DirectShape) names the Revit API DirectShape class as the element type
                // this rule is given.
                CRevElementTypeFilterRule editTypeRule = new CRevElementTypeFilterRule(typeof(DirectShape));
                edit.addRule(editTypeRule);

                // allowDirectShapes is switched on for this filter before the filter is handed to
                // its condition; the update button sets the same flag on its own separate filter.
                edit.allowDirectShapes = true;

                editCableTrayFillingCriterion = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                editCableTrayFillingCriterion.setCustomFilter(edit);

                btnModel.visibilityConditions.addCondition(editCableTrayFillingCriterion);
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;

                panel.addItem(btnModel);

                //Update cable tray filling
                tmpBtn = CommandUtils.CreatePushBtnData(68022, "Update\nCable Layout", 68024, "Update Cable Layout", this.getCmdType("Welvidor.BelviLix.CExtUpdateCableTrayFilling"));
                btnModel = new CRevRibbonButtonModel(4037, tmpBtn, RibbonImages.cable_layout_update_16x16_dark,
                          RibbonImages.cable_layout_update_16x16_light, RibbonImages.cable_layout_update_32x32_dark,
                          RibbonImages.cable_layout_update_32x32_light);

                // Update Cable Layout rebuilds the edit button's custom filter from new objects
                // and differs only in using IsMultiOrSingle where the edit button uses
                // FirstCriteria.
                CRevSelectionCondition updateCableTrayFillingCriterion = new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle);
                btnModel.visibilityConditions.addCondition(updateCableTrayFillingCriterion);

                CRevElementFilter update = new CRevElementFilter();
                CRevCategoryFilterRule updateFilterRule = new CRevCategoryFilterRule(BuiltInCategory.OST_Casework);
                update.addRule(updateFilterRule);
                CRevElementTypeFilterRule updateTypeRule = new CRevElementTypeFilterRule(typeof(DirectShape));
                update.addRule(updateTypeRule);

                update.allowDirectShapes = true;

                updateCableTrayFillingCriterion = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                updateCableTrayFillingCriterion.setCustomFilter(update);

                btnModel.visibilityConditions.addCondition(updateCableTrayFillingCriterion);
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;

                panel.addItem(btnModel);

                //Unhide conduit
                tmpBtn = CommandUtils.CreatePushBtnData(73714, "Unhide Conduit", 73714, "Unhide Conduit", this.getCmdType("Welvidor.BelviLix.CExtUnhideConduit"));
                btnModel = new CRevRibbonButtonModel(4041, tmpBtn, RibbonImages.unhide_line_16x16,
                        RibbonImages.unhide_line_32x32);
                // Unhide Conduit pairs IsMultiOrSingle with a custom filter holding a single
                // conduit-fitting category rule, joined by AND.
                CRevSelectionCondition unhideConduitCriterion = new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle);
                btnModel.visibilityConditions.addCondition(unhideConduitCriterion);

                CRevElementFilter unhide = new CRevElementFilter();
                CRevCategoryFilterRule unhideFilterRule = new CRevCategoryFilterRule(BuiltInCategory.OST_ConduitFitting);
                unhide.addRule(unhideFilterRule);

                unhideConduitCriterion = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                unhideConduitCriterion.setCustomFilter(unhide);

                btnModel.visibilityConditions.addCondition(unhideConduitCriterion);
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;

                panel.addItem(btnModel);

                //Link objects
                tmpBtn = CommandUtils.CreatePushBtnData(21608, "Create link", 21608, "Create link",
                    this.getCmdType("Welvidor.BelviLix.CExtCreateSchematicLink"));
                btnModel = new CRevRibbonButtonModel(1220, tmpBtn, RibbonImages.link_objects_16x16_dark,
                    RibbonImages.link_objects_16x16_light, RibbonImages.link_objects_32x32_dark,
                    RibbonImages.link_objects_32x32_light);
                // Create link and most schematic buttons after it follow one pattern: a
                // selection-count condition plus the back-box condition with false, joined by AND.
                // Each button builds its own condition objects.
                btnModel.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle));
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, false));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //Remove link
                tmpBtn = CommandUtils.CreatePushBtnData(21610, "Unlink", 21610, "Unlink",
                    this.getCmdType("Welvidor.BelviLix.CExtSchematicUnlinker"));
                btnModel = new CRevRibbonButtonModel(CommandId.SchematicUnlink, tmpBtn, RibbonImages.unlink_16x16_dark,
                    RibbonImages.unlink_16x16_light, RibbonImages.unlink_32x32_dark, RibbonImages.unlink_32x32_light);
                btnModel.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle));
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, false));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //Remove linked object
                tmpBtn = CommandUtils.CreatePushBtnData(66074, "Remove Objects", 66074, "Remove Objects",
                    this.getCmdType("Welvidor.BelviLix.CExtSchematicDeleteObject"));
                btnModel = new CRevRibbonButtonModel(1245, tmpBtn, RibbonImages.Remove_linked_object_16_dark,
                    RibbonImages.Remove_linked_object_16_light, RibbonImages.Remove_linked_object_32_dark,
                    RibbonImages.Remove_linked_object_32_light);
                btnModel.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle));
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, false));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //Zoom to linked object
                tmpBtn = CommandUtils.CreatePushBtnData(21616, "Zoom to Linked Object", 21616, "Zoom to Linked Object",
                    this.getCmdType("Welvidor.BelviLix.CExtZoomToLinkedObject"));
                btnModel = new CRevRibbonButtonModel(1224, tmpBtn, RibbonImages.zoom_to_linked_object_16x16_dark,
                    RibbonImages.zoom_to_linked_object_16x16_light, RibbonImages.zoom_to_linked_object_32x32_dark,
                    RibbonImages.zoom_to_linked_object_32x32_light);
                // Zoom to Linked Object is the button in this group that uses FirstCriteria
                // instead of IsMultiOrSingle.
                btnModel.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria));
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, false));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //Repair links
                tmpBtn = CommandUtils.CreatePushBtnData(21622, "Repair Links", 21622, "Repair Links",
                    this.getCmdType("Welvidor.BelviLix.CExtSchematicRepairLinks"));
                btnModel = new CRevRibbonButtonModel(CommandId.RepairSchematicLinks, tmpBtn, RibbonImages.repair_links_16x16_dark,
                    RibbonImages.repair_links_16x16_light, RibbonImages.repair_links_32x32_dark,
                    RibbonImages.repair_links_32x32_light);
                btnModel.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle));
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, false));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //Match properties
                tmpBtn = CommandUtils.CreatePushBtnData(66180, "Match Properties", 66180, "Match Properties",
                    this.getCmdType("Welvidor.BelviLix.CExtSchematicMatchProperties"));
                btnModel = new CRevRibbonButtonModel(CommandId.SchematicMatchProperties, tmpBtn, RibbonImages.match_properties_16x16,
                    RibbonImages.match_properties_32x32);
                {
                    // Match Properties has one condition, FirstCriteria with ContainsCategory over
                    // a list containing only detail components.
                    CRevSelectionCondition scrit = new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria | CRevSelectionCriteria.ContainsCategory);
                    bics = new List<BuiltInCategory>();
                    bics.Add(BuiltInCategory.OST_DetailComponents);
                    scrit.setCategoryFilter(bics);
                    btnModel.visibilityConditions.addCondition(scrit);
                }
                panel.addItem(btnModel);

                //Synch parameters
                tmpBtn = CommandUtils.CreatePushBtnData(21614, "Synchronize Parameters", 21614, "Synchronize Parameters",
                    this.getCmdType("Welvidor.BelviLix.CExtSynchParameters"));
                // Synchronize Parameters reuses Update Parameters' icons but, unlike that button,
                // carries the IsMultiOrSingle and back-box conditions.
                btnModel = new CRevRibbonButtonModel(1222, tmpBtn, RibbonImages.updateParams16x16_dark, RibbonImages.updateParams16x16_light, RibbonImages.updateParams32x32_dark, RibbonImages.updateParams32x32_light);
                btnModel.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle));
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, false));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //Move & stretch
                tmpBtn = CommandUtils.CreatePushBtnData(66090, "Move & Stretch", 66090, "Move & Stretch",
                    this.getCmdType("Welvidor.BelviLix.CExtSchematicMove"));
                btnModel = new CRevRibbonButtonModel(1246, tmpBtn, RibbonImages.move_part_16_dark,
                    RibbonImages.move_part_16_light, RibbonImages.move_part_32_dark, RibbonImages.move_part_32_light);
                {
                    // Move & Stretch widens the Match Properties list with OST_Lines, and Align
                    // builds an identical two-category list in its own block next.
                    CRevSelectionCondition scrit = new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria | CRevSelectionCriteria.ContainsCategory);
                    bics = new List<BuiltInCategory>();
                    bics.Add(BuiltInCategory.OST_DetailComponents);
                    bics.Add(BuiltInCategory.OST_Lines);
                    scrit.setCategoryFilter(bics);
                    btnModel.visibilityConditions.addCondition(scrit);
                }

                panel.addItem(btnModel);

                //Align
                tmpBtn = CommandUtils.CreatePushBtnData(73602, "Align", 73602, "Align",
                    this.getCmdType("Welvidor.BelviLix.CExtSchematicAlign"));
                btnModel = new CRevRibbonButtonModel(1264, tmpBtn, RibbonImages.align_16x16,
                    RibbonImages.align_32x32);
                {
                    CRevSelectionCondition scrit = new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria | CRevSelectionCriteria.ContainsCategory);
                    bics = new List<BuiltInCategory>();
                    bics.Add(BuiltInCategory.OST_DetailComponents);
                    bics.Add(BuiltInCategory.OST_Lines);
                    scrit.setCategoryFilter(bics);
                    btnModel.visibilityConditions.addCondition(scrit);
                }
                panel.addItem(btnModel);

                //Link spaces to switchboard
                tmpBtn = CommandUtils.CreatePushBtnData(67202, "Link Spaces" + "\nto Switchboard", 67214, "Link Spaces to Switchboard",
                    this.getCmdType("Welvidor.BelviLix.CExtLinkSpacesToSwitchboards"));
                btnModel = new CRevRibbonButtonModel(4020, tmpBtn, RibbonImages.link_spaces_switchboard_16x16_dark,
                    RibbonImages.link_spaces_switchboard_16x16_light, RibbonImages.link_spaces_switchboard_32x32_dark,
                    RibbonImages.link_spaces_switchboard_32x32_light);
                {
                    // The link and unlink space-to-switchboard buttons each get their own
                    // ContainsCategory condition on MEP spaces, built with the single-category
                    // overload.
                    CRevSelectionCondition scrit = new CRevSelectionCondition(CRevSelectionCriteria.ContainsCategory);
                    scrit.setCategoryFilter(BuiltInCategory.OST_MEPSpaces);
                    btnModel.visibilityConditions.addCondition(scrit);
                }
                panel.addItem(btnModel);

                //Unlink spaces from switchboard
                tmpBtn = CommandUtils.CreatePushBtnData(67210, "Unlink Spaces" + "\nfrom Switchboards", 67216, "Unlink Spaces from Switchboards",
                    this.getCmdType("Welvidor.BelviLix.CExtUnlinkSpacesToSwitchboards"));
                btnModel = new CRevRibbonButtonModel(4022, tmpBtn, RibbonImages.unlink_spaces_switchboard_16x16_dark,
                    RibbonImages.unlink_spaces_switchboard_16x16_light, RibbonImages.unlink_spaces_switchboard_32x32_dark,
                    RibbonImages.unlink_spaces_switchboard_32x32_light);
                {
                    CRevSelectionCondition scrit = new CRevSelectionCondition(CRevSelectionCriteria.ContainsCategory);
                    scrit.setCategoryFilter(BuiltInCategory.OST_MEPSpaces);
                    btnModel.visibilityConditions.addCondition(scrit);
                }
                panel.addItem(btnModel);

                //Show operation area
                tmpBtn = CommandUtils.CreatePushBtnData(40298, "Show Operation Area", 40298, "Show Operation Area",
                    this.getCmdType("Welvidor.BelviLix.CExtShowOperationArea"));
                btnModel = new CRevRibbonButtonModel(CommandId.ShowOperationAreas, tmpBtn, RibbonImages.show_operation_area_16x16_dark,
                    RibbonImages.show_operation_area_16x16_light, RibbonImages.show_operation_area_32x32_dark,
                    RibbonImages.show_operation_area_32x32_light);
                CRevSelectionCondition operationAreaCriterion = new CRevSelectionCondition(CRevSelectionCriteria.ContainsCategory);
                // The operation-area list is the electrical device group with sprinklers added,
                // and the resulting condition is shared with Hide Operation Area.
                bics = CRevCategoryGroupUtils.allElectricalDevices;
                bics.Add(BuiltInCategory.OST_Sprinklers);
                operationAreaCriterion.setCategoryFilter(bics);
                btnModel.visibilityConditions.addCondition(operationAreaCriterion);
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, false));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //Hide operation area
                tmpBtn = CommandUtils.CreatePushBtnData(40299, "Hide Operation Area", 40299, "Hide Operation Area",
                    this.getCmdType("Welvidor.BelviLix.CExtHideOperationArea"));
                btnModel = new CRevRibbonButtonModel(CommandId.HideOperationAreas, tmpBtn, RibbonImages.hide_operation_area_16x16_dark,
                    RibbonImages.hide_operation_area_16x16_light, RibbonImages.hide_operation_area_32x32_dark,
                    RibbonImages.hide_operation_area_32x32_light);
                // Hide Operation Area reuses operationAreaCriterion but builds a fresh back-box
                // condition and sets its own AND rule.
                btnModel.visibilityConditions.addCondition(operationAreaCriterion);
                btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(CRevElementFilter.backBoxFilter, false));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //Rise arrows
                tmpBtn = CommandUtils.CreatePushBtnData(68006, "Show Rise Arrows", 68008, "Show cable tray rise arrows",
                    this.getCmdType("Welvidor.BelviLix.CExtShowRiseArrows"));
                btnModel = new CRevRibbonButtonModel(4024, tmpBtn, RibbonImages.show_rise_arrow_16x16,
                    RibbonImages.show_rise_arrow_32x32);
                // The rise-arrow condition uses IsMultiOrSingle and ContainsCategory over cable
                // trays only, and this one instance goes to both the show and hide rise-arrow
                // buttons.
                CRevSelectionCondition riseArrowCriterion = new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle | CRevSelectionCriteria.ContainsCategory);
                bics = new List<BuiltInCategory>();
                bics.Add(BuiltInCategory.OST_CableTray);
                riseArrowCriterion.setCategoryFilter(bics);
                btnModel.visibilityConditions.addCondition(riseArrowCriterion);
                panel.addItem(btnModel);

                tmpBtn = CommandUtils.CreatePushBtnData(68010, "Hide Rise Arrows", 68012, "Hide cable tray rise arrows",
                    this.getCmdType("Welvidor.BelviLix.CExtHideRiseArrows"));
                btnModel = new CRevRibbonButtonModel(4025, tmpBtn, RibbonImages.hide_rise_arrow_16x16,
                    RibbonImages.hide_rise_arrow_32x32);
                // Hide Rise Arrows takes the same condition object as Show Rise Arrows and sets no
                // rule of its own.
                btnModel.visibilityConditions.addCondition(riseArrowCriterion);
                panel.addItem(btnModel);

                //Offset
                tmpBtn = CommandUtils.CreatePushBtnData(69208, "Smart Move", 69210, "Smart Move",
                    this.getCmdType("Welvidor.BelviLix.CExtChangeSegmentOffset"));
                btnModel = new CRevRibbonButtonModel(1062, tmpBtn, RibbonImages.Offset_16,
                    RibbonImages.Offset_32);
                {//scope
                    // Smart Move shows for a FirstCriteria selection of conduit, duct, pipe or
                    // cable tray runs that also passes a custom filter with a horizontal connector
                    // rule, joined by AND.
                    CRevSelectionCondition offsetCriterion = new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria | CRevSelectionCriteria.ContainsCategory);
                    bics = new List<BuiltInCategory>() {
                        BuiltInCategory.OST_Conduit,
                        BuiltInCategory.OST_DuctCurves,
                        BuiltInCategory.OST_PipeCurves,
                        BuiltInCategory.OST_CableTray
                    };
                    offsetCriterion.setCategoryFilter(bics);

                    btnModel.visibilityConditions.addCondition(offsetCriterion);

                    CRevElementFilter horizontalFilter = new CRevElementFilter();
                    // The horizontal connector rule is built with 0.1 as its only argument and is
                    // the sole rule in horizontalFilter.
                    CRevHorizontalConnectorRule horizontalConnRule = new CRevHorizontalConnectorRule(0.1);
                    horizontalFilter.addRule(horizontalConnRule);
                    offsetCriterion = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                    offsetCriterion.setCustomFilter(horizontalFilter);

                    btnModel.visibilityConditions.addCondition(offsetCriterion);
                    btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;

                    panel.addItem(btnModel);
                }

                //Split Segments
                tmpBtn = CommandUtils.CreatePushBtnData(66098, "Split", 66098, "Split", this.getCmdType("Welvidor.BelviLix.CExtSchematicSplit"));
                // This second Split button, identified by CommandId.SchematicSplitObject, shows
                // for a FirstCriteria selection containing detail components.
                btnModel = new CRevRibbonButtonModel(CommandId.SchematicSplitObject, tmpBtn, RibbonImages.split_line_16, RibbonImages.split_line_32);
                {//scope
                    CRevSelectionCondition scrit = new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria | CRevSelectionCriteria.ContainsCategory);
                    bics = new List<BuiltInCategory>();
                    bics.Add(BuiltInCategory.OST_DetailComponents);
                    scrit.setCategoryFilter(bics);

                    btnModel.visibilityConditions.addCondition(scrit);

                    panel.addItem(btnModel);
                }
                //Production model updater
                tmpBtn = CommandUtils.CreatePushBtnData(40110, "Production model updater", 40112,
                    "Change product dimensions to real product dimensions",
                    this.getCmdType("Welvidor.BelviLix.CExtDuctProductionModelUpdaterNew"));
                btnModel = new CRevRibbonButtonModel(2011, tmpBtn, RibbonImages.productionModel16x16_dark,
                    RibbonImages.productionModel16x16_light, RibbonImages.productionModel32x32_dark,
                    RibbonImages.productionModel32x32_light);
                {//scope
                    // Production model updater shows for selections containing duct fittings, duct
                    // runs or flex ducts under IsMultiOrSingle, with no further condition.
                    CRevSelectionCondition filterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle | CRevSelectionCriteria.ContainsCategory);
                    bics = new List<BuiltInCategory>(){
                        BuiltInCategory.OST_DuctFitting,
                        BuiltInCategory.OST_DuctCurves,
                        BuiltInCategory.OST_FlexDuctCurves
                    };
                    filterCriterion.setCategoryFilter(bics);
                    btnModel.visibilityConditions.addCondition(filterCriterion);
                    panel.addItem(btnModel);
                }

                //Duct component sizing
                tmpBtn = CommandUtils.CreatePushBtnData(75603, "Duct component sizing", 75603, "Duct component sizing",
                        this.getCmdType("Welvidor.BelviLix.CExtComponentSizingVen"));
                btnModel = new CRevRibbonButtonModel(2031, tmpBtn, RibbonImages.fd_sizing_16x16_dark,
                    RibbonImages.fd_sizing_16x16_light, RibbonImages.fd_sizing_32x32_dark, RibbonImages.fd_sizing_32x32_light);
                {//scope
                    // Duct component sizing needs only duct accessories in the selection, while
                    // pipe component sizing below adds a second condition.
                    CRevSelectionCondition filterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.IsMultiOrSingle | CRevSelectionCriteria.ContainsCategory);
                    bics = new List<BuiltInCategory>(){ BuiltInCategory.OST_DuctAccessory };
                    filterCriterion.setCategoryFilter(bics);

                    btnModel.visibilityConditions.addCondition(filterCriterion);
                    panel.addItem(btnModel);
                }

                //Pipe component sizing
                tmpBtn = CommandUtils.CreatePushBtnData(75604, "Pipe component sizing",
                    75604,
                    "Pipe component sizing",
                    this.getCmdType("Welvidor.BelviLix.CExtComponentSizingPiping"));
                btnModel = new CRevRibbonButtonModel(3040, tmpBtn, RibbonImages.pipe_component_sizing_16x16_dark,
                                                              RibbonImages.pipe_component_sizing_16x16_light, RibbonImages.pipe_component_sizing_32x32_dark,
                                                              RibbonImages.pipe_component_sizing_32x32_light);
                {//scope
                    // Pipe component sizing requires pipe accessories and a custom part-class
                    // condition, joined by AND.
                    bics = new List<BuiltInCategory>(){ BuiltInCategory.OST_PipeAccessory };
                    CRevSelectionCondition filterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.ContainsCategory);
                    filterCriterion.setCategoryFilter(bics);
                    btnModel.visibilityConditions.addCondition(filterCriterion);

                    CRevElementFilter notFilter = new CRevElementFilter();
                    List<int> ptFilterRules = new List<int>();
                    ptFilterRules.Add(303);
                    ptFilterRules.Add(1302);
                    // The part-class rule is built from a List<int> holding 303 and 1302 and then
                    // marked inversed, and notFilter is wrapped with true rather than the false
                    // used with the back-box filter elsewhere.
                    CRevPartClassFilterRule ptRule = new CRevPartClassFilterRule(ptFilterRules);
                    ptRule.inversed = true;
                    notFilter.addRule(ptRule);

                    btnModel.visibilityConditions.addCondition(CRevSelectionCondition.createCustomCondition(notFilter, true));
                    btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                    panel.addItem(btnModel);
                }

                //Panel border arrow
                tmpBtn = CommandUtils.CreatePushBtnData(74151, "Border\n Arrow", 74152, "Panel border arrow",
                       this.getCmdType("Welvidor.BelviLix.CExtPanelBorderArrows"));
                btnModel = new CRevRibbonButtonModel(4042, tmpBtn, RibbonImages.panel_border_arrow_16x16_dark,
                    RibbonImages.panel_border_arrow_16x16_light, RibbonImages.panel_border_arrow_32x32_dark,
                    RibbonImages.panel_border_arrow_32x32_light);

                CRevFamilyNameFilterRule familyNameRule = new CRevFamilyNameFilterRule();
                // The border-arrow family rule holds the texts MCX and 960 with matchExactly
                // turned on, and a generic-annotation category rule is added to the same filter.
                familyNameRule.addFilterText("MCX");
                familyNameRule.addFilterText("960");
                familyNameRule.matchExactly = true;

                CRevElementFilter scnaricrit = new CRevElementFilter();
                scnaricrit.addRule(familyNameRule);
                scnaricrit.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_GenericAnnotation));
                CRevSelectionCondition btnVisibilityCondition2 = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                btnVisibilityCondition2.setCustomFilter(scnaricrit);

                btnModel.visibilityConditions.addCondition(btnVisibilityCondition2);
                // BoolAnd is set here even though this model receives only one condition.
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;
                panel.addItem(btnModel);

                //Create & Update Device Group
                tmpBtn = CommandUtils.CreatePushBtnData(74735, "Create & Update\nDevice Group", 74736,
                            "Create & Update Device Group", this.getCmdType("Welvidor.BelviLix.CExtCreateAndUpdateDeviceGroups"));
                btnModel = new CRevRibbonButtonModel(1270, tmpBtn,
                    RibbonImages.schematics_regen_device_groups_16x16,
                    RibbonImages.schematics_regen_device_groups_32x32);

                {//scope
                    // Create & Update Device Group uses ContainsOnlyCategory over the electrical
                    // device group extended with electrical circuits, without the cast category
                    // value used by the circuit buttons.
                    bics = CRevCategoryGroupUtils.allElectricalDevices;
                    bics.Add(BuiltInCategory.OST_ElectricalCircuit);
                    CRevSelectionCondition filterCriterion = new CRevSelectionCondition(CRevSelectionCriteria.ContainsOnlyCategory);
                    filterCriterion.setCategoryFilter(bics);
                    btnModel.visibilityConditions.addCondition(filterCriterion);
                    panel.addItem(btnModel);
                }

                //Move single circuit
                tmpBtn = CommandUtils.CreatePushBtnData(74802, "Move Single", 74803, "Move single circuit", this.getCmdType("Welvidor.BelviLix.CExtMoveSingleCircuit"));
                btnModel = new CRevRibbonButtonModel(CommandId.MoveSingleCircuit, tmpBtn, RibbonImages.move_single_16x16, RibbonImages.move_single_32x32);

                
                // familyNameRule and scnaricrit are reassigned to new objects, so the border-arrow
                // condition already on its model keeps its MCX and 960 rule. The new rule lists
                // only the row and data-row identifiers, not the feeder-row one, and matches
                // exactly.
                familyNameRule = new CRevFamilyNameFilterRule();
                familyNameRule.addFilterText(CRevSwitchBoardSchematic.RowFamilyIdentifier);
                familyNameRule.addFilterText(CRevSwitchBoardSchematic.DataRowFamilyIdentifier);
                familyNameRule.matchExactly = true;

                scnaricrit = new CRevElementFilter();
                scnaricrit.addRule(familyNameRule);
                scnaricrit.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_GenericAnnotation));
                // btnVisibilityCondition2 now refers to the new switchboard-row condition, and
                // Move Multiple below depends on this reassignment to share it.
                btnVisibilityCondition2 = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
                btnVisibilityCondition2.setCustomFilter(scnaricrit);

                btnModel.visibilityConditions.addCondition(btnVisibilityCondition2);
                // Move Single adds FirstCriteria beside the switchboard-row condition and requires
                // both.
                btnModel.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.FirstCriteria));
                btnModel.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;

                panel.addItem(btnModel);


                //Move multiple circuits
                tmpBtn = CommandUtils.CreatePushBtnData(74804, "Move Multiple", 74805, "Move multiple circuits", this.getCmdType("Welvidor.BelviLix.CExtMoveMultipleCircuits"));
                CRevRibbonButtonModel btnModel2 = new CRevRibbonButtonModel(CommandId.MoveMultipleCircuits, tmpBtn, RibbonImages.move_multi_16x16, RibbonImages.move_multi_32x32);


                // Move Multiple receives the same switchboard-row condition instance as Move
                // Single and differs only in pairing it with IsMulti instead of FirstCriteria.
                btnModel2.visibilityConditions.addCondition(btnVisibilityCondition2);
                btnModel2.visibilityConditions.addCondition(new CRevSelectionCondition(CRevSelectionCriteria.IsMulti));
                btnModel2.visibilityConditions.multiConditionRule = MultiConditionRule.BoolAnd;

                panel.addItem(btnModel2);
                // GC.KeepAlive keeps this factory reachable for the garbage collector at least
                // until this call, that is, through all of the construction above; it does not
                // change the returned panel.
                GC.KeepAlive(this);
                // Returns the populated template built during this read of the property.
                return panel;
            }
        }
    }
}
