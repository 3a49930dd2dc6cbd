// Stand-in for the BrowserControlLib product view controls (not served): draws a 3D model into a host control
// (here the model's picture, when the geometry has one).
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Qdraw;

namespace BrowserControlLib
{
	public class CQmdControl
	{
		private readonly Control host;
		private float zoomFactor = 1;

		public CQmdControl(Control host)
		{
			this.host = host;
		}

		protected void viewModel(C3dGeometry geometry, bool resetView)
		{
			if (resetView) zoomFactor = 1;
			var png = new MemoryStream();
			host.BackgroundImage = geometry.drawPng(ref png, (short)host.Width, (short)host.Height) ? Image.FromStream(png) : null;
		}

		protected void zoom(float factor)
		{
			zoomFactor = factor;
			host.Invalidate();
		}

		/// <summary>Clears the shown model.</summary>
		public virtual void reset()
		{
			host.BackgroundImage = null;
		}
	}
}
