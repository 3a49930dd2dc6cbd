using System;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Welvidor;
using Welvidor.BelviLix.Command;

using System.Windows;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Common.Data.Parameters;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Parameter;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;


namespace Welvidor.BelviLix
{
  /// <summary>
  /// Command handler class of the Map Paramters command
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [ARevDatasetDemand(false)]
  [Journaling(JournalingMode.NoCommandData)]
  [ARevIgnoreViewChecking(true)]
  [CommandId(CommandId.MapParameters)]
  public class CExtMapParameters : CExtBaseCommand
  {
    /// <summary>
    /// Parameter data provider for Revit
    /// </summary>
    private CRevParameterDataProvider m_pdp;

    /// <summary>
    /// Instance of the schematic parameter mapper class
    /// </summary>
    SchematicParameterMapper<Parameter> m_mapper;

    /// <summary>
    /// Maps the parameters of the model's elements that schematics link to those of the schematic document chosen in the dialog.
    /// </summary>
    private protected override bool performCommandTasks()
    {
      m_pdp = new CRevParameterDataProvider(m_rdocument);
      m_pdp.fetchParameters(BuiltInCategory.OST_ProjectInformation);
      var defs = CRevSchematicUtils.modelCategories.SelectMany(m_pdp.ParametersByCategory)
        .GroupBy(p => p.Identifier().IdentifierString).ToDictionary(g => g.Key, g => g.First());
      m_mapper = SchematicParameterMapper<Parameter>.RevitSchematicMapper(m_uiApplication, defs, m_pdp);
      m_mapper.SchemaSourceChanged += OnSchemaSourceChanged;
      return m_mapper.Do();
    }

    /// <summary>
    /// Called when the schema source is changed
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">The event instance</param>
    private void OnSchemaSourceChanged(object sender, SchemaSourceChangedEventArgs e)
    {
      // A new provider is built each time the schema source changes, so the mapper always reads
      // parameters from the document in the event.
      m_pdp = new CRevParameterDataProvider(CRevDocument.get(e.Document));
      // The value of the add-in's own category enum is converted to a Revit BuiltInCategory, so
      // both enums must keep this value equal. Only project information parameters are fetched.
      m_pdp.fetchParameters((BuiltInCategory)Enum.ToObject(typeof(BuiltInCategory), (int)eRevitBuiltInCategory.OST_ProjectInformation));
      // The provider is assigned only after its parameters are fetched, so the mapper never sees a
      // provider that is half loaded.
      m_mapper.SchemaParameterProvider = m_pdp;
      GC.KeepAlive(this);
    }
  }
}
