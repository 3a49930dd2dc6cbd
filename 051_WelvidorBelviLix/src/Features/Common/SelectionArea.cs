/*
 * Lets the user create or edit a mass family instance that marks out a selection area, driven by a
 * dialog whose chosen operation decides the next step. Do() takes an optional preselected mass
 * instance, then queues a task that shows the dialog. Defining an area posts Revit's Model Line
 * command. An updater records the lines added, and the next Idling pass collects them into
 * draftElements, arranges them into closed Loops, and calls Do() again so the dialog reopens.
 * Saving builds a new mass family from Loops, or rebuilds and reloads the edited instance's
 * family, and then writes the code, description, coverage and pick type parameters onto the
 * instance.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.FamilyDocument;
using Welvidor.RevitAPI.Geometry;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using GenericTask = Welvidor.RevitAPI.Communication.GenericTask<int>;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// One instance keeps its state across repeated dialog openings, because Do() and OnIdling
    /// re-queue work on the same object: the view model, the drawn draft elements, the arranged
    /// loops and the idle flag all survive between rounds.
    /// </summary>
    public class SelectionArea : GuiFeatureImplementationBase
    {
        /// <summary>
        /// These two parameter names are written by both the create and the edit paths and read
        /// back in FetchValuesFromEditableArea; unlike the coverage and pick type names below, they
        /// are public and static.
        /// </summary>
        public static readonly string ParamNameCode = "SA_Code";
        public static readonly string ParamNameDescription = "SA_Description";

        /// <summary>
        /// Both enums are stored on the instance as their ToString() text; when read back, any text
        /// other than "Partly" or "Geometry" maps to Fully or InstallationPoint.
        /// </summary>
        public enum CoverageId {Fully, Partly};
        public enum PickTypeId {InstallationPoint, Geometry};

        /// <summary>
        /// Static, so the identifier is generated once when the type is initialised and shared by
        /// every SelectionArea instance in the session.
        /// </summary>
        private static readonly string VmIdentifier = Guid.NewGuid().ToString();
        override public string MainVMIdentifier => VmIdentifier;

        private readonly SelectionAreaVM viewModel;
        private readonly CRevUpdater updater;
        /// <summary>
        /// A fixed id lets DefineSelectionArea check with UpdaterRegistry whether the updater is
        /// already registered, so it is not registered a second time on later rounds.
        /// </summary>
        private readonly Guid updaterGuid = new Guid("A0A685C6-6600-49CB-B4B6-182BEB9787B0");
        private readonly string paramNameCoverage = "SA_Coverage";
        private readonly string paramNamePickType = "SA_PickType";

        /// <summary>
        /// Set to true again each time the Model Line command is posted, so that OnIdling ignores
        /// exactly one Idling event before it collects the drawn lines.
        /// </summary>
        private bool skipFirstIdle = true;
        /// <summary>
        /// Holds the model lines the user drew, or the lines rebuilt from an existing area's
        /// geometry; RemoveDraftElements deletes them from the document and empties the list.
        /// </summary>
        private readonly List<Element> draftElements = new ();

        public SelectionArea(UIApplication uiApp) : base(uiApp)
        {
            viewModel = new SelectionAreaVM(Document);
            updater = new CRevUpdater(new UpdaterId(UiApplication.ActiveAddInId, updaterGuid));
            Loops = new List<List<ModelCurve>>();
        }

        public FamilyInstance EditableArea
        {
            get => viewModel.EditableArea;
            set => viewModel.EditableArea = value;
        }

        /// <summary>
        /// Examples: Code "A1" with Description "Hall" gives "A1 - Hall"; Code "A1" with a blank
        /// description gives "A1". A blank code gives a new GUID string on every read, so two
        /// separate reads return different names.
        /// </summary>
        public string FamilyName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(viewModel.Code))
                    return Guid.NewGuid().ToString();
                if (string.IsNullOrWhiteSpace(viewModel.Description))
                    return viewModel.Code;
                else 
                    return viewModel.Code + " - " + viewModel.Description;
            }
        }

        /// <summary>
        /// Set only by PickSectionBox; when the pick is cancelled with Esc it is reset to null.
        /// </summary>
        public Element SectionBox { get; set; }
        /// <summary>
        /// Filled by ArrangeElements with one list per closed loop, in chaining order. Bounded
        /// loops come first, then one single-curve loop for each full circle or ellipse.
        /// Mass.Create takes these lists as the profile.
        /// </summary>
        public List<List<ModelCurve>> Loops { get; private set; }

        /// <summary>
        /// Entry point, also re-entered after idle processing and after the pick operations. A
        /// preselection of exactly one mass family instance switches to edit mode and loads its
        /// values; otherwise EditableArea keeps whatever value it had before. The dialog itself
        /// runs later, from the queued task. The method always returns true.
        /// </summary>
        public override bool Do()
        {
            using (new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                List<Element> selectedElements = UiDocument.Selection?.SelectionElements(Document);

                if (selectedElements != null && selectedElements.Count == 1)
                {
                    FamilyInstance editableArea = selectedElements[0] as FamilyInstance;
                    // The category check compares element ids against the document's OST_Mass
                    // category, so only mass instances are accepted for editing.
                    if (editableArea != null && editableArea.Category.Id == Category.GetCategory(Document, BuiltInCategory.OST_Mass).Id)
                    {
                        EditableArea = editableArea;
                        FetchValuesFromEditableArea();
                    }
                }

                // The method group resolves to the private Do(UIDocument, int) overload, which the
                // task manager calls with the argument 0.
                GenericTask task = new GenericTask(0, Do);
                RALBERENInteropModule.activeAddIn.taskManager.ExecuteTask(task);
            }
            return true;
        }

        /// <summary>
        /// Task callback; the document and the integer argument are not used, and the dialog works
        /// on the feature's own Document and view model.
        /// </summary>
        private void Do(UIDocument uiDoc, int a)
        {
            ShowDialogAndDoActions();
        }

        private void OnIdling(object sender, IdlingEventArgs eArgs)
        {
            // This method is called first time when command is started to serve
            // Do not do anything on first call. Let Revit to draw model lines
            // because this method is called just after Revit is started to draw lines.
            if (sender is UIApplication app)
            {
                // From the second Idling event on, the handler is detached and the updater
                // unregistered before any processing, so the lines are collected only once per
                // define round.
                if (!skipFirstIdle)
                {
                    // The id list is taken from the updater before the updater is unregistered and
                    // its triggers are removed.
                    List<ElementId> elementIds = updater.addedElementIds;
                    app.Idling -= OnIdling;
                    updater.unRegisterUpdater();
                    updater.removeAllTriggers();
                    try
                    {
                        draftElements.Clear();
                        if (elementIds != null && elementIds.Count > 0)
                        {
                            foreach (Element elem in elementIds.Select(elemId => app.ActiveUIDocument.Document.GetElement(elemId)))
                                draftElements.Add(elem);
                        }
                        MTrace.WriteLine(MTrace.Note, "Define selection area: User has drawn " + draftElements.Count + " elements");
                        // An open transaction is needed because ArrangeElements may reverse model
                        // curves with SetGeometryCurve, which changes the document.
                        using (Transaction trx = new(Document, "Arrange model lines"))
                        {
                            trx.Start();
                            ValidateDraftElements();
                            trx.Commit();
                            MTrace.WriteLine(MTrace.Note, "Define selection area: Validation ended successfully with " + draftElements.Count + " elements");
                        }
                    }
                    catch (Exception e)
                    {
                        MTrace.WriteLine(MTrace.Warning, "Define selection area: Exception occurred: " + e.Message);
                    }
                    finally
                    {
                        // The finally block reopens the dialog through Do() even when collecting
                        // or validating the lines threw, so the command always returns to the
                        // dialog.
                        Do();
                    }
                }
                skipFirstIdle = false;
            }
        }

        /// <summary>
        /// Chains bounded curves end to start into closed loops and reverses any curve that meets
        /// the chain at its end point, so every loop runs in one direction. Returns false as soon
        /// as a chain cannot be closed, leaving Loops partly filled. Otherwise it returns whether
        /// every curve ended up in a loop, and stores that result in viewModel.ValidArea.
        /// </summary>
        private bool ArrangeElements(ModelCurve startModelCurve, List<ModelCurve> modelCurves)
        {
            // With no bounded and no cyclic curve, the method returns without touching Loops or
            // ValidArea: true if the list has items, false if it is empty.
            if (!modelCurves.Exists(c => c.GeometryCurve.IsBound || c.GeometryCurve.IsCyclic))
            {
                return modelCurves.Count > 0;
            }

            // Every appended curve resets k to 0, so changedCount caps the total number of
            // appended curves at 1000 and ends the scan after that.
            int changedCount = 0;
            List<ModelCurve> foundElements = new List<ModelCurve>();
            Loops.Clear();

            // Only unbounded cyclic curves, meaning full circles or ellipses, become loops of
            // their own. Bounded arcs go to boundeds and are chained like lines.
            List<ModelCurve> cyclics = modelCurves.Where(c => c.GeometryCurve.IsCyclic && !c.GeometryCurve.IsBound).ToList();
            List<ModelCurve> boundeds = modelCurves.Where(c => c.GeometryCurve.IsBound).ToList();

            // startModelCurve is dereferenced here. The guard above returns early when the list
            // has no bounded or cyclic curve, and callers take the start curve from the same draft
            // elements.
            ModelCurve firstElement = startModelCurve.GeometryCurve.IsBound ? startModelCurve : null;
            if (firstElement == null && boundeds.Count > 0)
            {
                firstElement = boundeds.First();
            }

            List<ModelCurve> foundLoop = new List<ModelCurve>();
            int firstEndPointIndex = 0;

            if (firstElement is not null)
            {
                XYZ firstEndPoint = firstElement.GeometryCurve.GetEndPoint(0);
                XYZ secondEndPoint = firstElement.GeometryCurve.GetEndPoint(1);

                // The endpoint nearer the origin becomes the loop start. Example: endpoints
                // (5,0,0) and (1,0,0) give index 1, so the start is (1,0,0) and the open end is
                // (5,0,0). The first curve itself is never reversed.
                if (secondEndPoint.DistanceTo(XYZ.Zero) < firstEndPoint.DistanceTo(XYZ.Zero))
                {
                    firstEndPointIndex = 1;
                }

                XYZ startingPoint = firstEndPointIndex == 0 ? firstEndPoint : secondEndPoint;
                XYZ endPoint = firstEndPointIndex == 0 ? secondEndPoint : firstEndPoint;
                foundLoop.Add(firstElement);

                // k is reset to 0 after every append, so the outer loop keeps rescanning while
                // curves are still being added. It only advances when a pass finds no match and
                // the current loop is closed.
                for (int k = 0; k < boundeds.Count; k++)
                {
                    if (changedCount >= 1000)
                        break;

                    int i;
                    for (i = 0; i < boundeds.Count; i++)
                    {
                        ModelCurve compareTarget = boundeds[i];

                        // Curves already used in the current loop or in an earlier closed loop are
                        // skipped.
                        if (foundLoop.Contains(compareTarget) || foundElements.Contains(compareTarget)) continue;
                        
                        XYZ compareStart = compareTarget.GeometryCurve.GetEndPoint(0);
                        XYZ compareEnd = compareTarget.GeometryCurve.GetEndPoint(1);

                        // Matching uses IsAlmostEqualTo tolerance. Example: the chain ends at
                        // (5,0,0) and a curve runs from (5,5,0) to (5,0,0); it matches at its end,
                        // the chain end moves to (5,5,0), and the curve is reversed to run from
                        // (5,0,0) to (5,5,0).
                        if (endPoint.IsAlmostEqualTo(compareStart))
                        {
                            endPoint = compareEnd;
                            foundLoop.Add(compareTarget);
                            k = 0;
                            changedCount++;
                            break;
                        }
                        else if (endPoint.IsAlmostEqualTo(compareEnd))
                        {
                            endPoint = compareStart;
                            foundLoop.Add(compareTarget);
                            k = 0;
                            changedCount++;
                            // The reversal is written into the document, which is why both callers
                            // run this method inside an open transaction.
                            compareTarget.SetGeometryCurve(compareTarget.GeometryCurve.CreateReversed(), true);
                            break;
                        }
                    }

                    // The inner scan reached the end without a match, so the current chain cannot
                    // grow any more.
                    if (i >= boundeds.Count)
                    {
                        XYZ lastPoint = endPoint;

                        // The chain must end where it started. Otherwise the whole arrangement is
                        // rejected and ValidArea is left unchanged.
                        if (!(startingPoint - lastPoint).IsZeroLength())
                        {
                            // First and last point are not same ==> Not closed loop.
                            MTrace.WriteLine(MTrace.Note, "First point is not same as last point. Area is open. Should be closed to able create mass.");
                            return false;
                        }

                        Loops.Add(foundLoop);
                        foundElements.AddRange(foundLoop);

                        // All bounded curves are in closed loops, so the scan stops and the cyclic
                        // curves are added below.
                        if (foundElements.Count() == boundeds.Count)
                        {
                            break;
                        }

                        // At this point fewer curves have been found than exist, so an unused
                        // curve remains. The new loop starts from that curve's own endpoint 0; the
                        // nearest-to-origin rule is not applied here.
                        ModelCurve anotherElement = boundeds.First(c => !foundElements.Contains(c));
                        if (anotherElement is null)
                        {
                            break;
                        }

                        foundLoop = new List<ModelCurve> { anotherElement };
                        startingPoint = anotherElement.GeometryCurve.GetEndPoint(0);
                        endPoint = anotherElement.GeometryCurve.GetEndPoint(1);
                    }
                }
            }

            foreach (ModelCurve cyclic in cyclics)
            {
                foundLoop = new List<ModelCurve> { cyclic };
                Loops.Add(foundLoop);
                foundElements.AddRange(foundLoop);
            }

            // True only when the number of curves placed in loops equals the number of bounded
            // plus cyclic curves, that is, when every qualifying curve was used.
            viewModel.ValidArea = foundElements.Count() == boundeds.Count + cyclics.Count;

            return viewModel.ValidArea;
        }

        /// <summary>
        /// Chooses the edit path when an area instance is being edited, and the create path
        /// otherwise. PickSelectionArea sets EditableArea to null on cancel, so a cancelled pick
        /// leads to creating a new area.
        /// </summary>
        private bool CreateMass()
        {
            using (new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                CRevFailureEventHandler _ = new(Application, true);

                if (EditableArea != null)
                {
                    return CreateMassAccordingToSelectionArea();
                }
                return CreateMassAccordingToDefinedArea();
            }
        }

        /// <summary>
        /// The create path needs drawn drafts: it opens the template family, builds the form from
        /// Loops, and then loads the family and places an instance in the project.
        /// </summary>
        private bool CreateMassAccordingToDefinedArea()
        {
            // The pattern is true for both a null list and an empty one.
            if (draftElements?.Count is null or <= 0)
            {
                MTrace.WriteLine(MTrace.Note, "Defined Selection area is invalid. Can not create selection area / mass element");
                CRevUIUtils.errMsg(73011, "Selection area creation failed.");
                return false;
            }

            // Open family file to insert "Mass"
            string familyDocumentPath = Path.Combine(CRevAppUtils.contentFolder(), @"Design") + @"\MC Selection Area Template.rft";
            Document revitFamilyDocument = Application.OpenDocumentFile(familyDocumentPath);
            if (revitFamilyDocument is null)
            {
                MTrace.WriteLine(MTraceLevel.Error, "Can not open Mass family template from " + familyDocumentPath);
                CRevUIUtils.errMsg(73002, "Mass Family Template file is missing. Couldn't open template file.");
                return false;
            }

            // Create new family document
            revitFamilyDocument = CreateMassFamily(revitFamilyDocument);
            // CreateMassFamily returns the document even when Mass.Create reported failure and the
            // transaction was rolled back, so IsModified is what separates the failed build from
            // the successful one.
            if (revitFamilyDocument is null || !revitFamilyDocument.IsModified)
            {
                MTrace.WriteLine(MTraceLevel.Warning, "Couldn't create Mass Family document " + revitFamilyDocument?.PathName);
                CRevUIUtils.errMsg(73003, "Couldn't create Mass Family document.");
                return false;
            }
            // Insert family to actual revit instance
            return CreateMassFamilyInstance(revitFamilyDocument);
        }

        /// <summary>
        /// Edit path. When RecreationIsNeeded is true, the family is rebuilt: either from newly
        /// drawn valid drafts or from the instance's own regenerated outline. The form is then
        /// replaced, the family reloaded, and an offset computed. Renaming and parameter writes
        /// happen in every case, in a separate project transaction.
        /// </summary>
        private bool CreateMassAccordingToSelectionArea()
        {
            try
            {
                // t stays the identity unless the instance has a point location, and it is only
                // applied when a new family was loaded.
                Transform t = Transform.Identity;
                Family newFamily = null;

                if (EditableArea is null)
                {
                    MTrace.WriteLine(MTraceLevel.Error, "Can not change old selection area because old selection area is missing.");
                    CRevUIUtils.errMsg(CommonTxtId.None, CRevString.localStr(73004, "Can not change old selection area: ") + "null");
                    return false;
                }

                if (RecreationIsNeeded())
                {
                    // Without a valid new drawing, the existing bottom faces are turned into draft
                    // lines at the new height. This also refills Loops for Mass.Create below.
                    if ((draftElements is null || draftElements.Count == 0 || !viewModel.ValidArea))
                    {
                        using (Transaction trx = new(Document, "Edit selection area"))
                        {
                            trx.Start();
                            ConvertOldSelectionAreaToDraftElements();
                            trx.Commit();
                        }
                    }

                    if (EditableArea.Location is LocationPoint location)
                    {
                        XYZ StartingPoint = GetStartingPoint();
                        // Example: starting point (10,5,3) and location (8,5,0) give t = (2,0,3)
                        // when the outline was regenerated. With new drafts, Z is instead the
                        // height position minus the location's Z.
                        if (draftElements is null || draftElements.Count == 0 || !viewModel.ValidArea)
                        {
                            t.Origin = StartingPoint - location.Point;
                        }
                        else
                        {
                            t.Origin = new XYZ(StartingPoint.X - location.Point.X, StartingPoint.Y - location.Point.Y, GetHeightPosition() - location.Point.Z);
                        }
                    }

                    // EditFamily returns a separate family document. Its existing Form elements
                    // are deleted so that only the newly created form remains in the family.
                    Document familyDocument = Document.EditFamily(EditableArea.Symbol.Family);
                    if (familyDocument is not null && familyDocument.IsFamilyDocument)
                    {
                        using (Transaction transaction = new(familyDocument, "Updating mass family"))
                        {
                            transaction.Start();
                            // Delete Form
                            List<Element> forms = ElementIter.Elements(familyDocument, typeof(Form));
                            familyDocument.Delete(forms.Select(f => f.Id).ToList());
                            try
                            {
                                // The same height, Loops and starting point used when creating an
                                // area, so an edited area is rebuilt the same way a new one is.
                                if (!Mass.Create(familyDocument, viewModel.CalculateHeight(), Loops, GetStartingPoint()))
                                {
                                    MTrace.WriteLine(MTraceLevel.Info, "Selection area (Mass) family updating failed. No content added for family. Transaction will be rolled back");
                                    familyDocument.Close(false);
                                    transaction.RollBack();
                                    return false;
                                }
                            }
                            catch (Exception e)
                            {
                                MTrace.WriteLine(MTraceLevel.Info, "Selection area (Mass) family can not be created: " + e.Message);
                                CRevUIUtils.errMsg(73001, "Can not define selection area. Define only one area by closed model lines.");
                                transaction.RollBack();
                                familyDocument.Close(false);
                                return false;
                            }

                            // LoadFamily and Commit run only when Mass.Create succeeded.
                            FamilyLoadOptions familyLoadOptions = new FamilyLoadOptions();
                            // The reloaded family replaces the project's family using
                            // FamilyLoadOptions. newFamily being non-null is what later triggers
                            // moving the instance.
                            newFamily = familyDocument.LoadFamily(Document, familyLoadOptions);
                            transaction.Commit();
                            MTrace.WriteLine(MTraceLevel.Info, "Selection area (Mass) family created and committed");
                        }

                        // The family document is saved on close only when it is modifiable and not
                        // read-only.
                        familyDocument.Close(familyDocument.IsModifiable && !familyDocument.IsReadOnly);
                    }
                } // Old selection area is ready

                using (Transaction transaction = new(Document, "Updating selection area instance"))
                {
                    transaction.Start();
                    // Move instance to place area
                    if (newFamily is not null)
                    {
                        EditableArea.Location.Move(t.Origin);
                    }

                    // Update verious settings
                    string newFamilyName = FamilyName;
                    // FamilyName is read twice here, so with a blank code the symbol and the
                    // family receive two different GUID names.
                    EditableArea.Symbol.Name = newFamilyName;
                    EditableArea.Symbol.Family.Name = newFamilyName;
                    CRevElementSettings settings = new CRevElementSettings(EditableArea);
                    settings.setValue(paramNameCoverage, viewModel.Coverage.ToString());
                    settings.setValue(paramNamePickType, viewModel.PickType.ToString());
                    settings.setValue(ParamNameCode, viewModel.Code);
                    settings.setValue(ParamNameDescription, viewModel.Description);
                    // Saved inside the surrounding project transaction, which commits the
                    // parameter values together with the rename.
                    settings.saveWithoutCommit();

                    transaction.Commit();
                }
            }
            catch (Exception e)
            {
                MTrace.WriteLine(MTraceLevel.Error, "Can not change old selection area (" + EditableArea?.Name + "): " + e);
                CRevUIUtils.errMsg(CommonTxtId.None, CRevString.localStr(73004, "Can not change old selection area: ") + EditableArea?.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds draft model lines from the edited instance. It takes the bottom-most planar
        /// faces of its solids, shifts their edge loops vertically to the current height position,
        /// and arranges them into Loops. The caller must have a transaction open, because model
        /// curves and sketch planes are created here.
        /// </summary>
        private void ConvertOldSelectionAreaToDraftElements()
        {
            draftElements.Clear();

            CurveArray curves = new();
            List<Solid> solids = new();
            GeometryUtils.CurvesAndSolidsFromInstance(EditableArea.GetGeometry(), ref curves, ref solids, true);

            List<PlanarFace> planars =
                (from face in solids.FindAll(solid => !solid.Faces.IsEmpty).SelectMany(solid => solid.Faces.Cast<Face>()) where face is PlanarFace select face as PlanarFace).ToList();

            List<PlanarFace> bottomMostFaces = CRevGeomUtils.getBottomMostFaces(planars.ToList());

            double heightPosition = GetHeightPosition();

            foreach (PlanarFace planarFace in bottomMostFaces)
            {
                // Only Z changes. Example: a face at Z = 0 with a height position of 1.64 gives a
                // translation of (0,0,1.64), so each edge curve moves straight up by that amount.
                XYZ originalFaceOrigo = new XYZ(planarFace.Origin.X, planarFace.Origin.Y, planarFace.Origin.Z);
                XYZ newFaceOrigo = new XYZ(planarFace.Origin.X, planarFace.Origin.Y, heightPosition);

                SketchPlane sketchPlane = SketchPlane.Create(Document, Plane.CreateByNormalAndOrigin(planarFace.FaceNormal, newFaceOrigo));
                Transform translateToNewOrigo = Transform.Identity;
                translateToNewOrigo.Origin = newFaceOrigo - originalFaceOrigo;

                foreach (EdgeArray edgeLoop in planarFace.EdgeLoops)
                {
                    foreach (Autodesk.Revit.DB.Edge edge in edgeLoop)
                    {
                        draftElements.Add(Document.Create.NewModelCurve(edge.AsCurve().CreateTransformed(translateToNewOrigo), sketchPlane));
                    }
                }
            }

            List<ModelCurve> modelCurves = (from e in draftElements where e is ModelCurve select (ModelCurve)e).ToList();

            // A rejected outline is only traced; CreateMassAccordingToSelectionArea carries on
            // with whatever Loops now holds.
            if (!ArrangeElements(GetFirstDraftElement(), modelCurves))
            {
                MTrace.WriteLine(MTraceLevel.Warning, "Selection area (Mass) family updating failed. Selection area is not accepted by validator.");
            }
        }

        /// <summary>
        /// BottomOffset is parsed with the invariant culture and treated as millimetres. Text that
        /// does not parse gives 0. Example: "500" becomes about 1.6404 internal feet, and a bottom
        /// level at elevation 10 gives 11.6404. BottomLevel must be set.
        /// </summary>
        private double GetHeightPosition()
        {
            // Set mass form heights
            double bottomOffset;
            double.TryParse(viewModel.BottomOffset, NumberStyles.Float, CultureInfo.InvariantCulture, out bottomOffset);
            bottomOffset = UnitUtils.ConvertToInternalUnits(bottomOffset, UnitTypeId.Millimeters);

            double heightPosition = viewModel.BottomLevel.Elevation + bottomOffset;
            return heightPosition;
        }

        /// <summary>
        /// Returns null only when an exception is thrown. When Mass.Create returns false, the
        /// rollback happens here and the same document is still returned.
        /// </summary>
        private Document CreateMassFamily(Document familyDocument)
        {
            using (new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                try
                {
                    using (Transaction transaction = new(familyDocument, CRevString.localStr(73021, "Creating new mass family")))
                    {
                        transaction.Start();
                        if (Mass.Create(familyDocument, viewModel.CalculateHeight(), Loops, GetStartingPoint()))
                        {
                            transaction.Commit();
                            MTrace.WriteLine(MTraceLevel.Info, "Selection area (Mass) family created and committed");
                        }
                        else
                        {
                            MTrace.WriteLine(MTraceLevel.Info, "Selection area (Mass) family creation failed. Transaction will be rolled back");
                            transaction.RollBack();
                        }
                    }
                }
                catch (Exception e)
                {
                    MTrace.WriteLine(MTraceLevel.Error, "Selection area/Create extrusion form for mass: " + viewModel.Code + "\n" + e.ToString());
                    CRevUIUtils.errMsg(73005, "Can not create family for selection area");
                    return null;
                }
            }

            return familyDocument;
        }

        /// <summary>
        /// Loads the built family into the project with overwrite enabled and places a
        /// non-structural instance. Its XY comes from the starting point and its Z from the bottom
        /// level elevation plus the offset. The parameters are written and the drafts are deleted,
        /// all inside one project transaction.
        /// </summary>
        private bool CreateMassFamilyInstance(Document familyDocument)
        {
            using (new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                try
                {
                    using (Transaction transaction = new(Document, "Adding new mass family instance"))
                    {
                        transaction.Start();

                        DocumentWrapper source = new(familyDocument);
                        DocumentWrapper target = new(Document);
                        target.Transaction = transaction;
                        FamilyDocumentLoader loader = new(source, overwrite: true);

                        // FamilyName is read twice in this call and again in the log line, so with
                        // a blank code those reads produce different names.
                        FamilySymbol symbol = loader.Load(target, reload: false, FamilyName, FamilyName);
                        if (symbol is null)
                        {
                            transaction.RollBack();
                            MTrace.WriteLine(MTraceLevel.Error, "Can not load family symbol to project. " + FamilyName + " family to project file: " + Document.PathName);
                            CRevUIUtils.errMsg(73006, "Can not load family symbol to project.");
                            return false;
                        }

                        XYZ startingPoint = GetStartingPoint();
                        double bottomOffset;
                        double.TryParse(viewModel.BottomOffset, NumberStyles.Float, CultureInfo.InvariantCulture, out bottomOffset);
                        bottomOffset = UnitUtils.ConvertToInternalUnits(bottomOffset, UnitTypeId.Millimeters);
                        // Same height computation as GetHeightPosition: bottom level elevation
                        // plus the offset converted from millimetres.
                        XYZ newStart = Application.Create.NewXYZ(startingPoint.X, startingPoint.Y, viewModel.BottomLevel.Elevation + bottomOffset);

                        FamilyInstance instance = Document.NewFamilyInstance(newStart, symbol, StructuralType.NonStructural);
                        CRevElementSettings settings = new(instance);
                        settings.setValue(paramNameCoverage, viewModel.Coverage.ToString());
                        settings.setValue(paramNamePickType, viewModel.PickType.ToString());
                        settings.setValue(ParamNameCode, viewModel.Code);
                        settings.setValue(ParamNameDescription, viewModel.Description);
                        settings.saveWithoutCommit();

                        // Called without its own transaction, because the one opened above is
                        // already running; starting a second transaction on the document here
                        // would not be allowed.
                        RemoveDraftElements();

                        transaction.Commit();
                    }
                }
                catch (Exception e)
                {
                    MTrace.WriteLine(MTraceLevel.Error, "Can not create new family instance: " + e);
                    CRevUIUtils.errMsg(73007, "Family instance creation failed. " + e.Message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns silently if the Model Line command cannot be posted. Otherwise it clears earlier
        /// drafts, makes sure the updater is registered with a single line-added trigger, re-arms
        /// the idle skip, subscribes OnIdling, and posts the command. The dialog is reopened later
        /// by OnIdling, not here.
        /// </summary>
        private void DefineSelectionArea()
        {
            RevitCommandId postableCommandId = RevitCommandId.LookupPostableCommandId(PostableCommand.ModelLine);
            if (!UiApplication.CanPostCommand(postableCommandId))
            {
                return;
            }

            try
            {
                // Remove old drafts and triggers
                RemoveDraftElements(true);
                // A registration from an earlier round is reused with its old triggers cleared;
                // otherwise the updater is registered for this document.
                if (UpdaterRegistry.IsUpdaterRegistered(updater.GetUpdaterId()))
                {
                    updater.removeAllTriggers();
                }
                else
                {
                    updater.registerUpdater(Document);
                }
                // The trigger watches only additions of elements in the Lines category, so the
                // updater records newly drawn model lines.
                ElementCategoryFilter lineFilter = new ElementCategoryFilter(BuiltInCategory.OST_Lines);
                updater.addTrigger(lineFilter, CRevUpdater.CRevChangeTypeFlag.CRevChangeTypeAdded);
                skipFirstIdle = true;
                UiApplication.Idling += OnIdling;
                UiApplication.PostCommand(postableCommandId);
            }
            catch (Exception e)
            {
                MTrace.WriteLine(MTraceLevel.Error, "Define Selection area error: " + e.Message);
                CRevUIUtils.errMsg(73008, "Error occurred during defining selection area. Closing command. " + e.Message);
            }
        }

        /// <summary>
        /// Levels and offsets are cleared first. If DetermineLevelsAndOffsets returns non-zero,
        /// they stay empty and the code, description, coverage and pick type keep their previous
        /// view-model values. Offsets are stored as invariant-culture strings, matching how
        /// GetHeightPosition parses them.
        /// </summary>
        private void FetchValuesFromEditableArea()
        {
            if (EditableArea is null)
            {
                return;
            }

            viewModel.TopLevel = null;
            viewModel.BottomLevel = null;
            viewModel.TopOffset = string.Empty;
            viewModel.BottomOffset = string.Empty;

            if (Mass.DetermineLevelsAndOffsets(EditableArea, viewModel.AllLevels.ToList(), out Level topLevel, out Level bottomLevel, out double topOffset, out double bottomOffset) != 0)
                return;

            viewModel.TopLevel = topLevel;
            viewModel.BottomLevel = bottomLevel;
            viewModel.TopOffset = topOffset.ToString(CultureInfo.InvariantCulture);
            viewModel.BottomOffset = bottomOffset.ToString(CultureInfo.InvariantCulture);

            CRevElementSettings settings = new CRevElementSettings(EditableArea);

            // Coverage and Picktype need special purse to convert added values back from strings
            // Add new description and code values
            viewModel.Code = settings.value(ParamNameCode);
            viewModel.Description = settings.value(ParamNameDescription);
            // Update coverage / pick type
            string tmpCoverage = settings.value(paramNameCoverage);
            string tmpPickType = settings.value(paramNamePickType);
            // Only the exact text "Partly" selects Partly; any other stored text selects Fully.
            // Pick type works the same way with "Geometry".
            viewModel.Coverage = (tmpCoverage.Equals(CoverageId.Partly.ToString()))
                ? CoverageId.Partly
                : CoverageId.Fully;
            viewModel.PickType = (tmpPickType.Equals(PickTypeId.Geometry.ToString()))
                ? PickTypeId.Geometry
                : PickTypeId.InstallationPoint;

            // If there is no "Selection Area"-parameter value, use instance name instead
            if (string.IsNullOrEmpty(viewModel.Code))
            {
                viewModel.Code = EditableArea.Name;
            }
        }

        /// <summary>
        /// Picks the model curve closest to the origin. Bounded curves are measured by their nearer
        /// endpoint, unbounded cyclic curves by their centre, and an unbounded cyclic curve that is
        /// neither Arc nor Ellipse counts as distance 0. Example: a line with endpoint distances 3
        /// and 7 loses to a circle whose centre is at distance 2. Ties keep the earlier element.
        /// </summary>
        private ModelCurve GetFirstDraftElement()
        {
            if (draftElements is null || !draftElements.Exists(e => e is ModelCurve))
            {
                return null;
            }

            ModelCurve shortestElement = null;
            double shortestLength = double.MaxValue;
            ModelCurve tmpElement;

            foreach (Element element in draftElements)
            {
                tmpElement = element as ModelCurve;
                if (tmpElement is not null)
                {
                    if (tmpElement.GeometryCurve.IsBound)
                    {
                        for (int i = 0; i <= 1; i++)
                        {
                            XYZ endPoint = tmpElement.GeometryCurve.GetEndPoint(i);
                            double tmp = endPoint.DistanceTo(XYZ.Zero);
                            if (shortestLength > tmp)
                            {
                                shortestLength = tmp;
                                shortestElement = tmpElement;
                            }
                        }
                    }
                    else if (tmpElement.GeometryCurve.IsCyclic)
                    {
                        double center = 0;
                        if (tmpElement.GeometryCurve is Ellipse ellipse)
                        {
                            center = ellipse.Center.DistanceTo(XYZ.Zero);
                        }
                        else if (tmpElement.GeometryCurve is Arc arc)
                        {
                            center = arc.Center.DistanceTo(XYZ.Zero);
                        }

                        if (shortestLength > center)
                        {
                            shortestLength = center;
                            shortestElement = tmpElement;
                        }

                    }
                }
            }

            return shortestElement;
        }
        /// <summary>
        /// Falls back to the origin when there are no drafts or no model curve. Arcs and ellipses,
        /// bounded or not, give their centre; any other unbounded curve gives the origin. A line
        /// gives its endpoint nearer the origin, matching the start ArrangeElements chooses.
        /// </summary>
        private XYZ GetStartingPoint()
        {
            ModelCurve element = GetFirstDraftElement();
            if (draftElements is null || draftElements.Count == 0 || element is null)
            {
                return new XYZ();
            }

            // For arcs use center point (closest point might be better)
            if (element.GeometryCurve is Arc arc)
            {
                return arc.Center;
            }
            if (element.GeometryCurve is Ellipse ellipse)
            {
                return ellipse.Center;
            }

            if (!element.GeometryCurve.IsBound)
            {
                return new XYZ();
            }

            XYZ first = element.GeometryCurve.GetEndPoint(0);
            XYZ last = element.GeometryCurve.GetEndPoint(1);
            if (first.DistanceTo(XYZ.Zero) < last.DistanceTo(XYZ.Zero))
            {
                return first;
            }
            return last;
        }

        /// <summary>
        /// The pick is limited to section box instances. Esc clears SectionBox and returns false;
        /// any other exception propagates to the caller.
        /// </summary>
        private bool PickSectionBox()
        {
            bool result = false;
            try
            {
                CRevElementFilter filter = new CRevElementFilter();
                filter.clearRules();
                filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_SectionBox));
                filter.addRule(new CRevInstanceFilterRule());
                string prompt = CRevString.localStr(73022, "Pick a section box.");
                Reference r = UiDocument.Selection.PickObject(ObjectType.Element, filter, prompt);
                Element element = Document.GetElement(r?.ElementId);
                if (element != null)
                {
                    SectionBox = element;
                    result = true;
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException) // User cancelled operation via ESC
            {
                SectionBox = null;
                return false;
            }

            return result;
        }

        /// <summary>
        /// The pick is limited to mass instances. Esc clears EditableArea, so a later save creates
        /// a new area instead of editing one.
        /// </summary>
        private bool PickSelectionArea()
        {
            bool result = false;
            try
            {
                CRevElementFilter filter = new CRevElementFilter();
                filter.clearRules();
                filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_Mass));
                filter.addRule(new CRevInstanceFilterRule());
                string prompt = CRevString.localStr(73023, "Pick a selection area.");
                Reference r = UiDocument.Selection.PickObject(ObjectType.Element, filter, prompt);
                if (Document.GetElement(r?.ElementId) is FamilyInstance element)
                {
                    EditableArea = element;
                    result = true;
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException) // User cancelled operation via ESC
            {
                EditableArea = null;
                return false;
            }

            return result;
        }

        /// <summary>
        /// Returns true when there are valid newly drawn drafts, or when the geometry's height
        /// differs from CalculateHeight by more than 0.00001, or when the instance's Z differs from
        /// the target bottom height by the same margin. Example: a bounding box 10 high against a
        /// calculated height of 12 gives true.
        /// </summary>
        private bool RecreationIsNeeded()
        {
            if (EditableArea is null)
                return true;

            bool ValidAreaAndNewElements = draftElements is not null && draftElements.Count > 0 && viewModel.ValidArea;

            // The current height is taken from the instance geometry's bounding box, not from any
            // stored parameter.
            BoundingBoxXYZ boundingBox = EditableArea.GetGeometry().GetBoundingBox();
            double currentExtrusionHeight = boundingBox.Max.Z - boundingBox.Min.Z;
            bool newExtrusionHeight = Math.Abs(viewModel.CalculateHeight() - currentExtrusionHeight) > 0.00001;

            if (EditableArea.Location is LocationPoint location)
            {
                double bottomOffset;
                double.TryParse(viewModel.BottomOffset, NumberStyles.Float, CultureInfo.InvariantCulture, out bottomOffset);
                bottomOffset = UnitUtils.ConvertToInternalUnits(bottomOffset, UnitTypeId.Millimeters);
                var newLocationFactor = Math.Abs(location.Point.Z - (viewModel.BottomLevel.Elevation + bottomOffset)) > 0.00001;
                return ValidAreaAndNewElements || newExtrusionHeight || newLocationFactor;
            }

            return true;
        }

        /// <summary>
        /// The transaction is started only when asked for. Otherwise the caller must already have a
        /// transaction open on Document for the delete to succeed.
        /// </summary>
        private void RemoveDraftElements(bool useTransaction = false)
        {
            Transaction transaction = new Transaction(Document, CRevString.localStr(73024, "Removing Selection Area drafts"));
            if (useTransaction)
                transaction.Start();
            Document.Delete(draftElements.Select(e => e.Id).ToList());
            draftElements.Clear();
            if (transaction.HasStarted())
                transaction.Commit();
        }

        private void SelectSectionBox()
        {
            // This message is shown before every section box pick. A successful pick then copies
            // the section box name into the code field.
            CRevUIUtils.errMsg(CommonTxtId.None, "From 3D Section Boxes implementation is under construction!");
            if (PickSectionBox())
            {
                if (SectionBox != null)
                {
                    viewModel.Code = SectionBox.Name;
                }
            }
            else
            {
                CRevUIUtils.errMsg(73009, "Section box is not selected. Define area or select section box or select another selection area.");
            }
        }

        /// <summary>
        /// Any exception during the pick is traced and reported with the same message as a
        /// cancelled pick, so the dialog still reopens afterwards.
        /// </summary>
        private void SelectSelectionArea()
        {
            try
            {
                if (PickSelectionArea())
                {
                    FetchValuesFromEditableArea();
                }
                else
                {
                    CRevUIUtils.errMsg(73010, "Selection area is not selected for editing. Define area or select another selection area.");
                }
            }
            catch (Exception e)
            {
                MTrace.WriteLine(MTrace.Warning, "Selecting old selection area failed: " + e.Message);
                CRevUIUtils.errMsg(73010, "Selection area is not selected for editing. Define area or select another selection area.");
            }
        }

        /// <summary>
        /// Show dialog and return user choice
        /// </summary>
        private bool ShowDialog(IRestorableVM vm)
        {
            SelectionAreaWindow window = new SelectionAreaWindow();
            WindowConfiguration configuration = CreateDefaultWindowConfiguration(vm);
            bool dialogResult = WindowManager.Instance.ShowWindow(window, configuration);
            // The window's DataContext is cleared after ShowWindow returns, so this window no
            // longer refers to the view model it was shown with.
            window.DataContext = null;

            return dialogResult;
        }

        /// <summary>
        /// The two pick operations call Do() again and return early, so the draft cleanup at the
        /// end is skipped on those paths. The define, save, unknown and cancel paths fall through
        /// to the cleanup.
        /// </summary>
        private bool ShowDialogAndDoActions()
        {
            bool dialogResult = ShowDialog(viewModel);
            if (dialogResult)
            {
                switch (viewModel.OperationId)
                {
                    case SelectionAreaVM.SelectionAreaOperationId.DefineSelectionArea: MTrace.WriteLine(MTrace.Note, "Define selection area has started."); DefineSelectionArea(); break;
                    // Do() always returns true, so the pick paths return true whatever the pick
                    // outcome was.
                    case SelectionAreaVM.SelectionAreaOperationId.SelectSectionBox: MTrace.WriteLine(MTrace.Note, "Select section box for selection area has started."); SelectSectionBox(); return Do();
                    case SelectionAreaVM.SelectionAreaOperationId.SelectSelectionArea: MTrace.WriteLine(MTrace.Note, "Edit/select selection area has started."); SelectSelectionArea(); return Do();
                    case SelectionAreaVM.SelectionAreaOperationId.SaveChanges: MTrace.WriteLine(MTrace.Note, CreateMass() ? "Area selection has ended with committing" : "Area selection has ended with fail"); break;
                    default: MTrace.WriteLine(MTrace.Note, "Area selection dialog: unknown command"); CRevUIUtils.errMsg(73011, "Selection area creation failed."); break;
                }
            }
            else
            {
                MTrace.WriteLine(MTrace.Note, "Area selection changes cancelled by user");
            }

            // The edit save path and cancelling leave drawn drafts in the document; they are
            // deleted here in a transaction of their own.
            if (draftElements.Count > 0)
            {
                RemoveDraftElements(true);
            }

            return dialogResult;
        }

        /// <summary>
        /// Runs inside the transaction opened by OnIdling. ValidArea is set to true only after
        /// every check passes; on early returns it keeps the value ArrangeElements left, or its
        /// previous value.
        /// </summary>
        private void ValidateDraftElements()
        {
            if (draftElements.Count < 1)
            {
                MTrace.WriteLine(MTrace.Note, "DraftElements found " + draftElements.Count + " pieces.");
                CRevUIUtils.errMsg(73012, "Selection area is not defined. Not enough model lines drawn.");
                return;
            }

            ModelCurve firstElement = GetFirstDraftElement();
            List<ModelCurve> modelCurves = (from e in draftElements where e is ModelCurve select (ModelCurve)e).ToList();

            if (!ArrangeElements(firstElement, modelCurves))
            {
                MTrace.WriteLine(MTrace.Note, "Area is open. Should be closed to able create mass");
                CRevUIUtils.errMsg(73013, "Selection area is not defined. Try to draw closed area(s) with model lines and press Esc.");
                return;
            }

            // A cyclic curve is rejected when the first draft element's approximate length is
            // below 0.000001 internal units; that length is checked once for each cyclic curve in
            // the list.
            if (modelCurves.Any(c => c.GeometryCurve.IsCyclic && firstElement.GeometryCurve.ApproximateLength < 0.000001)) // Double limit
            {
                MTrace.WriteLine(MTrace.Note, "Too small cyclic area drawn. Try to draw bigger circle or ellipse.");
                CRevUIUtils.errMsg(73014, "Too small cyclic area drawn. Try to draw bigger circle or ellipse.");
                return;
            }

            viewModel.ValidArea = true;
            MTrace.WriteLine(MTrace.Note, "Defined Selection area is valid");
        }
    }
}
