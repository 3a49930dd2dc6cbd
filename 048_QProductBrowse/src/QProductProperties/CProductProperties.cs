using MagiQpdSrv;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.QProductBrowserForm;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using QProductBrowse.Properties;
using RenriRix;
using RenriRix.Interfaces;
using RenriRix.Args;
using QProductBrowse.SrcProperties;

namespace QProductProperties
{
	/// <summary>
	/// Static entry points that show properties either in local dialogs or in the DalneNex
	/// browser. The UI culture is switched only for the display step and restored in finally.
	/// </summary>
	public class CProductProperties
	{
		/// <summary>
		/// Show product family properties.
		/// Show familysizes if 'id' refers to a product family, if not then show normal properties
		/// sizeId and conSize contain some values if allowSizeChange is true
		/// </summary>
		/// <param name="owner">Owner of the properties dialog</param>
		/// <param name="familyId">Family id (at least one of family or variant ID must be set)</param>
		/// <param name="sizeId">Variant id (at least one of family or variant ID must be set)</param>
		/// <param name="conSize">Connection size</param>
		/// <param name="fromCloud">If true properties will be fetched from DalneNex Controller</param>
		public static bool familyProperties(IWin32Window owner, ProductPropertiesConf conf
			, string familyId, ref string sizeId, ref CConnectionSize conSize
			, CProcessInfo prInfo, bool allowSizeChange, bool hideDiagram = false
			, bool fromCloud = false
			, bool hideNotFoundException = false, bool hideFailedToGetPermalinkExceptions = false)
		{
			if (string.IsNullOrEmpty(familyId))
			{
				throw new ArgumentException("Family ID must be given", familyId);
			}
			initPs(conf);

			// Create the item before language change so the string is what is expected
			CProductPropertiesItem ppi = CProductPropertiesItemFactory.createItem(conf.pcId, familyId, sizeId, conSize, prInfo);
			// Any failure is logged and reported in a message box, then returns false. A caller
			// cannot tell an error apart from a cancelled or not found product.
			try
			{
				setLng();
				if (fromCloud)
				{
					return showDalneNexFamily(conf.pcId, familyId, prInfo
						, hideNotFoundException, hideFailedToGetPermalinkExceptions);
				}
				// sizeId and conSize are written back only when the sizes dialog closes with OK.
				return showFamily(owner, conf.pcId, ppi, ref sizeId, ref conSize, allowSizeChange, hideDiagram);
			}
			catch (Exception ex)
			{
				CCommonUtils.logException(ex);
				System.Windows.MessageBox.Show(Resources.Msg_UnexpectedError
					, Resources.DlgTopicMC, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
				return false;
			}
			finally
			{
				resetLng();
			}
		}

		/// <summary>
		/// Passes CProcessInfo.empty as process info. Error handling and culture switching happen
		/// inside showSizeProperties.
		/// </summary>
		public static bool sizeProperties(IWin32Window owner, ProductPropertiesConf conf
			, string familyId, string sizeId, CConnectionSize conSize
			, bool hideDiagram = false, bool fromCloud = false
			, bool hideNotFoundException = false, bool hideFailedToGetPermalinkExceptions = false)
		{
			// familyId may be empty here. Only the size is required.
			if (string.IsNullOrEmpty(sizeId))
			{
				throw new ArgumentException("Size ID must be given", sizeId);
			}
			initPs(conf);

			// Create the item before language change so the string is what is expected
			CProductPropertiesItem ppi = 
				CProductPropertiesItemFactory.createItem(conf.pcId, familyId, sizeId, conSize, CProcessInfo.empty);

			return showSizeProperties(owner, ppi, conf.pcId, familyId, sizeId, hideDiagram, fromCloud
				, hideNotFoundException, hideFailedToGetPermalinkExceptions);
		}

		public static bool sizeProperties(IWin32Window owner, ProductPropertiesConf conf, string familyId, string sizeId, CConnectionSize conSize
			, CProcessInfo prInfo, bool hideDiagram = false, bool fromCloud = false
			, bool hideNotFoundException = false, bool hideFailedToGetPermalinkExceptions = false)
		{
			if (string.IsNullOrEmpty(sizeId))
			{
				throw new ArgumentException("Size ID must be given", sizeId);
			}
			initPs(conf);

			// Create the item before language change so the string is what is expected
			CProductPropertiesItem ppi =
				CProductPropertiesItemFactory.createItem(conf.pcId, familyId, sizeId, conSize, prInfo);

			return showSizeProperties(owner, ppi, conf.pcId, familyId, sizeId, hideDiagram, fromCloud
				, hideNotFoundException, hideFailedToGetPermalinkExceptions);
		}

		// Common method for showing MPOS and MSbuilder proeprties
		public static bool ahuProperties(IWin32Window owner, ProductPropertiesConf conf
			, string familyId, ref string sizeId, ref CConnectionSize conSize
			, CProcessInfo prInfo, bool allowSizeChange, bool hideDiagram = false
			, bool fromCloud = false
			, bool hideNotFoundException = false, bool hideFailedToGetPermalinkExceptions = false
			)
		{
			if (string.IsNullOrEmpty(familyId) && string.IsNullOrEmpty(sizeId))
			{
				throw new ArgumentException("Family or Size ID must be given");
			}
			// ppi stays null for cloud calls. Every local branch below runs only when fromCloud is
			// false, so those branches always get an item.
			CProductPropertiesItem ppi = null;

			// Cloud properties do not need ppi
			if (!fromCloud)
			{
				initPs(conf);
				// Create the item before language change so the string is what is expected
				ppi = CProductPropertiesItemFactory.createItem(conf.pcId, familyId, sizeId, conSize, prInfo);
			}

			try
			{
				setLng();
				if (!string.IsNullOrEmpty(familyId))
				{
					if (fromCloud)
					{
						return showDalneNexFamily(conf.pcId, familyId, prInfo
							, hideNotFoundException, hideFailedToGetPermalinkExceptions);
					}
					// The allowSizeChange argument is not forwarded. Size selection is always
					// allowed on this path.
					return showFamily(owner, conf.pcId, ppi, ref sizeId, ref conSize, allowSizeChange: true, hideDiagram);
				}
				else
				{
					if(fromCloud)
					{
						// familyId is null or empty in this branch and is passed on as is.
						return showDalneNexSizeProperties(conf.pcId, familyId, prInfo, sizeId
							, hideNotFoundException, hideFailedToGetPermalinkExceptions);
					}
					return showSize(owner, conf.pcId, ppi, sizeId, hideDiagram);
				}
			}
			catch (Exception ex)
			{
				CCommonUtils.logException(ex);
				System.Windows.MessageBox.Show(Resources.Msg_UnexpectedError, Resources.DlgTopicMC
					, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
				return false;
			}
			finally
			{
				resetLng();
			}
		}

		private static bool showSizeProperties(IWin32Window owner, CProductPropertiesItem ppi
			, partClassId pcId, string familyId, string sizeId, bool hideDiagram, bool fromCloud
			, bool hideNotFoundException, bool hideFailedToGetPermalinkExceptions)
		{
			try
			{
				setLng();
				if (fromCloud)
				{
					// When ppi or its process info is null, the cloud request is sent without
					// operation data.
					return showDalneNexSizeProperties(pcId, familyId, ppi?.processInfo?.processInfo, sizeId,
						hideNotFoundException, hideFailedToGetPermalinkExceptions);
				}
				return showSize(owner, pcId, ppi, sizeId, hideDiagram);
			}
			catch (Exception ex)
			{
				CCommonUtils.logException(ex);
				System.Windows.MessageBox.Show(Resources.Msg_UnexpectedError
					, Resources.DlgTopicMC, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
				return false;
			}
			finally
			{
				resetLng();
			}
		}

		private static bool showFamily(IWin32Window owner, partClassId pcId
			, CProductPropertiesItem ppi, ref string sizeId
			, ref CConnectionSize conSize
			, bool allowSizeChange, bool hideDiagram)
		{
			CProductForm pvForm = null;
			var sizes = ppi.sizes;

			if (sizes != null && sizes.Any())
			{
				CImageManager.Instance.LoadWireFrameImageAsync(sizes.Cast<IProductItem>());
			}

			// Use special view if family has sizes
			if (sizes != null && sizes.Count > 0)
			{
				pvForm = new CProductPropertiesSizesForm();
				if (hideDiagram)
				{
					pvForm.showDiagram = false;
				}
				CProductPropertiesSizesForm pfm = pvForm as CProductPropertiesSizesForm;
				bool initOk = pfm.init(ppi, allowSizeChange);
				// A failed init or a cancelled dialog leaves sizeId and conSize unchanged.
				if (initOk && pfm.ShowDialog() == DialogResult.OK)
				{
					CProductSearchItem psItem = pfm.selectedSize.productItem;
					sizeId = CProductItemUtils.productId(psItem);

					// getConnectionSizeOf takes conSize by ref, so an instance is created when the
					// caller passed null.
					if (conSize == null)
					{
						conSize = new CConnectionSize();
					}
					CProductSearchManager.instance.productSearcher.getConnectionSizeOf(ref psItem, ref conSize);
					return true;
				}
				return false;
			}
			else
			{
				CImageManager.Instance.LoadWireFrameImageAsync(ppi);
				pvForm = new CProductPropertiesForm();
				if (hideDiagram)
				{
					pvForm.showDiagram = false;
				}

				// Product was not found so return falg that show was not done
				if (pvForm.init(ppi))
				{
					// This is Form's owner overload, so the m_initOk check in
					// CProductForm.ShowDialog() does not run here.
					pvForm.ShowDialog(owner);
				}
				else
				{
					return false;
				}
			}
			// Returns true once the dialog was shown, whatever button closed it.
			return true;
		}

		private static bool showSize(IWin32Window owner, partClassId pcId
			, CProductPropertiesItem ppi, string sizeId, bool hideDiagram)
		{
			CImageManager.Instance.LoadWireFrameImageAsync(ppi);

			CProductPropertiesForm pvForm = new CProductPropertiesForm();
			if (hideDiagram)
			{
				pvForm.showDiagram = false;
			}
			// Product was not found so return falg that show was not done
			if (pvForm.init(ppi))
			{
				// The owner is not used here. The parameterless ShowDialog checks that init
				// succeeded.
				pvForm.ShowDialog();
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The description language is set only on the default searcher. The wire frame searcher
		/// gets the configuration only.
		/// </summary>
		private static void initPs(ProductPropertiesConf conf)
		{
			// Default search object
			CProductSearch ps = CProductSearchManager.instance.productSearcher;
			ps.setDescriptionLng((int)QpdSrv.defaultUILanguage());
			
			conf.applyTo(ps);

			// Initialize search object for wire frame background thread which fetches images for QIS items
			ps = CThreadManager.instance.wireFrameLoaderProductSearch;
			conf.applyTo(ps);
		}

		/// <summary>
		/// A single saved culture. setLng and resetLng must be called in pairs without nesting, or
		/// the first saved culture is lost.
		/// </summary>
		private static System.Globalization.CultureInfo m_oldCulture;

		private static void setLng()
		{
			// The CultureInfo constructor throws on an unknown name. Every caller calls this
			// inside try, so that failure reaches the error message box.
			string sLngCode = CCommonUtils.getLanguageCode(QpdSrv.defaultUILanguage());
			m_oldCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(sLngCode);
		}
		private static void resetLng()
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = m_oldCulture;
		}

		/// <summary>
		/// Converts the first operation point from l/s and Pa into the user's units. For example,
		/// 100 l/s becomes 360 when qvUnitId is m³/h. Returns null when processInfo is null or has
		/// no points.
		/// </summary>
		private static CloudOperationData GetCloudOperationData(CProcessInfo processInfo)
		{
			if(processInfo == null)
			{
				return null;
			}
			// Returns inside the first iteration, so only the first operation point is ever sent.
			foreach (COperationPoint op in processInfo.operationPoints)
			{
				CloudOperationData cod = new CloudOperationData();

				var flow = op.qv_ls;
				CUnits.convertValue(ref flow, unitId.AirflowLs, processInfo.qvUnitId);
				cod.flow = flow;

				var flowUnit = string.Empty;
				CUnits.getUnitLabel(processInfo.qvUnitId, ref flowUnit, false);
				cod.flowUnit = flowUnit;

				var dptot = op.dpTot_pa;
				CUnits.convertValue(ref dptot, unitId.Dp_stat, processInfo.dpUnitId);
				cod.dptot = dptot;

				var dptotUnit = string.Empty;
				CUnits.getUnitLabel(processInfo.dpUnitId, ref dptotUnit, false);
				cod.dptotUnit = dptotUnit;

				return cod;
			}
			return null;
		}

		private static bool showDalneNexSizeProperties(partClassId pcId, string familyId, CProcessInfo processInfo
			, string sizeId, bool hideNotFoundException, bool hideFailedToGetPermalinkExceptions)
		{
			DalneNexBrowserCtrl bctrl = DalneNexBrowserCtrl.Instance;
			IPropertiesResult result = bctrl.BrowseProperties(new DalneNexProductPropertiesArgs()
			{
				Application = "belvilix",
				FamilyQpdId = familyId,
				Language = CCommonUtils.getLanguageCode(QpdSrv.defaultUILanguage()),
				PartClassId = pcId,
				VariantQpdId = sizeId,
				HideNotFoundException = hideNotFoundException,
				HideFailedToGetPermalinkExceptions = hideFailedToGetPermalinkExceptions,
				OperationData = GetCloudOperationData(processInfo)
			});
			// Returns the browser's success flag.
			return result.Success;
		}

		private static bool showDalneNexFamily(partClassId pcId, string familyId, CProcessInfo processInfo
			, bool hideNotFoundException, bool hideFailedToGetPermalinkExceptions)
		{
			DalneNexBrowserCtrl bctrl = DalneNexBrowserCtrl.Instance;
			DalneNexProductPropertiesArgs args = new DalneNexProductPropertiesArgs()
			{
				Application = "belvilix",
				FamilyQpdId = familyId,
				Language = CCommonUtils.getLanguageCode(QpdSrv.defaultUILanguage()),
				PartClassId = pcId,
				VariantQpdId = "",
				HideNotFoundException = hideNotFoundException,
				HideFailedToGetPermalinkExceptions = hideFailedToGetPermalinkExceptions,
				OperationData = GetCloudOperationData(processInfo)
			};
			IPropertiesResult result = bctrl.BrowseProperties(args);
			return result.Success;
		}
	}


	/// <summary>
	/// Form used to show selection UI for product 
	/// </summary>
	internal class CProductForm : Form
	{
		/// <summary>
		/// Reference to a view model.
		/// </summary>
		protected CGeometryViewControl m_geometryViewCtrl;

		/// <summary>
		/// True indicates if initialization succeeded.
		/// </summary>
		protected bool m_initOk;

		/// <summary>
		/// Product item to show properties for
		/// Normally family item except in sizes form we use it to pass items to size property grid used size items
		/// </summary>
		protected IProductPropertiesItem m_productItem;
		private bool m_showDiagram;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.LinkLabel m_lblManuLink;
		protected System.Windows.Forms.SplitContainer m_splitMain;
		protected System.Windows.Forms.Button m_btnClose;
		protected System.Windows.Forms.Button m_btnSelect;
		protected BrowserControlLib.CProductView m_productView;
		private LinkLabel m_lblManuTool;
		private FlowLayoutPanel m_linkLayout;

		#region methods

		/// <summary>
		/// Shows the form window as a modal dialog box.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Is thrown if initialization failed or not performed.</exception>
		/// <returns></returns>
		public new DialogResult ShowDialog()
		{
			// This hides Form.ShowDialog() rather than overriding it. Calls through a Form
			// reference or the owner overload skip this check.
			if (!m_initOk)
			{
				throw new InvalidOperationException("Initialization not done");
			}
			return base.ShowDialog();
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <param name="ppiSize">The size properties item or family if not sizes</param>
		/// <returns></returns>
		public bool init(IProductPropertiesItem ppiSize)
		{
			// m_productItem must be set before initControls and init, because the overrides read
			// it through showDiagram and hasProperties.
			m_productItem = ppiSize;
			initControls();
			init();
			// Each call adds another Shown handler, so init should run once per form.
			Shown += new System.EventHandler(onFormShown);
			m_initOk = true;
			// Always true here. Only the sizes form's init can report failure.
			return true;
		}

		#endregion

		#region properties
		/// <summary>
		/// Gets or sets a value indicating whether diagram pic is shown or not
		/// The overried version of the property checks that if shown value is attempted
		/// but failse if product does not have the diagram or otehrwise specific conditions
		/// </summary>
		public virtual bool showDiagram
		{
			get { return m_showDiagram; }
			set { m_showDiagram = value; }
		}

		#endregion

		#region constructors
		protected CProductForm()
		{
			m_initOk = false;
			m_showDiagram = true;
			InitializeComponent();
			// Set maint split so that separator it between tabbed user control and LinkLabels which sit at the bottom 
			m_productView.mainSplit.Orientation = Orientation.Vertical;
			// The bottom part is its maximum size
			m_productView.mainSplit.SplitterDistance = m_splitMain.Panel1.Height - 30;
		}

		#endregion

		#region protected methods

		/// <summary>
		/// Called when form is shown
		/// </summary>
		protected virtual void onFormShown(object sender, EventArgs e)
		{
            // Geometry control is set up after the form is shown
            m_geometryViewCtrl = new CGeometryViewControl(m_productView.geometryControl);
            // m_geometryViewCtrl stays null until the form is shown. Handlers that use it must not
            // fire earlier.
            m_geometryViewCtrl.display(m_productItem);
		}

		/// <summary>
		/// Launches product web page
		/// </summary>
		protected virtual void onWebLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The search item is passed by ref, and the result is read from the item as it is
			// after the call.
			CProductSearchItem ps = m_productItem.productItem;
			CProductSearchManager.instance.productSearcher.startWebBrowser(ref ps);
			if(ps.getResult().isLastOperationSucceeded() == false)
			{
				ps.getResult().showError(null);
			}
		}

		/// <summary>
		/// Launches product design softqare
		/// </summary>
		protected virtual void onDesignToolLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			CProductSearchItem ps = m_productItem.productItem;
			CProductSearchManager.instance.productSearcher.startDesignSoftware(ref ps);
			if (ps.getResult().isLastOperationSucceeded() == false)
			{
				ps.getResult().showError(null);
			}
		}

		protected void hideRightPane()
		{
			// Shrinks the window to the left pane plus half the splitter. For example, a distance
			// of 500 and a splitter width of 4 give a width of 502, with the height kept.
			var newSize = new System.Drawing.Size(m_splitMain.SplitterDistance + m_splitMain.SplitterWidth/2, Size.Height);
			this.Size = newSize;
			m_splitMain.Panel2Collapsed = true;
		}

		#endregion

		#region init and cleanup
		/// <summary>
		/// Inits controls so that they are ready to be shown.
		/// </summary>
		protected virtual void init()
		{
			// Adding the labels to m_linkLayout moves them out of Panel1, where the designer
			// placed them.
			if(m_productItem.hasWebLink)
			{
				m_linkLayout.Controls.Add(m_lblManuLink);
				m_lblManuLink.Visible = true;
			}
			if(m_productItem.hasDesignSoftware)
			{
				m_linkLayout.Controls.Add(m_lblManuTool);
				m_lblManuTool.Visible = true;
			}
		}

		/// <summary>
		/// Create properties controls
		/// Default resizes window without properties property control
		/// </summary>
		protected virtual void initControls()
		{
			// Overrides that do not call base keep the right pane visible.
			hideRightPane();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region component designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CProductForm));
            this.m_splitMain = new System.Windows.Forms.SplitContainer();
            this.m_lblManuLink = new System.Windows.Forms.LinkLabel();
            this.m_lblManuTool = new System.Windows.Forms.LinkLabel();
            this.m_productView = new BrowserControlLib.CProductView();
            this.m_linkLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.m_btnSelect = new System.Windows.Forms.Button();
            this.m_btnClose = new System.Windows.Forms.Button();
            this.m_splitMain.Panel1.SuspendLayout();
            this.m_splitMain.Panel2.SuspendLayout();
            this.m_splitMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitMain
            // 
            resources.ApplyResources(this.m_splitMain, "m_splitMain");
            this.m_splitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.m_splitMain.Name = "m_splitMain";
            // 
            // m_splitMain.Panel1
            // 
            this.m_splitMain.Panel1.Controls.Add(this.m_lblManuLink);
            this.m_splitMain.Panel1.Controls.Add(this.m_lblManuTool);
            this.m_splitMain.Panel1.Controls.Add(this.m_productView);
            // 
            // m_splitMain.Panel2
            // 
            this.m_splitMain.Panel2.Controls.Add(this.m_linkLayout);
            this.m_splitMain.Panel2.Controls.Add(this.m_btnSelect);
            this.m_splitMain.Panel2.Controls.Add(this.m_btnClose);
            // 
            // m_lblManuLink
            // 
            resources.ApplyResources(this.m_lblManuLink, "m_lblManuLink");
            this.m_lblManuLink.Name = "m_lblManuLink";
            this.m_lblManuLink.TabStop = true;
            this.m_lblManuLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.onWebLinkClicked);
            // 
            // m_lblManuTool
            // 
            resources.ApplyResources(this.m_lblManuTool, "m_lblManuTool");
            this.m_lblManuTool.Name = "m_lblManuTool";
            this.m_lblManuTool.TabStop = true;
            this.m_lblManuTool.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.onDesignToolLinkClicked);
            // 
            // m_productView
            // 
            resources.ApplyResources(this.m_productView, "m_productView");
            this.m_productView.maximizeDelegate = null;
            this.m_productView.Name = "m_productView";
            // 
            // m_linkLayout
            // 
            resources.ApplyResources(this.m_linkLayout, "m_linkLayout");
            this.m_linkLayout.Name = "m_linkLayout";
            // 
            // m_btnSelect
            // 
            resources.ApplyResources(this.m_btnSelect, "m_btnSelect");
            this.m_btnSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnSelect.Name = "m_btnSelect";
            this.m_btnSelect.UseVisualStyleBackColor = true;
            // 
            // m_btnClose
            // 
            resources.ApplyResources(this.m_btnClose, "m_btnClose");
            this.m_btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnClose.Name = "m_btnClose";
            this.m_btnClose.UseVisualStyleBackColor = true;
            // 
            // CProductForm
            // 
            this.AcceptButton = this.m_btnSelect;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnClose;
            this.Controls.Add(this.m_splitMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CProductForm";
            this.ShowInTaskbar = false;
            this.m_splitMain.Panel1.ResumeLayout(false);
            this.m_splitMain.Panel1.PerformLayout();
            this.m_splitMain.Panel2.ResumeLayout(false);
            this.m_splitMain.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
	/// <summary>
	/// Form used to show selected product's properties 
	/// </summary>
	internal class CProductPropertiesForm : CProductForm
	{
		#region private fields

		/// <summary>
		/// Reference to a view model.
		/// </summary>
		private CDiagramPicControl m_diagrCtrl;

		#endregion

		#region properties

		/// <summary>
		/// Gets or sets a value indicating whether diagram pic is shown or not
		/// Here the called can opt not to show theh diagram but it can be shown only if product has it or otherwise restricted
		/// </summary>
		public override bool showDiagram
		{
			// Only the getter is overridden. The setter still stores the caller's choice in the
			// base class.
			get 
			{
				if (!base.showDiagram)
				{
					return false;
				}
				// Reads m_productItem.productItem without a null check, so the item must have a
				// product item.
				return m_productItem != null && m_productItem.productItem.mayHasDiagram();
			}
		}

        #endregion


        #region methods

        protected override void init()
        {
            base.init();
			// No right pane if no properties
			if (m_productItem == null || !m_productItem.hasProperties)
			{
				hideRightPane();
				return;
			}
			m_productView.propertyGrid.SelectedObject = m_productItem;
		}


		/// <summary>
		/// Create property grid for baseline code properties case
		/// </summary>
		/// <returns></returns>
		public static PropertyGrid createPropertyGrid()
		{
			 PropertyGrid propertyGrid = new PropertyGrid();
			 propertyGrid.Dock = DockStyle.Fill;
			 propertyGrid.HelpVisible = false;
			 propertyGrid.Location = new System.Drawing.Point(0, 0);
			 propertyGrid.Name = "m_propertyGrid";
			 propertyGrid.Size = new System.Drawing.Size(235, 350);
			 propertyGrid.TabIndex = 0;
			 propertyGrid.ToolbarVisible = false;
			 return propertyGrid;
		}

		/// <summary>
		/// Create properties controls
		/// </summary>
		protected override void initControls()
		{
			if (showDiagram)
			{
				m_diagrCtrl = CDiagramPicControlFactory.createDiagramPicControl(m_productView.tabControl, m_productItem);
				m_diagrCtrl.infoField.diagramClickable = false;
			}
		}

		protected override void onFormShown(object sender, EventArgs e)
		{
			base.onFormShown(sender, e);

			if(this.GetType() != typeof(CProductPropertiesForm))
			{
				// Inherited class calls this base class so return to avoid double reset
				return;
			}
			
			if (m_diagrCtrl != null)
			{
				m_diagrCtrl.display(m_productItem);
			}
		}

		#endregion
	}
	/// <summary>
	/// Form used to show selected product's properties 
	/// For baseline codes with siblings. Left pane
	/// contains product image with zoom options. Right
	/// pane contains tabbed pane for diagram and properties.
	/// Geometry viewer is NOT available for family sizes.
	/// </summary>
	internal class CProductPropertiesSizesForm : CProductForm
	{
		#region private fields
		/// <summary>
		/// List of product sizes.
		/// </summary>
		private System.Windows.Forms.SplitContainer m_splitSide;
		private System.Windows.Forms.ListBox m_lstSizes;

		/// <summary>
		/// Selected index
		/// </summary>
		private int m_selectedIndex;

		private CSizeList m_sizeList;
		private CDiagramPicControl m_diagramCtrl;
		#endregion

		#region properties

		/// <summary>
		/// Gets or sets a value indicating whether diagram pic is shown or not
		/// Here the called can opt not to show theh diagram but it can be shown only if product has it or otherwise restricted
		/// </summary>
		public override bool showDiagram
		{
			get
			{
				if (!base.showDiagram)
				{
					return false;
				}
				return isDiagramNeeded();
			}
		}
		#endregion

		#region public methods

		/// <summary>
		/// Hides the base init. The base call runs the sizes initControls and sets m_initOk true.
		/// </summary>
		public new bool init(IProductPropertiesItem ppiSize, bool allowSizeSelect)
		{
			if (!base.init(ppiSize))
			{
				return false;
			}

			// Cleared so that ShowDialog throws if any check below returns false.
			m_initOk = false;
			m_sizeList = new CSizeList(m_lstSizes);
			m_selectedIndex = 0;

			foreach (IProductListItem psItem in ppiSize.sizes)
			{
				m_sizeList.addItem(psItem);
				// The entry whose id equals the item's own id starts selected. The default is the
				// first entry, and the last match wins.
				if (psItem.productItem.id == ppiSize.productItem.id)
				{
					m_selectedIndex = m_sizeList.itemCount - 1;
				}
			}

			// Allow to select another size
			if (allowSizeSelect && m_sizeList.itemCount > 1)
			{
				m_btnClose.DialogResult = DialogResult.Cancel;
				m_btnClose.Text = Resources.BtnTxt_Cancel;
				m_btnSelect.Visible = true;
			}

			// No sizes means no dialog. m_initOk stays false.
			if (m_sizeList.itemCount == 0)
			{
				return false;
			}
			m_sizeList.selectAt(m_selectedIndex);
			// Attached after selectAt, so the initial selection does not reach the handler while
			// m_geometryViewCtrl is still null.
			m_lstSizes.SelectedIndexChanged += new System.EventHandler(this.m_lstSizes_SelectedIndexChanged);
			if (showDiagram)
			{
				m_diagramCtrl = CDiagramPicControlFactory.createDiagramPicControl(m_productView.tabControl, ppiSize);
				m_diagramCtrl.infoField.diagramClickable = false;
			}
			m_productView.propertyGrid.SelectedObject = ppiSize.sizes[m_selectedIndex];

			// Make window a little higher for this case 
			var newSize = this.Size;
			// For example, a height of 500 becomes 600. The minimum size is set as well, so the
			// user cannot shrink the window below it.
			newSize.Height = (int)(this.Size.Height * 1.2);
			this.Size = newSize;
			this.MinimumSize = newSize;

			m_initOk = true;
			return true;
		}
		/// <summary>
		/// Returns selected size item.
		/// </summary>
		public IProductListItem selectedSize
		{
			get { return m_sizeList.selectedItem; }
		}

		#endregion

		#region protected methods
		/// <summary>
		/// Does not call base, so the right pane stays. The tab control is moved into the upper
		/// part of a new splitter, with the size list below it.
		/// </summary>
		protected override void initControls()
		{
            // Additional control used to show the list of family sizes
            m_splitSide = new System.Windows.Forms.SplitContainer();
            m_lstSizes = new System.Windows.Forms.ListBox();
            m_splitSide.Panel1.SuspendLayout();
            m_splitSide.Panel2.SuspendLayout();
            m_splitSide.SuspendLayout();

        	// m_splitSide
            this.m_splitSide.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_splitSide.Location = new System.Drawing.Point(0, 0);
            this.m_splitSide.Name = "m_splitSide";
            this.m_splitSide.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_splitSide.Panel1.Controls.Add(this.m_productView.tabControl);
            this.m_splitSide.Panel2.Controls.Add(this.m_lstSizes);
            this.m_splitSide.Size = new System.Drawing.Size(this.m_productView.mainSplit.Panel2.Width, this.m_productView.mainSplit.Panel2.Height);
            // The tab control gets 70% of the height. For example, 400 px gives 280 px, and the
            // list gets the rest.
            this.m_splitSide.SplitterDistance = (int)(this.m_productView.mainSplit.Panel2.Height * 0.7);
            this.m_splitSide.TabIndex = 0;
			this.m_splitSide.Panel2.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);

        	// Adding the tab control to m_splitSide already removed it from Panel2. Clear then
        	// removes whatever is left.
        	this.m_productView.mainSplit.Panel2.Controls.Clear();
            this.m_productView.mainSplit.Panel2.Controls.Add(this.m_splitSide);

            // m_lstSizes
            this.m_lstSizes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lstSizes.FormattingEnabled = true;
            this.m_lstSizes.Location = new System.Drawing.Point(0, 0);
            this.m_lstSizes.Name = "m_lstSizes";
            this.m_lstSizes.TabIndex = 0;

			this.m_splitSide.Panel1.ResumeLayout(false);
			this.m_splitSide.Panel2.ResumeLayout(false);
			this.m_splitSide.ResumeLayout(false);
		}

		protected override void onFormShown(object sender, EventArgs e)
		{
			base.onFormShown(sender, e);

			if (m_diagramCtrl != null)
			{
				// Falls back to the item passed to init when nothing is selected.
				if (m_sizeList.itemCount > 0 && m_sizeList.selectedItem != null)
				{
					m_diagramCtrl.display(m_sizeList.selectedItem);
				}
				else
				{
					m_diagramCtrl.display(m_productItem);
				}
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// Reads m_productItem, so it is valid only after init has set it.
		/// </summary>
		private bool isDiagramNeeded()
		{
			bool tryCreateDiagram = false;

			// Check the family or the size child
			if (m_productItem.productItem.isProductFamily() && m_productItem.sizes.Count > 0)
			{
				// We should have the first size because how else the product family could be considered to be family
				tryCreateDiagram = m_productItem.sizes[0].productItem.mayHasDiagram();
			}
			else
			{
				tryCreateDiagram = m_productItem.productItem.mayHasDiagram();
			}
			return tryCreateDiagram;
		}
		private void m_lstSizes_SelectedIndexChanged(object sender, EventArgs e)
		{
			var list = sender as System.Windows.Forms.ListBox;
			// Selecting the already shown size does nothing.
			if (list.SelectedIndex == m_selectedIndex)
			{
				return;
			}
			m_selectedIndex = list.SelectedIndex;
			var sizeItem = list.SelectedItem as IProductListItem;

			m_geometryViewCtrl.display(sizeItem);

			if (m_diagramCtrl != null)
			{
				m_diagramCtrl.display(sizeItem);
			}
			var sizePropertyItem = new CPropertySizeListITem(sizeItem);
			m_productView.propertyGrid.SelectedObject = sizePropertyItem;
		}


		#endregion
	}
}
