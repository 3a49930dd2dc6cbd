/*
 * Runs Revit's interactive family placement prompt and reports which family instances the user
 * placed. A private method sets a mode flag, clears a static list of added element ids, subscribes
 * a static DocumentChanged handler that fills that list while the prompt runs, and unsubscribes
 * once the prompt returns or throws. The single and multiple variants then resolve those ids in
 * the active document. Because the flag and the list are static, every wrapper object shares them,
 * and overlapping prompts would overwrite each other's results.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;
using System.Windows;
using System.Windows.Interop;
using Application = System.Windows.Application;
using SelvaLin;

    namespace SelvaLin
    {
        public class RevitPlaceInstanceWrapper
        {
            #region Implement add revit element and coresponding element
            UIApplication m_uiapp;
            static bool m_bSingle = false;
            /// <summary>
            /// Filled by OnDocumentChanged with every element id any document change adds during
            /// the prompt, not only family instances.
            /// </summary>
            static List<ElementId> m_addedElementIds = new List<ElementId>();

            public RevitPlaceInstanceWrapper(UIApplication uiapp)
            {
                m_uiapp = uiapp;
            }
            public FamilyInstance PromptForSingleFamilyInstancePlacement(FamilySymbol familySymbol)
            {
                if (familySymbol == null)
                    return null;

                FamilyInstance newInstance = null;

                PromptForFamilyInstancePlacement(familySymbol, true);
                Document doc = m_uiapp.ActiveUIDocument.Document;

                // Returns the first added element that is a FamilyInstance, or null when nothing
                // was placed; other added elements are skipped.
                foreach (ElementId elemId in m_addedElementIds)
                {
                    newInstance = doc.GetElement(elemId) as FamilyInstance;
                    if (newInstance != null)
                        break;
                }

                return newInstance;
            }


            public List<FamilyInstance> PromptForMutiFamilyInstancePlacement(FamilySymbol familySymbol)
            {
                // A null symbol yields null, while a prompt with no placements yields an empty
                // list.
                if (familySymbol == null)
                    return null;

                List<FamilyInstance> newInstances = new List<FamilyInstance>();

                PromptForFamilyInstancePlacement(familySymbol, false);
                Document doc = m_uiapp.ActiveUIDocument.Document;

                FamilyInstance newInstance;
                foreach (ElementId elemId in m_addedElementIds)
                {
                    newInstance = doc.GetElement(elemId) as FamilyInstance;
                    if (newInstance != null)
                        newInstances.Add(newInstance);
                }

                return newInstances;
            }


            static void OnDocumentChanged(object sender, DocumentChangedEventArgs e)
            {
                foreach (ElementId id in e.GetAddedElementIds())
                {
                    m_addedElementIds.Add(id);
                }

                // In single mode, once at least one id is recorded, RevitRubberPick.SendESC is
                // called twice with ESCPurpose.Manual on this change and on every later change
                // during the prompt.
                if (m_bSingle && m_addedElementIds.Count > 0)
                {
                    RevitRubberPick.SendESC(ESCPurpose.Manual);
                    RevitRubberPick.SendESC(ESCPurpose.Manual);
                }
            }

            private void PromptForFamilyInstancePlacement(FamilySymbol familySymbol, bool bsingle)
            {
                UIDocument uiDoc = m_uiapp.ActiveUIDocument;

                m_bSingle = bsingle;

                m_addedElementIds.Clear();

                // The handler is attached only for the length of the prompt; removing it with a
                // new delegate works because delegates to the same static method compare equal.
                m_uiapp.Application.DocumentChanged += new EventHandler<DocumentChangedEventArgs>(OnDocumentChanged);

                try
                {
                    // Returns when the placement prompt ends; any exception, including the one
                    // raised when the user cancels, is swallowed so the handler is always detached
                    // below.
                    uiDoc.PromptForFamilyInstancePlacement(familySymbol);
                }
                catch
                {
                }

                m_uiapp.Application.DocumentChanged -= new EventHandler<DocumentChangedEventArgs>(OnDocumentChanged);
            }
            #endregion
        }
    }
