/*
 * Keeps the ordered list of push buttons shown under a pulldown or split button, and fill copies
 * that list into the Revit button once it exists on the ribbon. Separators are kept as null
 * entries so they hold their place between the buttons.
 */
using System.Collections.Generic;
using System.Drawing;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A pulldown or split button of a ribbon panel template and the buttons it opens, in the
    /// order they were added; a null entry is a separator.
    /// </summary>
    public class CRevRibbonCompositeButtonModel : CRevRibbonItemModel
    {
        private readonly List<CRevRibbonButtonModel> m_subItems = new List<CRevRibbonButtonModel>();

        public CRevRibbonCompositeButtonModel(int id, PulldownButtonData data, Image image16, Image image32)
            : base(id, data, image16, image16, image32, image32)
        {
        }

        public CRevRibbonCompositeButtonModel(int id, PulldownButtonData data, Image image16Dark, Image image16Light, Image image32Dark, Image image32Light)
            : base(id, data, image16Dark, image16Light, image32Dark, image32Light)
        {
        }

        /// <summary>
        /// Exposes the list itself, not a copy, so items added through it also reach fill.
        /// </summary>
        public IList<CRevRibbonButtonModel> subItems => m_subItems;

        public void addSubItem(CRevRibbonButtonModel item)
        {
            m_subItems.Add(item);
        }

        public void addSeparator()
        {
            m_subItems.Add(null);
        }

        /// <summary>
        /// item must be the PulldownButton created from this model's data; any other ribbon item
        /// type makes the cast throw. Each null entry becomes a separator and each model becomes a
        /// push button, in list order.
        /// </summary>
        internal override void fill(RibbonItem item)
        {
            var pulldown = (PulldownButton)item;
            foreach (CRevRibbonButtonModel sub in m_subItems)
            {
                if (sub == null)
                {
                    pulldown.AddSeparator();
                }
                else
                {
                    pulldown.AddPushButton(sub.pushButtonData);
                }
            }
        }
    }
}
