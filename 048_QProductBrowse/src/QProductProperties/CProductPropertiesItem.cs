/*
 * Holds one product, either a family or a single size, together with its property list and its
 * process info. Diagram, sound and operation-point requests are dispatched on the product's kind:
 * flow products use CFlowProductCalculator, pumps use CPumpCalculator and radiators use
 * CRadiatorCalculator. Construction resolves the product through the product searcher singleton.
 * An empty sizeId resolves a family; otherwise it resolves a size plus a family item set as owner.
 * The family's size list is built lazily, and each entry gets a copy of the process. Operation
 * points are written into processInfo.processInfo, where getOperationPoint and
 * setAdjustedOperationPoint read them back.
 */
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace QProductProperties
{
    /// <summary>
    /// Inherits CPropertyProduct, so the fetched properties appear to component-model consumers as
    /// read-only string properties.
    /// </summary>
    class CProductPropertiesItem : CPropertyProduct, IProductPropertiesItem
    {
        // list item version
        private List<CPropertySizeListITem> m_sizeItems;

        /// <summary>
        /// Every constructor creates this, but at different times. The with-info constructor and
        /// the protected family constructor create it before the product is resolved; the other
        /// constructor creates it after init.
        /// </summary>
        private CProductProcessInfo m_prInfo;


        public CProductPropertiesItem(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize, CProcessInfo prInfo) {
            m_prInfo = new CProductProcessInfo(this, prInfo);
            init(pcId, familyId, sizeId, conSize);
        }

        /// <summary>
        /// init runs while m_prInfo is still null. The family owner created for a size therefore
        /// gets no copy of any process and keeps its own empty one.
        /// </summary>
        public CProductPropertiesItem(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize) {
            init(pcId, familyId, sizeId, conSize);
            m_prInfo = new CProductProcessInfo(this);
        }

        /// <summary>
        /// Set by init, the protected constructor or copyFrom to the resolved family or size search
        /// item.
        /// </summary>
        public CProductSearchItem productItem { get; set; }

        /// <summary>
        /// For a size item, init sets this to a family item built from the size's family node. init
        /// leaves it null for family items.
        /// </summary>
        public IProductItem owner { get; set; }


        public CProductProcessInfo processInfo { get { return m_prInfo; } }
   

        /// <summary>
        /// Asks the product searcher which extra tools exist for this item, and returns false
        /// whenever that check itself fails.
        /// </summary>
        public bool hasWebLink {
            get {
                CProductSearchItem psi = productItem;
                bool hasInternetLink, hasDesignTool;
                hasInternetLink = hasDesignTool = false;
                if (CProductSearchManager.instance.productSearcher.checkAdditionalToolAvailable(ref psi, ref hasInternetLink, ref hasDesignTool)) {
                    return hasInternetLink;
                }
                return false;
            }
        }

        /// <summary>
        /// Same searcher query as hasWebLink, returning the design-tool flag instead.
        /// </summary>
        public bool hasDesignSoftware {
            get {
                CProductSearchItem psi = productItem;
                bool hasInternetLink, hasDesignTool;
                hasInternetLink = hasDesignTool = false;

                if (CProductSearchManager.instance.productSearcher.checkAdditionalToolAvailable(ref psi, ref hasInternetLink, ref hasDesignTool)) {
                    return hasDesignTool;
                }
                return false;
            }
        }

        public bool hasProperties {
            get {
                return m_props.Count > 0;
            }
        }


        /// <summary>
        /// A size item returns its owner's list, so every size of a family shows the same entries.
        /// A family returns its own lazily built list. In any other case, or when the list is null,
        /// a new empty list is returned, so callers never get null.
        /// </summary>
        public List<CPropertySizeListITem> sizes {
            get {
                List<CPropertySizeListITem> sizes = null;
                if (owner != null) {
                    sizes = (owner as CProductPropertiesItem).sizeItems;
                }
                else if (productItem.isProductFamily()) {
                    sizes = this.sizeItems;
                }
                if (sizes == null) {
                    sizes = new List<CPropertySizeListITem>();
                }
                return sizes;
            }            
        }

        /// <summary>
        /// Built on first use and cached in m_sizeItems; it stays null for non-family items. A list
        /// preset by copyFrom is returned as is, even when the item is not a family.
        /// </summary>
        private List<CPropertySizeListITem> sizeItems {
            get {
                if (m_sizeItems == null && productItem.isProductFamily()) {
                    m_sizeItems = createSizeListItems(productItem);
                }
                return m_sizeItems;
            }
        }
        

        /// <summary>
        /// Takes over the source's product item. When the source is a properties item, its size
        /// list is copied into a new list that replaces any cached one here. Process info and
        /// properties are not copied.
        /// </summary>
        public void copyFrom(IProductItem pi) {
            productItem = pi.productItem;
            if(pi is CProductPropertiesItem) {
                CProductPropertiesItem srcPi = pi as CProductPropertiesItem;
                m_sizeItems = new List<CPropertySizeListITem>();
                m_sizeItems.AddRange(srcPi.sizes);
            }
        }


        /// <summary>
        /// Flow products ask the flow calculator. Otherwise sound data exists only for EXTRACT_AIR
        /// or SUPPLY_AIR, and only when an AHU calculator is present and reports data for that
        /// side.
        /// </summary>
        public virtual bool hasSoundData(processId process) {
            if (CProductItemUtils.isFlowProductItem(productItem)) {
                return processInfo.flowProduct.hasSoundData(process);
            }
            else if (processInfo.ahuProduct != null) {
                if (((process == processId.EXTRACT_AIR) && processInfo.ahuProduct.hasExtractAirSoundData()) ||
                    ((process == processId.SUPPLY_AIR) && processInfo.ahuProduct.hasSupplyAirSoundData())) {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns true only when the calculator for the product's kind drew the PNG. Only the flow
        /// branch rejects UNKNOWN. The pump and radiator calls do not take the process at all.
        /// </summary>
        public virtual bool getTechDiagram(processId process, out CDiagram diagram, out System.Drawing.Image diagramPng, System.Drawing.Size diagramSize) {
            diagram = null;
            diagramPng = null;
            // diagram is non-null on return even when the result is false, so callers get an empty
            // CDiagram when nothing was drawn.
            diagram = new CDiagram();

            CFlowProductCalculator cFPC = processInfo.flowProduct;
            if (CProductItemUtils.isFlowProductItem(productItem)) {
                if (process == processId.UNKNOWN) {
                    return false;
                }

                MemoryStream diagramStreamPng = new MemoryStream();
                if (cFPC.drawTechDiagramPng(ref diagram, ref diagramStreamPng, process, (short)diagramSize.Width, (short)diagramSize.Height)) {
                    // A Bitmap copy lets the decoded image be disposed here; an Image read from a
                    // stream would otherwise need that stream kept open.
                    using (System.Drawing.Image streamPng = System.Drawing.Image.FromStream(diagramStreamPng)) {
                        diagramPng = new System.Drawing.Bitmap(streamPng);
                    }
                    diagramStreamPng.Close();
                    return true;
                }
            }
            else if (CProductItemUtils.isPumpProductItem(productItem)) {
                CPumpCalculator cPUC = processInfo.pumpProduct;
                diagram = new CDiagram();

                MemoryStream diagramStreamPng = new MemoryStream();
                if (cPUC.drawTechDiagramPng(ref diagram, ref diagramStreamPng, (short)diagramSize.Width, (short)diagramSize.Height)) {
                    using (System.Drawing.Image streamPng = System.Drawing.Image.FromStream(diagramStreamPng)) {
                        diagramPng = new System.Drawing.Bitmap(streamPng);
                    }
                    diagramStreamPng.Close();
                    return true;
                }
            }
            else if (CProductItemUtils.isRadiatorProductItem(productItem)) {
                CRadiatorCalculator cRC = processInfo.radiatorProduct;
                diagram = new CDiagram();

                MemoryStream diagramStreamPng = new MemoryStream();
                // The radiator power diagram is drawn with two fixed numeric arguments placed
                // before the requested size.
                if (cRC.drawPowerDiagramPng(ref diagram, ref diagramStreamPng, 30, 50, (short)diagramSize.Width, (short)diagramSize.Height)) {
                    using (System.Drawing.Image streamPng = System.Drawing.Image.FromStream(diagramStreamPng)) {
                        diagramPng = new System.Drawing.Bitmap(streamPng);
                    }
                    diagramStreamPng.Close();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only flow products have a sound graph here. All other products, and UNKNOWN, return
        /// false with soundPng null.
        /// </summary>
        public virtual bool getSoundGraph(processId process, out System.Drawing.Image soundPng, System.Drawing.Size soundSize) {
            soundPng = null;
            if (process == processId.UNKNOWN) {
                return false;
            }
            
            if (CProductItemUtils.isFlowProductItem(productItem)) {
                var cFlowProdCalc = processInfo.flowProduct;
                var soundStreamPng = new MemoryStream();
                if (cFlowProdCalc.drawSoundSpectrumPng(ref soundStreamPng, process, 255, 0, 0, (short)soundSize.Width, (short)soundSize.Height)) {
                    using (System.Drawing.Image streamPng = System.Drawing.Image.FromStream(soundStreamPng)) {
                        soundPng = new System.Drawing.Bitmap(streamPng);
                    }
                    soundStreamPng.Close();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Turns a click at (x, y) on a diagram of diagramSize into a stored operation point. The
        /// diagram is redrawn first so its pixel mapping matches the clicked image. Radiator
        /// diagrams pass this step but store nothing, since neither branch below handles radiators.
        /// </summary>
        public virtual void setOperationPoint(processId process, int x, int y, System.Drawing.Size diagramSize, float? adjustment = null) {
            float qv = 0f, dp = 0f;

            CDiagram diagram;
            System.Drawing.Image diagramPng;
            if (getTechDiagram(process, out diagram, out diagramPng, diagramSize)) {
                // Clicks outside the plot area leave the stored point unchanged.
                if (!diagram.isPixelInsideDiagram(x, y)) {
                    return;
                }

                qv = diagram.xPixelToReal(x);
                dp = diagram.yPixelToReal(y);

                if (CProductItemUtils.isFlowProductItem(productItem)) {
                    CFlowProductCalculator cFPC = processInfo.flowProduct;
                    if (cFPC != null) {
                        float minDp = 0f, maxDp = 0f;
                        // When the calculator gives limits at this x value, the y value is clamped
                        // into them. For example, limits 50..300 turn a reading of 20 into 50.
                        if (cFPC.getDpTotLimits(process, qv, ref minDp, ref maxDp)) {
                            if (dp < minDp) {
                                dp = minDp;
                            } else if (dp > maxDp) {
                                dp = maxDp;
                            }
                        }
                        // get adjustment position from given dp, qv, and adjustment position
                        //
                        float adj = adjustment ?? 0f;
                        // A caller-supplied adjustment is used as is. Otherwise the calculator
                        // derives a position from qv and dp, with the last argument fixed to true
                        // where setAdjustedOperationPoint passes op.roundToNearestCurve. Once a
                        // position is known, dp is replaced by the value on that adjustment curve.
                        if (cFPC.hasAdjustment(process)) {
                            if (adjustment.HasValue || cFPC.getAdjPos(process, qv, dp, ref adj, true)) {
                                float adjAdjDp = 0f;
                                if (cFPC.getDpTotAtAdjPos(process, qv, adj, ref adjAdjDp)) {
                                    dp = adjAdjDp;
                                }
                            }
                        }

                        // velocity based model on heat exchangers
                        // if velocity based model, re-calculate flow rate
                        //
                        if (cFPC.isVelocityBasedModelled(process)) {
                            // For velocity-modelled processes, the x value is converted through
                            // the connection size before the sound and unit steps. Sound is
                            // therefore computed with the converted value.
                            qv = COperationPoint.velocityToFlow(qv, processInfo.connectionSize);
                        }

                        // get total sound
                        //
                        float totSound = 0f;
                        if (cFPC.hasSoundData(process)) {
                            // getSoundPower fills eight entries and LpA reduces them to the single
                            // total stored on the point. totSound stays 0 when there is no sound
                            // data or the call fails.
                            float[] Lp = new float[8];
                            if (cFPC.getSoundPower(process, qv, dp, ref Lp)) {
                                totSound = cFPC.LpA(ref Lp);
                            }                        
                        }
                        
                        // convert to calculation unit
                        //
                        qv = cFPC.qvFromPresentationUnit(process, qv);
                        dp = cFPC.dpFromPresentationUnit(process, dp);

                        // The point must be added first so that operationPointByProcess can find
                        // it for the totalSound assignment.
                        processInfo.processInfo.addOperationPoint(process, qv, dp, adj, processInfo.connectionSize);
                        processInfo.processInfo.operationPointByProcess(process).totalSound = totSound;
                    }
                    
                }
                else if (CProductItemUtils.isPumpProductItem(productItem)) {
                    // pump do not allow out of curve point qv == 0 to close the valve
                    //
                    if (qv <= 0.0001f || dp <= 0.0001f) {
                        // Points with either value at or below 0.0001 are rejected, leaving the
                        // pump's operating point as it was.
                        return;
                    }
                    
                    CPumpCalculator pumpC = processInfo.pumpProduct;
                    float qvInstalled = 0f, dpInstalled = 0f;
                    if (pumpC != null) {
                        // The clicked point is mapped to a point on the pump curve for that
                        // network. Only when one is found is it converted and set on the pump
                        // calculator. Pumps store nothing in processInfo.processInfo.
                        if (pumpC.findCurvePointForNetwork(qv, dp, ref qvInstalled, ref dpInstalled)) {
                            qv = pumpC.qvFromPresentationUnit(qvInstalled);
                            dp = pumpC.dpFromPresentationUnit(dpInstalled);

                            pumpC.setOperationPoint(qv, dp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the stored point for this process and gives it the new qv_ls. For flow products it
        /// then pulls dpTot_pa back into range, applies the adjustment curve, recomputes sound, and
        /// stores the point again. Nothing happens when no point is stored yet. Non-flow products
        /// only get the new qv stored.
        /// </summary>
        public virtual void setAdjustedOperationPoint(processId process, float qv_ls, float? adjustment = null) {
            COperationPoint op = null;
            if (!getOperationPoint(process, out op)) {
                return;
            }
            op.setQv(qv_ls, processInfo.connectionSize);
            
            // Only set adjusted operation point for flow product
            //
            if (CProductItemUtils.isFlowProductItem(productItem)) {
                CFlowProductCalculator cFPC = processInfo.flowProduct;
                if (cFPC != null) {

                    // Velocity based model on heat exchangers
                    // then, use velocity for flow rate
                    //
                    float qv = cFPC.qvToPresentationUnit(op.processId, op.qv_ls);
                    // For velocity-modelled processes, v_ms replaces the presentation-unit flow
                    // value in the calculator queries below.
                    if (cFPC.isVelocityBasedModelled(op.processId)) {
                        qv = op.v_ms;
                    }
                    
                    // dp lower / upper limit at qv
                    //
                    float lDp, hDp;
                    lDp = hDp = 0f;
                    bool hasFlowDp = false;
                    // These are the limits at this x value, converted to calculation units so they
                    // compare with dpTot_pa. hasFlowDp records whether such limits exist.
                    if (cFPC.getDpDgrLimits(op.processId, qv, ref lDp, ref hDp)) {
                        lDp = cFPC.dpFromPresentationUnit(op.processId, lDp);
                        hDp = cFPC.dpFromPresentationUnit(op.processId, hDp);
                        hasFlowDp = true;
                    }

                    // limit of flow
                    // dp must be greater than a lower limit if flow is in range
                    //
                    float llQv, lhQv, lldDp, lhDp;
                    llQv = lhQv = lldDp = lhDp = 0f;
                    // The diagram's axis ranges, converted to calculation units. They are used as
                    // the limits when none exist at this x value.
                    cFPC.getDiagramRange(op.processId, ref llQv, ref lhQv, ref lldDp, ref lhDp);
                    llQv = cFPC.qvFromPresentationUnit(op.processId, llQv);
                    lhQv = cFPC.qvFromPresentationUnit(op.processId, lhQv);
                    lldDp = cFPC.dpFromPresentationUnit(op.processId, lldDp);
                    lhDp = cFPC.dpFromPresentationUnit(op.processId, lhDp);

                    if(!hasFlowDp) {
                        lDp = lldDp;
                        hDp = lhDp;
                    }

                    // When the point's flow lies inside the diagram's flow range, the limits are
                    // narrowed to their overlap with the diagram's y range.
                    bool inRange = op.isInFlowRange(llQv, lhQv);
                    if (inRange) {
                        if(lldDp > lDp) {
                            lDp = lldDp;
                        }
                        if(lhDp < hDp) {
                            hDp = lhDp;
                        }
                    }

                    // A value outside the limits is reset. Inside the flow range it goes to the
                    // midpoint, so limits 100 and 300 give 200. Outside the flow range it goes to
                    // the lower limit.
                    if (!op.isInDpRange(lDp, hDp)) {
                        if(inRange) {
                            op.dpTot_pa = lDp + (hDp - lDp)/2f;
                        }
                        else {
                            op.dpTot_pa = lDp;
                        }
                    }

                    // Get adjusted dp from adjusted position if exists
                    //
                    float qvPreUnit = cFPC.dpToPresentationUnit(op.processId, op.dpTot_pa);

                    // qvPreUnit holds dpTot_pa converted to presentation units. Without a supplied
                    // adjustment, the position is derived, rounding per op.roundToNearestCurve. On
                    // success dpTot_pa moves onto that curve; on failure the adjustment is reset
                    // to 0.
                    if (cFPC.hasAdjustment(op.processId)) {
                        float adj = adjustment ?? 0f;
                        if (adjustment.HasValue || cFPC.getAdjPos(op.processId, qv, qvPreUnit, ref adj, op.roundToNearestCurve)) {
                            if (cFPC.getDpTotAtAdjPos(op.processId, qv, adj, ref qvPreUnit)) {
                                op.dpTot_pa = cFPC.dpFromPresentationUnit(op.processId, qvPreUnit);
                            }
                            op.adjustment = adj;
                        }
                        else {
                            op.adjustment = 0f;
                        }
                    }

                    // get sound
                    //
                    float[] Lp = new float[8];
                    // Sound is computed from the possibly adjusted presentation-unit value.
                    // totalSound keeps its old value when getSoundPower fails.
                    if (cFPC.getSoundPower(op.processId, qv, qvPreUnit, ref Lp)) {
                        op.totalSound = cFPC.LpA(ref Lp);
                    }

                }
            }
            // Stores the point again for every product kind, including non-flow ones whose only
            // change is the new flow.
            processInfo.processInfo.addOperationPoint(op);
        }

        /// <summary>
        /// Returns the point stored in the shared process info. If there is none, op is null and
        /// the result is false.
        /// </summary>
        public virtual bool getOperationPoint(processId process, out COperationPoint op) {
            op = null;
            if (processInfo.processInfo.hasOperationPoint(process)) {
                op = processInfo.processInfo[process];
                return true;
            }
            return false;
        }
        


        /// <summary>
        /// Wraps a size search item in a list item. The owner's process is copied into the new
        /// item's process info, so each size starts with the same process as its owner.
        /// </summary>
        public static CPropertySizeListITem createProductPropertiesListItem(IProductPropertiesItem owner, CProductSearchItem listPsi) {
            CSizeListItem sli = new CSizeListItem(listPsi);
            CPropertySizeListITem psli = new CPropertySizeListITem(sli);
            psli.processInfo.copyProcessFrom(owner.processInfo);
            return psli;
        }

        /// <summary>
        /// Used by init for the family owner of a size item. It starts from CProcessInfo.empty,
        /// takes the family search item as given and fetches its properties, without resolving
        /// again or creating another owner.
        /// </summary>
        protected CProductPropertiesItem(CProductSearchItem psiFamily) {
            m_prInfo = new CProductProcessInfo(this, CProcessInfo.empty);
            productItem = psiFamily;
            fetchProperties();
        }

        /// <summary>
        /// An empty or null sizeId resolves a family. Otherwise a size is resolved, and if its
        /// family node is found, a family item becomes owner. Failing to resolve the size or family
        /// requested here throws InvalidOperationException. A size whose family node can't be found
        /// does not throw.
        /// </summary>
        private void init(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize) {
            if (String.IsNullOrEmpty(sizeId)) {
                CProductSearchItem psiFamily = createFamily(pcId, familyId);
                if (psiFamily != null) {
                    productItem = psiFamily;
                    fetchProperties();
                }
            }
            else {
                CProductSearchItem psiSize = createSize(pcId, sizeId,  familyId, conSize);
                if (psiSize != null) {
                    productItem = psiSize;
                    fetchProperties();
                
                    CProductSearchItem psiFamily = createFamily(productItem);
                    if(psiFamily != null) {
                        CProductPropertiesItem cppi = new CProductPropertiesItem(psiFamily);
                        owner = cppi;
                        // The owner copies this process, and when its size list is first built,
                        // each size copies the owner's process in turn.
                        if (m_prInfo != null) {
                            cppi.processInfo.copyProcessFrom(m_prInfo);
                        }
                    }
                }
            }
            if(productItem == null) {
                throw new InvalidOperationException("Unable to get CProductSearchItem object");
            }
        }

        /// <summary>
        /// Without a connection size, the size node is checked on its own. Otherwise the check also
        /// receives a local variable holding conSize. Returns null when the check fails.
        /// </summary>
        private CProductSearchItem createSize(partClassId pcId, string sizeId, string familyId, CConnectionSize conSize) {
            CProductSearchItem psiSize = new CProductSearchItem();
            psiSize.initSizeItem(pcId, familyId, sizeId);
            if (conSize == null) {
                if (CProductSearchManager.instance.productSearcher.checkSizeNode(ref psiSize)) {
                    return psiSize;
                }
            }
            else {
                CConnectionSize cConSize = conSize;
                if (CProductSearchManager.instance.productSearcher.checkSizeNode(ref psiSize, ref cConSize)) {
                    return psiSize;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up the family node of an already resolved size, returning null when none is found.
        /// </summary>
        private CProductSearchItem createFamily(CProductSearchItem psiSize) {
            CProductSearchItem psiFamily = new CProductSearchItem();
            if (CProductSearchManager.instance.productSearcher.getFamilyNodeOf(ref psiSize, ref psiFamily)) {
                return psiFamily;
            }
            return null;
        }

        private CProductSearchItem createFamily(partClassId pcId, string familyId) {
            CProductSearchItem psiFamily = new CProductSearchItem();
            psiFamily.initFamilyItem(pcId, familyId);
            if (CProductSearchManager.instance.productSearcher.checkFamilyNode(ref psiFamily)) {
                return psiFamily;
            }
            return null;
        }        

        /// <summary>
        /// Asks for the family's size nodes and builds one list item per node. A failed query
        /// yields an empty list, never null.
        /// </summary>
        private List<CPropertySizeListITem> createSizeListItems(CProductSearchItem psiFamily) {
            List<CPropertySizeListITem> listItem = new List<CPropertySizeListITem>();

            CProductSearchItem[] optionItems = new CProductSearchItem[0];
            if (CProductSearchManager.instance.productSearcher.getSizeNodesOf(ref psiFamily, ref optionItems)) {
                foreach (var item in optionItems) {
                    CPropertySizeListITem psli = createProductPropertiesListItem(this, item);
                    listItem.Add(psli);
                }
            }
            return listItem;
        }

        /// <summary>
        /// Appends the searcher's properties to the inherited list rather than replacing it. On
        /// failure the list is left as it was.
        /// </summary>
        private void fetchProperties() {
            CProductSearchItem sizePsi = productItem;
            CPropertyItem[] props = new CPropertyItem[0];
            if(CProductSearchManager.instance.productSearcher.getProductPropertiesInfo(ref sizePsi, ref props)) {
                List<CPropertyItem> lProps = new List<CPropertyItem>(props);
                addProperties(lProps);
            }    
        }

    }
}
