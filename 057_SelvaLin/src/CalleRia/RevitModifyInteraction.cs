/*
 * Static helpers for Revit add-in commands: placing a modeless WPF dialog at the active view's
 * screen position, sending an Escape keystroke or one undo step to Revit, and reading MEP system
 * information from elements. The window helpers read the screen DPI through SelvaLin.User32 and
 * scale the view rectangle into device-independent units before assigning it. The system-type
 * lookups return bool and write their results only through ref parameters, so callers keep their
 * starting values when a lookup fails. RevitInteractionEx writes a double or boolean value into a
 * named, visible instance parameter whose definition is an InternalDefinition.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Windows;
using System.Runtime;

namespace CalleRia
{       
    public class RevitModifyInteraction
    {
        /// <summary>
        /// Indices passed to GetDeviceCaps for the screen's horizontal and vertical logical pixels
        /// per inch.
        /// </summary>
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;
        /// <summary>
        /// Win32 key-down message id posted by SendESC.
        /// </summary>
        private const int WM_KEYDOWN = 0x100;

        /// <summary>
        /// 获取当前活动视图窗口的位置
        /// </summary>
        public static void GetModelessWindowPos(UIDocument activeUiDoc, ref double topPos, ref double leftPos)
        {
            // Only the open view whose id matches the active view is used; if none matches, topPos
            // and leftPos keep whatever the caller passed in.
            foreach (UIView view in activeUiDoc.GetOpenUIViews())
            {
                if (view.ViewId.Equals(activeUiDoc.ActiveView.Id))
                {
                    IntPtr screenHandle = SelvaLin.User32.GetDC(IntPtr.Zero);
                    int dpiX_96 = SelvaLin.User32.GetDeviceCaps(screenHandle, LOGPIXELSX);
                    int dpiY_96 = SelvaLin.User32.GetDeviceCaps(screenHandle, LOGPIXELSY);
                    SelvaLin.User32.ReleaseDC(IntPtr.Zero, screenHandle);
                    // A non-positive result falls back to 96, which gives a scale factor of 1
                    // instead of a zero or negative divisor.
                    dpiX_96 = dpiX_96 > 0 ? dpiX_96 : 96;
                    dpiY_96 = dpiY_96 > 0 ? dpiY_96 : 96;
                    Autodesk.Revit.DB.Rectangle rectView = view.GetWindowRectangle();
                    // Dividing the rectangle's pixel coordinates by dpi/96 converts them to WPF
                    // device-independent units, e.g. at 144 dpi the factor is 1.5 and an edge at
                    // 300 pixels becomes 200.
                    topPos = rectView.Top / (dpiX_96 / 96.0);
                    leftPos = rectView.Left / (dpiY_96 / 96.0);
                    break;
                }
            }
        }

        public static void AdjustWindowPos(UIDocument activeUiDoc,System.Windows.Window curDlg)
        {
            // With these zero defaults the dialog is moved to the screen's top-left corner when no
            // open view matches the active view.
            double top = 0.0;
            double left = 0.0;
            GetModelessWindowPos(activeUiDoc, ref top, ref left);
            curDlg.Top = top;
            curDlg.Left = left;
        }
     
        public static void SendESC()
        {
            // The stored window handle is brought to the foreground first, then a key-down message
            // carrying the ESCKEY code is posted to it; PostMessage queues the message and returns
            // without waiting for it to be handled.
            SelvaLin.User32.SetForegroundWindow(SelvaLin.User32._revit_window_handle);
            IntPtr lpLParam = new IntPtr(DrareRex.SHRevitCommon.ESCKEY);
            SelvaLin.User32.PostMessage(SelvaLin.User32._revit_window_handle, WM_KEYDOWN, lpLParam, IntPtr.Zero);
        }

        public static void SendUndo()
        {
            // Goes through the UI framework's quick access toolbar service rather than through a
            // Document or transaction call.
            UIFrameworkServices.QuickAccessToolBarService.performMultipleUndoRedoOperations(true, 1);
        }
        /// <summary>
        /// Reads the element's piping system type parameter; typeID and typeName are set, and true
        /// is returned, only when that parameter stores an ElementId that resolves to an element in
        /// doc, otherwise both refs stay untouched.
        /// </summary>
        public static bool GetPipingSystemTypeIdAndName(Document doc, Element ele, ref ElementId typeID, ref string typeName)
        {   
            Parameter pipingSystemTypeParameter = ele.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM);
            if (pipingSystemTypeParameter != null && pipingSystemTypeParameter.StorageType == StorageType.ElementId)
            {
                ElementId pipingSystemTypeID = pipingSystemTypeParameter.AsElementId();
                if (pipingSystemTypeID != null)
                {
                    Element pipingSystemType = doc.GetElement(pipingSystemTypeID);
                    if (pipingSystemType != null)
                    {
                        typeID = pipingSystemType.Id;
                        typeName = pipingSystemType.Name;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same lookup as GetPipingSystemTypeIdAndName but on the duct system type parameter; the
        /// local variable names still say piping.
        /// </summary>
        public static bool GetDuctSystemTypeIdAndName(Document doc, Element ele, ref ElementId typeID, ref string typeName)
        {
            Parameter pipingSystemTypeParameter = ele.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM);
            if (pipingSystemTypeParameter != null && pipingSystemTypeParameter.StorageType == StorageType.ElementId)
            {
                ElementId pipingSystemTypeID = pipingSystemTypeParameter.AsElementId();
                if (pipingSystemTypeID != null)
                {
                    Element pipingSystemType = doc.GetElement(pipingSystemTypeID);
                    if (pipingSystemType != null)
                    {
                        typeID = pipingSystemType.Id;
                        typeName = pipingSystemType.Name;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The piping system type of a pipe part, else the duct system type of a duct part; false when the element has neither.
        /// </summary>
        public static bool GetDuctPipeSystemTypeIdAndName(Document doc, Element ele, ref ElementId typeID, ref string typeName)
        {
            // The || short-circuits: the duct lookup runs only when the piping lookup fails, so an
            // element carrying both parameters reports its piping system type.
            return GetPipingSystemTypeIdAndName(doc, ele, ref typeID, ref typeName) || GetDuctSystemTypeIdAndName(doc, ele, ref typeID, ref typeName);
        }

        /// <summary>
        /// Succeeds only for a Pipe whose MEPSystem is a PipingSystem; a pipe without a system, or
        /// any other element, returns false and leaves classification unchanged.
        /// </summary>
        public static bool GetPipeSystemClassification(Document doc, Element curveEle, ref Autodesk.Revit.DB.Plumbing.PipeSystemType classification)
        {
            if (curveEle is Autodesk.Revit.DB.Plumbing.Pipe)
            {
                Autodesk.Revit.DB.Plumbing.Pipe pipe = curveEle as Autodesk.Revit.DB.Plumbing.Pipe;
                Autodesk.Revit.DB.MEPSystem pipeSystem = pipe.MEPSystem;
                if (pipeSystem != null)
                {
                    Autodesk.Revit.DB.Plumbing.PipingSystem pipingSystem = pipeSystem as Autodesk.Revit.DB.Plumbing.PipingSystem;
                    if (pipingSystem != null)
                    {
                        classification = pipingSystem.SystemType;
                        return true;
                    }
                }
            }
            return false;
        }
        public static bool PipeSystemClassificationIsSanitary(Document doc, Element curveEle)
        {
            // Starting from UndefinedSystemType means a failed lookup simply compares unequal to
            // Sanitary, so the method returns false.
            Autodesk.Revit.DB.Plumbing.PipeSystemType pipeSystemType = Autodesk.Revit.DB.Plumbing.PipeSystemType.UndefinedSystemType;
            GetPipeSystemClassification(doc, curveEle, ref pipeSystemType);
            return pipeSystemType == Autodesk.Revit.DB.Plumbing.PipeSystemType.Sanitary;    
        }

    }

    /// <summary>
    /// Writes a value into the first visible parameter of a family instance whose definition name
    /// equals parameterName and whose definition type is exactly InternalDefinition; returns false
    /// when no such parameter exists, its storage type differs, or it is read-only. Setting a
    /// parameter needs an open transaction on the instance's document.
    /// </summary>
    public class RevitInteractionEx
    {
        /// <summary>
        /// The double is stored unchanged, so lengths must already be in internal units, for
        /// instance from RevitUtil.ConvertToInternalUnitsByMillimeters.
        /// </summary>
        public static bool SetInstanceParameterValue(FamilyInstance instance, string parameterName, double parameterValue)
        {
            if (instance == null)
                return false;
            ParameterSet parameterSet = instance.Parameters;
            if (parameterSet == null)
                return false;

            Parameter properertParam = null;
            foreach (Parameter param in parameterSet)
            {
                if (param.Definition.Name == parameterName)
                {
                    // The exact GetType comparison rejects definitions of any derived type; a name
                    // match whose definition is not visible is skipped and the search goes on to
                    // later parameters.
                    if (param.Definition.GetType() == typeof(InternalDefinition))
                    {
                        InternalDefinition internalDef = param.Definition as InternalDefinition;
                        if (internalDef != null)
                        {
                            if (internalDef.Visible == true)
                            {
                                properertParam = param;
                                break;
                            }
                        }
                    }
                }
            }

            if (properertParam != null)
            {
                if (properertParam.StorageType == StorageType.Double)
                {
                    if (false == properertParam.IsReadOnly)
                    {
                        properertParam.Set(Convert.ToDouble(parameterValue));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Boolean overload: the target must be an integer-storage parameter, as Yes/No parameters
        /// are, and true/false are written as 1/0 through Convert.ToInt32.
        /// </summary>
        public static bool SetInstanceParameterValue(FamilyInstance instance, string parameterName, bool parameterValue)
        {
            if (instance == null)
                return false;
            ParameterSet parameterSet = instance.Parameters;
            if (parameterSet == null)
                return false;

            Parameter properertParam = null;
            foreach (Parameter param in parameterSet)
            {
                if (param.Definition.Name == parameterName)
                {
                    if (param.Definition.GetType() == typeof(InternalDefinition))
                    {
                        InternalDefinition internalDef = param.Definition as InternalDefinition;
                        if (internalDef != null)
                        {
                            if (internalDef.Visible == true)
                            {
                                properertParam = param;
                                break;
                            }
                        }
                    }
                }
            }

            if (properertParam != null)
            {
                if (properertParam.StorageType == StorageType.Integer)
                {
                    if (false == properertParam.IsReadOnly)
                    {
                        properertParam.Set(Convert.ToInt32(parameterValue));
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
