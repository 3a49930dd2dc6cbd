/*
 * Draws a flow product's technical diagram and sound spectrum, with one diagram page per process
 * id the calculator reports. display takes the calculator and picks the default process the first
 * time. It then rebuilds the pages in init, reapplies a flow the user clicked earlier for that
 * process, and redraws. m_prId survives between display calls, so the chosen process stays
 * selected for the next product if that product has it. A click sets a new operation point and
 * remembers its flow in m_operPoints; selecting another page switches the process through prId.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using MagiQpdSrv;
using QProductBrowse.Interfaces;
using BrowserControlLib;
using Lang = QProductBrowse.Properties.Resources;


namespace QProductBrowse.Common
{
	internal class CFlowProductDiagram : CDiagramPicControl
	{
		public CFlowProductDiagram(TabControl tab)
			:
			base(tab)
		{
			// PROCESS_NONE tells display to take the calculator's default process.
			m_prId = processId.PROCESS_NONE;
			m_operPoints = new Dictionary<processId, float>();
		} // CFlowProductDiagram

		public override void display(IProductItem pi)
		{
			m_fpc = pi.processInfo.flowProduct;
			if (!pi.productItem.mayHasDiagram())
			{
				reset();
				return;
			}
			if (m_prId == processId.PROCESS_NONE)
			{
				m_prId = m_fpc.getDefaultProcessId();
			}
			init(pi);
			if (m_operPoints.ContainsKey(m_prId))
			{
				// Only the remembered flow is reapplied; the pressure argument is 0.0f.
				m_fpc.setOperationPoint(m_prId, m_operPoints[m_prId], 0.0f);
			}
			updateDiagram();
		}

		public override bool supportsItem(IProductItem pi)
		{
			return CProductItemUtils.isFlowProductItem(pi.productItem);
		} // supportsItem

		public override void reset()
		{
			base.reset();
			m_fpc = null;
		} // reset
		protected override void updateDiagram()
		{
			m_infoField.reset();
			// The sound graph is shown only when the current process has sound data.
			m_infoField.soundGraphVisible = m_fpc.hasSoundData(m_prId);

			m_dgr = new CDiagram();
			System.Drawing.Size ctrlSize = m_infoField.diagramSize;
			MemoryStream iostr = new MemoryStream();
			// Drawn at the pixel size of the info field's diagram area, cast to short. On success
			// m_dgr holds the pixel-to-value mapping used by processDiagramClick.
			if (m_fpc.drawTechDiagramPng(ref m_dgr, ref iostr, m_prId, (short)ctrlSize.Width, (short)ctrlSize.Height))
			{
				using (Image img = Image.FromStream(iostr))
				{
					// Copying into a new Bitmap lets the picture outlive the stream-backed image,
					// which is disposed at the end of the using block.
					m_infoField.diagramPicture = new Bitmap(img);
				}
				iostr.Close();
			}
			iostr = new MemoryStream();
			ctrlSize = m_infoField.soundGraphSize;
			// The spectrum is drawn with colour components 255, 0, 0 at the sound graph's pixel
			// size.
			if (m_fpc.drawSoundSpectrumPng(ref iostr, m_prId, (byte)255, (byte)0, (byte)0, (short)ctrlSize.Width, (short)ctrlSize.Height))
			{
				using (Image img = Image.FromStream(iostr))
				{
					m_infoField.soundGraphPicture = new Bitmap(img);
				}
				iostr.Close();
			}
		} // updateDiagram

		protected override void onTabSelected(object sender, TabControlEventArgs e)
		{
			// Only real selections of an existing page are handled.
			if (e.Action != TabControlAction.Selected || e.TabPageIndex < 0)
			{
				return;
			}
			if (isDiagramTab(e.TabPage))
			{
				m_diagramTabSelected = true;
				// The Tag holds the processId that init stored; the prId setter ignores it while
				// m_selfChange is set.
				prId = (processId)e.TabPage.Tag;
			}
			else if (!m_selfChange)
			{
				// A non-diagram page chosen by the user is remembered, so init will not switch
				// back to a diagram page.
				m_diagramTabSelected = false;
			}
		} // onTabSelected

		protected override void processDiagramClick(int x, int y)
		{
			if (!m_dgr.isPixelInsideDiagram(x, y))
			{
				return;
			}
			// Converts the click into a flow value and a total pressure.
			float qNetwork = m_dgr.xPixelToReal(x);
			float pTotNetwork = m_dgr.yPixelToReal(y);
			float pTotMin = 0.0f;
			float pTotMax = 0.0f;
			// Pressure is clamped into the limits for that flow. Example: with limits 10 and 80, a
			// click reading 95 becomes 80.
			m_fpc.getDpTotLimits(m_prId, qNetwork, ref pTotMin, ref pTotMax);
			if (pTotNetwork < pTotMin)
			{
				pTotNetwork = pTotMin;
			}
			else if (pTotNetwork > pTotMax)
			{
				pTotNetwork = pTotMax;
			}
			// Only the flow is kept; it is replayed later with pressure 0.0f.
			m_operPoints[m_prId] = qNetwork;
			m_fpc.setOperationPoint(m_prId, qNetwork, pTotNetwork);
			updateDiagram();
		} // processDiagramClick

		private processId prId
		{
			set
			{
				// Selections made by init are ignored here, since init itself calls
				// changeToProcess.
				if (m_selfChange)
				{
					return;
				}
				// ----->
				m_prId = value;
				if (m_operPoints.ContainsKey(m_prId))
				{
					m_fpc.setOperationPoint(m_prId, m_operPoints[m_prId], 0.0f);
				}
				changeToProcess(m_prId);
				updateDiagram();
			} // set
			get
			{
				return m_prId;
			} // get
		} // prId

		void changeToProcess(processId prId)
		{
			m_prId = prId;
			// Pages without a processId Tag are skipped.
			foreach (TabPage tabPageDgr in m_tab.Controls)
			{
				if (!(tabPageDgr.Tag is processId))
				{
					continue;
				}
				if ((processId)tabPageDgr.Tag == prId)
				{
					// Adding the info field to this page moves it out of its previous parent page.
					tabPageDgr.Controls.Add(m_infoField);
					return;
				}
			}
		} // changeToProcess

		/// <summary>
		/// Rebuilds the diagram pages for the calculator's processes and selects one, with
		/// m_selfChange set throughout.
		/// </summary>
		private void init(IProductItem pi)
		{
			m_selfChange = true;
			m_tab.SuspendLayout();

			int selIndex = m_tab.SelectedIndex;
			processId[] prIds = new processId[0];
			// If there are no process ids, the existing pages are left untouched.
			m_fpc.getProcessIdsForDiagram(ref prIds);
			if (prIds.Length == 0)
			{
				m_tab.ResumeLayout();
				m_selfChange = false;
				return;
			}
			// When the number of diagram pages matches, they are reused in place starting at the
			// first diagram index. Otherwise they are removed and new pages are appended.
			bool addNew = (diagramTabCount() != prIds.Length);
			int i = m_tab.SelectedIndex;
			int firstDgrTabIdx = clearTabs(addNew);
			int tabDgrIndex = firstDgrTabIdx;
			bool defInTabs = false;
			int selectedIndex = 0;
			processId selectedPrId = processId.PROCESS_NONE;
			foreach (processId prId in prIds)
			{
				TabPage tp;
				// Creates a page when the index runs past the last page.
				if (addNew || tabDgrIndex >= m_tab.Controls.Count)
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
					tp = m_tab.Controls[tabDgrIndex] as TabPage;
				}
				// The name is rebuilt from the prefix and index so that isDiagramTab still
				// recognises the page.
				tp.Name = TAB_NAME_PREFIX + tabDgrIndex;
				tp.TabIndex = tabDgrIndex;
				tp.Tag = prId;
				// Special care for pump-pipe -combination!
				if ((int) pi.productItem.pcId() == (int) partClassId.PC_PUMP ||
					(int) pi.productItem.pcId() == (int) partClassId.PC_PULSVGRUPPA)
				{
					// Pump and PC_PULSVGRUPPA items get per-process tab names; all other items get
					// the general label.
					tp.Text = CCommonUtils.localizedProcessName(prId);
				}
				else
				{
					tp.Text = Lang.Process_General;
				}
				// The current m_prId wins. Otherwise a single process, or the default process, is
				// chosen. Example: ids [A, B], m_prId C, default B selects B. If neither matches
				// among several ids, selectedPrId stays PROCESS_NONE.
				if (m_prId == prId)
				{
					selectedIndex = tabDgrIndex;
					selectedPrId = prId;
					defInTabs = true;
				}
				else if (prIds.Length == 1 || (!defInTabs && m_fpc.getDefaultProcessId() == prId))
				{
					selectedIndex = tabDgrIndex;
					selectedPrId = prId;
				}
				tabDgrIndex++;
			}
			changeToProcess(selectedPrId);
			// The page only moves if the user was last on a diagram page.
			if (m_diagramTabSelected)
			{
				m_tab.SelectedIndex = selectedIndex;
			}
			m_tab.Visible = true;
			m_tab.ResumeLayout();
			m_selfChange = false;
		} // init

		private CFlowProductCalculator m_fpc;
		private processId m_prId;
		/// <summary>
		/// Remembered flow values, keyed by process.
		/// </summary>
		private Dictionary<processId, float> m_operPoints;
	} // CFlowProductDiagram
}
