/*
 * Builds an Excel report for one air handling unit: ExportExcel checks that the template exists,
 * GetSheetComponent fills one sub-sheet with placeholder replacements, and ExportExcelByTemplate
 * writes the result. The replacement strings go in a fixed order: unit data from m_GAHUData, then
 * project information from the Revit document, then the caller's label dictionary, which only
 * fills keys still unused. The same label dictionary supplies the texts used for connection sides
 * and positions. A rendered 3D preview picture is added when drawing succeeds.
 */
using System;
using System.Collections.Generic;

using System.IO;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;


using Qdraw;

using Welvidor.BelviLix.GeneralExcelExport;

namespace SelvaLin
{
    public class GAHUExport
    {
        private UIDocument m_uidoc;
        private GenericAHUData m_GAHUData;
        /// <summary>
        /// Maps placeholder keys to label texts. It is both copied into the sheet and read for side
        /// names, and may be null, in which case the side and position cells stay empty.
        /// </summary>
        private Dictionary<string, string> m_excelLabelStrs;

        public GAHUExport(UIDocument uidoc, GenericAHUData gahuData, Dictionary<string, string> excelLabelStrs)
        {
            m_uidoc = uidoc;
            m_GAHUData = gahuData;
            m_excelLabelStrs = excelLabelStrs;
        }

        /// <summary>
        /// Returns false without writing anything when the template file is missing; otherwise
        /// returns true only when SaveAs reports RetError.OK.
        /// </summary>
        public bool ExportExcel(string excelTemplate, string filePath)
        {
            if(!File.Exists(excelTemplate))
            {
                return false;
            }

            SheetComponent sheetComponent = GetSheetComponent();
            ExportExcelByTemplate excelByTemplate = new ExportExcelByTemplate(excelTemplate, sheetComponent);
            return (excelByTemplate.SaveAs(filePath, "Report")==ExportExcelByTemplate.RetError.OK);
        }

        /// <summary>
        /// Wraps a single sub-sheet named "Content" in an outer component. The three Update calls
        /// must stay in this order, because UpdateLabelData skips keys already present and so has
        /// to run after the data values are in.
        /// </summary>
        private SheetComponent GetSheetComponent()
        {
            SheetComponent sheetComponent = new SheetComponent();
            SheetComponent subsheetComponent = new SheetComponent();
            subsheetComponent.SheetName = "Content";

            UpdateGAHUData(subsheetComponent);
            UpdateProjectData(subsheetComponent);
            UpdateLabelData(subsheetComponent);
            sheetComponent.SubSheetComponents.Add(subsheetComponent);
            return sheetComponent;
        }

