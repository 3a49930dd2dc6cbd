/*
 * Drives a floor-heating installation command limited to floor and ceiling plans, keeping native
 * geometry and circuit objects alongside a WPF tool window. The native circuit in m_circuit
 * supplies the diameter of drawn flexible pipes and the codes written onto elements, so it must be
 * set before drawFlexPipe or updateInstallationCodes run. The tool window's selection-mode and
 * close handlers both send Escape to Revit, and m_selModeChange records which one did.
 * finishCommand releases the native objects and closes the window, nulling each field.
 */
using static NativeModule;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix
{
    [JournalingAttribute(JournalingMode.UsingCommandData)]
    [ARevVirtualDbCategories(BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_FlexPipeCurves, BuiltInCategory.OST_MechanicalEquipment)]
    [CommandId(Welvidor.BelviLix.Command.CommandId.FloorHeatInstall)]
    [ARevDatasetDemandAttribute(true)]
    [TransactionAttribute(TransactionMode.Manual)]
    [ARevViewWorkPlaneAttribute(true)]
    [ARevValidViewTypeAttribute(ViewType.FloorPlan, ViewType.CeilingPlan)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class CExtFloorHeatInstall : CExtBaseCommand
    {
        private unsafe CGmPointArray* m_areaPoints_mm;
        private unsafe CGmCoordSystem* m_viewCs;
        private unsafe CMrvFloorHeatCircuit* m_circuit;
        private CRevFloorHeatManifold m_fhPointData;
        private ToolWindow m_toolWnd;
        private bool m_selModeChange;

        /// <summary>
        /// Each native field is handled only when non-null and is then set to null, so a second
        /// call releases nothing again; the window is closed, its DataContext detached, and
        /// disposed if it implements IDisposable.
        /// </summary>
        private protected override unsafe void finishCommand()
        {
            CGmPointArray* areaPoints_mm = m_areaPoints_mm;
            void* ptr = ((areaPoints_mm != null) ? areaPoints_mm->_vtype(1) : null);
            m_areaPoints_mm = null;
            CMrvFloorHeatCircuit* circuit = m_circuit;
            void* ptr2 = ((circuit != null) ? circuit->_vtype(1) : null);
            m_circuit = null;
            if (m_viewCs != null)
            {
                delete(m_viewCs, 128u);
                m_viewCs = null;
            }

            if (m_toolWnd != null)
            {
                m_toolWnd.Close();
                m_toolWnd.DataContext = null;
                if (m_toolWnd is IDisposable disposable)
                {
                    disposable.Dispose();
                }
                m_toolWnd = null;
            }
        }

        private unsafe void updateInstallationCodes(List<Autodesk.Revit.DB.Element> elements)
        {
            CRevElement cRevElement = null;
            string installationCode = null;
            string standardCode = null;
            foreach (Autodesk.Revit.DB.Element element in elements)
            {
                cRevElement = new CRevElement(element);
                // The codes are read from m_circuit for every element, so all elements in the list
                // receive the same pair of values; an empty list writes nothing.
                installationCode = new string(get_chars(m_circuit->installationCodeRep()));
                standardCode = new string(get_chars(m_circuit->standardCode()));
                cRevElement.Parameters.setValue(CSharedParamId.PIPING_BELVILIX_INSTALLATION_CODE, installationCode);
                cRevElement.Parameters.setValue(CSharedParamId.PIPING_STANDARDCODE, standardCode);
            }
        }

        private unsafe Autodesk.Revit.DB.Plumbing.FlexPipe drawFlexPipe(Autodesk.Revit.DB.Plumbing.FlexPipeType pipeType, List<Autodesk.Revit.DB.XYZ> pointList)
        {
            Autodesk.Revit.DB.Plumbing.FlexPipe flexPipe = null;
            // The reference level and diameter are set only when creation returns a pipe; a null
            // result is passed back to the caller unchanged.
            flexPipe = m_document.Create.NewFlexPipe(pointList, pipeType);
            if (flexPipe != null)
            {
                flexPipe.ReferenceLevel = m_uiDocument!.Document!.ActiveView!.GenLevel;
                using CElementParameters cElementParameters = new CElementParameters(flexPipe);
                // circuitDiameter is passed with millimetre units for CElementParameters to
                // convert, and the using declaration disposes the wrapper when the block ends.
                cElementParameters.setValue(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, m_circuit->circuitDiameter(), UnitTypeId.Millimeters);
            }


            return flexPipe;
        }

        private void onSelectionModeChange(object param)
        {
            // The flag is set before Escape is sent, so it already holds true when Revit reacts to
            // the key; onUserClose sets it false instead.
            m_selModeChange = true;
            CRevUtil.sendEscToRevit();
            CRevUtil.setFocusToRevit();
        }

        private void onUserClose(object param)
        {
            m_selModeChange = false;
            CRevUtil.sendEscToRevit();
        }
    }
}
