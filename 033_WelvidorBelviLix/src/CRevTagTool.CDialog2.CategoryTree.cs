/*
 * Builds the category tree on one discipline tab of the tag dialog and decides which tab's tree
 * starts out preselected. initCategoryTree walks m_items, keeps the CCategory entries whose tab
 * (from disciplineOf) matches, and adds their children as sub-nodes. The node matching the
 * selected element is picked while the tree is being built. m_trvCatsPreselection is shared by all
 * tabs: a discipline tab always claims it when it has a match, but the All tab claims it only
 * while no tab has.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    internal abstract partial class CRevTagTool
    {
        protected partial class CDialog2
        {
            /// <summary>
            /// Fills a tab's tree with the categories of its discipline and their part classes; the
            /// discipline goes to the tree's Tag. The node matching the selected element (its part
            /// class, else its category) is selected, and the tree becomes the preselection.
            /// </summary>
            protected void initCategoryTree(TreeView trvCats, Discipline discipline, Element selElem)
            {
                trvCats.Tag = discipline;
                // Clearing first means a repeated call rebuilds the tree instead of appending
                // duplicate nodes.
                trvCats.Nodes.Clear();
                TreeNode selected = null;
                foreach (CTaggableItem item in m_items)
                {
                    CCategory category = item as CCategory;
                    // Items that are not CCategory are skipped. On the All tab every category is
                    // kept; on any other tab only categories whose disciplineOf result equals the
                    // tab's discipline are kept.
                    if (category == null || (discipline != Discipline.All && disciplineOf(category.id.Value) != discipline))
                        continue;

                    TreeNode catNode = new TreeNode(category.name) { Tag = category };
                    trvCats.Nodes.Add(catNode);
                    // A later match overwrites an earlier one, and children are tested after their
                    // category, so a matching part class wins over its own category; across
                    // categories the last match wins.
                    if (selElem != null && category.matchesToElement(selElem))
                        selected = catNode;
                    foreach (CTaggableItem child in category.children)
                    {
                        TreeNode childNode = new TreeNode(child.name) { Tag = child };
                        catNode.Nodes.Add(childNode);
                        if (selElem != null && child.matchesToElement(selElem))
                            selected = childNode;
                    }
                }
                updateCategoryTree(trvCats);
                if (selected != null)
                {
                    // The selection is applied only after updateCategoryTree has run on the
                    // finished tree.
                    trvCats.SelectedNode = selected;
                    // Example: the All tab is filled first and claims the preselection, then the
                    // Piping tab finds a match and takes it over; a later All fill would not take
                    // it back.
                    if (m_trvCatsPreselection == null || discipline != Discipline.All)
                        m_trvCatsPreselection = trvCats;
                }
            }

            /// <summary>The tab a model category is shown on besides All.</summary>
            protected static Discipline disciplineOf(long category)
            {
                // The raw id is cast straight to BuiltInCategory, so only built-in category ids
                // can fall into these cases.
                switch ((BuiltInCategory)category)
                {
                    case BuiltInCategory.OST_DuctCurves:
                    case BuiltInCategory.OST_FlexDuctCurves:
                    case BuiltInCategory.OST_DuctFitting:
                    case BuiltInCategory.OST_DuctAccessory:
                    case BuiltInCategory.OST_DuctTerminal:
                    case BuiltInCategory.OST_MechanicalEquipment:
                        return Discipline.Ventilation;
                    case BuiltInCategory.OST_PipeCurves:
                    case BuiltInCategory.OST_FlexPipeCurves:
                    case BuiltInCategory.OST_PipeFitting:
                    case BuiltInCategory.OST_PipeAccessory:
                    case BuiltInCategory.OST_PlumbingFixtures:
                    case BuiltInCategory.OST_Sprinklers:
                        return Discipline.Piping;
                    case BuiltInCategory.OST_CableTray:
                    case BuiltInCategory.OST_Conduit:
                    case BuiltInCategory.OST_CableTrayFitting:
                    case BuiltInCategory.OST_ConduitFitting:
                    case BuiltInCategory.OST_ElectricalEquipment:
                        return Discipline.Electrical;
                }
                // Categories outside the explicit lists still count as Electrical when they are in
                // the electrical device group, otherwise as Other.
                return CRevCategoryGroupUtils.allElectricalDevices.Contains((BuiltInCategory)category) ? Discipline.Electrical : Discipline.Other;
            }
        }
    }
}
