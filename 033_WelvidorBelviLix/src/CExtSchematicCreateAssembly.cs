/*
 * Creates a schematic assembly and keeps all assemblies as one XML text in the project information
 * settings. A feature dialog gets the existing groups, assembly descriptions and family names. On
 * success its XML is stamped and appended, and the whole text is written in one transaction.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[ARevValidViewType(new ViewType[] { ViewType.DraftingView, ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Legend, ViewType.Detail })]
	[Transaction(TransactionMode.Manual)]
	[CommandId(CommandId.SchematicCreateAssembly)]
	[ARevDatasetSaveDemand(true, 66284)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevDatasetDemand(true)]
	public class CExtSchematicCreateAssembly : CExtBaseCommand
	{
		/// <summary>
		/// Gathers the new assembly (its symbols among the project's families, its group among the symbol groups, a description no
		/// other assembly has) and keeps it with the project's assemblies under the next free id.
		/// </summary>
		private protected override bool performCommandTasks()
		{
			var assemblies = CRevSchematicAssembly.allAssemblies(m_document);
			var groups = new CRevSymbolGroupManager(m_document).readGroups().GroupList.Select(g => Tuple.Create(g.IntId, g.Name)).ToList();
			var families = new FilteredElementCollector(m_document).OfClass(typeof(Family)).Select(f => f.Name).ToList();
			var feature = new Features.Common.SchematicCreateAssembly(m_uiApplication, groups, assemblies.Select(a => a.description).ToList(), families);
			// A declined or failed dialog ends the command with false before the settings are read
			// or changed.
			if (!feature.Do())
				return false;
			var settings = new CRevElementSettings(m_document.ProjectInformation);
			string text = settings.value(CRevSchematicAssembly.AssembliesStorageName);
			// With no stored text a new Assemblies root starts; stored text that is not
			// well-formed XML makes XElement.Parse throw.
			var all = string.IsNullOrEmpty(text) ? new XElement("Assemblies") : XElement.Parse(text);
			var assembly = XElement.Parse(feature.XmlData);
			// The next id is the highest existing one plus one: with none, DefaultIfEmpty gives 0
			// and so the id is 1, while ids 3 and 7 give 8.
			assembly.SetAttributeValue("id", assemblies.Select(a => a.id).DefaultIfEmpty().Max() + 1);
			assembly.SetAttributeValue("group", feature.SelectedGroupId);
			assembly.SetAttributeValue("description", feature.Description);
			all.Add(assembly);
			using (var transaction = new Transaction(m_document, CRevString.localStr(66284, "Create Assembly")))
			{
				transaction.Start();
				settings.setValue(CRevSchematicAssembly.AssembliesStorageName, all.ToString());
				settings.saveWithoutCommit();
				return transaction.Commit() == TransactionStatus.Committed;
			}
		}
	}
}
