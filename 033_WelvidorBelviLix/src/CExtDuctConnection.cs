using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevDatasetDemand(false)]
    [CommandId(CommandId.DuctConnection)]
    [Regeneration(RegenerationOption.Manual)]
    public partial class CExtDuctConnection : CExtSpecialConnections
    {
        private CRevDetailedElement m_selectedCurvePart;

        private CRevDuctType m_selectedCurveType;

        private CRevCurveElement m_midPointCurve;

        private unsafe CScRouteToTerminalDecorator* m_terminalWizard;

        private unsafe CScMultiTerminalWizard* m_multiTerminalWizard;

        private List<CRevDuctType> m_ductTypes;

        private List<CRevDuctType> m_flexDucts;

        private PreferredJunctionType m_newJunctionType;

        private static CRevCurveType sm_lastUsedCurveType;

        private bool m_selModeChange;

        private static int sm_lastUsedSelMode;

        private bool m_isMiddleOfCurveSelected;

        private DeviceConnectionWindow m_deviceWnd;

        private DeviceConnectionVM m_deviceVm;

        private bool m_closeRequested;

        private bool m_okRequested;

        private StandardCommandEvents m_eventId;

        private static string m_VmId;

        private string m_ErrorMsg;

        private ConnectionToolSettings m_connectionSettings;

        /// <summary>
        /// Resets the per-run selection and window state, disposes any earlier window and view
        /// model, and frees the native host array.
        /// </summary>
        protected override unsafe void init()
        {
            m_isMiddleOfCurveSelected = false;
            m_midPointCurve = null;
            m_selectedCurvePart = null;
            m_selectedCurveType = null;
            m_closeRequested = false;
            // m_deviceVm is nulled here before its own dispose check below, so that check never
            // finds a view model to dispose.
            m_deviceVm = null;
            m_ErrorMsg = string.Empty;
            if (m_deviceWnd != null)
            {
                (m_deviceWnd as IDisposable)?.Dispose();
                m_deviceWnd = null;
            }

            if (m_deviceVm != null)
            {
                (m_deviceVm as IDisposable)?.Dispose();
                m_deviceVm = null;
            }

            if (m_hostArray != null)
            {
                CConnectionHostArray* ptr = m_hostArray;
                if (ptr != null)
                {
                    // The host array is freed through the native helper before the pointer is
                    // cleared, so it is never released twice.
                    Module1.krv((CObjArray*)ptr, 1u);
                }

                m_hostArray = null;
            }
        }

        /// <summary>
        /// Elbow angles, in degrees, offered when the model holds no saved connection settings; a
        /// new list is built on each get.
        /// </summary>
        protected override List<double> defaultStandardAngles
        {
            get
            {
                List<double> result = new List<double>();
                result.Add(15.0);
                result.Add(30.0);
                result.Add(45.0);
                result.Add(60.0);
                result.Add(90.0);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Returns the cached settings if there are any, otherwise reads them from model data
        /// storage, falling back to the default angles.
        /// </summary>
        protected override Welvidor.BelviLix.Common.Data.Serialization.ConnectionToolSettings connectionSettings
        {
            get
            {
                Welvidor.BelviLix.Common.Data.Serialization.ConnectionToolSettings connectionToolSettings = null;
                if (m_connectionSettings != null)
                {
                    return m_connectionSettings;
                }

                // The read result is not cached, so each get made before a set reads the model
                // again.
                connectionToolSettings = CRevConnectionUtils.readConnectionToolSettings(m_document,
                    Welvidor.BelviLix.Common.Data.DataStorageNames.DeviceConnectionSettings);
                if (connectionToolSettings == null)
                {
                    connectionToolSettings = new Welvidor.BelviLix.Common.Data.Serialization.ConnectionToolSettings();
                    connectionToolSettings.ElbowAnglesDoubleList = defaultStandardAngles;
                }

                GC.KeepAlive(this);
                return connectionToolSettings;
            }

            set
            {
                // Saves the settings into the model first, then mirrors only the elbow angles into
                // the in-memory cache.
                CRevConnectionUtils.saveConnectionToolSettings(m_document,
                    Welvidor.BelviLix.Common.Data.DataStorageNames.DeviceConnectionSettings, value);
                if (m_connectionSettings == null)
                {
                    m_connectionSettings = new Welvidor.BelviLix.Common.Data.Serialization.ConnectionToolSettings();
                }
                else
                {
                    // The cache is cleared before refilling so that angles are not added twice.
                    m_connectionSettings.Clear();
                }

                m_connectionSettings.ElbowAngles.AddRange(value.ElbowAngles);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Looks the device up again from the current document by the host's element ID and returns
        /// its connector, or null when the host has no element ID.
        /// </summary>
        [IndexerName("deviceRefreshedConnector")]
        private unsafe CRevConnector this[CConnectionHost* host]
        {
            get
            {
                CRevElement cRevElement = null;
                CRevConnector result;
                if ((cRevElement = deviceElement(Module1.lpx(host))) == null)
                {
                    GC.KeepAlive(this);
                    result = null;
                }
                else
                {
                    CRevConnector connector = cRevElement.endConnectors.connectorById(Module1.lpv(Module1.log(host, 0)));
                    GC.KeepAlive(this);
                    result = connector;
                }

                return result;
            }
        }

        //
        // Summary:
        //     Gets reference to the connector in the mechanical device retrieved from current
        //     Revit document by searching for device with same Revit ID and same connector ID
        //     as the one given as parameter.
        [IndexerName("deviceRefreshedConnector")]
        private unsafe CRevConnector this[CConnectionId* id]
        {
            get
            {
                CRevElement cRevElement = null;
                CRevConnector result;
                // An ID of 0 yields null here through deviceElement.
                if ((cRevElement = deviceElement(Module1.lrs(id))) == null)
                {
                    GC.KeepAlive(this);
                    result = null;
                }
                else
                {
                    CRevConnector connector = cRevElement.endConnectors.connectorById(Module1.lrr(id));
                    GC.KeepAlive(this);
                    result = connector;
                }

                return result;
            }
        }

        //
        // Summary:
        //     Gets duct sizes and name from current Revit document for duct series creation.
        //
        // Parameters:
        //   isRectSeries:
        //     If set to true retrieves rectangular duct series data; Otherwise retrieves round
        //     duct series
        private void fetchDuctSerieData([MarshalAs(UnmanagedType.U1)] bool isRectSeries)
        {
            // Picks the duct types for the wanted profile, then the selected type in this order:
            // the last type used if it still exists, then the reference curve's type if its
            // category and profile match, else the first listed type.
            CRevCurveElement cRevCurveElement = null;
            CRevDuctType cRevDuctType = null;
            if (isRectSeries)
            {
                m_ductTypes = CRevDuctType.ductTypes(m_document, BuiltInCategory.OST_DuctCurves, ConnectorProfileType.Rectangular);
            }
            else
            {
                m_ductTypes = CRevDuctType.ductTypes(m_document, BuiltInCategory.OST_DuctCurves, ConnectorProfileType.Round);
            }

            // The static last-used type may belong to a closed or edited document, so both the
            // object and its ID are checked before use.
            if (sm_lastUsedCurveType != null && sm_lastUsedCurveType.curveType != null && sm_lastUsedCurveType.curveType.IsValidObject && m_document.isValidElement(sm_lastUsedCurveType.curveType.Id))
            {
                foreach (CRevDuctType ductType in m_ductTypes)
                {
                    cRevDuctType = ductType;
                    if (cRevDuctType.curveType.Id == sm_lastUsedCurveType.curveType.Id)
                    {
                        m_selectedCurveType = cRevDuctType;
                        break;
                    }
                }
            }

            if (m_selectedCurveType == null)
            {
                cRevCurveElement = referenceCurve();
                // The profile test compares "not round" with isRectSeries, so the curve's type is
                // used only when its first connector has the requested shape.
                if ((bool)cRevCurveElement && cRevCurveElement.category64 == (long)BuiltInCategory.OST_DuctCurves && !cRevCurveElement.endConnectors.connectorAt(0).isRound() == isRectSeries)
                {
                    m_selectedCurveType = (CRevDuctType)(object)cRevCurveElement.curveType;
                }
                else
                {
                    // Throws if the document has no duct type of that profile.
                    m_selectedCurveType = m_ductTypes[0];
                }
            }

            GC.KeepAlive(this);
        }

        //
        // Summary:
        //     Gets flex duct data from the Revit document and stores it for flex duct connection
        //     creation. Only omitted size can be used so it is not important which flex duct
        //     is used for creation.
        //
        // Parameters:
        //   isRectDevice:
        //     If set to true uses rectangle type flex duct for creation; Otherwise uses round
        //     flex duct.
        private void fetchFlexDuctSerieData([MarshalAs(UnmanagedType.U1)] bool isRectDevice)
        {
            // Flex duct types are fetched only by profile, because any flex type will do when only
            // the omitted size is used.
            if (isRectDevice)
            {
                m_flexDucts = CRevDuctType.ductTypes(m_document, BuiltInCategory.OST_FlexDuctCurves, ConnectorProfileType.Rectangular);
            }
            else
            {
                m_flexDucts = CRevDuctType.ductTypes(m_document, BuiltInCategory.OST_FlexDuctCurves, ConnectorProfileType.Round);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Length to keep free for a reducer between device and duct; 0 when connecting to the
        /// middle of a curve or when no reducer is needed.
        /// </summary>
        private double reducerSpace(CRevConnector deviceConn)
        {
            CRevCurveElement cRevCurveElement = null;
            if (m_isMiddleOfCurveSelected)
            {
                return 0.0;
            }

            cRevCurveElement = referenceCurve();
            double result = 0.0;
            if (deviceConn.isReducerNeededWith(cRevCurveElement.endConnectors.connectorAt(0)))
            {
                // For a fitting, the curve's own type sizes the reducer from the device size and
                // the curve end size.
                if (((CRevElement)m_selectedCurvePart).isFitting())
                {
                    result = cRevCurveElement.curveType.maxReducerSpace(deviceConn.size, cRevCurveElement.endConnectors.connectorAt(0).size);
                }
                else
                {
                    Welvidor.RevitAPI.Common.DimensionData dimensionData = deviceConn.size;
                    CRevConnector cRevConnector = cRevCurveElement.endConnectors.connectorAt(0);
                    // For a rectangular curve end that isSimilar reports as matching the device,
                    // width and height are swapped before sizing the reducer.
                    if (!cRevConnector.isRound() && cRevConnector.isSimilar(deviceConn))
                    {
                        dimensionData.Swap();
                    }

                    result = m_selectedCurveType.maxReducerSpace(dimensionData, cRevCurveElement);
                }
            }

            GC.KeepAlive(this);
            return result;
        }

        //
        // Summary:
        //     Handle SelectionModeChange event raised by selection window when selection mode
        //     is changed by user
        //
        // Parameters:
        //   param:
        //     The parameter.
        private void onSelectionModeChange(object param)
        {
            // Flags that the pick was ended for a mode change, then sends Escape so Revit ends the
            // running selection.
            m_selModeChange = true;
            CRevUtil.sendEscToRevit();
            CRevUtil.setFocusToRevit();
            GC.KeepAlive(this);
        }

        //
        // Summary:
        //     Handle UserClose event sent by selection window when user has confirmed selections
        //     and want to exit command
        //
        // Parameters:
        //   param:
        //     The parameter.
        private void onUserClose(object param)
        {
            // Clears the flag so the Escape ends the command instead of starting a new selection.
            m_selModeChange = false;
            CRevUtil.sendEscToRevit();
            GC.KeepAlive(this);
        }

        //
        // Summary:
        //     Gets curve element and curve connector if connection is created to fitting or
        //     to connector in inner part of curve.
        //
        // Parameters:
        //   referenceCurve:
        //     The Curve reference object.
        //
        //   curveConnector:
        //     Refrence object for End points connector of the curve.
        //
        // Returns:
        //     True if data was retrieved successfully; otherwise false.
        private unsafe bool getCurveData(ref CRevCurveElement referenceCurve, ref CRevConnector curveConnector)
        {
            // The curve connector is looked up only when a plain curve end was picked; for
            // fittings and mid-curve picks it is null.
            referenceCurve = this.referenceCurve();
            if (!((CRevElement)m_selectedCurvePart).isFitting() && !m_isMiddleOfCurveSelected)
            {
                CConnectionHost* ptr = curvePartHost();
                if (ptr != null)
                {
                    int id = Module1.lpv(Module1.log(ptr, 0));
                    curveConnector = referenceCurve.endConnectors.connectorById(id);
                }
            }
            else
            {
                curveConnector = null;
            }

            GC.KeepAlive(this);
            // Always returns true, even when no mechanical host was found and the connector was
            // left unchanged.
            return true;
        }

        //
        // Summary:
        //     Gets the device element.
        //
        // Parameters:
        //   id:
        //     The Object identifier.
        //
        // Returns:
        //     This functions returns null if element id is 0, otherwise creates and returns
        //     new element.
        private CRevElement deviceElement(long id)
        {
            // ID 0 means no element, so no wrapper is created.
            if (id == 0L)
            {
                return null;
            }

            CRevElement result = new CRevElement(m_document, Welvidor.RevitAPI.Element.ElemId.Create(id));
            GC.KeepAlive(this);
            return result;
        }

        //
        // Summary:
        //     Gets the host of curve part
        //
        // Returns:
        //     Returns first connection-host that is in mechanical curve part.
        private unsafe CConnectionHost* curvePartHost()
        {
            // Linear scan that returns the first host of mechanical kind by either check, or null
            // if the array has none.
            int index = 0;
            CConnectionHost* ptr;
            while (true)
            {
                if (index >= Module1.kwq((CObjArray*)m_hostArray))
                {
                    GC.KeepAlive(this);
                    return null;
                }

                ptr = Module1.leq(m_hostArray, index);
                if (ptr != null && (Module1.lrq(ptr, CConnectionHost.hostTypeKinds.htkMechanical) || Module1.lrp(ptr, CConnectionHost.hostTypeKinds.htkMechanical)))
                {
                    break;
                }

                index++;
            }

            return ptr;
        }

        //
        // Summary:
        //     Gets the system type of the first device connector that belongs to a system.
        //
        // Parameters:
        //   deviceConnectors:
        //     The device connectors.
        //
        //   systemTypeId:
        //     System type ID
        private void getDeviceSystemType(List<CRevConnector> deviceConnectors, ref ElementId systemTypeId)
        {
            CRevConnector cRevConnector = null;
            // The caller gets null when no connector belongs to a system.
            systemTypeId = null;
            foreach (CRevConnector deviceConnector in deviceConnectors)
            {
                cRevConnector = deviceConnector;
                if (!cRevConnector.connector.IsValidObject || cRevConnector.connector.MEPSystem == null)
                {
                    continue;
                }

                systemTypeId = cRevConnector.connector.MEPSystem.GetTypeId();
                GC.KeepAlive(this);
                break;
            }
        }

        //
        // Summary:
        //     Check if connection host array contains connection host that is rectangular
        //
        // Parameters:
        //   hostArray:
        //     Connection Host Array to check
        //
        // Returns:
        //     True if connection host is rectangular; false if connection host is round.
        private unsafe bool isRectDevice(CConnectionHostArray* hostArray)
        {
            CRevConnector cRevConnector = null;
            // One rectangular connector is enough to count the whole device as rectangular;
            // missing connectors are skipped.
            for (int i = 0; i < Module1.kwq((CObjArray*)hostArray); i++)
            {
                cRevConnector = this[Module1.leq(hostArray, i)];
                if ((bool)cRevConnector && !cRevConnector.isRound())
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }

            GC.KeepAlive(this);
            return false;
        }

        //
        // Summary:
        //     If current selection is curve then returns current selection otherwise if selection
        //     is fitting returns curve from neighbouring connector.
        //
        // Returns:
        //     The reference curve.
        private CRevCurveElement referenceCurve()
        {
            CRevCurveElement result;
            if (m_selectedCurvePart.isFitting())
            {
                result = CRevConnectionUtils.fittingNeighbourCurve(m_selectedCurvePart);
            }
            else
            {
                result = (CRevCurveElement)(object)m_selectedCurvePart;
            }

            return result;
        }

        //
        // Summary:
        //     Shows and updates the window. Updates the window vm according to the provided
        //     model data.
        //
        // Parameters:
        //   modelData:
        //     The device connection model data.
        private void showAndUpdateWindow(Welvidor.BelviLix.Features.Common.Utils.DeviceConnectionModelData modelData)
        {
            WindowConfiguration windowConfiguration = null;
            // The window, view model, preview and event hooks are made only on the first call;
            // later calls just refresh the angles and clear the section box elements.
            if (m_deviceWnd == null)
            {
                m_deviceWnd = new DeviceConnectionWindow();
                m_deviceWnd.CancelAction = OnWindowClosed;
                m_deviceWnd.OkAction = OnOkClicked;
                m_deviceVm = new DeviceConnectionVM(modelData);
                m_deviceVm.ConfChanged += OnConfChanged;
                m_deviceVm.AngleChanged += OnAngleChanged;
                m_previewController = new CRevPreviewControl(m_document, m_deviceWnd, m_deviceVm.PreviewVm, true);
                // The temporary 3D view and view list must exist before the window is shown and
                // the preview is started.
                m_previewController.createTemporary3DView();
                m_previewController.createViewList(Welvidor.RevitAPI.Element.ElementIter.ViewInstances(m_document, BuiltInCategory.OST_Views, ViewType.ThreeD));
                m_previewController.previewCategories = getPreviewCategories();
                m_previewController.sectionBoxElements.Clear();
                m_previewController.sectionBoxElements.Add(m_selectedCurvePart.element);
                // The static per-process ID lets the window manager restore the window position
                // between runs.
                windowConfiguration = WindowConfiguration.Create(m_deviceVm, m_VmId, WindowConfigurationFLags.RestorePosition);
                WindowManager.Instance.ShowModelessWindow(m_deviceWnd, windowConfiguration);
                m_deviceVm.PreviewVm.ViewChanged += onViewChanged;
                m_previewController.delayedPreviewLoaded += onPreviewLoaded;
                m_previewController.initViewForConnectionTool();
            }
            else
            {
                if (m_deviceVm != null)
                {
                    m_deviceVm.UpdateAngleList(modelData.Angles);
                }

                m_previewController.sectionBoxElements.Clear();
            }

            if (m_deviceVm != null)
            {
                // Error text is pushed on every call and any old warning is cleared.
                m_deviceVm.ErrorMsg = m_ErrorMsg;
                m_deviceVm.WarningMsg = string.Empty;
            }

            GC.KeepAlive(this);
        }

        //
        // Summary:
        //     Handle ViewChanged event sent by preview control when the view is changed by
        //     user
        //
        // Parameters:
        //   param:
        //     The parameter.
        //
        //   e:
        //     The EventArgs instance containing the event data.
        private void onViewChanged(object param, EventArgs e)
        {
            // Records the event, then returns focus to Revit and sends Escape so the pending pick
            // ends and the view change can be handled.
            m_eventId = StandardCommandEvents.viewChanged;
            CRevUtil.setFocusToRevit();
            CRevUtil.sendEscToRevit();
            GC.KeepAlive(this);
        }

        static CExtDuctConnection()
        {
            sm_lastUsedSelMode = 0;
            // One random ID per process, used as the window configuration key.
            Guid guid = Guid.NewGuid();
            m_VmId = guid.ToString();
        }
    }
}
