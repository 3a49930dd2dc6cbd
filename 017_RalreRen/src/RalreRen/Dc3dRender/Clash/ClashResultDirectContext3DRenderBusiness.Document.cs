namespace RalreRen.Dc3dRender.Clash
{
    using System.Collections.Generic;
    using RalreRen.Dc3dRender;

    partial class ClashResultDirectContext3DRenderBusiness
    {
        /// <summary>
        /// The clash result servers of one document, none yet.
        /// </summary>
        public ClashResultDirectContext3DRenderBusiness(Autodesk.Revit.DB.Document doc)
        {
            _doc = doc;
            _arrServer = new List<DirectContext3DServerBase>();
        }
    }
}
