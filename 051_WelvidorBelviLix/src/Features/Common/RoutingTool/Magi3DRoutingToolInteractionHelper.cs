/*
 * Routes keyboard input to a running 3D routing pick. PickPoint marks the helper as ready, resets
 * the space-key state and hands off to RubberStripSegment.PickPoint. During that call,
 * KeyboardEventHandler turns digits into a length or angle typed into an input widget placed at a
 * rubber-band dimension, and arrows and X/Y/Z/R/G/B into an axis or arc choice. It also turns
 * plus/minus into rescaled coordinate-system shapes and Space into a size swap. Axis and scale
 * changes end by sending ESC with the Continue flag to the rubber strip. RoutingCoordinateSystem,
 * RubberStripSegment and CurrentOpenTransaction are used without null checks, so they must be set
 * before keys arrive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.WPFAPI.Views.Utils;
using ReferenceWithContext = Autodesk.Revit.DB.ReferenceWithContext;
using Transaction = Autodesk.Revit.DB.Transaction;
using Window = System.Windows.Window;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// One instance keeps the state of one pick, and of the current input-widget session, across
    /// separate key events.
    /// </summary>
    public class Magi3DRoutingToolInteractionHelper
    {
        /// <summary>
        /// Starts with no widget open and keyboard handling off until PickPoint runs; the next
        /// digit is treated as the first input of a session.
        /// </summary>
        public Magi3DRoutingToolInteractionHelper(UIDocument uiDoc) {
            m_RevitUIDocument = uiDoc;

            m_InputWidgetVM = null;
            m_InputWidgetWindow = null;

            m_IsPreparedForKeyboardInput = false;
            m_IsFirstKeyboardInput = true;
            m_DimensionListInView = new List<Dimension>();
            m_CurrentDimension = null;

            m_ToolBarVM = null;

            m_CurrentStartConnector = null;
            m_IndexOfSpaceKey = 0;
            m_OldSizeDimension = null;
        }

        /// <summary>
        /// PickPoint and the key paths read its draw list or forward values to it, so it must be
        /// assigned first.
        /// </summary>
        public MagiRubberStripMEPSegment RubberStripSegment { get; set; }
        
        /// <summary>
        /// Compared with the focused window so that keys typed into the tool window are left alone.
        /// </summary>
        public IntPtr ToolWindowHandle { get; set; }

        public ThreeDRoutingCoordinateSystem RoutingCoordinateSystem { get; set; }

        public BuiltInCategory CurrentCategoryInRouting { get; set; }

        /// <summary>
        /// Expected to be open when a scale key arrives; the scale path commits it and starts it
        /// again.
        /// </summary>
        public Transaction CurrentOpenTransaction { get; set; }

        /// <summary>
        /// Keyboard handling is on only while the rubber-strip pick runs and is switched off again
        /// on both return and exception, so keys pressed outside a pick get 0. The space-key
        /// counter and saved size are reset, so each pick begins the connector-size toggle on an
        /// odd press.
        /// </summary>
        public XYZ PickPoint(MEPCurve currentStartMEPCurve, Connector currentStartConnector, ThreeDRoutingCoordinateSystem coordinateSystem,
            CRevCurveDialogData mepCurveData, CRevRoutingToolBarVM toolBarVm, ref CRevCurveElement referenceCurve) {
            m_IsPreparedForKeyboardInput = true;
            var process = Process.GetCurrentProcess();
            var hWndRevit = process.MainWindowHandle;
            if (hWndRevit == IntPtr.Zero) {
                throw new Exception();
            }
            m_ToolBarVM = toolBarVm;

            m_CurrentStartConnector = currentStartConnector;
            m_IndexOfSpaceKey = 0;
            m_OldSizeDimension = null;

            XYZ pt = null;
            try {
                // Init is called on the rubber strip before every pick; referenceCurve is passed
                // by reference so the caller sees what the pick sets.
                RubberStripSegment.Init();
                pt = RubberStripSegment.PickPoint(currentStartMEPCurve, coordinateSystem, mepCurveData, toolBarVm, ref referenceCurve); 
            }
            catch (Exception) {
                m_IsPreparedForKeyboardInput = false;
                throw;
            }
            m_IsPreparedForKeyboardInput = false;
            return pt;
        }

        /// <summary>
        /// Returns 1 on the paths that act on the key and 0 on those that ignore it. Filters run in
        /// order: tool-window focus, the ready flag, the Shift side effect, the accepted key set,
        /// the first-input rule, then the presence of rubber-band dimensions.
        /// </summary>
        public int KeyboardEventHandler(object sender, KeyEventArgs e) {
	        // GetFocus gives the window with keyboard focus on the calling thread; keys typed into
	        // the tool window are not routing commands.
	        if (GetFocus() == ToolWindowHandle) {
				return 0;
			}

	        if (!m_IsPreparedForKeyboardInput) {
                return 0;
            }

            // Shift makes the first coordinate-system element the only selection unless it already
            // is; Shift is not an accepted key, so handling then ends with 0.
            if (e.KeyCode == Keys.ShiftKey) {
                var selectedElementIds = m_RevitUIDocument.Selection.GetElementIds();
                if (selectedElementIds == null || selectedElementIds.Count != 1 ||
                    !selectedElementIds.Contains(RoutingCoordinateSystem.AllElementIds[0])) {
                    m_RevitUIDocument.Selection.ClearSelection();
                    var newSelectedElements = new List<ElementId>();
                    newSelectedElements.Add(RoutingCoordinateSystem.AllElementIds[0]);
                    m_RevitUIDocument.Selection.SetElementIds(newSelectedElements);
                }
            }

            // Accepted keys are Tab, digits, arrows, X/Y/Z/R/G/B, Space when the route does not
            // start from a blank point, and the four plus/minus keys.
            if (e.KeyCode != Keys.Tab && !IsNumberKey(e.KeyCode) && !IsArrowKey(e.KeyCode) && !IsXYZOrRGBKey(e.KeyCode) && !IsAddOrSubtract(e.KeyCode)) {
                return 0;
            }
            // Of the accepted keys only Tab fails here: it is honoured only after a digit has
            // opened a session and cleared m_IsFirstKeyboardInput.
            if (m_IsFirstKeyboardInput && !IsNumberKey(e.KeyCode) && !IsArrowKey(e.KeyCode) && !IsXYZOrRGBKey(e.KeyCode) && !IsAddOrSubtract(e.KeyCode)) {
                return 0; 
            }

            // The list is rebuilt on every key, so it follows what the rubber strip draws now;
            // with no dimension drawn, even axis and scale keys are ignored.
            CollectDimensionsInView();

            if (m_DimensionListInView.Count == 0) {
                return 0;
            }

            if (m_IsFirstKeyboardInput) {
                // The widget edits the first dimension in the list, the linear one when present.
                // Its length is first scaled by CRevConstants.feetToMM, but GetValueByNumberKey
                // overwrites it with the digit, so pressing 7 opens the widget showing 7.
                if (IsNumberKey(e.KeyCode)) {
                    m_IsFirstKeyboardInput = false;
                    m_CurrentDimension = m_DimensionListInView[0];
                    m_InputWidgetVM = new CRevInputWidgetVM();
                    var numberValue = m_CurrentDimension.Value.Value * CRevConstants.feetToMM;
                    GetValueByNumberKey(e.KeyCode, ref numberValue);
                    m_InputWidgetVM.InputValue.Value = Math.Round(numberValue, 0);

                    // True when the dimension text position can no longer be read; the session is
                    // already reset then and the key still counts as handled.
                    if (DealWithExceptionInRevit()) {
                        return 1;
                    }	

                    var view = new CRevView(m_RevitUIDocument.Document.ActiveView);
                    // The dimension text position is mapped to screen coordinates so the widget
                    // appears over that text.
                    var pt = view.toPhysicalCoordinatesInAllViews(m_RevitUIDocument, m_CurrentDimension.TextPosition);
                    m_InputWidgetWindow = new InputWidgetWindow(false);
                    m_InputWidgetWindow.Left = pt.X;
                    m_InputWidgetWindow.Top = pt.Y;
                    var res = WindowManager.Instance.ShowWindow(m_InputWidgetWindow, m_InputWidgetVM, "Magi3DRoutingToolInteractionHelper.KeyboardEventHandler");
                    // A true result applies the value as a length and closes the widget; the
                    // session flags are reset in any case, so the next digit opens a new session.
                    if (res) {
                        RubberStripSegment.ConfirmInputLengthHandler_NoMove(m_InputWidgetVM.InputValue.Value, false);
                        m_InputWidgetWindow.Close();
                        m_InputWidgetWindow = null;
                        m_InputWidgetVM = null;
                    }
                    m_IsFirstKeyboardInput = true;
                    m_CurrentDimension = null;
                    
                    return 1;
                }
                else if (IsArrowKey(e.KeyCode) || IsXYZOrRGBKey(e.KeyCode)) {
                    // Up, Down and Left/Right pick the arc on the XOY, YOZ and XOZ plane; R, G and
                    // B pick the local up, right and forward axes; X, Y and Z pick the world axes.
                    if (e.KeyCode == Keys.Up) {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.ArcIdOnXOYCoordinatePlane;
                    }
                    else if (e.KeyCode == Keys.Down) {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.ArcIdOnYOZCoordinatePlane;
                    }
                    else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right) {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.ArcIdOnXOZCoordinatePlane;
                    }
                    else if (e.KeyCode == Keys.R) {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.UpAxisIdOfLocalCoordinate;
                    }
                    else if (e.KeyCode == Keys.G) {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.RightAxisIdOfLocalCoordinate;
                    }
                    else if (e.KeyCode == Keys.B) {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.ForwardAxisIdOfLocalCoordinate;
                    }
                    else if (e.KeyCode == Keys.X) {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.XAxisIdOfWorldCoordinate;
                    }
                    else if (e.KeyCode == Keys.Y) {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.YAxisIdOfWorldCoordinate;
                    }
                    else if (e.KeyCode == Keys.Z) {
                        RubberStripSegment.SelectedAxisOrArcIdByKeyboard = RoutingCoordinateSystem.ZAxisIdOfWorldCoordinate;
                    }
                    else if (e.KeyCode == Keys.Space && RoutingCoordinateSystem.RoutingPathStartFrom != RoutingStartFrom.BlankPoint) {
                        return DealWithSpaceKey();
                    }
                    
                    // The choice is stored before ESC is sent, so it is already in place when the
                    // rubber strip continues.
                    RubberStripSegment.SendESC(ESC_Key_Flag.Continue);
                    return 1;
                }
                else if (IsAddOrSubtract(e.KeyCode)) {
                    // Plus multiplies the scale by 1.5 and minus by 2/3, its inverse, clamped to
                    // 0.05..20; from 13.5 a plus gives 20.25, clamped to 20.
                    if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus) {
                        ThreeDRoutingCoordinateSystem.ScaleCoefficient *= 1.5;
                        if (ThreeDRoutingCoordinateSystem.ScaleCoefficient > 20.0) {
                            ThreeDRoutingCoordinateSystem.ScaleCoefficient = 20.0;
                        }
                    }
                    else {
                        ThreeDRoutingCoordinateSystem.ScaleCoefficient *= 0.6666666666666666;
                        if (ThreeDRoutingCoordinateSystem.ScaleCoefficient < 0.05) {
                            ThreeDRoutingCoordinateSystem.ScaleCoefficient = 0.05;
                        }
                    }

                    // The selected axis or arc is remembered by position, since rebuilding creates
                    // new elements. Restoring by index relies on CreateCoordinateByDirectShape
                    // producing the elements in the same order; -1 (nothing selected) restores
                    // nothing.
                    int index = RoutingCoordinateSystem.AllElementIds.FindIndex(id => id.Equals(RubberStripSegment.CoordinateSystem.SelectedAxisOrArcId));
                    CurrentOpenTransaction.SetName("Draw Coordinate");


                    // The shapes are deleted and rebuilt at the new scale inside the open
                    // transaction. It is then committed and restarted, so later routing steps
                    // still have an open transaction.
                    RoutingCoordinateSystem.DeleteAllElements();
                    RubberStripSegment.RubberStopHandler();
                    RoutingCoordinateSystem.CreateCoordinateByDirectShape(CurrentCategoryInRouting);
                    if (index >= 0) {
                        RoutingCoordinateSystem.SelectedAxisOrArcId = RoutingCoordinateSystem.AllElementIds[index];
                    }
                    CurrentOpenTransaction.Commit();
                    CurrentOpenTransaction.Start("Create a new MEP Curve");

                    if (index >= 0) {
                        // Tells the rubber strip which rebuilt element takes the place of the
                        // previously selected one.
                        RubberStripSegment.ScaleAxisOrArcIdByKeyboard = RoutingCoordinateSystem.AllElementIds[index];
                    }
                    RubberStripSegment.SendESC(ESC_Key_Flag.Continue);
                    
                    return 1;
                }
            }
            else if (e.KeyCode == Keys.Tab) {
                // With one dimension there is nothing to cycle to. Otherwise the open widget's
                // value is confirmed for its own dimension, then the next dimension gets a new
                // widget.
                if (m_DimensionListInView.Count <= 1) {
                    return 0;
                }
                var oldInputValue = m_InputWidgetVM.InputValue.Value;

                m_InputWidgetWindow.Close();
                m_InputWidgetWindow = null;
                m_InputWidgetVM = null;
                if (IsLengthDimensionOfMEPCurve(m_CurrentDimension)) {
                    RubberStripSegment.ConfirmInputLengthHandler_NoMove(oldInputValue, true);
                }
                else if (IsAngleDimensionOfMEPCurve(m_CurrentDimension)) {
                    RubberStripSegment.ConfirmInputAngleHandler_NoMove(oldInputValue, true);
                }

                // With [linear, angular], Tab on the linear one (index 0) moves to index 1, and
                // Tab on the angular one wraps back to 0.
                var index = m_DimensionListInView.IndexOf(m_CurrentDimension);
                if (index < m_DimensionListInView.Count - 1) {
                    m_CurrentDimension = m_DimensionListInView[index + 1];
                }
                else {
                    m_CurrentDimension = m_DimensionListInView[0];
                }

                var value = m_CurrentDimension.Value.Value * CRevConstants.feetToMM;
                // Angular values are radians and are shown in degrees: π/2 becomes 90.
                if (m_CurrentDimension is AngularDimension) {
                    value = m_CurrentDimension.Value.Value * 180 / Math.PI;
                }

                m_InputWidgetVM = new CRevInputWidgetVM();
                
                if (DealWithExceptionInRevit()) {
                    return 1;
                }	
                
                var view = new CRevView(m_RevitUIDocument.Document.ActiveView);
                var pt = view.toPhysicalCoordinatesInAllViews(m_RevitUIDocument, m_CurrentDimension.TextPosition);
                // The shown value is rounded to a whole number.
                m_InputWidgetVM.InputValue.Value = Math.Round(value, 0);
                m_InputWidgetWindow = new InputWidgetWindow(true);
                m_InputWidgetWindow.Left = pt.X;
                m_InputWidgetWindow.Top = pt.Y;
                var res = WindowManager.Instance.ShowWindow(m_InputWidgetWindow, m_InputWidgetVM, "Magi3DRoutingToolInteractionHelper.KeyboardEventHandler");
                // The confirm call is chosen by which group member the current dimension is; one
                // matching neither is closed without confirming.
                if (res) {
                    if (IsLengthDimensionOfMEPCurve(m_CurrentDimension)) {
                        RubberStripSegment.ConfirmInputLengthHandler_NoMove(m_InputWidgetVM.InputValue.Value, false);
                    }
                    else if (IsAngleDimensionOfMEPCurve(m_CurrentDimension)) {
                        RubberStripSegment.ConfirmInputAngleHandler_NoMove(m_InputWidgetVM.InputValue.Value, false);
                    }
                    m_InputWidgetWindow.Close();
                    m_InputWidgetWindow = null;
                    m_InputWidgetVM = null;
                }
                m_IsFirstKeyboardInput = true;
                m_CurrentDimension = null;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Reads TextPosition and catches the Revit InvalidOperationException it can raise. On that
        /// exception the widget model and current dimension are cleared and the first-input flag
        /// restored; true tells the caller to stop and report the key as handled.
        /// </summary>
        private bool DealWithExceptionInRevit() {
            try {
                var xyz = m_CurrentDimension.TextPosition;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException) {
                m_InputWidgetVM = null;
                m_IsFirstKeyboardInput = true;
                m_CurrentDimension = null;
                return true;
            }
            return false;
        }

        private bool IsNumberKey(Keys key) {
            // Top-row D0–D9 and keypad NumPad0–NumPad9 are two separate contiguous ranges in Keys.
            if ((key >= Keys.D0 && key <= Keys.D9) || (key >= Keys.NumPad0 && key <= Keys.NumPad9)) {
                return true;
            }
            return false;
        }

        private bool IsArrowKey(Keys key) {
            // Left, Up, Right and Down are consecutive in Keys, so this range holds exactly the
            // four arrows.
            if (key >= Keys.Left && key <= Keys.Down) {
                return true;
            }
            return false;
        }

        private bool IsXYZOrRGBKey(Keys key) {
            // X, Y and Z are consecutive in Keys; Space counts only when the route does not start
            // from a blank point.
            if ((key >= Keys.X && key <= Keys.Z)
                || (key == Keys.R || key == Keys.G || key == Keys.B || (key == Keys.Space && RoutingCoordinateSystem.RoutingPathStartFrom != RoutingStartFrom.BlankPoint))) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keypad and main-keyboard plus and minus are both accepted; the handler treats Add and
        /// Oemplus as increase and the other two as decrease.
        /// </summary>
        private bool IsAddOrSubtract(Keys key) {
            switch(key) {
               case Keys.Add:
               case Keys.Subtract:
               case Keys.Oemplus:
               case Keys.OemMinus:
                    return true;
               default:
                    break;
            }
            return false;
        }

		/// <summary>
		/// Toggles the toolbar size between the start connector's size and the size active before
		/// the toggle. Odd presses (1, 3, …) save activeSize and apply the connector's diameter, or
		/// width and height; even presses put the saved size back. Without a start connector
		/// nothing changes. A size that already matches sets isScaled, and then no redraw or ESC
		/// follows. Returns 1 on every path.
		/// </summary>
		private int DealWithSpaceKey() {
			if (m_CurrentStartConnector != null) {
				m_IndexOfSpaceKey++;
				var isScaled = false;
				if (m_IndexOfSpaceKey % 2 == 1) {
					m_OldSizeDimension = m_ToolBarVM.activeSize();
					if (m_CurrentStartConnector.Shape == ConnectorProfileType.Round) {
						// Connector radius, width and height are scaled by CRevConstants.feetToMM,
						// rounded to one decimal and made into strings, to compare with the
						// toolbar's string fields.
						String diameterOfConnector = Convert.ToString(Math.Round(m_CurrentStartConnector.Radius * 2 * CRevConstants.feetToMM, 1));
						if (diameterOfConnector.Equals(m_ToolBarVM.selectedDiameter)) {
							isScaled = true;
						}
						else {
							m_ToolBarVM.selectedDiameter = diameterOfConnector;
						}
					}
					else {
						String widthOfConnector = Convert.ToString(Math.Round(m_CurrentStartConnector.Width * CRevConstants.feetToMM, 1));
						String heightOfConnector = Convert.ToString(Math.Round(m_CurrentStartConnector.Height * CRevConstants.feetToMM, 1));
						if (widthOfConnector.Equals(m_ToolBarVM.selectedWidth) && heightOfConnector.Equals(m_ToolBarVM.selectedHeight)) {
							isScaled = true;
						}
						else {
							m_ToolBarVM.selectedWidth = widthOfConnector;
							m_ToolBarVM.selectedHeight = heightOfConnector;
						}
					}
				}
				else if (m_IndexOfSpaceKey % 2 == 0) {
					// With no saved size, an even press changes nothing but still redraws and
					// sends ESC, because isScaled stays false.
					if (m_OldSizeDimension != null) {
						if (m_OldSizeDimension.Shape == ConnectorProfileType.Round) {
							String diameterOfConnector = Convert.ToString(Math.Round(m_OldSizeDimension.Diameter, 1));
							if (diameterOfConnector.Equals(m_ToolBarVM.selectedDiameter)) {
								isScaled = true;
							}
							else {
								m_ToolBarVM.selectedDiameter = diameterOfConnector;
							}
						}
						else {
							String widthOfConnector = Convert.ToString(Math.Round(m_OldSizeDimension.Width, 1));
							String heightOfConnector = Convert.ToString(Math.Round(m_OldSizeDimension.Height, 1));
							if (widthOfConnector.Equals(m_ToolBarVM.selectedWidth) && heightOfConnector.Equals(m_ToolBarVM.selectedHeight)) {
								isScaled = true;
							}
							else {
								m_ToolBarVM.selectedWidth = widthOfConnector;
								m_ToolBarVM.selectedHeight = heightOfConnector;
							}
						}
					}
				}
				if(!isScaled) {
					// Only the first MEP segment in the draw list is given its own end point
					// again, and the document is regenerated, before the pick is restarted with
					// ESC.
					foreach(var rubberDrawElement in RubberStripSegment.MagiRubberDrawList) {
						if(rubberDrawElement is MagiRubberDrawMEPSegment) {
                            var mepSegmentDrawBase = rubberDrawElement as MagiRubberDrawMEPSegment;
							mepSegmentDrawBase.OnRubberUpdatePosition(mepSegmentDrawBase.EndPoint, string.Empty);
							m_RevitUIDocument.Document.Regenerate();
							break;
						}
					}
					RubberStripSegment.SendESC(ESC_Key_Flag.Continue);
				}
			}
			return 1;
		}

        /// <summary>
        /// Replaces numberValue with the digit, by offset from D0 or NumPad0; NumPad4 minus NumPad0
        /// gives 4. Other keys leave it untouched and return false.
        /// </summary>
        private bool GetValueByNumberKey(Keys key, ref double numberValue) {
            if (key >= Keys.D0 && key <= Keys.D9) {
                numberValue = (int)key - (int)Keys.D0;
                return true;
            }
            else if (key >= Keys.NumPad0 && key <= Keys.NumPad9) {
                numberValue = (int)key - (int)Keys.NumPad0;
                return true;
            }
            return false;
        }

        #region inner methods
        /// <summary>
        /// Reads only the first MagiRubberDrawDimensions in the draw list and adds linear before
        /// angular. The list therefore holds zero to two entries, and index 0 is the linear
        /// dimension whenever one exists.
        /// </summary>
        private void CollectDimensionsInView() {
            m_DimensionListInView.Clear();
            foreach (var rubberDrawElement in RubberStripSegment.MagiRubberDrawList) {
                var dimensionGroupDrawBase = rubberDrawElement as MagiRubberDrawDimensions;
                if (dimensionGroupDrawBase != null) {
                    if (dimensionGroupDrawBase.LinearDimension != null) {
                        m_DimensionListInView.Add(dimensionGroupDrawBase.LinearDimension);
                    }
                    if (dimensionGroupDrawBase.AngularDimension != null) {
                        m_DimensionListInView.Add(dimensionGroupDrawBase.AngularDimension);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Compares by reference against the linear dimension of every dimension group, not only
        /// the first.
        /// </summary>
        private bool IsLengthDimensionOfMEPCurve(Dimension dimension) {
            foreach (var rubberDrawElement in RubberStripSegment.MagiRubberDrawList) {
                var dimensionGroupDrawBase = rubberDrawElement as MagiRubberDrawDimensions;
                if (dimensionGroupDrawBase != null && dimensionGroupDrawBase.LinearDimension != null) {
                    if (dimensionGroupDrawBase.LinearDimension == dimension) {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsAngleDimensionOfMEPCurve(Dimension dimension) {
            foreach (var rubberDrawElement in RubberStripSegment.MagiRubberDrawList) {
                var dimensionGroupDrawBase = rubberDrawElement as MagiRubberDrawDimensions;
                if (dimensionGroupDrawBase != null && dimensionGroupDrawBase.AngularDimension != null) {
                    if (dimensionGroupDrawBase.AngularDimension == dimension) {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        
        #region Win Api

		[DllImport("USER32.DLL")]
		private static extern IntPtr GetFocus();

		#endregion

	    /// <summary>
	    /// The widget model and window exist only during one input session and are null between
	    /// sessions.
	    /// </summary>
	    private CRevInputWidgetVM m_InputWidgetVM;
		private InputWidgetWindow m_InputWidgetWindow;
		
        /// <summary>
        /// True only while PickPoint runs.
        /// </summary>
        private bool m_IsPreparedForKeyboardInput;
        /// <summary>
        /// True until a digit opens a widget; set back after the widget returns or when the
        /// dimension text cannot be read.
        /// </summary>
        private bool m_IsFirstKeyboardInput;
        private List<Dimension> m_DimensionListInView;
		/// <summary>
		/// The dimension the open widget edits; Tab uses it to find the next entry.
		/// </summary>
		private Dimension m_CurrentDimension;
        private UIDocument m_RevitUIDocument;

        private CRevRoutingToolBarVM m_ToolBarVM;

        // handle update size when press space
        private Connector m_CurrentStartConnector;
        /// <summary>
        /// Counts Space presses within one pick; odd applies the connector size, even restores.
        /// </summary>
        private int m_IndexOfSpaceKey;
        /// <summary>
        /// Toolbar size saved on an odd press and restored on the next even press.
        /// </summary>
        private DimensionData m_OldSizeDimension;
    }
}
