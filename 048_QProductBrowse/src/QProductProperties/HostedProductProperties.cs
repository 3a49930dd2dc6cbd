using System;
using System.Windows;
using System.Linq;
using System.Drawing;
using MagiQpdSrv;
using BrowserControlLib.WPF;
using QProductBrowse.Interfaces;
using QProductBrowse.Common;
using QProductBrowse.SrcProperties;
using QProductBrowse.SrcProperties.ViewModels;
using QProductBrowse.QProductBrowserForm;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;

namespace QProductProperties
{
	/// <summary>
	/// Pairs a WPF properties control with its view model and geometry viewer, so the same control
	/// can be placed in another window or shown through PropertiesHost.
	/// </summary>
	public class HostedProductProperties
	{
		private ProductPropertiesUC m_uc;
		private ProductPropertiesVM m_propertiesVM;
		private CGeometryViewControl m_geometryViewCtrl;

		public HostedProductProperties() 
		{
			m_uc = new ProductPropertiesUC();
			propertyControl = m_uc;
			m_geometryViewCtrl = new CGeometryViewControl(m_uc.Product3DGeometry.GeometryControl);
			m_propertiesVM = new ProductPropertiesVM();
			m_uc.DataContext = m_propertiesVM;
        }

		public System.Windows.Controls.UserControl propertyControl
		{
			get; 
			private set; 
		}

		/// <summary>
		/// Can return null
		/// </summary>
		public IProductItem currentProduct
		{
			get; 
			private set; 
		}

        /// <summary>
        /// Must be called if the connection size changes but the same product is shown
        /// </summary>
		public void refreshProperties()
		{
			// currentProduct is set only by the public setProperties, so before that call the cast
			// passes null to init. This reuses the same item rather than creating a new one.
			m_propertiesVM.init((CProductPropertiesItem)currentProduct);
		}

		public void resetProperties()
		{
			m_propertiesVM.init();
			m_geometryViewCtrl.reset();
		}

        /// <summary>
        /// Set properties to the geometry and properties viewers.
        /// For family with multiple sizes, sizeId can be null and geometry control selection boxes are visible to select the product
        /// For example ECO produt family
        /// If sizeId is not null geometry control selection boxes are hidden see Multi Modeler calls
        /// </summary>
		public bool setProperties(ProductPropertiesConf conf, string familyId
			, string sizeId, CConnectionSize conSize, Image staticImage = null)
		{
			// Either ID is enough. The call throws only when both are empty.
			if (string.IsNullOrEmpty(familyId) && string.IsNullOrEmpty(sizeId))
			{
				throw new ArgumentException("Family or size ID must be given");
			}
			HostedProductProperties.initPs(conf);
			CProductPropertiesItem ppi = CProductPropertiesItemFactory.createItem(conf.pcId, familyId, sizeId, conSize, null);
			var sizes = ppi.sizes;
			if (sizes != null && sizes.Any())
			{
				CImageManager.Instance.LoadWireFrameImageAsync(sizes.Cast<IProductItem>());
			}

			// Stored before display so that refreshProperties can rebuild from the same item
			// later.
			this.currentProduct = ppi;
			return setProperties(ppi, staticImage);
		}

		public static void showProperties(ProductPropertiesConf conf, string familyId
			, string sizeId, CConnectionSize conSize)
		{
			var hp = new HostedProductProperties();
			hp.setProperties(conf, familyId, sizeId, conSize);
			PropertiesHost vb = new PropertiesHost(hp.propertyControl);
			vb.ShowDialog();
		}

		private bool setProperties(CProductPropertiesItem ppi, Image staticImag)
		{
			m_propertiesVM.init(ppi);
			m_geometryViewCtrl.display(ppi, staticImag);
			return true;
		}

		/// <summary>
		/// Unlike CProductProperties.initPs, this version also sets the description language on the
		/// wire frame searcher.
		/// </summary>
		static void initPs(ProductPropertiesConf conf)
		{
			// Default search object
			CProductSearch ps = CProductSearchManager.instance.productSearcher;
			conf.applyTo(ps);
			ps.setDescriptionLng((int)QpdSrv.defaultUILanguage());

			// Initialize search object for wire frame background thread which fetches images for QIS items
			ps = CThreadManager.instance.wireFrameLoaderProductSearch;
			conf.applyTo(ps);
			ps.setDescriptionLng((int)QpdSrv.defaultUILanguage());
		}

	}

}
