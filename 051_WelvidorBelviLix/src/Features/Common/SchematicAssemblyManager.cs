/*
 * Previews a stored schematic assembly as temporary elements that follow the cursor, then places
 * them where the user clicks. PromptForInstallation hooks mouse and keyboard input, registers this
 * object with the model-point propagator, and blocks in a Revit point pick. While the pick is
 * pending, the first model point reaching OnNewModelPoint creates the dummy elements at that
 * point. Later points move those elements, and Space rotates them. The clicked point moves them a
 * last time, and InstallElements sorts their ids into the public installed lists. A creation error
 * is stored in ErrorMessage and ends the pick with Escape presses, so the pick's cancel handler
 * reports it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.View;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.Interop.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Welvidor.BelviLix.Features.Common
{
    public class SchematicAssemblyManager : IModelPointFollowUp
    {
        /// <summary>
        /// Passed unchanged to every createNewInstance call; this class never reads it itself.
        /// </summary>
        private readonly CRevSchematicInstallation interopPart;
        /// <summary>
        /// Source of the primary element and the attached elements to create; PromptForInstallation
        /// does nothing while it or its primary element is null.
        /// </summary>
        private readonly CRevSchematicAssembly assembly;
        private UIView activeUiView;
        private XYZ currentModelPoint;
        /// <summary>
        /// Wrapper of the created primary element; it is set only after a full creation succeeds,
        /// and MoveElements and rotation use it as their reference, so nothing moves while it is
        /// null.
        /// </summary>
        private CRevElement currentElement;
        /// <summary>
        /// Offset of the primary element from the placement point, taken from the assembly data;
        /// the move vector and the rotation axis both use it.
        /// </summary>
        private XYZ currentElementOffset;
        /// <summary>
        /// Elements created for the preview, paired with their installation type so InstallElements
        /// can sort them later; dummyElementIds holds the same ids for the bulk move and rotate
        /// calls.
        /// </summary>
        private List<Tuple<ElementId, AssemInstallationTypeEnum>> dummyElements;
        private List<ElementId> dummyElementIds;
        private List<Family> lineFamilies;

        /// <summary>
        /// Builds the manager from an assembly id. The chained constructor stores a null assembly
        /// and loads the line families, then this body reads the assembly from the active document.
        /// </summary>
        public SchematicAssemblyManager(UIApplication uiApp, int assemblyId, CRevSchematicInstallation interOp)
            : this(uiApp, null, interOp)
        {
            assembly = CRevSchematicAssembly.getAssembly(uiApp.ActiveUIDocument.Document, assemblyId);
            showCreationError = true;
        }

        /// <summary>
        /// Limits the "some parts could not be created" message to one showing per manager, because
        /// creation can run again on later cursor moves.
        /// </summary>
        private bool showCreationError = true;

        /// <summary>
        /// Rejects a null or invalid UIApplication, creates every list empty, and loads the line
        /// families once, so they are ready before any dummy element is created.
        /// </summary>
        public SchematicAssemblyManager(UIApplication uiApp, CRevSchematicAssembly assembly, CRevSchematicInstallation interOp)
        {
            if (uiApp == null)
            {
                throw new ArgumentNullException(nameof(uiApp));
            }
            else if (!uiApp.IsValidObject)
            {
                throw new InvalidOperationException("UI Application is not valid.");
            }

            UiApplication = uiApp;
            interopPart = interOp;
            dummyElements = new List<Tuple<ElementId, AssemInstallationTypeEnum>>();
            dummyElementIds = new List<ElementId>();
            this.assembly = assembly;

            dummyElementIds = new List<ElementId>();
            AllInstalledIds = new List<ElementId>();
            InstalledMCLineIds = new List<ElementId>();
            InstalledSymbolIds = new List<ElementId>();
            lineFamilies = new List<Family>();
            GetLineFamilies();
        }

        public UIApplication UiApplication { get; private set; }
        public UIDocument UiDocument => UiApplication.ActiveUIDocument;
        public Autodesk.Revit.DB.Document Document => UiApplication.ActiveUIDocument.Document;
        public List<ElementId> InstalledMCLineIds { get; private set; }
        public List<ElementId> InstalledSymbolIds { get; private set; }
        public List<ElementId> AllInstalledIds { get; private set; }
        public string ErrorMessage { get; private set; }

        public Autodesk.Revit.DB.View View => UiDocument.ActiveView;
        /// <summary>
        /// Returns the cached UIView while it still belongs to the active view, and otherwise
        /// builds and caches a new one for the current active view.
        /// </summary>
        public UIView UIView
        {
            get
            {
                if (activeUiView != null && activeUiView.ViewId == UiDocument.ActiveView.Id)
                {
                    return activeUiView;
                }

                CRevView crView = new CRevView(UiDocument.ActiveView);
                activeUiView = crView.uiView(UiDocument);
                return activeUiView;
            }
        }

        /// <summary>
        /// Returns false when there is no assembly data, when the pick is cancelled or when it
        /// fails. It returns true after a completed pick, whose elements it then installs.
        /// </summary>
        public bool PromptForInstallation()
        {
            using (MTraceFunc tf = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                if (assembly == null || assembly.primaryElement == null)
                {
                    MTrace.WriteLine(MTrace.Error, "No assembly data available. Exit");
                    return false;
                }

                // Only the per-type lists are reset, so AllInstalledIds keeps growing across calls
                // on the same manager.
                InstalledMCLineIds.Clear();
                InstalledSymbolIds.Clear();

                // Clearing currentElement stops any move until new dummy elements exist.
                currentModelPoint = null;
                currentElement = null;
                XYZ pickPoint = null;
                Func<string, bool> onKeyCallback = new Func<string, bool>(OnKeyPressed);

                MTrace.WriteLine(MTrace.Note, "Start: Listen to moves and installation point");
                using (MagiThreadHook kmhook = new MagiThreadHook())
                using (MagiMouseReact mmReact = MagiMouseReact.start(ModelCoordinatePropagator.Default, kmhook, MouseReactType.MouseMove))
                {
                    using (MagiKeyReact mkReact = MagiKeyReact.start(KeyReactType.KeyUp, onKeyCallback, false, kmhook))
                    {
                        // Asks the mouse react for one update at the start, and registers this
                        // object with the same propagator the mouse react uses.
                        mmReact.forceUpdateOnce = true;
                        ModelCoordinatePropagator.Default.Register(this, null);
                        mkReact.acceptableKeys = new List<Keys>() { Keys.Space, Keys.Escape };

                        // It is not possible to get the clicked point in the same level as the MagiMouseReact is created
                        // Thus we need to ask the point in here again even though the click event is handled
                        // by the react object
                        try
                        {
                            // Blocks until the user clicks or the pick is cancelled; model points
                            // and key presses are handled meanwhile by OnNewModelPoint and
                            // OnKeyPressed.
                            pickPoint = UiDocument.Selection.PickPoint(CRevString.localStr(66286, "Select the installation location"));
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                        {
                            // CreateDummyAssemblyElements fills ErrorMessage before sending
                            // Escape, so a set message separates a creation failure from a
                            // cancellation by the user.
                            if (string.IsNullOrEmpty(ErrorMessage))
                            {
                                MTrace.WriteLine(MTrace.Note, "Installation cancelled");
                            }
                            else
                            {
                                CRevUIUtils.errMsg(CommonTxtId.CTI_NULL, ErrorMessage);
                                MTrace.WriteLine(MTrace.Note, "Installation failed");
                            }
                            return false;
                        }
                        catch (Exception ex)
                        {
                            MTrace.WriteLine(MTrace.Error, "PromptForInstallation/Installation failed, exception: " + ex.Message);
                            return false;
                        }
                        finally
                        {
                            // Runs on success, on cancellation and on failure alike, so later
                            // model points never reach this object.
                            ModelCoordinatePropagator.Default.UnRegister(this);
                        }
                    }
                }

                // The dummy elements are moved to the clicked point and sorted into the installed
                // lists.
                if (pickPoint != null)
                {
                    InstallElements(pickPoint);
                }
                MTrace.WriteLine(MTrace.Note, "Finished: Installation and move listening done");
            }
            return true;
        }

        /// <summary>
        /// The first non-null point after the dummy list empties only creates elements at that
        /// point. Later points move them, provided creation has set currentElement.
        /// </summary>
        public void OnNewModelPoint(XYZ p)
        {
            currentModelPoint = p;
            if (currentModelPoint != null)
            {
                // InitInstallation returns true even when creation fails, so that point moves
                // nothing; if the primary element was not created, the dummy list stays empty and
                // the next point tries again.
                if (InitInstallation() == true)
                {
                    return;
                }

                if (currentElement != null)
                {
                    MoveElements(currentModelPoint);
                }
            }
        }

        /// <summary>
        /// Comparison for sorting assembly elements by installation type: the difference of the two
        /// enum values is negative when item1 sorts first, zero when equal and positive otherwise.
        /// </summary>
        private static int CompareByInstallationOrder(CRevAssemblyElement item1, CRevAssemblyElement item2)
        {
            return (int)item1.installationType - (int)item2.installationType;
        }

        /// <summary>
        /// Creation runs only while no dummy element ids exist. The return value tells the caller
        /// that this point was used for creation, whether or not creation succeeded.
        /// </summary>
        private bool InitInstallation()
        {
            if (dummyElementIds == null || dummyElementIds.Count < 1)
            {
                if (dummyElementIds == null)
                {
                    dummyElementIds = new List<ElementId>();
                }

                if (dummyElements == null)
                {
                    dummyElements = new List<Tuple<ElementId, AssemInstallationTypeEnum>>();
                }
                MTrace.WriteLine(MTrace.Note, "Start: Creating dummy elements");
                if (CreateDummyAssemblyElements(currentModelPoint))
                {
                    MTrace.WriteLine(MTrace.Note, "Finished: Creating dummy elements, OK");
                }
                else
                {
                    MTrace.WriteLine(MTrace.Error, "Installation failed, Elements could not be created.");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves every dummy element by point − (primary location − offset), which puts the
        /// primary's location point at point + offset. Example: location (5,0,0), offset (1,0,0),
        /// point (10,0,0) gives a vector of (6,0,0), and the location becomes (11,0,0).
        /// </summary>
        private bool MoveElements(XYZ point)
        {
            Autodesk.Revit.DB.Document doc = UiApplication.ActiveUIDocument.Document;
            XYZ moveVector = point.Subtract(currentElement.locationPoint.Subtract(currentElementOffset));
            SchematicMoveUtils.DebugPrint("MoveElements/MoveVector " + moveVector.X + " " + moveVector.Y + " " + moveVector.Z);
            if (dummyElementIds != null && dummyElementIds.Count > 0)
            {
                try
                {
                    // The custom transaction runs in silent mode; an exception from the move is
                    // only traced.
                    using (CRevCustomTransaction transa = new CRevCustomTransaction(new CRevResolveError(), Document, "Move"))
                    {
                        transa.silentMode = true;
                        transa.Start();
                        ElementTransformUtils.MoveElements(doc, dummyElementIds, moveVector);
                        transa.Commit();
                    }
                    SchematicMoveUtils.DebugPrint("MoveElements/Lines moved " + dummyElementIds.Count);
                }
                catch (Exception ex)
                {
                    MTrace.WriteLine(MTrace.Note, "MoveElements failed, exception: " + ex.Message);
                }
                // True means dummy elements were present, not that the move succeeded; false means
                // there was nothing to move.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called once after the pick. The final move is followed by moving the ids from the dummy
        /// lists into the installed lists, with no further change to the model.
        /// </summary>
        private void InstallElements(XYZ pickPoint)
        {
            using (MTraceFunc tf = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                MoveElements(pickPoint);
                MTrace.WriteLine(MTrace.Note, "Installed elements moved to the final selected place");

                if (dummyElements != null)
                {
                    foreach (var item in dummyElements)
                    {
                        AddToElemList(item.Item1, item.Item2, false);
                    }

                }

                if (dummyElementIds != null)
                {
                    dummyElementIds.Clear();
                }

                if (dummyElements != null)
                {
                    dummyElements.Clear();
                }

                // With both dummy lists emptied and currentElement cleared, a later model point
                // would start a new creation rather than move these elements.
                currentElement = null;
                MTrace.WriteLine(MTrace.Note, "Dummy lists cleared");
            }
        }

        /// <summary>
        /// Collects the line families for wire, pipe and duct drawing and passes them to every
        /// element creation; an error message is shown only when all three lookups return nothing.
        /// </summary>
        private void GetLineFamilies()
        {
            if (lineFamilies == null)
            {
                lineFamilies = new List<Family>();
            }

            lineFamilies.AddRange(SchematicInstallation.GetLineFamilies(UiDocument.Application, Command.CommandId.SchematicWireDrawing, true));
            lineFamilies.AddRange(SchematicInstallation.GetLineFamilies(UiDocument.Application, Command.CommandId.SchematicPipeDrawing, true));
            lineFamilies.AddRange(SchematicInstallation.GetLineFamilies(UiDocument.Application, Command.CommandId.SchematicDuctDrawing, true));
            if (lineFamilies.Count < 1)
            {
                CRevUIUtils.errMsg(62326, "Line families could not be loaded");
            }
        }

        /// <summary>
        /// Creates the primary element and then each attached element at installPoint, recording
        /// each one as a dummy element. An error text from any creation aborts with two Escape
        /// presses, and this ends the pending pick. Failures without error text for attached
        /// elements are counted and reported only once.
        /// </summary>
        private bool CreateDummyAssemblyElements(XYZ installPoint)
        {
            CRevAssemblyElement primEl = assembly.primaryElement;
            MTrace.WriteLine(MTrace.Note, "Start: CreateDummyAssemblyElements");

            // One error string is shared by reference across all createNewInstance calls and is
            // not reset between them.
            string error = string.Empty;
            // primary
            Element primElem = primEl.createNewInstance(UiDocument, installPoint, interopPart, lineFamilies, ref error);

            if (primElem != null && primElem.IsValidObject == true)
            {
                AddToElemList(primElem.Id, primEl.installationType, true);
            }
            else if (!string.IsNullOrEmpty(error))
            {
                this.ErrorMessage = error;
                // Storing the message before the Escape presses lets the cancel branch in
                // PromptForInstallation show it instead of treating the exit as a user
                // cancellation.
                CRevUtil.sendEscToRevit();
                CRevUtil.sendEscToRevit();
                return false;
            }
            else
            {
                return false;
            }
            // Only a valid primary element gets here.
            CRevElement crElem = new CRevElement(primElem);
            // Offset read from the assembly's primary entry, used by MoveElements and by rotation.
            currentElementOffset = primEl.offset.xyz();

            if (crElem == null)
            {
                return false;
            }

            // attached
            int problemCount = 0;
            // Attached elements are created at the same installPoint as the primary element.
            foreach (var item in assembly.elements)
            {
                Element newSym = item.createNewInstance(UiDocument, installPoint, interopPart, lineFamilies, ref error);
                if (newSym != null && newSym.IsValidObject == true)
                {
                    AddToElemList(newSym.Id, item.installationType, true);
                }
                else
                {
                    if (!string.IsNullOrEmpty(error))
                    {
                        this.ErrorMessage = error;
                        CRevUtil.sendEscToRevit();
                        CRevUtil.sendEscToRevit();
                        return false;
                    }
                    else
                    {
                        problemCount++;
                    }
                }
            }
            if (problemCount > 0 && showCreationError)
            {
                CRevUIUtils.errMsg(66287, "Some of the parts could not be created.");
                showCreationError = false;
            }

            // Bring the primary element to front, so that "secondary" elements,
            // like lines, will be attached from the primary element.
            using (Transaction transa = new Transaction(this.Document, "Bring to front"))
            {
                MTrace.WriteLine(MTrace.Note, "Start: Bring to front");
                transa.Start();
                DetailElementOrderUtils.BringToFront(Document, View, primElem.Id);
                transa.Commit();
            }

            // Set last, so an early return leaves it null and MoveElements is never reached for a
            // partial creation.
            currentElement = crElem;

            MTrace.WriteLine(MTrace.Note, "Finished: CreateDummyAssemblyElements");
            return true;
        }

        /// <summary>
        /// With addToDummyList true, the id goes only into both dummy lists. Otherwise a line goes
        /// to InstalledMCLineIds, a symbol goes to InstalledSymbolIds, any other type goes to
        /// neither, and every id goes to AllInstalledIds.
        /// </summary>
        private void AddToElemList(ElementId elemId, AssemInstallationTypeEnum installationType, bool addToDummyList)
        {
            if (addToDummyList)
            {
                this.dummyElements.Add(Tuple.Create(elemId, installationType));
                dummyElementIds.Add(elemId);
                return;
            }

            switch (installationType)
            {
                case AssemInstallationTypeEnum.InstallTypeLine:
                    InstalledMCLineIds.Add(elemId);
                    break;
                case AssemInstallationTypeEnum.InstallTypeSymbol:
                    InstalledSymbolIds.Add(elemId);
                    break;
            }
            AllInstalledIds.Add(elemId);
        }

        /// <summary>
        /// Space rotates the preview elements by 90° about a vertical axis and returns true. Escape
        /// sends two Escape presses to Revit and returns false, as do all other keys. Key names are
        /// compared in the Keys enum's name format, such as "Space".
        /// </summary>
        private bool OnKeyPressed(string key)
        {
            if (key.Equals(Keys.Space.ToString("G")))
            {
                using (Transaction transa = new Transaction(this.Document, "Rotate elements"))
                {
                    MTrace.WriteLine(MTrace.Note, "Start: Rotating elements");
                    transa.Start();
                    // When there are no dummy elements the transaction is disposed without Commit,
                    // so Revit rolls it back and nothing rotates.
                    if (currentElement != null && dummyElementIds != null && dummyElementIds.Count > 0)
                    {
                        var loc = this.currentElement.locationPoint.Add(currentElementOffset);
                        // The vertical unit-length axis passes through the primary's location
                        // point plus the offset.
                        Line axis = Line.CreateBound(loc, loc.Add(XYZ.BasisZ.Multiply(1)));
                        ElementTransformUtils.RotateElements(Document, dummyElementIds, axis, Math.PI / 2);
                        transa.Commit();
                    }
                }
                UiDocument.RefreshActiveView();
                return true;
            }
            else if (key.Equals(Keys.Escape.ToString("G")))
            {
                CRevUtil.sendEscToRevit();
                CRevUtil.sendEscToRevit();
            }
            return false;
        }
    }
}
