/*
 * Base class for presentation controls that draw a product diagram inside pages of a shared
 * TabControl. The constructor sets up the info field, which holds the diagram picture. It also
 * hooks the info field's click and resize events and the tab control's Selected event; Dispose
 * unhooks only the tab event. Diagram pages are recognised by a name containing TAB_NAME_PREFIX,
 * which is what clearTabs and diagramTabCount rely on. m_selfChange is raised while the code
 * changes tabs itself, and m_diagramTabSelected remembers whether a diagram page was the last one
 * chosen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using MagiQpdSrv;
using QProductBrowse.Interfaces;
using BrowserControlLib;

namespace QProductBrowse.Common
{
	internal abstract class CDiagramPicControl : IPresentationControl, IDisposable
	{
		public CDiagramPicControl(TabControl tab)
		{
			m_tab = tab;
			m_infoField = new CDiagramInfoField();
			m_infoField.SuspendLayout();
			m_infoField.Dock = System.Windows.Forms.DockStyle.Fill;
			m_infoField.Location = new System.Drawing.Point(6, 6);
			m_infoField.Name = "m_diagnfoField";
			m_infoField.TabIndex = 0;
			m_infoField.ResumeLayout();
			// Clicks on the diagram reach processDiagramClick as pixel coordinates through
			// onInfoFieldDiagClick.
			m_infoField.diagramClicked += onInfoFieldDiagClick;
			m_infoField.SizeChanged += onInfoFieldSizeChange;
			m_tab.Selected += onTabSelected;
			// Starting true makes the first display select a diagram page.
			m_diagramTabSelected = true;
		} // CDiagramPicControl

		public void Dispose()
		{
			m_tab.Selected -= onTabSelected;
		} // Dispose

		public CDiagramInfoField infoField { get { return m_infoField; } }
		public abstract void display(IProductItem pi);
		public abstract bool supportsItem(IProductItem pi);

		public virtual void reset()
		{
			// Raised while pages are cleared, so Selected events fired by removing pages are not
			// recorded as a user choice.
			m_selfChange = true;
			clearTabs(true);
			m_infoField.reset();
			m_selfChange = false;
			// Set back to true so that the next display shows a diagram page again.
			m_diagramTabSelected = true;
		} // reset

		protected abstract void updateDiagram();
		protected virtual void onInfoFieldDiagClick(Object sender, MouseEventArgs e)
		{
			processDiagramClick(e.X, e.Y);
		} // onInfoFieldDiagClick

		// CDiagramInfoField.SizeChanged
		protected virtual void onInfoFieldSizeChange(object sender, EventArgs e)
		{
			// A redraw is skipped unless a diagram page is showing, because the picture is drawn
			// at the info field's current size.
			if (!isDiagramTab(m_tab.SelectedTab))
			{
				return;
			}
			updateDiagram();
		} // onInfoFieldSizeChange

		// TabControl.Selected
		protected virtual void onTabSelected(object sender, TabControlEventArgs e)
		{
			return;
		} // onTabSelected

		protected virtual void processDiagramClick(int x, int y)
		{
			return;
		} // processDiagramClick

		/// <summary>
		/// With remove false, every diagram page is emptied and the index of the first one is
		/// returned (Controls.Count if there are none). With remove true, the pages are also
		/// removed and the count left is returned, which is where new pages will be appended.
		/// Example: with [Info, Dgr0, Dgr1], both modes return 1. Returns -1 without a tab control.
		/// </summary>
		protected int clearTabs(bool remove)
		{
			if (m_tab == null)
			{
				return -1;
			}
			int firstIndex = m_tab.Controls.Count;
			// Pages are gathered first because removing them while enumerating m_tab.Controls
			// would change the collection being iterated.
			List<Control> dgrTabList = new List<Control>();
			foreach (Control ctrl in m_tab.Controls)
			{
				if (!isDiagramTab(ctrl as TabPage))
				{
					continue;
				}
				dgrTabList.Add(ctrl);
				if (m_tab.Controls.IndexOf(ctrl) < firstIndex)
				{
					firstIndex = m_tab.Controls.IndexOf(ctrl);
				}
			}
			foreach (Control ctrl in dgrTabList)
			{
				// Detaches the info field and any other children so the info field can be added to
				// a page again.
				ctrl.Controls.Clear();
				if (remove)
				{
					m_tab.Controls.Remove(ctrl);
				}
			}
			if (remove)
			{
				return m_tab.Controls.Count;
			}
			return firstIndex;
		} // clearTabs

		protected int diagramTabCount()
		{
			if (m_tab == null)
			{
				return 0;
			}
			int count = 0;
			foreach (Control ctrl in m_tab.Controls)
			{
				if (isDiagramTab(ctrl as TabPage))
				{
					count++;
				}
			}
			return count;
		} // diagramTabCount

		protected bool isDiagramTab(TabPage tp)
		{
			// A substring match, so any page whose name contains the prefix counts as a diagram
			// page.
			return tp.Name.Contains(TAB_NAME_PREFIX);
		} // isDiagramTab
		protected CDiagram m_dgr;
		protected CDiagramInfoField m_infoField;
		protected TabControl m_tab;
		protected bool m_selfChange;
		protected bool m_diagramTabSelected;


		protected const string TAB_NAME_PREFIX = "m_tabPageDiagram";
	}
}
