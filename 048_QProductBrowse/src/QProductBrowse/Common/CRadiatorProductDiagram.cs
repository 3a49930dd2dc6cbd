/*
 * Shows a radiator calculator's power diagram on one diagram page titled with the heating power
 * label. It does not override processDiagramClick, so clicks on the diagram have no effect.
 */
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using MagiQpdSrv;
using QProductBrowse.Interfaces;
using BrowserControlLib;

namespace QProductBrowse.Common
{
	class CRadiatorProductDiagram : CSingleProcessProductDiagram
	{
		public CRadiatorProductDiagram(TabControl tab)
			:
			base(tab)
		{

		} // CRadiatorProductDiagram

		public override void display(IProductItem pi)
		{
			m_rpc = pi.processInfo.radiatorProduct;
			if (!pi.productItem.mayHasDiagram())
			{
				reset();
				return;
			}
			// A radiator always needs exactly one diagram page.
			init(1);
			updateDiagram();
		} // display

		public override bool supportsItem(IProductItem pi)
		{
			return CProductItemUtils.isRadiatorProductItem(pi.productItem);
		} // supportsItem

		protected override string tabProcessHeader
		{
			get { return Properties.Resources.TabTopic_HeatingPower; }
		} // tabProcessHeader

		protected override void updateDiagram()
		{
			m_infoField.reset();
			m_dgr = new CDiagram();
			System.Drawing.Size pbSize = m_infoField.diagramSize;
			MemoryStream iostr = new MemoryStream();
			// Drawn with the fixed values 30.0f and 50.0f at the info field's pixel size; on
			// success m_dgr is filled.
			if (m_rpc.drawPowerDiagramPng(ref m_dgr, ref iostr,
				30.0f, 50.0f, 
				(short)pbSize.Width, (short)pbSize.Height))
			{
				using (Image img = Image.FromStream(iostr))
				{
					m_infoField.diagramPicture = new Bitmap(img);
				}
				iostr.Close();
			}
		} // updateDiagram

		private CRadiatorCalculator m_rpc;
	} // CRadiatorProductDiagram
}
