/*
 * Base for DirectContext3D servers bound to a document and optionally a view. Subclasses implement
 * CreateBufferStorage2Render, which fills the transparent face storages and the edge storage.
 * RenderScene rebuilds those when they are missing or stale for the server's own display style,
 * which replaces the style Revit passes in. It then flushes faces as triangles in the transparent
 * pass and edges as lines. RemoveRenderingData and Rebuild drop the storages so that the next
 * RenderScene recreates them.
 */
namespace RalreRen.Dc3dRender {
	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.DirectContext3D;
	using Autodesk.Revit.UI;
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using View = Autodesk.Revit.DB.View;


	public abstract class DirectContext3DServerBase : RevitDirectContext3DRenderingServer, IDirectContext3DServerRuntimeInfo {
		#region Member variables

	    /// <summary>
	    /// Written by subclasses in CanExecute and read by RenderScene; when true, nothing is
	    /// drawn.
	    /// </summary>
	    protected bool _ifStopRenderTemporary;
		#endregion

		public abstract int CreateBufferStorage2Render(DisplayStyle displayStyle);


		#region Render Properties

        /// <summary>
        /// Defaults to FlatColors and is the style RenderScene actually uses, whatever style Revit
        /// passes.
        /// </summary>
        private DisplayStyle _displayStyle = DisplayStyle.FlatColors;

		#endregion


		#region Constructors

		public DirectContext3DServerBase(Document doc)
			: base(doc, null) {
			m_onlyDrawTopFaceOfSolid = false;

		}


		public DirectContext3DServerBase(View view)
			: base(view.Document, view) {
			m_onlyDrawTopFaceOfSolid = false;
		}
		#endregion


		#region Override in RevitDirectContext3DRenderingServer

		public override string GetName() {
			// The name combines the runtime type name with m_guid, for example "Name: X; Guid:
			// ...".
			string result = string.Format("Name: {0}; Guid: {1}", this.GetType().Name, m_guid);
			GC.KeepAlive(this);
			return result;
		}

		#endregion


		#region Revit UniqueId

		public virtual Guid Uid {
			get { return m_guid; }
		}
		#endregion


		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public virtual bool UnregisterServer() {
			// The base implementation does nothing and reports success.
			return true;
		}


		public virtual Document AssociateDocument {
			get { return m_document; }
		}


		public virtual View AssociateViewOrDefualt {
			get { return m_activeView; }
		}

		public virtual DisplayStyle RenderDisplayStyle {
			get { return _displayStyle; }
			set { _displayStyle = value; }
		}

		public virtual void Rebuild() {
			// Dropping the storages leaves the face list null, so the next RenderScene calls
			// CreateBufferStorage2Render again.
			RemoveRenderingData();
		}


		#region RegenerationTransactionCommittingHandler

		public virtual void Regeneration() {

		    UIDocument uidoc = null;
			// Redraw is requested only while the document is still valid; the UIDocument wrapper
			// is disposed straight after UpdateAllOpenViews.
			if (m_document.IsValidObject) {
			    using (uidoc = new UIDocument(m_document)) {
			        uidoc.UpdateAllOpenViews();
			    }
			}

			GC.KeepAlive(this);
		}
		#endregion

		public override void RenderScene(View view, DisplayStyle displayStyle) {
			try {

				#region DisplayStyle Filter

			    // In a temporary view mode, the storages are swapped for an empty list and a fresh
			    // edge storage, and no buffer is flushed.
			    if (_ifStopRenderTemporary) {
				    m_transparentFaceBufferStorageList = new List<RenderingPassBufferStorage>();
				    m_edgeBufferStorage = new RenderingPassBufferStorage(displayStyle);
			    } else {

			        // Revit's requested display style is overridden by RenderDisplayStyle from
			        // here on.
			        displayStyle = _displayStyle;
			        // Buffers are rebuilt if either storage is missing or reports it needs an
			        // update for this style; m_timeInfoString is reset first.
			        if ((this.m_transparentFaceBufferStorageList == null) ||
			            (needsUpdate(this.m_transparentFaceBufferStorageList, displayStyle))
			            || this.m_edgeBufferStorage == null || this.m_edgeBufferStorage.needsUpdate(displayStyle)) {
			            this.m_timeInfoString = "";
			            CreateBufferStorage2Render(displayStyle);
			        }

			        // Faces are drawn only during the transparent pass and never in Wireframe;
			        // storages with zero primitives are skipped.
			        if (displayStyle != DisplayStyle.Wireframe && DrawContext.IsTransparentPass()) {
			            foreach (RenderingPassBufferStorage renderingPassBufferStorage in
			                this.m_transparentFaceBufferStorageList) {
			                int primitiveCount = renderingPassBufferStorage.PrimitiveCount;
			                if (primitiveCount > 0) {
			                    DrawContext.FlushBuffer(renderingPassBufferStorage.m_vertexBuffer,
			                        renderingPassBufferStorage.VertexBufferCount,
			                        renderingPassBufferStorage.m_indexBuffer,
			                        renderingPassBufferStorage.IndexBufferCount,
			                        renderingPassBufferStorage.m_vertexFormat,
			                        renderingPassBufferStorage.m_effectInstance, PrimitiveType.TriangleList, 0,
			                        primitiveCount);
			                }
			            }
			        }

			        // Edges are drawn in every style except Shading and in every pass, so
			        // FlatColors shows both faces and edges.
			        if (displayStyle != DisplayStyle.Shading) {
			            RenderingPassBufferStorage edgeBufferStorage = this.m_edgeBufferStorage;
			            int edgePrimitiveCount = edgeBufferStorage.PrimitiveCount;
			            if (edgePrimitiveCount > 0) {
			                DrawContext.FlushBuffer(edgeBufferStorage.m_vertexBuffer, edgeBufferStorage.VertexBufferCount,
			                    edgeBufferStorage.m_indexBuffer, edgeBufferStorage.IndexBufferCount,
			                    edgeBufferStorage.m_vertexFormat, edgeBufferStorage.m_effectInstance,
			                    PrimitiveType.LineList, 0, edgePrimitiveCount);
			            }
			        }
			    }

				#endregion
			} catch (Exception ex) {
				// Any failure while drawing is shown in a message box and does not propagate to
				// Revit.
				MessageBox.Show(ex.ToString(), "BelviLix");
			}

			GC.KeepAlive(this);
		}


		/// <summary>
		/// Disposes each storage that implements IDisposable and nulls both references, so
		/// RenderScene's null checks force a rebuild.
		/// </summary>
		protected void RemoveRenderingData() {
			if (m_transparentFaceBufferStorageList != null) {
				foreach (var storage in m_transparentFaceBufferStorageList) {
					var disposable = storage as IDisposable;

					if (disposable != null) {
						disposable.Dispose();
					}
				}
				m_transparentFaceBufferStorageList.Clear();
				m_transparentFaceBufferStorageList = null;
			}
			if (m_edgeBufferStorage != null) {
				var disposable = m_edgeBufferStorage as IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
				m_edgeBufferStorage = null;
			}
		}
	}
}
