namespace RalreRen.Dc3dRender {
    using Autodesk.Revit.UI.Events;

    public partial class DirectContext3DServerManager {
        /// <summary>
        /// Hands a view activation on to the render businesses of the view's document.
        /// </summary>
        void OnViewActivated(object sender, ViewActivatedEventArgs arg) {
            if (arg.CurrentActiveView == null) {
                return;
            }
            var doc = arg.CurrentActiveView.Document;
            if (_mapDoc2RenderBusiness.ContainsKey(doc)) {
                foreach (var business in _mapDoc2RenderBusiness[doc]) {
                    business.OnViewActivated(sender, arg);
                }
            }
        }
    }
}