        /// <summary>
        /// Adds one replacement per placeholder: dimensions, then per-connection size, pressure
        /// drop, flow and section selections, then common components, sides, positions and finally
        /// a preview picture. A disabled connection gets empty strings for its size, pressure drop,
        /// flow, side and position rather than missing keys, so those placeholders are still
        /// replaced.
        /// </summary>
        private void UpdateGAHUData(SheetComponent sheetComponent)
        {
            C3dGeometry cModel = null;
            C3dGmodel cGModel = null;
            MemoryStream memoryStream = null;

            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.AHUName, m_GAHUData.UnitName);
            // The width placeholder receives Length and the depth placeholder receives Width.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.AHUWidth, m_GAHUData.Length.ToString());
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.AHUDepth, m_GAHUData.Width.ToString());
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.AHUHeight, m_GAHUData.Height.ToString());

            string connectonSizeStr = m_GAHUData.IfOutdoorAir? GetConnectionSizeString(m_GAHUData.OutdoorAirConnection):"";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirConnectionSize, connectonSizeStr);
            connectonSizeStr = m_GAHUData.IfSupplyAir ? GetConnectionSizeString(m_GAHUData.SupplyAirConnection) : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirConnectionSize, connectonSizeStr);
            connectonSizeStr = m_GAHUData.IfExtractAir ? GetConnectionSizeString(m_GAHUData.ExtractAirConnection) : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirConnectionSize, connectonSizeStr);
            connectonSizeStr = m_GAHUData.IfExhaustAir ? GetConnectionSizeString(m_GAHUData.ExhaustAirConnection) : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirConnectionSize, connectonSizeStr);

            // Pressure drop is written as stored, with no unit conversion, unlike flow below.
            string preasuredropStr = m_GAHUData.IfOutdoorAir? m_GAHUData.OutdoorAirConnection.Pressuedrop.ToString():"";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirPressureDrop, preasuredropStr);
            preasuredropStr = m_GAHUData.IfSupplyAir ? m_GAHUData.SupplyAirConnection.Pressuedrop.ToString() : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirPressureDrop, preasuredropStr);
            preasuredropStr = m_GAHUData.IfExtractAir ? m_GAHUData.ExtractAirConnection.Pressuedrop.ToString() : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirPressureDrop, preasuredropStr);
            preasuredropStr = m_GAHUData.IfExhaustAir ? m_GAHUData.ExhaustAirConnection.Pressuedrop.ToString() : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirPressureDrop, preasuredropStr);

            // The flow is converted to the unit in FlowUnit before the enable flag is checked, so
            // the conversion runs for every connection even when its cell ends up empty.
            double flowValue = GAHUUtility.FlowConvertFromInternalUnits(m_GAHUData.OutdoorAirConnection.Flow, m_GAHUData.FlowUnit);
            string flowStr = m_GAHUData.IfOutdoorAir ? flowValue.ToString() : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirFlow, flowStr);
            flowValue = GAHUUtility.FlowConvertFromInternalUnits(m_GAHUData.SupplyAirConnection.Flow, m_GAHUData.FlowUnit);
            flowStr = m_GAHUData.IfSupplyAir ? flowValue.ToString() : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirFlow, flowStr);
            flowValue = GAHUUtility.FlowConvertFromInternalUnits(m_GAHUData.ExtractAirConnection.Flow, m_GAHUData.FlowUnit);
            flowStr = m_GAHUData.IfExtractAir ? flowValue.ToString() : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirFlow, flowStr);
            flowValue = GAHUUtility.FlowConvertFromInternalUnits(m_GAHUData.ExhaustAirConnection.Flow, m_GAHUData.FlowUnit);
            flowStr = m_GAHUData.IfExhaustAir ? flowValue.ToString() : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirFlow, flowStr);

            // Each section cell holds the selected text only when its own If flag is set; these
            // cells do not depend on whether the connection itself is enabled.
            string selectionStr = m_GAHUData.OutdoorAirConnection.IfZoneHeader? m_GAHUData.OutdoorAirConnection.ZoneHeader : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirZoneheater, selectionStr);
            selectionStr = m_GAHUData.OutdoorAirConnection.IfFilterSection? m_GAHUData.OutdoorAirConnection.FilterSection : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirFiltersection, selectionStr);
            // The silencer text is written as is, with no flag check.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirSilenser, m_GAHUData.OutdoorAirConnection.Silencer);
            selectionStr = m_GAHUData.OutdoorAirConnection.IfDamper? m_GAHUData.OutdoorAirConnection.Damper : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirDamper, selectionStr);
            selectionStr = m_GAHUData.OutdoorAirConnection.IfOther? m_GAHUData.OutdoorAirConnection.Other : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirOther, selectionStr);

            selectionStr = m_GAHUData.SupplyAirConnection.IfZoneHeader? m_GAHUData.SupplyAirConnection.ZoneHeader : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirZoneheater, selectionStr);
            selectionStr = m_GAHUData.SupplyAirConnection.IfFilterSection? m_GAHUData.SupplyAirConnection.FilterSection : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirFiltersection, selectionStr);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirSilenser, m_GAHUData.SupplyAirConnection.Silencer);
            selectionStr = m_GAHUData.SupplyAirConnection.IfDamper? m_GAHUData.SupplyAirConnection.Damper : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirDamper, selectionStr);
            selectionStr = m_GAHUData.SupplyAirConnection.IfOther? m_GAHUData.SupplyAirConnection.Other : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirOther, selectionStr);

            selectionStr = m_GAHUData.ExtractAirConnection.IfZoneHeader? m_GAHUData.ExtractAirConnection.ZoneHeader : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirZoneheater, selectionStr);
            selectionStr = m_GAHUData.ExtractAirConnection.IfFilterSection? m_GAHUData.ExtractAirConnection.FilterSection : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirFiltersection, selectionStr);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirSilenser, m_GAHUData.ExtractAirConnection.Silencer);
            selectionStr = m_GAHUData.ExtractAirConnection.IfDamper? m_GAHUData.ExtractAirConnection.Damper : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirDamper, selectionStr);
            selectionStr = m_GAHUData.ExtractAirConnection.IfOther? m_GAHUData.ExtractAirConnection.Other : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirOther, selectionStr);

            selectionStr = m_GAHUData.ExhaustAirConnection.IfZoneHeader? m_GAHUData.ExhaustAirConnection.ZoneHeader : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirZoneheater, selectionStr);
            selectionStr = m_GAHUData.ExhaustAirConnection.IfFilterSection? m_GAHUData.ExhaustAirConnection.FilterSection : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirFiltersection, selectionStr);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirSilenser, m_GAHUData.ExhaustAirConnection.Silencer);
            selectionStr = m_GAHUData.ExhaustAirConnection.IfDamper? m_GAHUData.ExhaustAirConnection.Damper : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirDamper, selectionStr);
            selectionStr = m_GAHUData.ExhaustAirConnection.IfOther? m_GAHUData.ExhaustAirConnection.Other : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirOther, selectionStr);

            selectionStr = m_GAHUData.AHUCommonData.IfHeatExchanger? m_GAHUData.AHUCommonData.HeatExchanger:"";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonHeatexchanger, selectionStr);
            selectionStr = m_GAHUData.AHUCommonData.IfHeater? m_GAHUData.AHUCommonData.Heater : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonHeater, selectionStr);
            selectionStr = m_GAHUData.AHUCommonData.IfCooling? m_GAHUData.AHUCommonData.Cooling : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonCooling, selectionStr);
            selectionStr = m_GAHUData.AHUCommonData.IfInspection? m_GAHUData.AHUCommonData.Inspection : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonInspection, selectionStr);
            selectionStr = m_GAHUData.AHUCommonData.IfControlSystem? m_GAHUData.AHUCommonData.ControlSystem : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonControlsystem, selectionStr);

            // The common Other text has no flag; only a null value is turned into an empty string.
            selectionStr = m_GAHUData.AHUCommonData.Other != null? m_GAHUData.AHUCommonData.Other : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonOther, selectionStr);

            selectionStr = m_GAHUData.IfOutdoorAir? GetAHUSideString(m_GAHUData.OutdoorAirConnection) : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirSide, selectionStr);
            selectionStr = m_GAHUData.IfSupplyAir ? GetAHUSideString(m_GAHUData.SupplyAirConnection) : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirSide, selectionStr);
            selectionStr = m_GAHUData.IfExtractAir ? GetAHUSideString(m_GAHUData.ExtractAirConnection) : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirSide, selectionStr);
            selectionStr = m_GAHUData.IfExhaustAir ? GetAHUSideString(m_GAHUData.ExhaustAirConnection) : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirSide, selectionStr);

            selectionStr = m_GAHUData.IfOutdoorAir ? GetAHUSidePostionString(m_GAHUData.OutdoorAirConnection) : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirPlace, selectionStr);
            selectionStr = m_GAHUData.IfSupplyAir ? GetAHUSidePostionString(m_GAHUData.SupplyAirConnection) : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirPlace, selectionStr);
            selectionStr = m_GAHUData.IfExtractAir ? GetAHUSidePostionString(m_GAHUData.ExtractAirConnection) : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirPlace, selectionStr);
            selectionStr = m_GAHUData.IfExhaustAir ? GetAHUSidePostionString(m_GAHUData.ExhaustAirConnection) : "";
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirPlace, selectionStr);

            // Any exception while rendering is caught and dropped, so the report is still
            // produced, only without the GAHUPreview picture.
            try
            {
                // The drawing fills cGModel from the unit data; cModel is then configured and
                // given that model before it draws.
                GAHUDrawing gahuDrawing = new GAHUDrawing(m_GAHUData);

                cModel = new C3dGeometry();
                cGModel = new C3dGmodel();
                gahuDrawing.CreateAHUGmModel(cGModel);

                cModel.useOriginalPictureOrigin();
                cModel.calculatePictureModel();
                cModel.enableTextVisibilityInRenderedMode(true);
                cModel.setPictureModel(cGModel);
                // The view is set to angles 225 and 15 on a white background, and drawPng renders
                // a 512 by 512 image into the memory stream that Image.FromStream then reads.
                cModel.setViewAngle(225, 15);
                cModel.setRenderBkgColor(255, 255, 255);

                memoryStream = new MemoryStream();
                cModel.drawPng(ref memoryStream, (short)512, (short)512);
                sheetComponent.ReplacePicList.Add(GAHUExportTopic.GAHUPreview, System.Drawing.Image.FromStream(memoryStream));
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Copies project name, client, address and number from the Revit project information, the
        /// Revit user name as author, and the current local date and time in the current culture's
        /// default format.
        /// </summary>
        private void UpdateProjectData(SheetComponent sheetComponent)
        {
            Document doc = m_uidoc.Document;
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ProjectName, doc.ProjectInformation.Name);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ClientName, doc.ProjectInformation.ClientName);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ProjectAddress, doc.ProjectInformation.Address);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ProjectNumber, doc.ProjectInformation.Number);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.Author, m_uidoc.Application.Application.Username);
            DateTime dateTime = DateTime.Now;
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.Date, dateTime.ToString());
        }

        /// <summary>
        /// Adds each label under its own key unless that key is already in the list, so unit and
        /// project values win over labels with the same key; a null dictionary adds nothing.
        /// </summary>
        private void UpdateLabelData(SheetComponent sheetComponent)
        {
            Dictionary<string, string> excelLabels = m_excelLabelStrs;
            if(excelLabels!=null)
            {
                foreach(var labelStr in excelLabels)
                {
                    if(!sheetComponent.ReplaceStrList.ContainsKey(labelStr.Key))
                    {
                        sheetComponent.ReplaceStrList.Add(labelStr.Key, labelStr.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the connection's side to its label text. Returns an empty string when the
        /// dictionary is null or the side matches none of the six cases; when the matching label
        /// key is absent, TryGetValue sets the result to null.
        /// </summary>
        private string GetAHUSideString(GenericAHUConnectionData connection)
        {
            string str = "";
            if(m_excelLabelStrs == null)
            {
                return str;
            }

            if(connection.AHUSide == AHUSideEnum.Left)
            {
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideLeft, out str);
            }

            if (connection.AHUSide == AHUSideEnum.Right)
            {
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideRight, out str);
            }

            if (connection.AHUSide == AHUSideEnum.Front)
            {
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideFront, out str);
            }

            if (connection.AHUSide == AHUSideEnum.Back)
            {
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideBack, out str);
            }

            if (connection.AHUSide == AHUSideEnum.Top)
            {
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideTop, out str);
            }

            if (connection.AHUSide == AHUSideEnum.Bottom)
            {
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideBottom, out str);
            }

            return str;
        }

        /// <summary>
        /// Tells whether the connection sits in the upper or lower part of its side, using the Top
        /// and Bottom label texts. It needs a label dictionary and a non-negative row and column,
        /// otherwise it returns an empty string; the column takes part only in that check.
        /// </summary>
        private string GetAHUSidePostionString(GenericAHUConnectionData connection)
        {
            string str = "";
            if(m_excelLabelStrs != null && connection.AHUSideRow>=0 && connection.AHUSideColumn>=0)
            {
                //row
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideTop, out str);
                switch (connection.AHUSide)
                {
                    // Left and Right sides switch to Bottom from row 3 on, all other sides from
                    // row 2: for example row 2 gives Top on Left but Bottom on Front.
                    case AHUSideEnum.Left:
                    case AHUSideEnum.Right:
                        {
                            if(connection.AHUSideRow>2)
                            {
                                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideBottom, out str);
                            }
                        }
                        break;
                    default:
                        {
                            if (connection.AHUSideRow > 1)
                            {
                                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideBottom, out str);
                            }
                        }
                        break;
                }
            }

            return str;
        }

        /// <summary>
        /// Rectangular connections with positive width and height give both joined by "x", e.g. 400
        /// and 250 give "400x250". Otherwise, including rectangular ones with a zero dimension, a
        /// positive diameter is used alone, and anything else yields an empty string.
        /// </summary>
        private string GetConnectionSizeString(GenericAHUConnectionData connection)
        {
            string str = "";
            if(connection.IsRectangular)
            {
                double width = connection.Width;
                if(width>0)
                {
                    double height = connection.Height;
                    if (height > 0)
                    {
                        str = width + "x" + height;
                        return str;
                    }
                }
            }

            double diameter = connection.Diameter;
            if(diameter>0)
            {
                str = diameter.ToString();
            }

            return str;
        }
    }
}
