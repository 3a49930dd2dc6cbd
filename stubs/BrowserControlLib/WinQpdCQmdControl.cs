// Stand-in for the winQpd 3D model control (not served): the model control the support-hanger geometry views derive
// from, over this library's CQmdControl, with left-button rotation and text in rendered mode as switches.
using System.Windows.Forms;
using Qdraw;

namespace winQpd
{
	public class CQmdControl : BrowserControlLib.CQmdControl
	{
		public CQmdControl(Control host) : base(host) { }

		public bool leftBtnRotate { get; private set; }

		public bool textInRenderedMode { get; private set; }

		protected void viewModel(C3dGeometry geometry, bool resetView, bool keepDirection) => viewModel(geometry, resetView);

		public void enableLeftBtnRotate() => leftBtnRotate = true;

		public void disableLeftBtnRotate() => leftBtnRotate = false;

		public void enableTextInRenderedMode() => textInRenderedMode = true;
	}
}
