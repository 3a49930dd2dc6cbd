/*
 * Computes diagrams, sound graphs and clicked operation points for fan items whose product item is
 * an AHU product. All of these go through the CAHUCalculator in processInfo.ahuProduct. The base
 * class uses the flow, pump or radiator calculators instead. Before each calculator call the
 * processId is mapped to a systemTypeId: supply, extract, or general for anything else.
 * setOperationPoint relies on getTechDiagram to redraw the diagram at the clicked size, so the
 * CDiagram's pixel mapping matches the image. It then clamps the point and stores it in the shared
 * process info.
 */
using MagiQpdSrv;
using QProductBrowse.Common;
using System.IO;

namespace QProductProperties
{
    class CProductPropertiesFanItem : CProductPropertiesItem
    {
        /// <summary>
        /// Passes the caller's process info to the base, which wraps it in a CProductProcessInfo
        /// before resolving the product item.
        /// </summary>
        public CProductPropertiesFanItem(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize, CProcessInfo prInfo) 
        : base (pcId, familyId, sizeId, conSize, prInfo) {
        }

        /// <summary>
        /// Without process info, the base resolves the product first and only then creates an empty
        /// CProductProcessInfo.
        /// </summary>
        public CProductPropertiesFanItem(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize) 
            : base(pcId, familyId, sizeId, conSize) {
        }

        /// <summary>
        /// Returns true only when the product item is an AHU product and the calculator draws the
        /// PNG. For UNKNOWN, diagram stays null. In every other false case it is an empty CDiagram.
        /// </summary>
        public override bool getTechDiagram(processId process, out CDiagram diagram, out System.Drawing.Image diagramPng, System.Drawing.Size diagramSize) {
            diagram = null;
            diagramPng = null;
            // Any process other than SUPPLY_AIR or EXTRACT_AIR keeps SYS_GENERAL.
            systemTypeId sysId = systemTypeId.SYS_GENERAL;
            if (process == processId.UNKNOWN) {
                return false;
            }
            if (process == processId.SUPPLY_AIR) {
                sysId = systemTypeId.SYS_AIR_SUPPLY;
            } else if (process == processId.EXTRACT_AIR) {
                sysId = systemTypeId.SYS_AIR_EXTRACT;
            }
            diagram = new CDiagram();
            if (CProductItemUtils.isAHUProductItem(productItem)) { 
                CAHUCalculator cAHUCalculator = processInfo.ahuProduct;

                MemoryStream diagramStreamPng = new MemoryStream();
                // The calculator fills both the CDiagram, whose axis mapping setOperationPoint
                // uses later, and the PNG stream. The requested size is cast to short for the
                // call.
                if (cAHUCalculator.drawTechDiagramPng(ref diagram, ref diagramStreamPng, sysId, (short)diagramSize.Width, (short)diagramSize.Height)) {
                    // An Image decoded from a stream needs that stream kept open, so a Bitmap copy
                    // is taken and the decoded image is disposed right away.
                    using (System.Drawing.Image decodedPng = System.Drawing.Image.FromStream(diagramStreamPng)) {
                        diagramPng = new System.Drawing.Bitmap(decodedPng);
                    }
                    diagramStreamPng.Close();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the same AHU-only path as getTechDiagram but draws the sound spectrum, and
        /// produces no CDiagram.
        /// </summary>
        public override bool getSoundGraph(processId process, out System.Drawing.Image soundPng, System.Drawing.Size soundSize) {
            soundPng = null;
            var sysId = systemTypeId.SYS_GENERAL;
            if (process == processId.UNKNOWN) {
                return false;
            }
            
            if (process == processId.SUPPLY_AIR) {
                sysId = systemTypeId.SYS_AIR_SUPPLY;
            } else if (process == processId.EXTRACT_AIR) {
                sysId = systemTypeId.SYS_AIR_EXTRACT;
            }
            
            if (CProductItemUtils.isAHUProductItem(productItem)) {
                CAHUCalculator cAHUCalculator = processInfo.ahuProduct;

                MemoryStream soundStreamPng = new MemoryStream();
                if(cAHUCalculator.drawSoundSpectrumPng(ref soundStreamPng, sysId, 255, 0, 0, (short)soundSize.Width, (short)soundSize.Height)) {
                    using (System.Drawing.Image decodedPng = System.Drawing.Image.FromStream(soundStreamPng)) {
                        soundPng = new System.Drawing.Bitmap(decodedPng);
                    }
                    soundStreamPng.Close();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The adjustment argument is not used here; the stored point always gets adjustment 0.
        /// </summary>
        public override void setOperationPoint(processId process, int x, int y, System.Drawing.Size diagramSize, float? adjustment = null) {
            float qv = 0f, dp = 0f;
            systemTypeId sysId = systemTypeId.SYS_GENERAL;

            CDiagram diagram;
            System.Drawing.Image diagramPng;
            // Redrawing at diagramSize yields a CDiagram whose pixel mapping matches the clicked
            // image. If nothing can be drawn, the click is dropped.
            if (getTechDiagram(process, out diagram, out diagramPng, diagramSize)) {
                // Clicks outside the plot area leave any stored point unchanged.
                if (!diagram.isPixelInsideDiagram(x, y)) {
                    return;
                }

                qv = diagram.xPixelToReal(x);
                dp = diagram.yPixelToReal(y);

                if (CProductItemUtils.isAHUProductItem(productItem)) {
                    if (process == processId.SUPPLY_AIR) {
                        sysId = systemTypeId.SYS_AIR_SUPPLY;
                    } else if (process == processId.EXTRACT_AIR) {
                        sysId = systemTypeId.SYS_AIR_EXTRACT;
                    }
                    CAHUCalculator cAHUCalculator = processInfo.ahuProduct;
                    if (cAHUCalculator != null) {
                        float minDp = 0f, maxDp = 0f;
                        // Clamps the y value into the calculator's limits at this x value. For
                        // example, with limits 100..400 a reading of 450 is stored as 400. The
                        // call's return value is not checked.
                        cAHUCalculator.getDpTotLimitsStepless(sysId, qv, ref minDp, ref maxDp);

                        if (dp < minDp) {
                            dp = minDp;
                        } else if (dp > maxDp) {
                            dp = maxDp;
                        }

                        // convert to calculation unit
                        //
                        qv = cAHUCalculator.qvFromPresentationUnit(qv);
                        // Both values go from the units shown on the diagram into the calculator's
                        // units before storage.
                        dp = cAHUCalculator.dpFromPresentationUnit(dp);

                        // Stores the point for this process with adjustment 0 and the current
                        // connection size.
                        processInfo.processInfo.addOperationPoint(process, qv, dp, 0f, processInfo.connectionSize);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the point stored in the shared process info for this process. If there is none,
        /// op is null and the result is false.
        /// </summary>
        public override bool getOperationPoint(processId process, out COperationPoint op) {
            op = null;
            if (processInfo.processInfo.hasOperationPoint(process)) {
                op = processInfo.processInfo[process];
                return true;
            }
            return false;
        }
    }
}
