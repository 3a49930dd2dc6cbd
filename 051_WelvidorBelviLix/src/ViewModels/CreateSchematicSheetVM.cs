using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// View model of the switchboard schematic sheet dialog: the sheet templates to choose from and the
	/// creation settings, saved under the settings key of the document when the dialog is accepted.
	/// </summary>
	public class CreateSchematicSheetVM : WindowVM
	{
		private readonly Document m_document;
		private readonly string m_keyName;
		private readonly Action<Document, string, SchematicSheetCreationSettings> m_save;

		public CreateSchematicSheetVM(Document document, string title, string keyName, SchematicSheetCreationSettings data,
			List<SimpleItemVM> titleTemplates, List<SimpleItemVM> feederBlockTemplates, List<SimpleItemVM> dataBlockTemplates,
			Action<Document, string, SchematicSheetCreationSettings> save, Func<Document, string, SchematicSheetCreationSettings> read)
		{
			m_document = document;
			m_keyName = keyName;
			m_save = save;
			Title = title;
			Settings = read?.Invoke(document, keyName) ?? data;
			TitleTemplates = titleTemplates;
			FeederBlockTemplates = feederBlockTemplates;
			DataBlockTemplates = dataBlockTemplates;
		}

		public SchematicSheetCreationSettings Settings { get; }

		public List<SimpleItemVM> TitleTemplates { get; }

		public List<SimpleItemVM> FeederBlockTemplates { get; }

		public List<SimpleItemVM> DataBlockTemplates { get; }

		protected override void ExecuteOKCloseCommand()
		{
			m_save?.Invoke(m_document, m_keyName, Settings);
			base.ExecuteOKCloseCommand();
		}
	}
}
