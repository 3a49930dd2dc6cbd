// Stand-in for the BrowserControlLib product view controls (not served): the 3D geometry view with its
// solid/dimensions switch and the pictures shown while no model is drawn.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrowserControlLib
{
	public class CGeometryControl : UserControl
	{
		private readonly PictureBox picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
		private readonly CheckBox solid = new CheckBox { Dock = DockStyle.Bottom, Text = "Solid" };
		private Image temporaryImage;

		public CGeometryControl()
		{
			view3DControl = new Panel { Dock = DockStyle.Fill, BackColor = gmBackgroundColor() };
			view3DControl.Controls.Add(picture);
			Controls.Add(view3DControl);
			Controls.Add(solid);
			solid.CheckedChanged += (s, e) => solidDimStateChanged?.Invoke(this, EventArgs.Empty);
		}

		public static Color gmBackgroundColor() => Color.White;

		public event EventHandler solidDimStateChanged;

		public Panel view3DControl { get; }

		public bool dimValuesForSolid => solid.Checked;

		public Image wireFrameImage { get => picture.Image; set => picture.Image = value; }

		public Image temporary3DImage { get => temporaryImage; set { temporaryImage = value; if (temporary3DImageVisible) picture.Image = value; } }

		public bool temporary3DImageVisible { get; set; } = true;

		public void reset()
		{
			picture.Image = null;
		}
	}
}
