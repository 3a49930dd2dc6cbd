/*
 * Shows a pump calculator's performance diagram on a single diagram page. A pump without curve
 * data gets no diagram page: init(0) removes any existing one. A click inside the diagram looks up
 * a point on the curve and makes it the operation point, then redraws.
 */
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using MagiQpdSrv;
using QProductBrowse.Interfaces;
using BrowserControlLib;

namespace QProductBrowse.Common
{
	class CPumpProductDiagram : CSingleProcessProductDiagram
	{
		public CPumpProductDiagram(TabControl tab)
			:
			base(tab)
		{

		} // CPumpProductDiagram

		public override void display(IProductItem pi)
		{
			m_ppc = pi.processInfo.pumpProduct;
			if (!pi.productItem.mayHasDiagram())
			{
				reset();
				return;
			}
			// NOTE! This calculator could be a "normal" pump
			// having no performance curve data!
			int reqDiagTabs = 0;
			// One diagram page is needed only when a calculator exists and it has curve data.
			if( m_ppc != null && m_ppc.hasCurveData() )
				reqDiagTabs = 1;
			init( reqDiagTabs );
			updateDiagram();
		} // display

		public override bool supportsItem(IProductItem pi)
		{
			return CProductItemUtils.isPumpProductItem(pi.productItem);
		} // supportsItem

		public override void reset()
		{
			base.reset();
			m_ppc = null;
		} // reset
		protected override string tabProcessHeader
		{
			get { return Properties.Resources.Process_General; }
		} // tabProcessHeader

		protected override void processDiagramClick(int x, int y)
		{
			if (m_dgr.isPixelInsideDiagram(x, y))
			{
				float xPixel = m_dgr.xPixelToReal(x);
				float yPixel = m_dgr.yPixelToReal(y);

				// NOTE! Q-drag in diagram is allowed only from > 0.0
				// if user wants to have exaclty 0.0 then
				// edit controls should be used!
				if (xPixel > 0.0001f && yPixel > 0.0001f)
				{

					float q = 0.0f;
					float dpTot = 0.0f;
					// The operation point is set only when a curve point is found for the clicked
					// flow and pressure. Clicks at or below 0.0001 on either axis are ignored.
					if (m_ppc.findCurvePointForNetwork(xPixel, yPixel, ref q, ref dpTot))
					{
						m_ppc.setOperationPoint(q, dpTot);
					}
				}
				// Redraws after any click inside the diagram, whether or not the point changed.
				updateDiagram();
			}
		} // processDiagramClick

		protected override void updateDiagram()
		{
			m_infoField.reset();
			// With no calculator, the info field is left cleared.
			if (m_ppc == null)
				return;
			m_dgr = new CDiagram();
			System.Drawing.Size pbSize = m_infoField.diagramSize;
			MemoryStream iostr = new MemoryStream();
			// On success m_dgr holds the mapping that processDiagramClick uses.
			if (m_ppc.drawTechDiagramPng(ref m_dgr, ref iostr,
				(short)pbSize.Width, (short)pbSize.Height))
			{
				using (Image img = Image.FromStream(iostr))
				{
					m_infoField.diagramPicture = new Bitmap(img);
				}
				iostr.Close();
			}

		} // updateDiagram

		private CPumpCalculator m_ppc;
	} // CPumpProductDiagram
}
