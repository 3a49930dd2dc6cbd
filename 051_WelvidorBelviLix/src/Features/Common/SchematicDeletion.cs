/*
 * Deletes the schematic elements the user selects in Revit, together with the elements they are
 * linked to, or unlinks those counterparts instead. Do collects the elements through GetElements,
 * then passes each one to GetActionForElement, which resolves its link, checks edit permissions
 * and queues actions in ElementActions while recording each affected document in RelatedDocuments.
 * HandleDocument then runs the queued actions that belong to each document inside one transaction
 * per document, through HandleElement. Failures and successes accumulate in Results, which is
 * shown as a report at the end. SchematicLineFilterRule is a separate selection rule that accepts
 * only elements SchematicMoveUtils.IsLine reports as lines.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using XATRULIB;

namespace Welvidor.BelviLix.Features.Common
{
	/// <summary>
	/// Delete schematic objects and optionally their linked counterparts.
	/// </summary>
	public class SchematicDeletion : FeatureImplementationBase
	{
		/// <summary>
		/// Used to reach the active document for the settings lookup and for the selection.
		/// </summary>
		public UIApplication UIApp { get; set; }

		/// <summary>
		/// How linked elements are handled?
		/// </summary>
		public SchematicObjectDeletionType DeletionType { get; set; }


		/// <summary>
		/// List of tasks for deletion
		/// </summary>
		public List<Tuple<ElementActionType, Element>> ElementActions { get; set; }


		/// <summary>
		/// The open Revit projects.
		/// </summary>
		public List<Document> RelatedDocuments { get; set; }


		/// <summary>
		/// Deletion results
		/// </summary>
		public CRevOperationResult Results { get; set; }

		/// <summary>
		/// Project links paths used in validity message
		/// </summary>
		public List<string> LinkedElementPaths { get; set; }

		public SchematicDeletion(UIApplication uiApp) : base(uiApp)
		{
			UIApp = uiApp;
			// DeletionType starts at None so that the first linked element asks the user, unless
			// the settings in Do override it.
			DeletionType = SchematicObjectDeletionType.None;
			ElementActions = new List<Tuple<ElementActionType, Element>>();
			RelatedDocuments = new List<Document>();
			Results = new CRevOperationResult();
			LinkedElementPaths = new List<string>();
		}

		/// <summary>
		/// Deletes elements of the selection and their linked counterparts if user select it.
		/// </summary>
		/// <returns>true if delete was done: false if user cancels</returns>
		public override bool Do()
		{
			// The steps must run in this order: all actions are queued first and only executed
			// afterwards, so a cancel in the dialog leaves every document untouched.
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				// Get selected elements
				var elements = GetElements();
				if (elements == null || elements.Count == 0)
				{
					MTrace.WriteLine(MTrace.Note, "No proper preselection, exit");
					return false;
				}

				// Get schematic settings
				var schematicSettings = SchematicSettingsManager.GetSettings(UIApp.ActiveUIDocument.Document);
				// When the DeleteLinkedObjects setting is on, DeleteAutomatically is set up front,
				// so the dialog branch in GetActionForElement is skipped and linked counterparts
				// are deleted without asking.
				bool showWarning = schematicSettings.DeleteLinkedObjects;
				if (showWarning)
					DeletionType = SchematicObjectDeletionType.DeleteAutomatically;

				// Collect deletion tasks and relating documents
				foreach (var elem in elements)
				{
					// A false result means the user cancelled the dialog; the run stops before any
					// transaction starts. A failure on a single element returns true, so the loop
					// continues.
					bool action = GetActionForElement(elem);
					MTrace.WriteLine(MTrace.Note, "User Cancelled, exiting");
					if (action == false)
						return false;
				}

				// Do the deletions
				MTrace.WriteLine(MTrace.Note, "Number of elements with actions {0}, documents {1}", ElementActions.Count, RelatedDocuments.Count);
				// One pass per document, because a Revit transaction can change only the document
				// it was created for.
				RelatedDocuments.ForEach(doc => HandleDocument(doc));

				if (Results.Count > 0)
				{
					// The report appears only when at least one success or failure message was
					// recorded.
					CRevResultReportView.show(UiApplication, Results, false);
				}

				MTrace.WriteLine(MTrace.Note, "Deletion ok, exiting ");
			}

			// Returns true even when some deletions failed; those failures appear only in the
			// report.
			return true;
		}

		/// <summary>
		/// Gather elements to be processed if preselection exists. Otherwise prompt user to make preselection.
		/// </summary>
		/// <returns></returns>
		private List<Element> GetElements()
		{
			// Get elements
			var selection = new CRevSelection(UIApp.ActiveUIDocument);
			// All three rules are added to the filter before the preselection is read, so both the
			// preselection check and the later prompt use them.
			var cIsNotInstanceFilterRule = new CRevInstanceFilterRule();
			selection.filter.addRule(cIsNotInstanceFilterRule);
			var cIsNonLinkedObjectFilterRule = new CRevLinkedObjectFilterRule();
			selection.filter.addRule(cIsNonLinkedObjectFilterRule);
			List<BuiltInCategory> criteria = CRevSchematicUtils.modelCategories;
			criteria.AddRange(CRevSchematicUtils.schemaCategories);
			var categoryFilterRule = new CRevCategoryFilterRule(criteria); // Take only schema family elements
			selection.filter.addRule(categoryFilterRule);
			var elements = new List<Element>();

			// Check for preselection
			selection.checkPreSelection(elements);
			MTrace.WriteLine(MTrace.Note, "The number of selected filtered elements " + elements.Count);

			// Asks the user to pick elements only when nothing in the preselection passed the
			// filter. The list returned here can still be empty, which Do checks.
			if (elements.Count == 0)
			{
				MTrace.WriteLine(MTrace.Note, "No proper preselection, ask for the elements");
				elements = selection.selectElements(true, CRevString.localStr(66076, "Select the elements, which you want to remove"));
			}

			return elements;
		}

		/// <summary>
		/// Check linked objects and check desired action for linked element.
		/// Failures are added to the results.
		/// </summary>
		/// <param name="elem"></param>
		/// <returns>false if the user cancelled the deletion</returns>
		private bool GetActionForElement(Element elem)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				MTrace.WriteLine(MTrace.Note, "Element ID " + ElemId.GetValue(elem.Id).ToString());
				string resultText = CRevString.localStr(66080, "Deletion failed.") + " ";
				// Each failure branch overwrites the index and appends its reason to the text. For
				// example, when the linked element is missing but a project path is known, the
				// text becomes "Deletion failed. Linked element not found." followed by the
				// open-project hint and the path, and the index becomes the path's position in
				// LinkedElementPaths.
				int resultIndex = 66080;

				if (elem != null && elem.IsValidObject)
				{
					Document doc = elem.Document;

					// Set update
					if (ElementBase.PermissionToEditElement(doc, elem.Id))
					{
						MTrace.WriteLine(MTrace.Note, "Ok, Permission to update the element " + ElemId.GetValue(elem.Id));

						// Get link object
						ObjectId linkId = elem.linkIdFromElement();
						// Elements without a link are not queued. They produce only a failure
						// message, so this command never deletes an unlinked element.
						if (linkId.IsEmpty == false)
						{
							// Check resolved by globally unique id or link path & unique id. Elements are in same or in some linked doc.
							Element linkedElement = null;
							// An empty ProjectId means the counterpart is looked up in the same
							// document as the element. Otherwise the overload without a document
							// resolves it from the link id alone.
							if (String.IsNullOrEmpty(linkId.ProjectId))
								linkedElement = CRevSchematicUtils.elementByLinkId(doc, linkId);
							else
								linkedElement = CRevSchematicUtils.elementByLinkId(linkId);
							if (linkedElement != null && linkedElement.IsValidObject)
							{
								if (elem.isLinkValid(linkedElement))
								{
									MTrace.WriteLine(MTrace.Note, "Linked element ID ", ElemId.GetValue(linkedElement.Id));

									if (ElementBase.PermissionToEditElement(linkedElement.Document, linkedElement.Id))
									{
										// Ask whether to delete the linked objects too
										if (DeletionType == SchematicObjectDeletionType.None ||
											DeletionType == SchematicObjectDeletionType.ShowWarning)
										{
											// DoNotDelete is set before the dialog is shown, so a
											// "No" answer leaves it in place. After the first
											// answer DeletionType is never None or ShowWarning
											// again, so the dialog appears at most once per run.
											DeletionType = SchematicObjectDeletionType.DoNotDelete;

											// Show warning dialog
											int result = ShowWarningDialog();
											if (result == Constants.IDCANCEL)
												return false;

											if (result == Constants.IDYES)
											{
												DeletionType = SchematicObjectDeletionType.DeleteAutomatically;
											}
										}

										// Add elements to the operation list
										var action = ElementActionType.None;
										if (DeletionType == SchematicObjectDeletionType.DoNotDelete)
										{
											MTrace.WriteLine(MTrace.Note, "Set action for linked element ID {0}: unlinking", ElemId.GetValue(linkedElement.Id));
											action = ElementActionType.Unlink;
										}
										else
										{
											MTrace.WriteLine(MTrace.Note, "Set action for linked element ID {0}: deleting", ElemId.GetValue(linkedElement.Id));
											action = ElementActionType.Delete;
										}
										// The linked element's action is queued before the
										// selected element's delete. Within one document,
										// HandleElement processes them in that order.
										AddActionForElement(action, linkedElement);

										MTrace.WriteLine(MTrace.Note, "Set action for selected element ID {0}: deleting", ElemId.GetValue(elem.Id));
										AddActionForElement(ElementActionType.Delete, elem);
										return true;
									}
									else
									{
										resultText += CRevString.localStr(66082, "No permission to update the linked element");
										resultIndex = 66082;
										MTrace.WriteLine(MTrace.Note, "ID {0} - {1}: No permission to update the linked element", ElemId.GetValue(elem.Id), ElemId.GetValue(linkedElement.Id));
									}
								}
								else
								{
									MTrace.WriteLine(MTrace.Note, "Elements {0} - {1}: Invalid link", ElemId.GetValue(elem.Id), ElemId.GetValue(linkedElement.Id));
									resultText += CRevString.localStr(66084, "The link of the object is invalid.");
									resultIndex = 66084;
								}
							}
							else
							{
								MTrace.WriteLine(MTrace.Note, "Linked element not found ID " + ElemId.GetValue(elem.Id));
								resultText += CRevString.localStr(66018, "Linked element not found.");
								resultIndex = 66018;

								// Path to the linked element is needed
								if (!String.IsNullOrEmpty(linkId.ProjectId))
								{
									resultText += "\n";
									resultText += CRevString.localStr(66042, "Check that following project has been opened:");
									resultIndex = 66042;
									string projectPath = CRevSchematicUtils.projectPathByLinkId(doc, linkId);
									if (!String.IsNullOrEmpty(projectPath))
									{
										resultText += "\n" + projectPath;
										resultIndex = GetProjectPathIndex(projectPath);
										MTrace.WriteLine(MTrace.Note, "Invalid path: " + projectPath);
									}
								}
							}
						}
						else
						{
							resultText += CRevString.localStr(66018, "Linked element not found.");
							resultIndex = 66018;
							MTrace.WriteLine(MTrace.Note, "Link object id is empty: ID " + ElemId.GetValue(elem.Id));
						}
					}
					else
					{
						resultText += CRevString.localStr(62734, "No permission to update the element.");
						resultIndex = 62734;
						MTrace.WriteLine(MTrace.Note, "No permission to update the element: ID " + ElemId.GetValue(elem.Id));
					}

				}
				else
				{
					MTrace.WriteLine(MTrace.Error, "Deletion failed. Not a valid element");
					// An invalid element is skipped without a result message, and processing
					// continues with the next element.
					return true;
				}

				// Reached by every failure branch that did not return earlier. The message is
				// attached to the selected element, not to its counterpart.
				Results.addResultMessage(resultText, resultIndex, CRevResultMessage.ResultType.Error, elem);
				MTrace.WriteLine(MTrace.Note, "ID {0}: Deletion failed (error id {1})", ElemId.GetValue(elem.Id), resultIndex);

				return true;
			}
		}

		private bool HandleElement(Tuple<ElementActionType, Element> elemAction)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				if(elemAction!=null)
				{
					Element elem = elemAction.Item2;
					ElementActionType action = elemAction.Item1;
					// An entry whose element was already deleted by an earlier action becomes
					// invalid here. It is skipped, and no message is added.
					if (elem!=null && elem.IsValidObject)
					{
						MTrace.WriteLine(MTrace.Note, "Handling element: ID " + ElemId.GetValue(elem.Id));
						if (action == ElementActionType.Unlink)
						{
							// The outcome of unlinking is only traced. It adds nothing to Results.
							bool result = CRevSchematicUtils.unlink(elem, false);
							MTrace.WriteLine(MTrace.Note, "Unlink element (" + (result ? "Success" : "Failed)"));
						}

						// Delete
						else if (action == ElementActionType.Delete)
						{
							try
							{
								ICollection<ElementId> result = elem.Document.Delete(elem.Id);
								// Document.Delete returns the ids of everything it removed, so a
								// null or empty collection is treated as a failure.
								if (result == null || result.Count < 1)
								{
									// The element may already be invalid after the delete attempt,
									// so it is attached to the message only while it is still
									// valid.
									if (elem != null && elem.IsValidObject)
									{
										MTrace.WriteLine(MTrace.Error, "Delete element (Failed), ID +", ElemId.GetValue(elem.Id));
										Results.addResultMessage(CRevString.localStr(66080, "Deletion failed."), 66080, CRevResultMessage.ResultType.Error, elem);
									}
									else
									{
										MTrace.WriteLine(MTrace.Error, "Delete element (Failed)");
										Results.addResultMessage(CRevString.localStr(66080, "Deletion failed."), 66080, CRevResultMessage.ResultType.Error);
									}
									return false;
								}
								else
								{
									MTrace.WriteLine(MTrace.Note, "Delete element (Success)");
									Results.addResultMessage(CRevString.localStr(66086, "Element(s) deleted succesfully"), 66086, CRevResultMessage.ResultType.Information);
								}
							}
							catch (Exception e)
							{
								MTrace.WriteLine(MTrace.Error, "Delete element (Failed), exception" + e.Message);
								if (elem != null && elem.IsValidObject)
								{
									Results.addResultMessage(CRevString.localStr(66080, "Deletion failed."), 66080, CRevResultMessage.ResultType.Error, elem);
								}
								else
								{
									Results.addResultMessage(CRevString.localStr(66080, "Deletion failed."), 66080, CRevResultMessage.ResultType.Error);
								}
								return false;
							}
						}

						return true;
					}
				}
				return false;
			}
		}

		private bool HandleDocument(Document doc)
		{
			if (doc == null)
				return false;

			// Start a transaction
			MTrace.WriteLine(MTrace.Note, "Starting transaction: SchematicDeletion in " + doc.Title);
			using (Transaction t = new Transaction(doc, CRevString.localStr(66078, "Remove schematic objects")))
			{
				t.Start();
				// ToList filters every queued action before any of them runs. The Boolean results
				// of HandleElement are discarded; failures reach the user only through Results.
				ElementActions.Where(action => RelatesToDocument(action, doc)).ToList().ForEach(elemAction => HandleElement(elemAction));
				t.Commit();
				MTrace.WriteLine(MTrace.Note, "Actions done for the document");
			}

			return true;
		}

		/// <summary>
		/// Actions are not de-duplicated, but each document appears only once in RelatedDocuments,
		/// so HandleDocument opens one transaction per document.
		/// </summary>
		private void AddActionForElement(ElementActionType action, Element elem)
		{
			if (elem != null && elem.IsValidObject)
			{
				Tuple<ElementActionType, Element> item = Tuple.Create(action, elem);
				ElementActions.Add(item);

				Document doc = elem.Document;
				if (!RelatedDocuments.Contains(doc))
					RelatedDocuments.Add(doc);
			}
		}

		private int ShowWarningDialog()
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				int result = CRevUIUtils.yesNoCancelMsg(66088, "The element is linked. Do you want to remove also the element, with which it is linked?");
				MTrace.WriteLine(MTrace.Note, "Warning dialog result " + result);
				return result;
			}
		}

		/// <summary>
		/// Returns the position of projectPath in LinkedElementPaths and appends the path when it
		/// is new. For example, with ["A.rvt"] stored, "B.rvt" is appended and gives 1, while
		/// "A.rvt" gives 0. An empty path returns 66042 and is not stored.
		/// </summary>
		private int GetProjectPathIndex(string projectPath)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				if (String.IsNullOrEmpty(projectPath))
					return 66042;

				int i = 0;
				foreach (string element in LinkedElementPaths)
				{
					if (element.Equals(projectPath))
						return i;
					i++;
				}

				// Not found
				LinkedElementPaths.Add(projectPath);
				return i;
			}
		}

		private bool RelatesToDocument(Tuple<ElementActionType, Element> elemAction, Document doc)
		{
			if (elemAction != null)
			{
				Element elem = elemAction.Item2;

				// Deleted or otherwise invalid elements never match, so their queued actions are
				// skipped in every document.
				if (elem != null && elem.IsValidObject && elem.Document != null && elem.Document.Equals(doc))
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// A selection filter rule that accepts elements SchematicMoveUtils.IsLine reports as lines.
	/// </summary>
	public class SchematicLineFilterRule : CRevElementFilterRuleBase
	{
		/// <summary>
		/// Connectors never match this rule.
		/// </summary>
		protected override bool checkConnectorMatch(CRevConnector con)
		{
			return false;
		}

		protected override bool checkElementMatch(CRevElement revElem)
		{
			return SchematicMoveUtils.IsLine(revElem.element);
		}
	}
}
