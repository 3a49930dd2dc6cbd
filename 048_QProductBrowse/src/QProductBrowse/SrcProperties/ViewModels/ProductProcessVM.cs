using System;
using System.Linq;
using MagiQpdSrv;
using BrowserControlLib.WPF.ViewModels;
using QProductBrowse.Common;
using System.Drawing;
using QProductBrowse.Properties;
using QProductBrowse.Interfaces;

namespace QProductBrowse.SrcProperties.ViewModels
{
    /// <summary>
    /// View model class representing VM of a process.
    /// </summary>
    public class ProductProcessVM : CBaseViewModel, IDisposable
    {
        /// <summary>
        /// Non-zero while this view model writes values into ProductData itself, so the refresh
        /// methods return early and input-change events raised by those writes don't start another
        /// refresh.
        /// </summary>
        short slefChange = 0;
        MagiQpdSrv.CUnits processUnits;

        /// <summary>
        /// Default constructor.
        /// </summary>
        ProductProcessVM()
        {
            // The units are cloned so that resetting the flow unit in initProductData changes only
            // this process and leaves the shared current units alone.
            processUnits = (MagiQpdSrv.CUnits)MagiQpdSrv.CUnits.current.Clone();
            m_diagramClickable = true;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="processProduct">Product producing the process</param>
        protected ProductProcessVM(IProcessProduct processProduct) :
            this()
        {
            // A zero coordinate means no click is pending; refreshDiagrams only places an
            // operation point when both coordinates are positive.
            m_clickX = m_clickY = 0;
            // Create product interface
            m_processProduct = processProduct;

            // Initial diagram size
            m_diagramSz = new Size(256, 256);

            // Initial spectrum size
            m_soundSz = new Size(256, 256);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pcid">Part class id</param>
        /// <param name="processId">Process id of the process wich the VM represents.</param>
        /// <param name="processProduct">Product producing the process</param>
        public ProductProcessVM(partClassId pcid, processId processId, IProcessProduct processProduct) :
            this(processProduct)
        {
            m_partClass = pcid;

            // Set process id
            m_processId = processId;

            // Set process title
            if ((int)pcid == 401 || (int)pcid == 402)
            {
                Title = CCommonUtils.localizedProcessName(processId);
            }
            else
            {
                Title = Resources.Process_General;
            }

            // Initialize product data
            initProductData();

            // Determine if process click interface should be active or inactive
            setIsClickable();
        }

        #region Public Properties
        
        /// <summary>
        /// Title of the process.
        /// </summary>
        public string Title
        {
            get { return m_title; }
            set { m_title = value; OnPropertyChanged("Title"); }
        } string m_title;

        /// <summary>
        /// Diagram image of the process.
        /// </summary>
        public Image DiagramImage
        {
            get { return m_diagramImg; }
        }

        /// <summary>
        /// Diagram image size of the process.
        /// After setting this property refreshDiagrams method is called.
        /// </summary>
        public Size DiagramImageSize
        {
            get { return m_diagramSz; }
            // Setting the size redraws at once, and an empty size skips that image in
            // refreshDiagrams.
            set { m_diagramSz = value; refreshDiagrams(false); }
        }

        /// <summary>
        /// Spectrum image of the process.
        /// </summary>
        public Image SoundSpectrumImage
        {
            get { return m_soundImg; }
        }

        /// <summary>
        /// Spectrum image size
        /// </summary>
        public Size SoundSpectrumImageSize
        {
            get { return m_soundSz; }
            set { m_soundSz = value; refreshDiagrams(false); }
        }

        /// <summary>
        /// Diagram image clicked X location.
        /// After setting this property refreshDiagrams method is called.
        /// </summary>
        public int DiagramClickPointX
        {
            get { return m_clickX; }
            // Setting X alone does not place a point: refreshDiagrams returns while only one
            // coordinate is positive, and the point is placed once Y is also set.
            set { m_clickX = value; refreshDiagrams(false); }
        }

        /// <summary>
        /// Diagram image clicked Y location.
        /// After setting this property refreshDiagrams method is called.
        /// </summary>
        public int DiagramClickPointY
        {
            get { return m_clickY; }
            set { m_clickY = value; OnPropertyChanged("DiagramClickPointY"); refreshDiagrams(false); }
        }

        public bool SoundSpectrumVisible
        {
            get { return m_soundSpectrum; }
            set { m_soundSpectrum = value; OnPropertyChanged("SoundSpectrumVisible"); }
        } bool m_soundSpectrum;

        public bool DiagramClickable
        {
            get { return m_diagramClickable; }
            set { m_diagramClickable = value; OnPropertyChanged("DiagramClickable"); }
        } bool m_diagramClickable;

        /// <summary>
        /// Diagram metainformation.
        /// </summary>
        public CDiagram Diagram
        {
            get { return m_diagram; }
            private set { m_diagram = value; }
        } CDiagram m_diagram;

        #endregion


        #region Public Properties (framework)

        /// <summary>
        /// Process product data.
        /// </summary>
        public ProductDataInputVM ProductData
        {
            get { return m_prData; }
            set { m_prData = value; OnPropertyChanged("ProductData"); }
        } ProductDataInputVM m_prData;

        /// <summary>
        /// Process id of the reviewed process.
        /// </summary>
        public processId ProcessId
        {
            get { return m_processId; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates process diagrams etc. Should be called when clickpoint
        /// has changed.
        /// </summary>
        /// <param name="internalChange">True if change is caused by input control change.</param>
        public void refreshDiagrams(Boolean internalChange)
        {
            // Stops re-entry while setData is writing values, because those writes can raise input
            // events that call back here.
            if (slefChange != 0)
                return;

            // If there is a new clickpoint, handle it
            if (m_clickX > 0 && m_clickY > 0)
            {
                // The adjustment is passed only when the user has locked it; with null, the
                // operation point call chooses its own adjustment.
                float? adj = null;
                float tmpAdj;
                if (ProductData.isAdjustmentLocked((int)m_processId) &&
                    ProductData.getAdjustment((int)m_processId, out tmpAdj))
                {
                    adj = tmpAdj;
                }

                m_processProduct.setOperationPoint(m_processId, m_clickX, m_clickY, m_diagramSz, adj);
                // Both coordinates are cleared so the same click is not applied again on the next
                // refresh.
                m_clickX = m_clickY = 0;
            }
            else if (m_clickX > 0 || m_clickY > 0)
            {
                // Only one coordinate is set so far, so nothing is refreshed until the other one
                // arrives.
                return;
            }

            // Refresh process data
            COperationPoint op;
            if (m_processProduct.getOperationPoint(m_processId, out op))
            {
                // Guard raised before setData so the values written back into the inputs are not
                // handled as new user input.
                slefChange = 1;
                float pQv, pDp, pVe;
                op.getPresentationValues(out pQv, out pDp, out pVe, processUnits);

                // Try to solve the correct flow value for display
                string flow = processUnits.qvToString(m_processId, pQv);
                // When the refresh comes from the user typing a flow, the typed text is shown as
                // it is and not replaced by the re-formatted computed value.
                if (internalChange && ProductData.flows.ContainsKey((int)m_processId))
                {
                    // Take user input flow value to be displayed
                    flow = ProductData.flows[(int)m_processId].DataValue;
                }

                // Adjustment is shown with one decimal and total sound as a whole number, for
                // example 3.25 becomes "3.3" and 41.6 becomes "42".
                ProductData.setData((int)m_processId, flow,
                    processUnits.dpToString(m_processId, pDp),
                    processUnits.veToString(m_processId, pVe),
                    op.adjustment.ToString("F1"),
                    op.totalSound.ToString("F0"));
                slefChange = 0;
            }

            // Refresh diagrams
            // If size is empty, don't update image
            if (!m_diagramSz.IsEmpty)
            {
                m_processProduct.getTechDiagram(m_processId, out m_diagram, out m_diagramImg, m_diagramSz);
                OnPropertyChanged("DiagramImage");
            }

            // If size is empty, don't update image
            if (!m_soundSz.IsEmpty)
            {
                m_processProduct.getSoundGraph(m_processId, out m_soundImg, m_soundSz);
                OnPropertyChanged("SoundSpectrumImage");
            }
        }
        
        /// <summary>
        /// Updates process diagrams etc. Should be called when product data
        /// has changed.
        /// </summary>
        public void refreshDiagramsAdjusted()
        {
            // Reject process diagram update if an operation point creation
            // is considered to be pending (if there are coordinates).
            if (slefChange != 0)
                return;

            // A click that is still pending takes priority; refreshDiagrams places it and any
            // product-data adjustment is not applied.
            if (m_clickX > 0 || m_clickY > 0)
            {
                refreshDiagrams(false);
                return;
            }

            // Refresh process diagram operation point
            float? adjustment;
            COperationPoint op;
            if (m_processProduct.getOperationPoint(m_processId, out op))
            {
                // Keeps the current flow and re-solves only the adjustment, so a product-data
                // change moves the point along the same flow.
                adjustment = getAdjustment();
                m_processProduct.setAdjustedOperationPoint(
                    m_processId, op.qv_ls, adjustment);

                refreshDiagrams(false);
            }
        }

        /// <summary>
        /// To string override.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Equals override comparing process ids.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Two process view models are equal when their process ids match, which lets lists
            // find a process by its id.
            ProductProcessVM tmp = obj as ProductProcessVM;
            if (tmp == null)
                return base.Equals(obj);

            return (tmp.ProcessId == this.ProcessId);
        }

        /// <summary>
        /// Hash value of object.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Uses the same key as Equals so equal instances also give equal hash codes.
            return m_processId.GetHashCode();
        }

        /// <summary>
        /// Call-through dispose.
        /// </summary>
        public virtual void Dispose()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes process data structures.
        /// </summary>
        private void initProductData()
        {
            try
            {
                slefChange = 1;
                ProductDataInputVM pr = new ProductDataInputVM();
                
                string qvText = string.Empty;
                string lpText = string.Empty;
                string dpText = string.Empty;
                string veText = string.Empty;
                
                // Only the system ventilation process gets input fields; for any other process
                // ProductData stays an empty input view model.
                switch ((processId)m_processId)
                {
                    case processId.PROCID_SYSVENT:
                        {
                            // Populate unit labels of invariable units
                            MagiQpdSrv.CUnits.getUnitLabel(processUnits.airQvUnitId, ref qvText, false);
                            MagiQpdSrv.CUnits.getUnitLabel(MagiQpdSrv.unitId.PRESUNITID_LP_DBA, ref lpText, false);
                            MagiQpdSrv.CUnits.getUnitLabel(processUnits.airDpUnitId, ref dpText, false);
                            MagiQpdSrv.CUnits.getUnitLabel(processUnits.airVeUnitId, ref veText, false);

                            // Reset qv unit because of the product has its own units
                            processUnits.airQvUnitId = MagiQpdSrv.CUnits.current.airQvUnitId;
                            // Part classes 202, 201, 208, 207, 401 and 402 let the user edit the
                            // flow; for the others the flow is display only.
                            var isFlowEditable =
                                    (int)this.m_partClass == 202 ||
                                    (int)this.m_partClass == 201 ||
                                    (int)this.m_partClass == 208 ||
                                    (int)this.m_partClass == 207 ||
                                    (int)this.m_partClass == 401 ||
                                    (int)this.m_partClass == 402;

                            // Create product data input interface
                            pr.TemplateName = "AirTerminal";
                            // Subscribed before initProcess; the guard flag stays set until the
                            // finally block, so events raised during setup do not refresh.
                            pr.InputValueChanged += new EventHandler(ProductProcessVM_InputValueChanged);
                            pr.initProcess((int)m_processId, 
                                new ProductDataInputValueVM { 
                                    UnitLabel = qvText,
                                    IsEditable = isFlowEditable
                                }, lpText,
                                new ProductDataInputValueVM { 
                                    UnitLabel = dpText
                                }, 
                                new ProductDataInputValueVM { 
                                    UnitLabel = veText
                                }, 
                                new ProductDataInputValueVM { 
                                    UnitLabel = "Lp10A"
                                });
                            break;
                        }
                }
                // Assigned inside the guard so no refresh runs against a half-built ProductData;
                // the finally clears the flag even if setup throws.
                ProductData = pr;
            }
            finally { slefChange = 0; }
        }

        /// <summary>
        /// Resolves current adjustment value, if any.
        /// </summary>
        /// <returns>Nullable float value representing current
        /// adjustment value (null if not present).</returns>
        private float? getAdjustment()
        {
            float? adjustment = null;

            // Determine if there are allowed adjustment values available
            // to select from.
            bool roundAdj = true;
            COperationPoint op = null;
            // If there is no operation point, rounding stays on, so only a locked adjustment is
            // used.
            if (m_processProduct.getOperationPoint(m_processId, out op))
            {
                roundAdj = op.roundToNearestCurve;
            }

            // Try to use adjustment value data if present.
            if (ProductData.isAdjustmentLocked((int)m_processId) || !roundAdj)
            {
                float tmpAdj;
                if (ProductData.getAdjustment((int)m_processId, out tmpAdj))
                {
                    adjustment = tmpAdj;
                }
            }
            return adjustment;
        }

        /// <summary>
        /// Determines is the diagram clickable or not.
        /// </summary>
        private void setIsClickable()
        {
            // Process ids 10, 11 and 12 are the only clickable ones; any other process ignores
            // diagram clicks.
            switch ((int)m_processId)
            {
                case 10: // ventilation
                case 11: // ventilation supply air
                case 12: // ventilation extract air
                    m_diagramClickable = true;
                    break;
                default:
                    m_diagramClickable = false;
                    break;
            }

        }

        /// <summary>
        /// Called when product flow value is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductProcessVM_InputValueChanged(object sender, EventArgs e)
        {
            float flow;
            if (ProductData.getFlow((int)m_processId, out flow))
            {
                double convFlow = flow;
                // The typed flow is converted from display units to the product's own units before
                // the operation point is set; if conversion fails the input is ignored.
                if (processUnits.convertQvUnits(m_processId, true, ref convFlow))
                {
                    float? adjustment = getAdjustment();
                    m_processProduct.setAdjustedOperationPoint(m_processId, (float)convFlow, adjustment);
                    refreshDiagrams(true);
                }
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Process id reviewed in this view model.
        /// </summary>
        processId m_processId;

        /// <summary>
        /// Diagram image.
        /// </summary>
        Image m_diagramImg;

        /// <summary>
        /// Diagram image size.
        /// </summary>
        Size m_diagramSz;

        /// <summary>
        /// Diagram image clicked X location.
        /// </summary>
        int m_clickX;

        /// <summary>
        /// Diagram image clicked Y location.
        /// </summary>
        int m_clickY;

        /// <summary>
        /// Spectrum image.
        /// </summary>
        Image m_soundImg;

        /// <summary>
        /// Spectrum image size.
        /// </summary>
        Size m_soundSz;

        /// <summary>
        /// Product interface for that process.
        /// </summary>
        IProcessProduct m_processProduct;

        #endregion

        #region Private Properties (framework)

        /// <summary>
        /// Part class
        /// </summary>
        partClassId m_partClass;

        #endregion
    }
}
