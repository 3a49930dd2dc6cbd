using System.Collections.Generic;
using BrabeRex;
using Qdraw;
using ZalveZo;

namespace BelviLix.Plugins.BrowserControls
{
    /// <summary>
    /// The preview of one support being installed or modified: its plan (2D) and 3D models, the
    /// support and its pipes, the other supports on the same clamps, and the wall/column data
    /// the reference lines are drawn from.
    /// </summary>
    public class CProductGeometry
    {
        public C3dGeometry Geometry3D = new C3dGeometry();

        public C3dGeometry Geometry2D = new C3dGeometry();

        /// <summary>The model shown now: 3D or plan.</summary>
        public C3dGeometry Geometry { get => IsGeometry3D ? Geometry3D : Geometry2D; set { if (IsGeometry3D) Geometry3D = value; else Geometry2D = value; } }

        public bool IsGeometry3D { get; set; } = true;

        public SHInstance SH { get; set; }

        public SHSteel ShSteel { get; set; }

        public MEPDataList MEPDatas { get; set; }

        public List<SHInstance> OtherSHList { get; set; }

        public SHSideLocationData LTRTData { get; set; }

        public string PreSHInstanceID { get; set; }

        /// <summary>The part number drawn marked, or -1.</summary>
        public int MarkPartNo { get; set; } = -1;

        public bool RestZoom { get; set; }
    }
}
