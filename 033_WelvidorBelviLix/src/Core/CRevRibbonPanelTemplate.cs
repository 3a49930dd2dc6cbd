/*
 * Collects a panel's entries in one list of objects, where null marks a separator, a
 * CRevRibbonItemModel is one button and a CRevRibbonStackedItemModel is a stack. create walks that
 * list once, in order, adding each entry to a new panel on the tab and then letting each model
 * fill the Revit item made from its data.
 */
using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A ribbon panel's title and items, in the order they were added (a null item is a
    /// separator); create makes the panel on a ribbon tab.
    /// </summary>
    public class CRevRibbonPanelTemplate
    {
        private readonly List<object> m_items = new List<object>();

        public CRevRibbonPanelTemplate(string title)
        {
            this.title = title;
        }

        public string title { get; }

        public IList<object> items => m_items;

        public void addItem(CRevRibbonItemModel item)
        {
            m_items.Add(item);
        }

        public void addItem(CRevRibbonStackedItemModel item)
        {
            m_items.Add(item);
        }

        public void addSeparator()
        {
            m_items.Add(null);
        }

        /// <summary>Makes the panel and its buttons on the tab.</summary>
        public RibbonPanel create(UIControlledApplication application, string tabName)
        {
            RibbonPanel panel = application.CreateRibbonPanel(tabName, title);
            foreach (object item in m_items)
            {
                if (item == null)
                {
                    panel.AddSeparator();
                }
                else if (item is CRevRibbonItemModel single)
                {
                    single.fill(panel.AddItem(single.data));
                }
                else
                {
                    IList<CRevRibbonItemModel> stack = ((CRevRibbonStackedItemModel)item).items;
                    // A stack of exactly two items uses the two-item overload; any other count
                    // takes the three-item overload, which reads stack[2], so a stack must hold
                    // two or three items.
                    IList<RibbonItem> made = stack.Count == 2
                        ? panel.AddStackedItems(stack[0].data, stack[1].data)
                        : panel.AddStackedItems(stack[0].data, stack[1].data, stack[2].data);
                    // made holds the Revit items in the stack's order, so each model fills the
                    // item at its own index.
                    for (int i = 0; i < stack.Count; i++)
                    {
                        stack[i].fill(made[i]);
                    }
                }
            }
            return panel;
        }
    }
}
