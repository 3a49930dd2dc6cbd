/*
 * Wizard page that shows and edits the project's survey point and project base point. InitData
 * reads both points, converts feet to millimetres and radians to degrees, and snapshots each value
 * into a matching Init field. Every property setter then calls UpdateBtnStatus, which compares
 * live values and pin flags against that snapshot to drive the apply, cancel and edited flags.
 * ApplyChanges writes the base point values and both pin states back in a transaction through the
 * external event helper and reloads, while UndoChanges restores the snapshot. Other buttons post
 * built-in Revit commands.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SelvaLin;
using NorroVan.Utils;
using BelviLix.Plugins.Features1.UI.ViewModels;
using BelviLix.Plugins.Features1.UI.Models;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// Second page in the wizard's order, with the apply button flag turned off in its metadata.
    /// </summary>
    [ProjectWizardVm(Name = "Project Settings", Order = 2, StyleName = "ProjectSettingStyle",IsApplyButtonVisibile = false)]
    class ProjectSettingVM : ProjectWizardBaseVm
    {
        public RelayCommand m_onProjectInfoCommand;
        public RelayCommand m_onLinkManagerCommand;

        /// <summary>
        /// Pin toggle commands are created on first access and cached, unlike AcquireCommand, which
        /// builds a new command on every get.
        /// </summary>
        private RelayCommand m_pinSurveyPointCommand;
        private RelayCommand m_pinBasePointCommand;

        #region Value
        /// <summary>
        /// Each pin flag holds the inverse of the element's Pinned state: true means the point is
        /// unpinned.
        /// </summary>
        private bool m_SurveyPointPinEnabled;
        private bool m_BasePointEnabled;
        

        // SurveyPoint
        private double m_dSurveyPointNSInit;
        /// <summary>
        /// Each value has an Init twin filled at the end of InitData; UpdateBtnStatus compares the
        /// pair and UndoChanges restores from it. All survey point values are in millimetres.
        /// </summary>
        private double m_dSurveyPointNS;
        private double m_dSurveyPointEWInit;
        private double m_dSurveyPointEW;
        private double m_dSurveyPointElevationInit;
        private double m_dSurveyPointElevation;

        // BasePoint
        private double m_dBasePointNSInit;
        /// <summary>
        /// The base point angle is kept in degrees; the other base point values are in millimetres.
        /// </summary>
        private double m_dBasePointNS;
        private double m_dBasePointEWInit;
        private double m_dBasePointEW;
        private double m_dBasePointElevationInit;
        private double m_dBasePointElevation;
        private double m_dBasePointAngleInit;
        private double m_dBasePointAngle;

        private bool m_projectInfoBtnEnable = true;
        private bool m_linkManagerBtnEnable = true;
        
        #endregion
        

        public ProjectSettingVM()
        {
            initCommandData();
        }

        private void initCommandData()
        {
            // Both handlers expect the command parameter to be the owning Window; with any other
            // parameter the click does nothing.
            m_onProjectInfoCommand = new RelayCommand((param) => { ProjectInfoBtn_Click(param); });
            m_onLinkManagerCommand = new RelayCommand((param) => { LinkManagerBtn_Click(param); });
            
        }

        public ICommand OnProjectInfoCommand
        {
            get { return m_onProjectInfoCommand; }
        }

        public ICommand AcquireCommand
        {
            get
            {
                // Posts Revit's built-in Acquire Coordinates command by its command id name.
                return new RelayCommand((param) =>
                {
                    RevitCommandId aid = RevitCommandId.LookupPostableCommandId(PostableCommand.AcquireCoordinates);
                    InvokeCommand.Invoke(aid.Name);
                });
            }
        }

        public ICommand OnLinkManagerCommand
        {
            get { return m_onLinkManagerCommand; }
        }

        public ICommand PinSurveyPointCommand
        {
            get
            {
                if (m_pinSurveyPointCommand == null)
                {
                    m_pinSurveyPointCommand = new RelayCommand((param) =>
                    {
                        // Flips the unpinned flag; its setter then re-evaluates button state
                        // against the element's current Pinned value.
                        SurveyPointPinEnabled = !SurveyPointPinEnabled;
                    });
                }
                return m_pinSurveyPointCommand;
            }
        }

        public ICommand PinBasePointCommand
        {
            get
            {
                if (m_pinBasePointCommand == null)
                {
                    m_pinBasePointCommand = new RelayCommand((param) =>
                    {
                        BasePointEnabled = !BasePointEnabled;
                    });
                }
                return m_pinBasePointCommand;
            }
        }

        /// <summary>
        /// Set by InitData; UpdateBtnStatus reads their Pinned state, so it needs both to be
        /// non-null.
        /// </summary>
        public BasePoint SurveyPoint { get; set; }
        public BasePoint ProjectBasePoint { get; set; }


        public bool ProjectInfoBtnEnable
        {
            get => m_projectInfoBtnEnable;
            set
            {
                m_projectInfoBtnEnable = value;
                OnPropertyChanged(nameof(ProjectInfoBtnEnable));
            }
        }

        public bool LinkManagerBtnEnable
        {
            get => m_linkManagerBtnEnable;
            set
            {
                m_linkManagerBtnEnable = value;
                OnPropertyChanged(nameof(LinkManagerBtnEnable));
            }
        }

        public bool SurveyPointPinEnabled
        {
            get => m_SurveyPointPinEnabled;
            set
            {
                m_SurveyPointPinEnabled = value;
                OnPropertyChanged(nameof(SurveyPointPinEnabled));

                UpdateBtnStatus();
            }
        }

        /// <summary>
        /// Always returns false, whatever the survey point's pin flag is.
        /// </summary>
        public bool SurveyPointEnabled
        {
            get => false;
        }

        public bool BasePointEnabled
        {
            get => m_BasePointEnabled;
            set
            {
                m_BasePointEnabled = value;
                OnPropertyChanged(nameof(BasePointEnabled));

                UpdateBtnStatus();
            }
        }

        /// <summary>
        /// Every coordinate setter raises PropertyChanged and then recomputes button state, so the
        /// assignments in InitData also run UpdateBtnStatus before the snapshot is refreshed.
        /// </summary>
        public double SurveyPointNS
        {
            get => m_dSurveyPointNS;
            set
            {
                m_dSurveyPointNS = value;
                OnPropertyChanged(nameof(SurveyPointNS));

                UpdateBtnStatus();
            }
        }

        public double SurveyPointEW
        {
            get => m_dSurveyPointEW;
            set
            {
                m_dSurveyPointEW = value;
                OnPropertyChanged(nameof(SurveyPointEW));

                UpdateBtnStatus();
            }
        }

        public double SurveyPointElevation
        {
            get => m_dSurveyPointElevation;
            set
            {
                m_dSurveyPointElevation = value;
                OnPropertyChanged(nameof(SurveyPointElevation));

                UpdateBtnStatus();
            }
        }

        public double BasePointNS
        {
            get => m_dBasePointNS;
            set
            {
                m_dBasePointNS = value;
                OnPropertyChanged(nameof(BasePointNS));

                UpdateBtnStatus();
            }
        }

        public double BasePointEW
        {
            get => m_dBasePointEW;
            set
            {
                m_dBasePointEW = value;
                OnPropertyChanged(nameof(BasePointEW));
                UpdateBtnStatus();
            }
        }

        public double BasePointElevation
        {
            get => m_dBasePointElevation;
            set
            {
                m_dBasePointElevation = value;
                OnPropertyChanged(nameof(BasePointElevation));

                UpdateBtnStatus();
            }
        }

        public double BasePointAngle
        {
            get => m_dBasePointAngle;
            set
            {
                m_dBasePointAngle = value;
                OnPropertyChanged(nameof(BasePointAngle));

                UpdateBtnStatus();
            }
        }

        
        /// <summary>
        /// Disables the passed window while the Project Information command is posted, then
        /// re-enables it; if the parameter is not a Window, nothing is posted.
        /// </summary>
        public void ProjectInfoBtn_Click(object param)
        {
            RevitCommandId aid = RevitCommandId.LookupPostableCommandId(PostableCommand.ProjectInformation);

            if (param is Window wnd)
            {
                wnd.IsEnabled = false;
                InvokeCommand.Invoke(aid.Name); 
                wnd.IsEnabled = true;
            }
        }

        public void LinkManagerBtn_Click(object param)
        {
            RevitCommandId aid = RevitCommandId.LookupPostableCommandId(PostableCommand.ManageLinks);
            if (param is Window wnd)
            {
                wnd.IsEnabled = false;
                InvokeCommand.Invoke(aid.Name); 
                wnd.IsEnabled = true;
            }
        }

        /// <summary>
        /// Selects the survey point when its input gains focus, rewriting the selection only when
        /// it is not already exactly that one element.
        /// </summary>
        public void SurveyPointGotFocusCommand()
        {
            if (SurveyPoint != null)
            {
                var ids = UIDoc.Selection.GetElementIds();
                if (1 != ids.Count || !ids.Contains(SurveyPoint.Id))
                {
                    this.UIDoc.Selection.SetElementIds(new List<ElementId>() { SurveyPoint.Id });
                }
            }
        }

        /// <summary>
        /// Same as the survey point handler, for the project base point.
        /// </summary>
        public void BasePointGotFocusCommand()
        {
            if (ProjectBasePoint != null)
            {
                var ids = UIDoc.Selection.GetElementIds();
                if (1 != ids.Count || !ids.Contains(ProjectBasePoint.Id))
                {
                    this.UIDoc.Selection.SetElementIds(new List<ElementId>() { ProjectBasePoint.Id });
                }
            }
        }

        public override void InitData()
        {
            BasePoint surveryPoint;
            BasePoint projBasePoint;

            // When the points cannot be found, the view model keeps whatever it held before and
            // the snapshot is not refreshed.
            if (!Doc.FilterBasePoint(out surveryPoint, out projBasePoint))
            {
                return;
            }

            SurveyPoint = surveryPoint;
            ProjectBasePoint = projBasePoint;

            SurveyPointPinEnabled = !(surveryPoint.Pinned);
            BasePointEnabled = !(projBasePoint.Pinned);

            // Revit stores these lengths in feet; multiplying by 304.8 gives millimetres, so 10 ft
            // becomes 3048 mm.
            SurveyPointNS = SurveyPoint.GetParameterDouble(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM) * 304.8;
            SurveyPointEW = SurveyPoint.GetParameterDouble(BuiltInParameter.BASEPOINT_EASTWEST_PARAM) * 304.8;
            SurveyPointElevation = SurveyPoint.GetParameterDouble(BuiltInParameter.BASEPOINT_ELEVATION_PARAM) * 304.8;

            BasePointNS = ProjectBasePoint.GetParameterDouble(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM) * 304.8;
            BasePointEW = ProjectBasePoint.GetParameterDouble(BuiltInParameter.BASEPOINT_EASTWEST_PARAM) * 304.8;
            BasePointElevation = ProjectBasePoint.GetParameterDouble(BuiltInParameter.BASEPOINT_ELEVATION_PARAM) * 304.8;
            // Radians to degrees: 0.5236 rad becomes about 30 degrees.
            BasePointAngle = ProjectBasePoint.GetParameterDouble(BuiltInParameter.BASEPOINT_ANGLETON_PARAM) * 180 / Math.PI;

            // The snapshot is taken after the setters, so the baseline matches the converted
            // values exactly.
            m_dSurveyPointNSInit = m_dSurveyPointNS;
            m_dSurveyPointEWInit = m_dSurveyPointEW;
            m_dSurveyPointElevationInit = m_dSurveyPointElevation;
            m_dBasePointEWInit = m_dBasePointEW;
            m_dBasePointNSInit = m_dBasePointNS;
            m_dBasePointElevationInit = m_dBasePointElevation;
            m_dBasePointAngleInit = m_dBasePointAngle;

            // Needed because the setter calls above compared against the previous snapshot. This
            // run compares against the fresh one, so all flags end false.
            UpdateBtnStatus();
            return;
        }

        public override void UpdateBtnStatus()
        {
            // A value that differs from its snapshot by more than 0.001 (mm or degrees) counts as
            // an edit, which absorbs round-off from the unit conversions; for example, 3048.0004
            // against 3048 does not count. The two pin checks below flag a toggled pin: each flag
            // starts as the inverse of Pinned, so a flag equal to Pinned means the user flipped
            // it.
            var isEnable = false;
            // Check data modify
            if (Math.Abs(m_dSurveyPointNSInit - m_dSurveyPointNS) > 0.001
                || Math.Abs(m_dSurveyPointEWInit - m_dSurveyPointEW) > 0.001
                || Math.Abs(m_dSurveyPointElevationInit - m_dSurveyPointElevation) > 0.001
                || Math.Abs(m_dBasePointEWInit - m_dBasePointEW) > 0.001
                || Math.Abs(m_dBasePointNSInit - m_dBasePointNS) > 0.001
                || Math.Abs(m_dBasePointElevationInit - m_dBasePointElevation) > 0.001
                || Math.Abs(m_dBasePointAngleInit - m_dBasePointAngle) > 0.001)
            {
                isEnable = true;
            }

            // Check pin status
            isEnable |= (SurveyPointPinEnabled == SurveyPoint.Pinned);
            isEnable |= (BasePointEnabled == ProjectBasePoint.Pinned);

            // One result drives apply, cancel and IsEdited, and IsEdited blocks wizard navigation
            // until the edits are applied or undone.
            IsApplyBtnEnable = isEnable;
            IsCancelBtnEnable = isEnable;
            IsEdited = isEnable;
        }

        public override void Refresh(object param)
        {
            InitData();
        }

        public override bool ApplyChanges(object param)
        {
            RevitRubberPick.SendESC(ESCPurpose.None);
            RevitRubberPick.SendESC(ESCPurpose.None);
            // The lambda runs when the external event is raised, not during this call, so
            // ApplyChanges returns false before the transaction runs; m supplies the active
            // document.
            ExternalEventHelper.Invoke(m =>
            {
                var bp = this.ProjectBasePoint;
                if (bp == null)
                {
                    return;
                }

                var doc = m.ActiveUIDocument.Document;
                using (Transaction ts = new Transaction(doc, "Apply Base Point"))
                {

                    try
                    {
                        ts.Start();
                        // 打开后保存，都会显示ontains a base point that is pinned, which will not be altered点击apply出现警告弹窗
                        // 先取消锁定再设置坐标，之后再锁定
                        bool pinStatus = bp.Pinned;
                        bp.Pinned = false;

                        // 当前坐标（mm）换算成Revit内部单位（ft、rad）
                        bp.SetParameterDouble(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM, BasePointNS / 304.8);
                        bp.SetParameterDouble(BuiltInParameter.BASEPOINT_EASTWEST_PARAM, BasePointEW / 304.8);
                        bp.SetParameterDouble(BuiltInParameter.BASEPOINT_ELEVATION_PARAM, BasePointElevation / 304.8);
                        bp.SetParameterDouble(BuiltInParameter.BASEPOINT_ANGLETON_PARAM, BasePointAngle * Math.PI / 180);
                        // Pins are set after the coordinates, so a point the user asked to pin
                        // ends pinned at its new position.
                        SurveyPoint.Pinned = !SurveyPointPinEnabled;
                        ProjectBasePoint.Pinned = !BasePointEnabled;

                        ts.Commit();
                        // Reloads so the snapshot and every flag reflect the committed values.
                        InitData();
                    }
                    catch (Exception ex)
                    {
                        // Only a started transaction is rolled back, so a failure in Start itself
                        // just shows the message.
                        if (ts.HasStarted())
                        {
                            ts.RollBack();
                        }
                        string str = NorroVan.NorroVanRes.UI_Apply_Failed + "\r\n" + ex.Message;
                        System.Windows.Forms.MessageBox.Show(str, NorroVan.NorroVanRes.UI_Warning_Title, System.Windows.Forms.MessageBoxButtons.OK);
                    }
                }
            }, "");
            return false;
        }

        /// <summary>
        /// Restores the seven coordinate values from the snapshot through their setters, each of
        /// which recomputes the buttons.
        /// </summary>
        public override bool UndoChanges(object param)
        {
            SurveyPointNS = m_dSurveyPointNSInit;
            SurveyPointEW = m_dSurveyPointEWInit;
            SurveyPointElevation = m_dSurveyPointElevationInit;

            BasePointNS = m_dBasePointNSInit;
            BasePointEW = m_dBasePointEWInit;
            BasePointAngle = m_dBasePointAngleInit;
            BasePointElevation = m_dBasePointElevationInit;

            UpdateBtnStatus();

            return false;
        }
    }
}
