// Stand-in for the BrowserControlLib product view controls (not served): the product view, the geometry view
// above and the tabs (properties grid first) below.
using System;
using System.Windows.Forms;

namespace BrowserControlLib
{
	public class CProductView : UserControl
	{
		public CProductView()
		{
			mainSplit = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
			geometryControl = new CGeometryControl { Dock = DockStyle.Fill };
			propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
			tabControl = new TabControl { Dock = DockStyle.Fill };
			var properties = new TabPage("Properties") { Name = "tabProperties" };
			properties.Controls.Add(propertyGrid);
			tabControl.TabPages.Add(properties);
			mainSplit.Panel1.Controls.Add(geometryControl);
			mainSplit.Panel2.Controls.Add(tabControl);
			Controls.Add(mainSplit);
		}

		public SplitContainer mainSplit { get; }

		public CGeometryControl geometryControl { get; }

		public PropertyGrid propertyGrid { get; }

		public TabControl tabControl { get; }

		/// <summary>The geometry view's 3D panel, solid/dimension switch and temporary picture.</summary>
		public Panel view3DControl => geometryControl.view3DControl;

		public event EventHandler solidDimStateChanged { add => geometryControl.solidDimStateChanged += value; remove => geometryControl.solidDimStateChanged -= value; }

		public bool dimValuesForSolid => geometryControl.dimValuesForSolid;

		public bool temporary3DImageVisible { get => geometryControl.temporary3DImageVisible; set => geometryControl.temporary3DImageVisible = value; }

		public void reset() => geometryControl.reset();

		/// <summary>Called when the user asks for the view to fill the window.</summary>
		public Action maximizeDelegate { get; set; }
	}
}
