/*
 * Runs Revit selection prompts (single object, several objects, a point, and the SHPickObjects
 * two-filter and group picks) with an SHThreadHook active for the length of the prompt. Each
 * method builds a new hook, attaches SHPickObjects handlers (keyboard only for plain Selection
 * calls, keyboard plus mouse for the SHPickObjects paths), starts it, copies canUndo into the
 * static SHPickObjects.bCanUndo, then runs the pick. The hook is stopped on every exit: normal
 * return, cancellation or any other exception. A cancellation becomes an OperationUndoException
 * when SHPickObjects.bInUodoClicked is set, after that flag is cleared; otherwise the Revit cancel
 * exception is rethrown. Both flags are static, so every call in the process shares them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using ObjectType = Autodesk.Revit.UI.Selection.ObjectType;
using Autodesk.Revit.Exceptions;
using OperationCanceledException = Autodesk.Revit.Exceptions.OperationCanceledException;


namespace DrareRex
{
    /// <summary>
    /// Thrown in place of Revit's OperationCanceledException when a pick ends by cancellation while
    /// SHPickObjects.bInUodoClicked is true, so a caller can catch undo apart from a plain cancel
    /// by type alone.
    /// </summary>
    public class OperationUndoException: Exception
    {
        /// <summary>
        /// Carries no message or inner exception; the exception type alone signals that the cancel
        /// came with the undo flag set.
        /// </summary>
        public OperationUndoException()
        {
        }
    }
    /// <summary>
    /// Stateless static wrappers, one per Selection overload, that share one pattern: hook up, set
    /// bCanUndo, pick, stop the hook and turn a cancel into either undo or cancel.
    /// </summary>
    public class SelectionWrapper
    {
        /// <summary>
        /// Single-object pick with an object type, filter and status prompt; returns Revit's
        /// Reference or throws one of the two cancel exceptions.
        /// </summary>
        public static Reference PickObject(Selection selection, ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, bool canUndo)
        {
            //Register for hook
            SHThreadHook hook = new SHThreadHook();
            // The keyboard handler is attached before Start so the hook has its subscriber from
            // the first event it raises.
            hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            // Start runs before the try block here, so only exceptions from the pick itself reach
            // the Stop calls in the catch blocks.
            hook.Start();
            // Overwrites the shared static value on each call, so it always holds the canUndo of
            // the most recent wrapper call, whatever an earlier prompt set.
            SHPickObjects.bCanUndo = canUndo;

            Reference reference = null;
            Exception res = null;
            OperationCanceledException operationCancelException = null;

            try
            {
                // Blocks until Revit returns a Reference or throws; Revit reports a user cancel as
                // OperationCanceledException.
                reference = selection.PickObject(objectType, selectionFilter, statusPrompt);
            }
            catch (OperationCanceledException ex)
            {
                // The hook is stopped before the flag is checked and before anything is thrown, so
                // no path leaves it running after the prompt ends.
                operationCancelException = ex;
                hook.Stop();          
                if (SHPickObjects.bInUodoClicked)
                {
                    // Clearing the flag first means a later, ordinary cancel is not misread as
                    // undo. Example: first call cancels with the flag true and throws
                    // OperationUndoException with the flag now false; a second call that is
                    // cancelled rethrows OperationCanceledException.
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                // Any other failure, such as an invalid filter or view state reported by Revit,
                // stops the hook and is rethrown unchanged to the caller.
                res = ex;
                hook.Stop();
                throw res;
            }

            // Success path: the hook is stopped only after the Reference has been obtained, then
            // the Reference is returned as Revit gave it.
            hook.Stop();          
            return reference;
        }

        /// <summary>
        /// Same flow as the prompt overload above, but Revit shows its own default status text.
        /// </summary>
        public static Reference PickObject(Selection selection, ObjectType objectType, ISelectionFilter selectionFilter, bool canUndo)
        {
            //Register for hook
            SHThreadHook hook = new SHThreadHook();
            hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            hook.Start();
            SHPickObjects.bCanUndo = canUndo;
            Reference reference = null;
            Exception res = null;
            OperationCanceledException operationCancelException = null;

            try
            {
                // The filter decides which elements Revit lets the user highlight and pick;
                // cancellation is handled exactly as in the other overloads.
                reference = selection.PickObject(objectType, selectionFilter);
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }
            hook.Stop();
            return reference;
        }

        /// <summary>
        /// Single-object pick with a prompt but no filter, so any object of the given type can be
        /// picked.
        /// </summary>
        public static Reference PickObject(Selection selection, ObjectType objectType, string statusPrompt, bool canUndo)
        {
            //Register for hook
            SHThreadHook hook = new SHThreadHook();
            hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            hook.Start();
            SHPickObjects.bCanUndo = canUndo;

            Reference reference = null;
            Exception res = null;
            OperationCanceledException operationCancelException = null;

            try
            {
                // A cancel here follows the same rule: undo if the static flag is set, else the
                // original cancel exception.
                reference = selection.PickObject(objectType, statusPrompt);
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }

            hook.Stop();
            return reference;
        }

        /// <summary>
        /// Simplest single-object form: object type only, with no filter and no prompt.
        /// </summary>
        public static Reference PickObject(Selection selection, ObjectType objectType, bool canUndo)
        {
            //Register for hook
            SHThreadHook hook = new SHThreadHook();
            hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            hook.Start();
            SHPickObjects.bCanUndo = canUndo;

            Reference reference = null;
            Exception res = null;
            OperationCanceledException operationCancelException = null;

            try
            {
                // The returned Reference is passed back without checks; the wrapper adds only the
                // hook lifetime and the cancel translation.
                reference = selection.PickObject(objectType);
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }

            hook.Stop();
            return reference;
        }



        /// <summary>
        /// Multi-object pick with a filter, a prompt and references to show as already selected
        /// when the prompt opens.
        /// </summary>
        public static IList<Reference> PickObjects(Selection selection, ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, IList<Reference> pPreSelected, bool canUndo)
        {
            //Register for hook
            SHThreadHook hook = new SHThreadHook();
            hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            hook.Start();
            SHPickObjects.bCanUndo = canUndo;

            IList<Reference> references = null;
            Exception res = null;
            OperationCanceledException operationCancelException = null;

            try
            {
                // Returns the whole list once the user finishes the selection; a cancel at any
                // point discards the picks and goes through the catch blocks, so the caller gets
                // no partial list.
                references = selection.PickObjects(objectType, selectionFilter, statusPrompt, pPreSelected);
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }
            hook.Stop();
            return references;
        }

        /// <summary>
        /// Multi-object pick with a filter and prompt but no preselection.
        /// </summary>
        public static IList<Reference> PickObjects(Selection selection, ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, bool canUndo)
        {
            //Register for hook
            SHThreadHook hook = new SHThreadHook();
            hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            hook.Start();
            SHPickObjects.bCanUndo = canUndo;

            IList<Reference> references = null;
            Exception res = null;
            OperationCanceledException operationCancelException = null;

            try
            {
                // Same hook handling as the preselected form; the list reaches the caller only if
                // the pick completes.
                references = selection.PickObjects(objectType, selectionFilter, statusPrompt);
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }
            hook.Stop();
            return references;
        }


        /// <summary>
        /// Multi-object pick with a prompt and no filter.
        /// </summary>
        public static IList<Reference> PickObjects(Selection selection, ObjectType objectType, string statusPrompt, bool canUndo)
        {
            //Register for hook
            SHThreadHook hook = new SHThreadHook();
            hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            hook.Start();
            SHPickObjects.bCanUndo = canUndo;

            IList<Reference> references = null;
            Exception res = null;
            OperationCanceledException operationCancelException = null;

            try
            {
                // A cancel whose flag is clear rethrows the same OperationCanceledException object
                // that Revit raised.
                references = selection.PickObjects(objectType, statusPrompt);
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }
            hook.Stop();
            return references;
        }


        /// <summary>
        /// Multi-object pick with a filter and Revit's default prompt.
        /// </summary>
        public static IList<Reference> PickObjects(Selection selection, ObjectType objectType, ISelectionFilter selectionFilter, bool canUndo)
        {
            //Register for hook
            SHThreadHook hook = new SHThreadHook();
            hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            hook.Start();
            SHPickObjects.bCanUndo = canUndo;

            IList<Reference> references = null;
            Exception res = null;
            OperationCanceledException operationCancelException = null;

            try
            {
                // The result is null only if the call throws, and then it is never returned,
                // because every catch block ends in a throw.
                references = selection.PickObjects(objectType, selectionFilter);
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }
            hook.Stop();
            return references;
        }


        /// <summary>
        /// Bare multi-object pick by object type alone.
        /// </summary>
        public static IList<Reference> PickObjects(Selection selection, ObjectType objectType, bool canUndo)
        {
            //Register for hook
            SHThreadHook hook = new SHThreadHook();
            hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            hook.Start();
            SHPickObjects.bCanUndo = canUndo;

            IList<Reference> references = null;
            Exception res = null;
            OperationCanceledException operationCancelException = null;

            try
            {
                // Same stop-then-translate handling as every other wrapper in this class.
                references = selection.PickObjects(objectType);
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }
            hook.Stop();
            return references;
        }

        /// <summary>
        /// Point pick with snap settings and a prompt; returns the picked XYZ.
        /// </summary>
        public static XYZ PickPoint(Selection selection, ObjectSnapTypes snapSettings, string statusPrompt, bool canUndo)
        {
            Exception res = null;
            OperationCanceledException operationCancelException = null;
            XYZ point = null;
            SHThreadHook hook = new SHThreadHook();
            // Unlike the object pick wrappers, handler registration and Start sit inside the try
            // here, so an exception from Start also reaches the catch blocks and their Stop calls.
            try
            {
                //Register for hook
                hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
                hook.Start();
                SHPickObjects.bCanUndo = canUndo;
                // The snap settings control which snaps Revit offers while the user places the
                // point; a cancel is translated as in the other wrappers.
                point = selection.PickPoint(snapSettings, statusPrompt);
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }

            hook.Stop();
            return point;
        }

        /// <summary>
        /// Point pick with a prompt and default snapping.
        /// </summary>
        public static XYZ PickPoint(Selection selection, string statusPrompt, bool canUndo)
        {
            Exception res = null;
            OperationCanceledException operationCancelException = null;
            XYZ point = null;
            SHThreadHook hook = new SHThreadHook();
            try
            {
                //Register for hook
                hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
                hook.Start();
                SHPickObjects.bCanUndo = canUndo;
                // On success the hook is stopped after the try block and the point is returned; on
                // failure a catch block stops it before throwing.
                point = selection.PickPoint(statusPrompt);
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }
            hook.Stop();
            return point;
        }


        /// <summary>
        /// Point pick with snap settings and Revit's default prompt.
        /// </summary>
        public static XYZ PickPoint(Selection selection, ObjectSnapTypes snapSettings, bool canUndo)
        {
            Exception res = null;
            OperationCanceledException operationCancelException = null;
            XYZ point = null;
            SHThreadHook hook = new SHThreadHook();
            try
            {
                //Register for hook
                hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
                hook.Start();
                SHPickObjects.bCanUndo = canUndo;
                // Same hook-inside-try layout as the other PickPoint overloads.
                point = selection.PickPoint(snapSettings);
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }
            hook.Stop();
            return point;
        }
        /// <summary>
        /// Bare point pick: no snap settings and no prompt.
        /// </summary>
        public static XYZ PickPoint(Selection selection, bool canUndo)
        {
            Exception res = null;
            OperationCanceledException operationCancelException = null;
            XYZ point = null;
            SHThreadHook hook = new SHThreadHook();
            try
            {
                //Register for hook
                hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
                hook.Start();
                SHPickObjects.bCanUndo = canUndo;
                // The undo check happens only after a cancellation, so a point picked successfully
                // is returned even if the static flag is set.
                point = selection.PickPoint();
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }
            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }
            hook.Stop();
            return point;
        }

        /// <summary>
        /// Single pick that chooses its mechanism by which filters are non-null, and adds mouse
        /// hooks only when SHPickObjects runs the pick itself.
        /// </summary>
        public static Reference PickObjectExt(UIDocument uidoc, string statusPrompt,
             ISelectionFilter inMainFilter, ISelectionFilter inLinkFilter, bool canUndo)
        {
            //Register for hook
            Exception res = null;
            OperationCanceledException operationCancelException = null;
            Reference result = null;
            SHThreadHook hook = new SHThreadHook();
            try
            {
                // Both filters given: the mouse down, up and move handlers are attached along with
                // the keyboard one, and SHPickObjects.PickObject runs the pick with both filters.
                if ((null != inMainFilter) && (null != inLinkFilter))
                {
                    hook.OnMouseDown += new MouseEventHandler(SHPickObjects.PickMouseDownEventHandler);
                    hook.OnMouseUp += new MouseEventHandler(SHPickObjects.PickMouseUpEventHandler);
                    hook.OnMouseMove += new MouseEventHandler(SHPickObjects.PickMouseMoveEventHandler);
                    hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
                    hook.Start();
                    SHPickObjects.bCanUndo = canUndo;
                    // Uses SHPickObjects' own PickObject, not Selection directly; the result and
                    // its exceptions go through the same catch blocks.
                    result = SHPickObjects.PickObject(uidoc, statusPrompt, inMainFilter, inLinkFilter);
                }
                else
                {
                    hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
                    hook.Start();
                    SHPickObjects.bCanUndo = canUndo;
                    // One or no filter: plain Selection calls with the keyboard hook only. Main
                    // filter only picks host elements through that filter; link filter only picks
                    // with ObjectType.LinkedElement; neither picks any host element.
                    if (null != inMainFilter)
                    {
                        result = uidoc.Selection.PickObject(ObjectType.Element, inMainFilter, statusPrompt);
                    }
                    else
                        if (null != inLinkFilter)
                    {
                        // A link filter on its own switches the object type to LinkedElement, so
                        // only elements inside linked models can be picked.
                        result = uidoc.Selection.PickObject(ObjectType.LinkedElement, inLinkFilter, statusPrompt);
                    }
                    else
                    {
                        // With no filters at all, statusPrompt is still shown and any element of
                        // the host document can be picked.
                        result = uidoc.Selection.PickObject(ObjectType.Element, statusPrompt);
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                operationCancelException = ex;
                // One handler covers all four branches, because every branch sits in the same try.
                hook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                else
                    throw operationCancelException;
            }

            catch (Exception ex)
            {
                res = ex;
                hook.Stop();
                throw res;
            }
            // Stopping after the try covers every branch, since each of them only assigns the
            // result.
            hook.Stop();
            return result;
        }


        /// <summary>
        /// Multi-pick form of PickObjectExt; inPreSelected is passed on only when both filters are
        /// given, because the single-filter and no-filter calls do not take it.
        /// </summary>
        public static IList<Reference> PickObjectsExt(UIDocument uidoc, string statusPrompt,
            ISelectionFilter inMainFilter, ISelectionFilter inLinkFilter,
            IList<Reference> inPreSelected, bool canUndo)
        {
            //Register for hook
            Exception res2 = null;
            OperationCanceledException operationCancelException2 = null;
            Exception res = null;
            OperationCanceledException operationCancelException = null;
            IList<Reference> result = null;

            // Each branch builds and starts its own hook before its try, so hook setup is repeated
            // on both sides.
            if ((null != inMainFilter) && (null != inLinkFilter))
            {
                SHThreadHook hook = new SHThreadHook();
                hook.OnMouseDown += new MouseEventHandler(SHPickObjects.PickMouseDownEventHandler);
                hook.OnMouseUp += new MouseEventHandler(SHPickObjects.PickMouseUpEventHandler);
                hook.OnMouseMove += new MouseEventHandler(SHPickObjects.PickMouseMoveEventHandler);
                hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);

                hook.Start();
                SHPickObjects.bCanUndo = canUndo;
                try
                {
                    // SHPickObjects.PickObjects gets both filters and the preselection; mouse move
                    // is hooked here as in PickObjectExt.
                    result = SHPickObjects.PickObjects(uidoc, statusPrompt, inMainFilter, inLinkFilter, inPreSelected);
                }
                catch (OperationCanceledException ex)
                {
                    operationCancelException2 = ex;
                    hook.Stop();
                    if (SHPickObjects.bInUodoClicked)
                    {
                        SHPickObjects.bInUodoClicked = false;
                        throw new OperationUndoException();
                    }
                    else
                        throw operationCancelException2;
                }

                catch (Exception ex)
                {
                    res2 = ex;
                    hook.Stop();
                    throw res2;
                }
                hook.Stop();
            }
            else
            {
                // One or no filter: keyboard hook only, with the same filter to object type choice
                // as the single pick.
                SHThreadHook hook = new SHThreadHook();
                hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
                hook.Start();
                SHPickObjects.bCanUndo = canUndo;
                try
                {
                    // Example: inMainFilter null and inLinkFilter set chooses the LinkedElement
                    // call with that filter; both null falls through to the plain Element call.
                    if (null != inMainFilter)
                    {
                        result = uidoc.Selection.PickObjects(ObjectType.Element, inMainFilter, statusPrompt);
                    }
                    else
                        if (null != inLinkFilter)
                    {
                        result = uidoc.Selection.PickObjects(ObjectType.LinkedElement, inLinkFilter, statusPrompt);
                    }
                    else
                    {
                        // With no filters, any host element can be picked, and the prompt is still
                        // shown.
                        result = uidoc.Selection.PickObjects(ObjectType.Element, statusPrompt);
                    }
                }
                catch (OperationCanceledException ex)
                {
                    operationCancelException = ex;
                    hook.Stop();
                    if (SHPickObjects.bInUodoClicked)
                    {
                        SHPickObjects.bInUodoClicked = false;
                        throw new OperationUndoException();
                    }
                    else
                        throw operationCancelException;
                }
                catch (Exception ex)
                {
                    res = ex;
                    hook.Stop();
                    throw res;
                }
                hook.Stop();
            }

            // Reached only after the active branch has stopped its hook; it returns whatever list
            // that branch picked.
            return result;
        }

        /// <summary>
        /// Group pick run by SHPickObjects.PickGroupObjects, with bPickSingle and the
        /// groupObjectsInterface passed through unchanged.
        /// </summary>
        public static IList<Reference> PickGroupObjects(bool bPickSingle, UIDocument uidoc, string statusPrompt, IGroupObjects groupObjectsInterface, ISelectionFilter inMainFilter,
            IList<Reference> inPreSelected, bool canUndo)
        {
           //Register for hook
            Exception res = null;
            OperationCanceledException operationCancelException = null;
            IList<Reference> result = null;

            // With a null inMainFilter nothing is hooked or picked and the method returns null, so
            // callers must check for null or always supply a filter.
            if (null != inMainFilter)
            {
                SHThreadHook hook = new SHThreadHook();
                // Mouse down and up are hooked here, but not mouse move, unlike the two-filter Ext
                // methods.
                hook.OnMouseDown += new MouseEventHandler(SHPickObjects.PickMouseDownEventHandler);
                hook.OnMouseUp += new MouseEventHandler(SHPickObjects.PickMouseUpEventHandler);
                hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);

                hook.Start();
                SHPickObjects.bCanUndo = canUndo;
                try
                {
                    // The group pick runs between Start and Stop; its cancels go through the same
                    // undo or cancel translation as every other wrapper.
                    result = SHPickObjects.PickGroupObjects(bPickSingle, uidoc, statusPrompt, groupObjectsInterface, inMainFilter, inPreSelected);
                }
                catch (OperationCanceledException ex)
                {
                    operationCancelException = ex;
                    hook.Stop();
                    if (SHPickObjects.bInUodoClicked)
                    {
                        SHPickObjects.bInUodoClicked = false;
                        throw new OperationUndoException();
                    }
                    else
                        throw operationCancelException;
                }

                catch (Exception ex)
                {
                    res = ex;
                    hook.Stop();
                    throw res;
                }
                hook.Stop();
            }
          
            // Null when inMainFilter was null, otherwise the list SHPickObjects returned.
            return result;
        }


        /// <summary>
        /// Group pick like PickGroupObjects, but it passes assemblyIDList, a list of string lists,
        /// to SHPickObjects.PickGroupSH in place of a group interface.
        /// </summary>
        public static IList<Reference> PickGroupSH(bool bPickSingle, UIDocument uidoc, string statusPrompt, ISelectionFilter inMainFilter,
            List<List<String>> assemblyIDList,
            IList<Reference> inPreSelected, bool canUndo)
        {
            //Register for hook
            Exception res = null;
            OperationCanceledException operationCancelException = null;
            IList<Reference> result = null;

            // Same rule as PickGroupObjects: without a main filter the method skips the hook and
            // returns null.
            if (null != inMainFilter)
            {
                SHThreadHook hook = new SHThreadHook();
                hook.OnMouseDown += new MouseEventHandler(SHPickObjects.PickMouseDownEventHandler);
                hook.OnMouseUp += new MouseEventHandler(SHPickObjects.PickMouseUpEventHandler);
                hook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);

                hook.Start();
                SHPickObjects.bCanUndo = canUndo;
                try
                {
                    // bPickSingle, the prompt, the filter, assemblyIDList and the preselection are
                    // all passed through unchanged; this wrapper adds only the hook and the
                    // exception translation.
                    result = SHPickObjects.PickGroupSH(bPickSingle, uidoc, statusPrompt, inMainFilter, assemblyIDList, inPreSelected);
                }
                catch (OperationCanceledException ex)
                {
                    operationCancelException = ex;
                    hook.Stop();
                    if (SHPickObjects.bInUodoClicked)
                    {
                        SHPickObjects.bInUodoClicked = false;
                        throw new OperationUndoException();
                    }
                    else
                        throw operationCancelException;
                }

                catch (Exception ex)
                {
                    res = ex;
                    hook.Stop();
                    throw res;
                }
                hook.Stop();
            }

            // Null only on the no-filter path, because every failure inside the filter branch
            // throws instead of returning.
            return result;
        }
    }

}
