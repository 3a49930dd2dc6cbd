// Stand-in for the Qdraw 3D drawing library (not served): C3dGeometry's parametric model (Qmodel) members. The model
// buffer and the parameter values set are kept; the renderer that draws them is not rebuilt.
using System.Collections.Generic;
using System.IO;

namespace Qdraw
{
	public partial class C3dGeometry
	{
		public byte[] qmodel { get; private set; }
		public Dictionary<string, double> qmodelParameters { get; } = new Dictionary<string, double>();
		public byte[] wireframeBackground { get; private set; } = { 255, 255, 255 };
		public bool pensByQmodel { get; private set; }
		public bool dimtextByQmodel { get; private set; }
		public Dictionary<penNmb, object[]> pens { get; } = new Dictionary<penNmb, object[]>();

		public void setQModel(ref MemoryStream stream) { qmodel = stream?.ToArray(); }

		public void setQmodelParameterValue(string name, double value) { qmodelParameters[name] = value; }

		/// <summary>Recalculates the model from its parameters: the stand-in rebuilds the picture model empty.</summary>
		public void updateQmodelCalculations() { setPictureModel(new C3dGmodel()); }

		public void reset()
		{
			qmodel = null;
			qmodelParameters.Clear();
			setPictureModel(new C3dGmodel());
		}

		public void setWireframeBkgColor(byte r, byte g, byte b) { wireframeBackground = new[] { r, g, b }; }

		public void usePenDefinitionsByQmodel() { pensByQmodel = true; }

		public void useAllDimtextSettingsByQmodel() { dimtextByQmodel = true; }

		public void setDefaultViewDirection() { setViewAngle(0, 0); }

		public void initPen(penNmb pen, penStyle style, int width, bool visible, byte r, byte g, byte b) { pens[pen] = new object[] { style, width, visible, r, g, b }; }
	}
}
