/*
 * Keeps one process-wide registry from each Revit document to its render businesses, each known by
 * a Uid. OnStartup must store the UIControlledApplication before Instance is first read, because
 * CreateInstance subscribes to ViewActivated and DocumentClosing only if it is already set. When a
 * document closes, every business of that document is removed. Removing a business unregisters
 * each of its render servers from DirectContext3DServerService and drops the document key once its
 * list is empty. OnShutdown unsubscribes both handlers.
 */
namespace RalreRen.Dc3dRender {
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Events;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Events;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public partial class DirectContext3DServerManager {
        /// <summary>
        /// Created lazily by Instance or OnShutdown through CreateInstance.
        /// </summary>
        private static DirectContext3DServerManager _instance = null;
        /// <summary>
        /// A document key exists only while its list holds at least one business.
        /// </summary>
        static IDictionary<Document, IList<IDirectContext3DServerRenderBusiness>> _mapDoc2RenderBusiness;
        static UIControlledApplication _uiControlledApp = null;

        private DirectContext3DServerManager() {
            _mapDoc2RenderBusiness = new Dictionary<Document, IList<IDirectContext3DServerRenderBusiness>>();
        }

        static void CreateInstance() {
            _instance = new DirectContext3DServerManager();
            // If OnStartup has not run yet, no handlers are attached, and a later OnStartup does
            // not attach them.
            if (_uiControlledApp != null) {
                _uiControlledApp.ViewActivated += _instance.OnViewActivated;
                _uiControlledApp.ControlledApplication.DocumentClosing += _instance.OnDocumentClosing;
            }
        }

        void OnDocumentClosing(object sender, DocumentClosingEventArgs arg) {
            this.RemoveAllRenderBusiness(arg.Document);
        }

        public static void OnStartup(UIControlledApplication uiControlledApp) {
            if (uiControlledApp == null) {
                throw new ArgumentNullException();
            }

            _uiControlledApp = uiControlledApp;
        }

        public static void OnShutdown() {
            if (_uiControlledApp != null) {
                // If no instance exists yet, one is created, which subscribes its handlers, and is
                // then unsubscribed at once, so no handler is left attached.
                if (_instance == null) {
                    CreateInstance();
                }

                if (_instance != null) {
                    _uiControlledApp.ViewActivated -= Instance.OnViewActivated;
                    _uiControlledApp.ControlledApplication.DocumentClosing -= Instance.OnDocumentClosing;
                }
            }
        }


        public static DirectContext3DServerManager Instance {
            get {
                if (_instance == null) {
                    CreateInstance();
                }

                return _instance;
            }
        }


        public T GetOrDefaultRenderBusiness<T>(Document doc, Guid id) where T : class, IDirectContext3DServerRenderBusiness {
            IDirectContext3DServerRenderBusiness render_business = this.GetOrDefaultRenderBusiness(doc, id);
            if (render_business == null) {
                return default(T);
            }

            // The explicit cast throws InvalidCastException if the business found under this Uid
            // is not a T.
            return (T)render_business;
        }


        public IDirectContext3DServerRenderBusiness GetOrDefaultRenderBusiness(Document doc, Guid id) {
            // Returns the first business with a matching Uid, or null when the document is unknown
            // or has no match.
            if (_mapDoc2RenderBusiness.ContainsKey(doc)) {
                foreach (var item in _mapDoc2RenderBusiness[doc]) {
                    if (item.Uid == id) {
                        return item;
                    }
                }
            }
            return null;
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool AddRenderBusiness(Document doc, IDirectContext3DServerRenderBusiness business) {
            if (_mapDoc2RenderBusiness.ContainsKey(doc)) {
                foreach (var item in _mapDoc2RenderBusiness[doc]) {
                    // A Uid already held for this document is refused and nothing is added; the
                    // same Uid may still be held under another document.
                    if (business.Uid == item.Uid) {
                        return false;
                    }
                }
                _mapDoc2RenderBusiness[doc].Add(business);
            } else {
                IList<IDirectContext3DServerRenderBusiness> list = new List<IDirectContext3DServerRenderBusiness>();
                list.Add(business);
                _mapDoc2RenderBusiness.Add(doc, list);
            }
            return true;
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool RemoveRenderBusiness(Document doc, Guid id) {
            if (_mapDoc2RenderBusiness.ContainsKey(doc)) {
                bool result = true;
                IDirectContext3DServerRenderBusiness found = null;
                foreach (var item in _mapDoc2RenderBusiness[doc]) {
                    if (item.Uid != id) {
                        continue;
                    }
                    // A Uid is held at most once a document. Its render servers were registered
                    // under their own Uids, so each of them is unregistered.
                    foreach (var server in item.RenderServers) {
                        // The non-short-circuit & means every server is unregistered even after
                        // one returns false, and the result is true only if all succeed.
                        result = DirectContext3DServerService.Instance.UnregisterServer(server.Uid) & result;
                    }
                    found = item;
                }
                // An unknown Uid changes nothing and returns false.
                if (found == null) {
                    return false;
                }
                _mapDoc2RenderBusiness[doc].Remove(found);
                // Once the last business is gone the key is removed, so a later
                // RemoveAllRenderBusiness for this document returns false.
                if (_mapDoc2RenderBusiness[doc].Count == 0) {
                    _mapDoc2RenderBusiness.Remove(doc);
                }

                return result;
            }
            return false;
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool RemoveAllRenderBusiness(Document doc) {
            if (_mapDoc2RenderBusiness.ContainsKey(doc)) {
                bool result = true;
                // Iterates over a copy, because RemoveRenderBusiness removes items from the list
                // being walked.
                foreach (var item in new List<IDirectContext3DServerRenderBusiness>(_mapDoc2RenderBusiness[doc])) {
                    result = this.RemoveRenderBusiness(doc, item.Uid) & result;
                }
                return result;
            }
            return false;
        }
    }
}
