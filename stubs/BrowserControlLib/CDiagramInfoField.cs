// Stand-in for the BrowserControlLib product view controls (not served): shows a product's diagram and sound graph
// pictures; a click on the diagram is reported.
using System.Drawing;
using System.Windows.Forms;

namespace BrowserControlLib
{
	public class CDiagramInfoField : UserControl
	{
		private readonly PictureBox diagram = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
		private readonly PictureBox soundGraph = new PictureBox { Dock = DockStyle.Bottom, Height = 120, SizeMode = PictureBoxSizeMode.Zoom };

		public CDiagramInfoField()
		{
			Controls.Add(diagram);
			Controls.Add(soundGraph);
			diagram.MouseClick += (s, e) => { if (diagramClickable) diagramClicked?.Invoke(this, e); };
		}

		public event MouseEventHandler diagramClicked;

		public bool diagramClickable { get; set; } = true;
		public Image diagramPicture { get => diagram.Image; set => diagram.Image = value; }
		public Size diagramSize => diagram.ClientSize;
		public Image soundGraphPicture { get => soundGraph.Image; set => soundGraph.Image = value; }
		public Size soundGraphSize => soundGraph.ClientSize;
		public bool soundGraphVisible { get => soundGraph.Visible; set => soundGraph.Visible = value; }

		public void reset()
		{
			diagram.Image = null;
			soundGraph.Image = null;
		}
	}
}
