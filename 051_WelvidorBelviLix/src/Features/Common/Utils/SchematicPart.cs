/*
 * Wraps a drawing element for a schematic move, either a line or a symbol placed at a point, and
 * keeps its connections to other parts so geometry can be repaired after parts move. Each part
 * records, per line end, which parts it touches (Connections), and for ends that touch nothing it
 * records the vector from the other end (LooseEnds). After a move, the validation methods hit-test
 * the element against its recorded neighbours and check that the line has not flipped. The update
 * methods then rejoin line ends to neighbouring lines, stretch loose ends and slide symbols along
 * lines. Connection lookups go both ways: a part finds its own entry and also the neighbour's
 * entry that points back to it by element id.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using System.Linq;

namespace Welvidor.BelviLix.Features.Common.Utils
{

    public class SchematicPart : ElementBase
    {

        public SchematicPart(Element element) : base(element)
        {
            Connections = new List<SchematicConnection>();
            LooseEnds = new List<SchematicConnection>();
            MoveStatus = SchematicMoveStatus.ScKeepSame;
            HasConnectionData = false;
            LineDirection = null;
            IsMovingReference = false;
            // A part is a symbol exactly when SchematicMoveUtils.GetLine finds no line; IsSymbol
            // is set only here and is not recomputed if the element changes.
            Line line = SchematicMoveUtils.GetLine(element);
            if (line != null) {
                XYZ dir = line.Direction;
                // The direction is copied into a new XYZ so that ValidateDirection can compare the
                // line after a move with its direction when the part was created.
                LineDirection = new XYZ(dir.X, dir.Y, dir.Z);
                IsSymbol = false;
            } else {
                IsSymbol = true;
            }
        }

        /// <summary>
        /// Accepts only valid elements that are not filled regions and have either a line or a
        /// LocationPoint, the two shapes a SchematicPart can represent.
        /// </summary>
        public static bool CanBeMoved(Element element)
        {
            if (element == null || element.IsValidObject == false) {
                return false;
            }

            if (element is FilledRegion) {
                return false;
            }

            Line line = SchematicMoveUtils.GetLine(element);
            if (line == null && !(element.Location is LocationPoint)) {
                //is not line or " symbol"
                return false;
            }

            return true;
        }

        public bool IsSymbol { get; private set; }
        public bool HasConnectionData { get; set; }
        public XYZ LineDirection { get; private set; }
        public SchematicMoveStatus MoveStatus { get; set; }
        public List<SchematicConnection> Connections { get; private set; }
        /// <summary>
        /// Entries for line ends that have no connection; their ConnectionPointVector is filled by
        /// UpdateLoosePoints and used by AdjustLooseEnds.
        /// </summary>
        public List<SchematicConnection> LooseEnds { get; private set; }
        /// <summary>
        /// Set by SetAsReference; a symbol marked this way is not repositioned by
        /// UpdateSymbolConnections.
        /// </summary>
        public bool IsMovingReference { get; private set; }

        public bool IsValid
        {
            get {
                // False both when there is no wrapped element and when Revit reports the element
                // as invalid, for example deleted.
                return ApiElement?.IsValidObject ?? false;
            }

        }

        /// <summary>
        /// Returns the first connection whose part is still valid and has the given id, or null; a
        /// connection to an invalid part never matches.
        /// </summary>
        public SchematicConnection GetConnection(ElementId connectedElemId)
        {
            return Connections.Find(conn => conn.ConnectedPart.IsValid && conn.ConnectedPart.ElemID.Equals(connectedElemId));
        }

        /// <summary>
        /// Returns every connection at the given end index, or an empty list when there is none.
        /// </summary>
        public List<SchematicConnection> GetConnection(int endIndex)
        {
            return Connections.Where(conn => conn.LineEndIndex == endIndex).ToList();
        }

        /// <summary>
        /// At most one loose end is kept per end index; a second call with the same index returns
        /// the existing entry.
        /// </summary>
        public SchematicConnection GetOrCreateLooseEnd(int endIndex)
        {
            SchematicConnection conn = LooseEnds?.Find(c => c.LineEndIndex == endIndex);
            if (conn == null) {
                conn = new SchematicConnection(endIndex);
                LooseEnds.Add(conn);
            }
            return conn;
        }

        /// <summary>
        /// Returns null for a null or invalid part. Otherwise it returns the existing connection,
        /// or adds one to this part's Connections and looks it up again.
        /// </summary>
        public SchematicConnection GetOrCreateConnection(ref SchematicPart part)
        {
            SchematicConnection conn = null;
            if (part?.IsValid ?? false) {
                conn = GetConnection(part.ElemID);
                if (conn == null) {
                    AddConnection(ref part);
                    conn = GetConnection(part.ElemID);
                }
            }
            return conn;
        }

        public void AddConnection(ref SchematicPart part)
        {
            Connections.Add(new SchematicConnection(ref part));
        }


        /// <summary>
        /// Applies to lines only: each end 0 or 1 with no connection gets a loose end whose vector
        /// points from the opposite end to it. For a line from (0,0,0) to (10,0,0) with end 1 free,
        /// the vector is (10,0,0).
        /// </summary>
        public void UpdateLoosePoints()
        {
            if (IsSymbol == false) {
                for (int i = 0; i < 2; i++) {
                    List<SchematicConnection> conns = GetConnection(i);
                    if (conns.Count < 1) {
                        SchematicConnection conn = GetOrCreateLooseEnd(i);
                        int j = i == 0 ? 1 : 0;
                        Line line = SchematicMoveUtils.GetLine(ApiElement);
                        if (line != null) {
                            conn.ConnectionPointVector = line.GetEndPoint(i).Subtract(line.GetEndPoint(j));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the recorded connections still hold after a move. A symbol is hit-tested
        /// against all the given lines in the given view; a line is tested only against its
        /// connected line parts in its owner view, and linesInView and view are not used for it.
        /// </summary>
        public bool ValidateConnections(List<Element> linesInView, View view)
        {
            var intersElements = new List<Element>();
            bool valid = true;

            //Check symbol first, as it is easy to fix (group may be too large)
            if (IsSymbol) {
                // For a symbol, every recorded connection must still be found, and no intersected
                // element may lack a recorded connection.
                intersElements = CRevElementIter.getIntersectedElements(ApiElement, linesInView, view.Id, null);
                //check disconnect
                SchematicConnection conn = Connections.Find(c => !ValidateConnection(c, intersElements));
                valid = (conn == null);

                SchematicMoveUtils.DebugPrint(string.Format("ValidateConnectios {0} result: {1}", Id64, valid));

                //check new connections
                if (valid) {
                    valid = SymbolNewConnectionCheck(intersElements);
                    SchematicMoveUtils.DebugPrint(string.Format("SymbolNewConnectionCheck {0}", valid));
                }

            } else {
                //Hit Test is more sensitive: it must be done only with lines
                var lineElems = new List<Element>();
                // Symbol neighbours are left out here, so a line's connections to symbols are not
                // checked.
                Connections.FindAll(con => !con.ConnectedPart.IsSymbol).ForEach(con => lineElems.Add(con.ConnectedPart.ApiElement));
                intersElements = CRevElementIter.getIntersectedElements(ApiElement, lineElems, ApiElement.OwnerViewId, null);
                // True when every connected line is among the intersected elements, which includes
                // the case of no connected lines.
                valid = lineElems.Exists(elem => !intersElements.Contains(elem)) == false;


                SchematicMoveUtils.DebugPrint(string.Format("ValidateConnections/lines {0}, line connections {1}", valid, lineElems.Count));

            }


            return valid;
        }

        /// <summary>
        /// Checks if given symbol has new connections to intersecting line elements (which are not created in the command)
        /// </summary>
        /// <param name="intersElements"></param>
        /// <returns></returns>
        public bool SymbolNewConnectionCheck(List<Element> intersElements)
        {
            // Always true for a part that is not a symbol; for a symbol, any intersected element
            // without a connection entry fails the check.
            bool valid = true;
            if (IsSymbol) {
                var newConn = intersElements.Find(el => GetConnection(el.Id) == null);
                if (newConn != null) {
                    SchematicMoveUtils.DebugPrint("SymbolNewConnectionCheck: new connection " + newConn.Id.GetValue().ToString());
                    valid = false;
                }
            }
            return valid;
        }

        public bool ValidateConnection(SchematicConnection con, List<Element> elemList)
        {
            bool ret = true;
            // A connection holds when its part's id is in elemList. If it is absent and either
            // side is a symbol with a LocationPoint, the result comes instead from a point hit
            // test at the symbol's location in the active view, limited to the schematic move
            // categories, and that test must find the line side.
            Element elem = elemList.Find(el => el.Id.Equals(con.ConnectedPart.ElemID));
            if (elem == null) {
                //symbols may create false positives to Hit Test
                if (con.ConnectedPart.IsSymbol || IsSymbol) {
                    Element symbol = null;
                    Element lineElem = null;
                    if (con.ConnectedPart.IsSymbol) {
                        symbol = con.ConnectedPart.ApiElement;
                        lineElem = ApiElement;
                    } else if (IsSymbol) {
                        symbol = ApiElement;
                        lineElem = con.ConnectedPart.ApiElement;
                    }

                    // A symbol without a LocationPoint skips this test and falls through to the
                    // not-found result.
                    if (symbol?.Location is LocationPoint locPoint) {
                        List<BuiltInCategory> cats = SchematicMoveUtils.SchematicMoveCategories();
                        List<Element> intElems = CRevElementIter.getIntersectedElements(symbol.Document, locPoint.Point, cats, symbol.Document.ActiveView.Id);
                        ret = intElems.Find(ele => ele.Id.Equals(lineElem.Id)) != null;
                        SchematicMoveUtils.DebugPrint(string.Format("ValidateConnection symbol locPoint check: {0}  {1} & {2}", ret, Id64, con.ConnectedPart.Id64));
                        return ret;
                    }
                }
            }


            if (elem != null) {
                ret = true;
                SchematicMoveUtils.DebugPrint(string.Format("ValidateConnection ok ({2}): {0} & {1}", Id64, con.ConnectedPart.Id64, elemList.Count));
            } else {
                ret = false;
                SchematicMoveUtils.DebugPrint(string.Format("ValidateConnection, connection not found ({2}): {0} & {1}", Id64, con.ConnectedPart.Id64, elemList.Count));
            }

            return ret;
        }

        /// <summary>
        /// Fails only for a line whose current direction is opposite, within 0.1, to the direction
        /// recorded at construction; symbols and elements without a line always pass.
        /// </summary>
        public bool ValidateDirection()
        {
            if (IsSymbol == false) {
                Line l = SchematicMoveUtils.GetLine(ApiElement);
                if (l != null) {
                    if (LineDirection != null && CRevGeomUtils.isOpposite(LineDirection, l.Direction, 0.1)) {
                        SchematicMoveUtils.DebugPrint("ValidateDirection failed (opposite)" + Id64.ToString());
                        return false;
                    }
                }

            }
            return true;
        }


        /// <summary>
        /// Moves each loose end that sits at a line end to the opposite end plus the stored vector,
        /// keeping the free end's length and direction. With vector (10,0,0) and the opposite end
        /// moved to (2,3,0), the free end becomes (12,3,0). Returns false if a new line cannot be
        /// created.
        /// </summary>
        public bool AdjustLooseEnds()
        {
            Line line = SchematicMoveUtils.GetLine(ApiElement, out LocationCurve lineLocCurve);
            if (line != null) {
                SchematicMoveUtils.DebugPrint(string.Format("AdjustLooseEnd/Loose ends: {0}, loose ends count {1}", Id64, LooseEnds.Count));
                foreach (SchematicConnection conn in LooseEnds) {
                    if (line != null && conn?.IsInLineEnd == true) {
                        int i = conn.LineEndIndex;
                        int j = conn.LineEndIndex == 0 ? 1 : 0;
                        XYZ lineEndPoint = line.GetEndPoint(j);
                        XYZ newLineEndPoint = lineEndPoint.Add(conn.ConnectionPointVector);
                        XYZ start = i == 0 ? newLineEndPoint : lineEndPoint;
                        XYZ end = i == 1 ? newLineEndPoint : lineEndPoint;
                        // The curve is replaced only when the new end points differ enough from
                        // the current line.
                        if (SchematicMoveUtils.LineUpdateNeeded(line, start, end)) {
                            Line newLine = SchematicMoveUtils.CreateNewLine(start, end);
                            if (newLine == null) {
                                SchematicMoveUtils.DebugPrint("AdjustLooseEnd/Loose end: Line creation failed");
                                return false;
                            }
                            lineLocCurve.Curve = newLine;
                        }
                    }

                }
            }
            return true;
        }

        public void SetAsReference(Line refLine)
        {
            if (IsSymbol) {
                // Only a symbol can become the moving reference. It does so when every connected
                // line is parallel to refLine, including when it has no connections, because
                // LinesAreParallel counts invalid parts and missing lines as parallel.
                IsMovingReference = !Connections.Exists(conn => !LinesAreParallel(conn, refLine));
            }
        }


        /// <summary>
        /// Pulls this line's ends and the ends of connected lines to their shared 2D intersection.
        /// Connected lines are changed one by one as they are found, and this line only once at the
        /// end, so a false return after a failed line creation can leave earlier neighbours already
        /// changed.
        /// </summary>
        public bool UpdateLineConnections()
        {
            Line line = SchematicMoveUtils.GetLine(this, out LocationCurve locCurve);
            if (line == null) {
                MTrace.WriteLine(MTrace.Error, "updateLineConnections failed. Line is null ");
                return false;
            }

            List<XYZ> pts = new List<XYZ>();
            pts.Add(line.GetEndPoint(0));
            pts.Add(line.GetEndPoint(1));
            List<bool> modified = new List<bool>();
            modified.Add(false);
            modified.Add(false);
            bool lineModified = false;

            foreach (SchematicConnection conn in Connections) {
                if (conn != null && SchematicMoveUtils.PartIsValid(conn.ConnectedPart)) {
                    SchematicPart conPart = conn.ConnectedPart;
                    int i = conn.LineEndIndex;

                    SchematicConnection conPartCon = conn.ConnectedPart.GetConnection(ElemID);
                    // Only line neighbours that hold an entry pointing back here are handled;
                    // symbol neighbours are handled by UpdateSymbolConnections.
                    if (conPartCon != null && !conPart.IsSymbol) {

                        int j = conPartCon.LineEndIndex;
                        Line conPartLine = SchematicMoveUtils.GetLine(conn.ConnectedPart, out LocationCurve conPartLocCurve);
                        bool movedWith = conPart.MoveStatus == SchematicMoveStatus.ScMove;

                        if (line != null && conPartLine != null) {
                            if (conn.IsInLineEnd || conPartCon.IsInLineEnd) {
                                SchematicMoveUtils.DebugPrint("UpdateLineConnections/End found " + Id64 + " endp: " + i + " and " + conn.ConnectedPart.Id64 + " endp: " + j);
                                // A neighbour moved together with this part (ScMove) is left as it
                                // is.
                                if (!movedWith) {
                                    XYZ interSectionPoint = CRevGeomUtils.intersectionPointIn2D(line, conPartLine);
                                    if (interSectionPoint != null) {


                                        SchematicMoveUtils.DebugPrint("UpdateLineConnections/IntersPoint " + interSectionPoint.X + " " + interSectionPoint.Y + " " + interSectionPoint.Z);

                                        // The neighbour's end j is set to the intersection at
                                        // once, when an update is needed.
                                        if (SchematicMoveUtils.CreateNewLineIfNeeded(conPartLine, j, interSectionPoint, out Line updatedLine)) {
                                            if (updatedLine == null) {
                                                SchematicMoveUtils.DebugPrint("UpdateLineConnections/Adjusted line: Line creation failed " + conn.ConnectedPart.Id64 + " to " + Id64);
                                                return false;
                                            }
                                            conPartLocCurve.Curve = updatedLine;
                                            SchematicMoveUtils.DebugPrint("UpdateLineConnections/Line updated " + conn.ConnectedPart.Id64 + " to " + Id64);
                                        }


                                        // A connection in the middle of the line updates only the
                                        // neighbour; this line's own end changes only for indexes
                                        // that IsLineEnd accepts.
                                        if (SchematicConnection.IsLineEnd(i)) {

                                            int opPointIndex = i == 0 ? 1 : 0;
                                            // Once an end has been moved, a later intersection
                                            // that lies closer to the opposite end is ignored, so
                                            // the longest result wins. For a line from (0,0) to
                                            // (10,0), an intersection at (12,0) stored for end 1
                                            // is kept over a later one at (11,0), since 11 < 12.
                                            if (modified[i] && interSectionPoint.DistanceTo(line.GetEndPoint(opPointIndex)) < pts[i].DistanceTo(line.GetEndPoint(opPointIndex))) {
                                                //distance check not ok
                                                SchematicMoveUtils.DebugPrint("UpdateLineConnections/End has been modified but another point resulting to shorter length was found (ignored) " + Id64 + " " + i + " and " + conn.ConnectedPart.Id64 + " " + j);
                                            } else if (SchematicMoveUtils.LineUpdateNeeded(line, i, interSectionPoint)) {
                                                pts[i] = interSectionPoint;
                                                modified[i] = true;
                                                lineModified = true;
                                                SchematicMoveUtils.DebugPrint("UpdateLineConnections/Line update needed, endp: " + i + " " + conn.ConnectedPart.Id64 + " to " + Id64);

                                            }

                                        }
                                    }
                                }

                            }

                        }
                    }

                }

            }

            // Both ends go into one new line, so two modified ends cause a single curve change.
            if (lineModified) {
                Line newLine = SchematicMoveUtils.CreateNewLine(pts[0], pts[1]);
                if (newLine == null) {
                    SchematicMoveUtils.DebugPrint("UpdateLineConnections/Moved line: Line creation failed " + Id64);
                    return false;
                }
                locCurve.Curve = newLine;
                SchematicMoveUtils.DebugPrint("UpdateLineConnections/Line updated " + Id64);

            }

            return true;
        }
        /// <summary>
        /// Handles only symbol connections whose IsInLineEnd equals isInLineEnd. A symbol at a line
        /// end pulls that end to the symbol's location plus the vector stored on the symbol's side.
        /// A moved symbol elsewhere on the line slides to its stored ratio along the line, unless
        /// the reference is parallel to X or Y or the symbol is the moving reference.
        /// </summary>
        public bool UpdateSymbolConnections(bool isRefParallelXOrY, bool isInLineEnd)
        {
            Line line = SchematicMoveUtils.GetLine(this, out LocationCurve lineLocCurve);
            if (line != null) {
                SchematicMoveUtils.DebugPrint("UpdateSymbolConnections/Handling symbols");
                foreach (SchematicConnection conn in Connections) {
                    if (conn.ConnectedPart.IsSymbol) {
                        bool symbolToHandle = isInLineEnd ? conn.IsInLineEnd : !conn.IsInLineEnd;


                        if (symbolToHandle) {
                            int i = conn.LineEndIndex;
                            SchematicPart symPart = conn.ConnectedPart;
                            SchematicConnection symPartCon = conn.ConnectedPart.GetConnection(ElemID);
                            if (symPartCon != null) {
                                LocationPoint symLocPoint = symPart.ApiElement.Location as LocationPoint;
                                if (conn.IsInLineEnd) {
                                    SchematicMoveUtils.DebugPrint("UpdateSymbolConnections/IsInLineEnd " + symPart.Id64);
                                    XYZ newPoint = symLocPoint?.Point?.Add(symPartCon.ConnectionPointVector);
                                    if (SchematicMoveUtils.CreateNewLineIfNeeded(line, i, newPoint, out Line newLine)) {
                                        if (newLine == null) {
                                            SchematicMoveUtils.DebugPrint("UpdateSymbolConnections/Symbol in line end: Line creation failed");
                                            return false;
                                        }
                                        lineLocCurve.Curve = newLine;
                                        // The line is read again after each change, so later
                                        // connections use the updated ends.
                                        line = SchematicMoveUtils.GetLine(this, out lineLocCurve);
                                    }
                                } else if (symPart.MoveStatus == SchematicMoveStatus.ScMove && !isRefParallelXOrY) {
                                    SchematicMoveUtils.DebugPrint("UpdateSymbolConnections/Moved symbols, on (not X/Y) line  " + symPart.Id64);
                                    if (symPart.IsMovingReference) {
                                        SchematicMoveUtils.DebugPrint("UpdateSymbolConnections: Moving reference skipped " + symPart.Id64);
                                    } else {
                                        int j = symPartCon.LineEndIndex;
                                        int k = symPartCon.LineEndIndex == 0 ? 1 : 0;
                                        // This is the point at the stored ratio from end j toward
                                        // end k. For ends (0,0,0) and (10,0,0), j = 0 and ratio
                                        // 0.3 give (3,0,0), so a symbol at (2,1,0) is moved by
                                        // (1,-1,0).
                                        XYZ change = line.GetEndPoint(j).Add(line.GetEndPoint(k).Subtract(line.GetEndPoint(j)).Multiply(symPartCon.LineRatioForSymbol));

                                        XYZ move = change.Subtract(symLocPoint.Point);
                                        ElementTransformUtils.MoveElement(OwnerDocument, symPart.ElemID, move);
                                        SchematicMoveUtils.DebugPrint("UpdateSymbolConnections/Moved Element " + symPart.Id64);

                                    }
                                }
                            }

                        }

                    }


                }
            }


            return true;
        }

        /// <summary>
        /// Invalid parts and missing lines return true, so they never stop a symbol from becoming
        /// the moving reference.
        /// </summary>
        private bool LinesAreParallel(SchematicConnection conn, Line refLine)
        {
            if (SchematicMoveUtils.PartIsValid(conn.ConnectedPart) == true) {
                Line L = SchematicMoveUtils.GetLine(conn.ConnectedPart);
                if (L != null && refLine != null) {
                    //Only X and Y are allowed (see how linesub works)
                    return CRevGeomUtils.areParallelWithRevitTolerance(L.Direction, refLine.Direction, 0.1);
                }
            }
            return true;
        }
    }
}
