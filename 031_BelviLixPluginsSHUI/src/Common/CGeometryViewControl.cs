/*
 * Shows one product geometry in the product view's 3D control, either as a rotatable 3D model or
 * as a fixed 2D symbol view. display stores the geometry in m_pGeom, picks a view mode, and has
 * AddSHRelatedModel build the picture model. In 3D it also centres the model, adds the reference
 * model, rotates it to the SH orientation and redraws after each stage. m_isGeoetry3D decides
 * which geometry CurShowingGeometry returns, and m_pGeom must be set before any of these run. The
 * view's solidDimStateChanged event rebuilds the models in solid or wire mode, and reset disposes
 * both geometries and clears everything.
 */
using System;
using System.Collections.Generic;
using BrowserControlLib;
using BelviLix.Plugins.SH.UI.Views;
using ZalveZo;
using RenroTix;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.Common
{
    class CGeometryViewControl : winQpd.CQmdControl
    {
        /// <summary>
        /// Product view that hosts the 3D control; its dimValuesForSolid flag picks solid or wire
        /// mode, and it is reset together with this control.
        /// </summary>
        private CProductView m_control;
        /// <summary>
        /// Geometry currently shown, or null when nothing is displayed; resetZoom, reset and the
        /// solid-state handler check it before touching it.
        /// </summary>
        private CProductGeometry m_pGeom;
        /// <summary>
        /// True selects the Geometry3D path and false the Geometry2D path; starts in 3D.
        /// </summary>
        bool m_isGeoetry3D = true;
        public CGeometryViewControl(CProductView control)
            : base(control.view3DControl)
        {
            m_pGeom = null;
            this.m_control = control;
            // Whenever the view toggles its solid-dimension state, the models are rebuilt and
            // redrawn.
            this.m_control.solidDimStateChanged += m_control_solidDimStateChanged;
        }
        public void display(CProductGeometry geom)
        {
            // A null geometry clears the display through reset instead of drawing.
            if (geom != null)
            {
                this.m_pGeom = geom;
                this.m_control.temporary3DImageVisible = false;
                if (this.IsGeometry3D)
                {
                    Qdraw.viewMode vm = Qdraw.viewMode.modeWire;
                    // The mode passed to AddSHRelatedModel is solid only while the view's solid
                    // flag is set.
                    if (this.m_control.dimValuesForSolid)
                    {
                        vm = Qdraw.viewMode.modeSolid;
                    }
                    // A positive MarkPartNo forces the geometry into wire mode, but vm is still
                    // passed on unchanged; e.g. MarkPartNo 3 with the solid flag set gives a wire
                    // view while the models are built with modeSolid.
                    if(this.m_pGeom.MarkPartNo > 0)
                    {
                        CurShowingGeometry.setViewMode(Qdraw.viewMode.modeWire);
                    }else
                    {
                        CurShowingGeometry.setViewMode(vm);
                    }
                    CurShowingGeometry.setDefaultViewDirection();
                    this.enableTextInRenderedMode();
                    
                    //画像の作成
                    AddSHRelatedModel(vm);
                    // The model must be centred before the first viewModel, so that the RestZoom
                    // fit is computed around the centred model.
                    this.enableLeftBtnRotate();
                    SHDrawingLogic.PlaceModelToCenterPosition(ref this.m_pGeom.Geometry3D);
                    // The first draw honours RestZoom; the later draws pass false so they keep
                    // that zoom.
                    this.viewModel(this.CurShowingGeometry, this.m_pGeom.RestZoom, false);
                    // The reference model is added after the first draw and redrawn before
                    // rotation; the last viewModel shows the result of RotateModelForSH.
                    AddSHReferenceModel();
                    this.viewModel(this.CurShowingGeometry, false, false);
                    //SHの向きに（回転を）合わせる
                    SHDrawingLogic.RotateModelForSH(ref this.m_pGeom.Geometry3D, this.m_pGeom.SH);

                    this.viewModel(this.CurShowingGeometry, false, false);
                }
                else
                {
                    // The 2D path uses symbol mode, a white background, the Qmodel pen and
                    // dimension-text settings, a fixed view angle of 270 and 90, and disabled
                    // left-button rotation.
                    this.CurShowingGeometry.setViewMode(Qdraw.viewMode.modeSymbol);
                    this.CurShowingGeometry.setWireframeBkgColor(255, 255, 255);
                    this.CurShowingGeometry.usePenDefinitionsByQmodel();
                    this.CurShowingGeometry.useAllDimtextSettingsByQmodel();
                    this.CurShowingGeometry.setViewAngle(270, 90);

                    this.AddSHRelatedModel(Qdraw.viewMode.modeSymbol);
                    this.disableLeftBtnRotate();
                    this.viewModel(this.CurShowingGeometry, geom.RestZoom, false);
                }
            }
            else
            {
                reset();
            }
        }
        /// <summary>
        /// 3D表示の場合のみ、参照線の3Dモデルを作成して画像を再表示
        /// </summary>
        private void AddSHReferenceModel()
        {
            // Copies the 3D picture model, sets pen3 to solid white with width 2, adds the
            // wall/column model from SH and LTRTData, and writes the copy back only if the add
            // reports true.
            Qdraw.C3dGmodel pGmodel = new Qdraw.C3dGmodel();

            m_pGeom.Geometry3D.getPictureModel(ref pGmodel);

            m_pGeom.Geometry3D.initPen(Qdraw.penNmb.pen3, Qdraw.penStyle.Solid, 2, true, 255, 255, 255);
            //鋼材長モデル（参照線）の追加
            if (SHModelUitl.AddLTRTWallColumnModel(ref pGmodel, m_pGeom.SH, this.m_pGeom.LTRTData))
            {
                m_pGeom.Geometry3D.setPictureModel(pGmodel);
            }
        }
        /// <summary>
        /// Does nothing when no geometry is shown. With resetDir it re-views Geometry3D with reset
        /// set, whatever the current mode; otherwise it only applies zoom(1).
        /// </summary>
        public void resetZoom(bool resetDir)
        {
            if (this.m_pGeom == null)
            {
                return;
            }
            if (resetDir)
            {
                this.viewModel(this.m_pGeom.Geometry3D, true, false);
            }
            else
            {
                this.zoom(1);
            }
        }
        /// <summary>
        /// Both geometries are disposed before the reference is dropped; the view and then the base
        /// control are reset afterwards.
        /// </summary>
        public override void reset()
        {
            if (this.m_pGeom != null)
            {
                this.m_pGeom.Geometry3D.Dispose();
                this.m_pGeom.Geometry2D.Dispose();
                
            }
            this.m_pGeom = null;
            this.m_control.reset();
            base.reset();
        }
        /// <summary>
        /// Only a real change of mode marks the current geometry with RestZoom, so the next display
        /// refits the zoom; setting the same value does nothing.
        /// </summary>
        public bool IsGeometry3D
        {
            get { return m_isGeoetry3D; }
            set
            {
                if (value != m_isGeoetry3D)
                {
                    m_isGeoetry3D = value;
                    if (m_pGeom != null)
                    {
                        m_pGeom.RestZoom = true;
                    }
                }
            }
        }

        /// <summary>
        /// SHに関連するモデルを選択して、画像を生成して再表示する
        /// </summary>
        private void AddSHRelatedModel(Qdraw.viewMode vm)
        {
            // In 3D the geometry is recalculated first. Then either the host SH geometry replaces
            // Geometry3D, or the assembly parts are added. After that come the other integrated
            // SH, the MEP models and the install points, each merged into the picture model in
            // turn.
            if (this.IsGeometry3D)
            {
                m_pGeom.Geometry3D.setViewMode(vm);
                m_pGeom.Geometry3D.updateQmodelCalculations();
                m_pGeom.Geometry3D.calculatePictureModel();

                List<BrabeRex.SHInstance> partList = new List<SHInstance>();

                //下げたSHの主従を表示するためのParentIDモックのIDがある
                HashSet<string> lowerIDList = m_pGeom.SH.GetSubSHHostSHID();
                // The host-for-sub geometry is used only when sub-SH host IDs exist and MarkPartNo
                // is zero or less; otherwise an assembly root falls through to adding its parts.
                if (lowerIDList!=null && lowerIDList.Count > 0 && m_pGeom.MarkPartNo<=0)
                {
                    Qdraw.C3dGeometry pGeomErea = new Qdraw.C3dGeometry();
                    if (SHDrawingLogic.addHostSHForSub(m_pGeom.SH,m_pGeom.PreSHInstanceID, true, vm, ref pGeomErea))
                    {
                        // On success the whole Geometry3D is replaced by the newly built geometry,
                        // and the later additions go onto it.
                        m_pGeom.Geometry3D = pGeomErea;
                    }
                }
                //それ以外の正常形状
                else if (m_pGeom.SH.IsAssemblyRootPart())
                {
                    //組合構成部品のみ
                    m_pGeom.SH.GetAllAssemblyParts(ref partList);
                    SHDrawingLogic.addAssemblyPartModels(m_pGeom.SH,m_pGeom.MarkPartNo, partList, true, vm, ref m_pGeom.Geometry3D);
                }

                // Each other SH is added together with its assembly parts, and they are always
                // drawn in wire mode whatever vm is.
                if (m_pGeom.OtherSHList != null && m_pGeom.OtherSHList.Count > 0)
                {
                    List<BrabeRex.SHInstance> partList2 = new List<SHInstance>();
                    foreach (var o in m_pGeom.OtherSHList)
                    {
                        partList2.Add(o);
                        o.GetAllAssemblyParts(ref partList2);
                    }
                    SHDrawingLogic.addOtherIntegratedSHModels(m_pGeom.SH, partList2, Qdraw.viewMode.modeWire, ref m_pGeom.Geometry3D);
                }

                // The picture model is read only after the part additions above, so the MEP model
                // is added on top of them.
                Qdraw.C3dGmodel pGmodel1 = new Qdraw.C3dGmodel();
                m_pGeom.Geometry3D.getPictureModel(ref pGmodel1);

                // FixWall installs get no MEP model.
                if (m_pGeom.SH.FamilyData.InstallMode != SHInstallMode.FixWall)
                {
                    // The MEP search width is 1000 plus twice pWT, or failing that twice pB_W;
                    // e.g. pWT 50 gives 1100, and with neither parameter it stays 1000.
                    double widthBoundary = 1000;
                    Dictionary<string, double> paramDict = m_pGeom.SH.GetAllParameters();
                    if (paramDict.ContainsKey(SHPredefinedParam.pWT))
                    {
                        widthBoundary += 2 * paramDict[SHPredefinedParam.pWT];
                    }
                    else if (paramDict.ContainsKey(SHPredefinedParam.pB_W))
                    {
                        widthBoundary += 2 * paramDict[SHPredefinedParam.pB_W];
                    }
                    if (SHModelUitl.AddMep3DModel(ref pGmodel1, m_pGeom.SH, m_pGeom.MEPDatas, widthBoundary))
                    {
                        m_pGeom.Geometry3D.setPictureModel(pGmodel1);
                    }
                }
                // The picture model is read again so that the install-point model is added to a
                // copy that already has the MEP changes.
                Qdraw.C3dGmodel pGmodel2 = new Qdraw.C3dGmodel();
                m_pGeom.Geometry3D.getPictureModel(ref pGmodel2);
                //3D モデルのみ対象とする
                //支持り点器具3Dモデルを描画する
                if (SHModelUitl.AddInstallPoint3DModel(ref pGmodel2, m_pGeom.SH, 30, true))
                {
                    m_pGeom.Geometry3D.setPictureModel(pGmodel2);
                }

            }
            else
            {
                // The 2D path checks sub-SH hosts without the MarkPartNo condition and adds only
                // the 2D MEP model; it adds no other SH and no install points.
                m_pGeom.Geometry2D.updateQmodelCalculations();
                m_pGeom.Geometry2D.calculatePictureModel();
                HashSet<string> lowerIDList = m_pGeom.SH.GetSubSHHostSHID();
                if (lowerIDList != null && lowerIDList.Count > 0)
                {
                    Qdraw.C3dGeometry pGeomErea = new Qdraw.C3dGeometry();
                    if (SHDrawingLogic.addHostSHForSub(m_pGeom.SH, m_pGeom.PreSHInstanceID, false, vm, ref pGeomErea))
                    {
                        m_pGeom.Geometry2D = pGeomErea;
                    }
                }
                else if (m_pGeom.SH.IsAssemblyRootPart())
                {
                    //組合構成部品のみ
                    List<BrabeRex.SHInstance> partList = new List<SHInstance>();
                    m_pGeom.SH.GetAllAssemblyParts(ref partList);
                    SHDrawingLogic.addAssemblyPartModels(m_pGeom.SH,m_pGeom.MarkPartNo, partList, false, vm, ref m_pGeom.Geometry2D);
                }

                Qdraw.C3dGmodel pGmodel1 = new Qdraw.C3dGmodel();
                m_pGeom.Geometry2D.getPictureModel(ref pGmodel1);
                if (SHModelUitl.AddMep2DModel(ref pGmodel1, m_pGeom.SH, m_pGeom.MEPDatas))
                {
                    m_pGeom.Geometry2D.setPictureModel(pGmodel1);
                }
            }
        }
        /// <summary>
        /// Rebuilds the related models in the mode given by the new solid flag, adds the reference
        /// model only in 3D, and redraws without resetting the zoom.
        /// </summary>
        private void m_control_solidDimStateChanged(object sender, EventArgs e)
        {
            if (this.m_pGeom != null)
            {
                this.AddSHRelatedModel(m_control.dimValuesForSolid ? Qdraw.viewMode.modeSolid : Qdraw.viewMode.modeWire);
                if (IsGeometry3D)
                {
                    this.AddSHReferenceModel();
                }
                this.viewModel(this.CurShowingGeometry, false, false);
            }
        }
        
        /// <summary>
        /// 現在表示されてるQmodel
        /// if 3D表示 then return m_pGeom.Geometry3D else return m_pGeom.Geometry2D;
        /// </summary>
        private Qdraw.C3dGeometry CurShowingGeometry
        {
            get
            {
                // Needs m_pGeom to be set; callers reach it only after display has stored a
                // geometry.
                if (m_isGeoetry3D)
                {
                    return m_pGeom.Geometry3D;
                }
                return m_pGeom.Geometry2D;
            }
        }

    }
}
