/*
 * Base class for diagrams that use at most one diagram page. init(n) with n above zero reuses or
 * creates a single page named with the prefix and "0", puts the info field on it, and selects a
 * page. With n zero, existing diagram pages are removed and none is added. Tab selection only
 * updates m_diagramTabSelected, because there is no process to switch.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using MagiQpdSrv;
using QProductBrowse.Interfaces;
using BrowserControlLib;


namespace QProductBrowse.Common
{
	abstract class CSingleProcessProductDiagram : CDiagramPicControl
	{
		protected CSingleProcessProductDiagram(TabControl tab)
			:
			base(tab)
		{
			
		} // CSingleProcessProductDiagram

		protected void init(int requiredDiagTabs)
		{
			m_selfChange = true;
			m_tab.SuspendLayout();

			int selIndex = m_tab.SelectedIndex;

		// Example: one existing diagram page and requiredDiagTabs 0 gives addNew true, so
		// clearTabs removes that page.
		bool addNew = (diagramTabCount() != requiredDiagTabs);
		int firstDgrTabIdx = clearTabs(addNew);
		// Special care for Pump! Projects should NOT have diagram tab AT ALL :-)
		if( requiredDiagTabs > 0 )
		{
			TabPage tp;
			if (addNew || firstDgrTabIdx >= m_tab.Controls.Count)
			{
				tp = new TabPage();
				m_tab.Controls.Add(tp);
				tp.BackColor = System.Drawing.Color.Transparent;
				tp.Location = new System.Drawing.Point(4, 25);
				tp.Padding = new System.Windows.Forms.Padding(3);
				tp.Size = m_tab.ClientSize;
			}
			else
			{
				tp = m_tab.Controls[firstDgrTabIdx] as TabPage;
			}
			tp.Name = TAB_NAME_PREFIX + "0";
			tp.TabIndex = firstDgrTabIdx;
			tp.Text = tabProcessHeader;
			tp.Controls.Add(m_infoField);

				if (m_diagramTabSelected)
				{
					// Index 1 is selected when the user was on a diagram page and index 0
					// otherwise, whatever the page's actual position.
					m_tab.SelectedIndex = 1;
				}
				else
				{
					m_tab.SelectedIndex = 0;
				}
				m_tab.Visible = true;
			}
			m_tab.ResumeLayout();
			m_selfChange = false;
		} // init

		protected abstract string tabProcessHeader
		{
			get;
		} // tabProcessHeader

		/// <summary>
		/// Same as in CFlowProductDiagram but without previous/required
		/// page's tag checking!
		/// </summary>
		/// <param name="sender">Where the event came from</param>
		/// <param name="e">Event's parameters</param>
		protected override void onTabSelected(object sender, TabControlEventArgs e)
		{
			if (e.Action != TabControlAction.Selected || e.TabPageIndex < 0)
			{
				return;
			}
			if (isDiagramTab(e.TabPage))
			{
				// Only the flag is updated; no process is read from the Tag.
				m_diagramTabSelected = true;
			}
			else if (!m_selfChange)
			{
				m_diagramTabSelected = false;
			}
		} // onTabSelected


	} // CSingleProcessProductDiagram

}
