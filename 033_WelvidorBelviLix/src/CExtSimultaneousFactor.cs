/*
 * Provides helpers for the simultaneity factor command: a check on the factor value and a query
 * for connected elements that lie inside a space. m_VmId is a GUID created once when the type is
 * first used and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.Common;


namespace Welvidor.BelviLix
{
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.Simultaneity)]
	[ARevDatasetDemand(false)]
	public class CExtSimultaneousFactor : CExtBaseCommand
	{
		private static string m_VmId = Guid.NewGuid().ToString();
		private int m_select;
		private int m_simultaneity;

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool checkSimultaneousFactor(int val, ref string err)
		{
			bool isValid;
			if (val > 100)
			{
				err = CRevString.localStr(62406, "The maximum value is 100.");
				isValid = false;
			}
			else
				isValid = true;
			return isValid;
		}

		/// <summary>
		/// Returns an empty list when the space is null or has no bounding box. Otherwise the
		/// collector keeps elements inside the space's box that belong to the given categories and
		/// are not DirectShape (the class filter is inverted). Each candidate must then pass the
		/// system classification rule and have both end connectors 0 and 1 at points inside the
		/// space itself, not just inside its box.
		/// </summary>
		private List<CRevDetailedElement> selectPipesInSpace(Space space, List<BuiltInCategory> categories, List<MEPSystemClassification> classification)
		{
			CRevDetailedElement revDetailedElement = null;
			FilteredElementCollector elementCollector = null;
			BoundingBoxXYZ boundingBoxXyz = null;
			CRevElementFilter revElementFilter = null;
			List<CRevDetailedElement> revDetailedElementList = new List<CRevDetailedElement>();
			elementCollector = new FilteredElementCollector(this.m_document);
			if (space != null)
			{
				boundingBoxXyz = space.get_BoundingBox(null);
				if (boundingBoxXyz != null)
				{
					Outline outline = new Outline(boundingBoxXyz.Min, boundingBoxXyz.Max);
					BoundingBoxIsInsideFilter isInsideFilter = new BoundingBoxIsInsideFilter(outline);
					elementCollector.WherePasses((ElementFilter)isInsideFilter);
					elementCollector.WherePasses((ElementFilter)new ElementMulticategoryFilter((ICollection<BuiltInCategory>)categories));
					elementCollector.WherePasses((ElementFilter)new ElementClassFilter(typeof(DirectShape), true));
					revElementFilter = new CRevElementFilter();
					revElementFilter.addRule((CRevElementFilterRuleBase)new CRevSystemClassificationFilterRule(classification));
					foreach (Element element in elementCollector.ToElements())
					{
						revDetailedElement = new CRevDetailedElement(element);
						CRevConnector revConnector1 = ((CRevElement)revDetailedElement).endConnectors.connectorAt(0);
						CRevConnector revConnector2 = ((CRevElement)revDetailedElement).endConnectors.connectorAt(1);
						if (revElementFilter.allowElement((CRevElement)revDetailedElement) && space.IsPointInSpace(revConnector1.connector.Origin) && space.IsPointInSpace(revConnector2.connector.Origin))
							revDetailedElementList.Add(revDetailedElement);
					}
				}
			}
			GC.KeepAlive(this);
			return revDetailedElementList;
		}
	}
}
