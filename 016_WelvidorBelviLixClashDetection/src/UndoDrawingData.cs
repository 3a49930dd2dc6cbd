/*
 * Groups the link and element identifiers tied to one drawing in a document; both collections
 * start empty.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ClashDetection;

public class UndoDrawingData
{
	public List<string> RelatedLinks;

	public Dictionary<string, List<string>> RelatedElements;

	public Document CurrentDoc;

	public UndoDrawingData()
	{
		RelatedLinks = new List<string>();
		RelatedElements = new Dictionary<string, List<string>>();
	}
}
