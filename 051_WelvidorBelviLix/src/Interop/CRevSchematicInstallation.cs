// BelviLix element and calculation layer (Welvidor.BelviLix): the schematic symbols and assemblies the schematic panel offers, and the placing of symbols.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The panel's symbols are the project's detail component types, grouped by family and
    /// labelled by the part class they stand for; its assemblies are the project's schematic
    /// assemblies, grouped by their group. An item's id is its type's or assembly's id.
    /// </summary>
    public class CRevSchematicInstallation
    {
        private readonly UIApplication m_uiApplication;

        public CRevSchematicInstallation(UIApplication uiApplication)
        {
            m_uiApplication = uiApplication;
        }

        /// <summary>The label the panel's items are filtered by; empty shows all.</summary>
        public static string filterText { get; set; } = string.Empty;

        private Document document => m_uiApplication.ActiveUIDocument.Document;

        private List<FamilySymbol> symbols => new FilteredElementCollector(document).OfClass(typeof(FamilySymbol))
            .OfCategory(BuiltInCategory.OST_DetailComponents).Cast<FamilySymbol>().ToList();

        private static string label(FamilySymbol symbol) => CRevUtil.getPartClassName(new CRevElement(symbol).PartTypeQpd);

        /// <summary>One tab of the project's symbols, a group a family.</summary>
        public List<CRevDockableTabItemVM> initSymbols(int commandId, Action<int, string> onRun)
        {
            var groups = symbols.GroupBy(s => s.FamilyName).OrderBy(g => g.Key)
                .Select(g => group(g.Key, g.OrderBy(s => s.Name).Select(s =>
                {
                    var item = new CRevCommandItemVM(s.Name, s.FamilyName, commandId, ElemId.ValueToStr(s.Id), onRun);
                    item.FilteringTexts.Add(label(s));
                    return item;
                })));
            return new List<CRevDockableTabItemVM> { tab("Symbols", groups) };
        }

        /// <summary>One tab of the project's assemblies, a group a group id.</summary>
        public List<CRevDockableTabItemVM> initAssemblies(int commandId, Action<int, string> onRun)
        {
            var groups = CRevSchematicAssembly.allAssemblies(document).GroupBy(a => a.groupId).OrderBy(g => g.Key)
                .Select(g => group(g.Key.ToString(), g.Select(a => new CRevCommandItemVM(a.description, a.primaryElement?.familyName ?? string.Empty,
                    commandId, a.id.ToString(), onRun))));
            return new List<CRevDockableTabItemVM> { tab("Assemblies", groups) };
        }

        /// <summary>The labels the symbols can be filtered by, "All" (id 0) first.</summary>
        public IList initLabelList()
        {
            var labels = new List<SimpleItemVM> { new SimpleItemVM("All", 0L) };
            labels.AddRange(symbols.Select(label).Distinct().OrderBy(l => l).Select((l, i) => new SimpleItemVM(l, i + 1L)));
            return labels;
        }

        /// <summary>The project's symbol of the id, activated; false when it has none.</summary>
        public bool loadSymbolToProject(UIDocument uiDocument, string symbolId, ref FamilySymbol symbol)
        {
            long id;
            var found = long.TryParse(symbolId, out id) ? uiDocument.Document.GetElement(ElemId.Create(id)) as FamilySymbol : null;
            if (found == null)
                return false;
            if (!found.IsActive)
            {
                using (var transaction = new Transaction(uiDocument.Document, "Activate symbol"))
                {
                    transaction.Start();
                    found.Activate();
                    transaction.Commit();
                }
            }
            symbol = found;
            return true;
        }

        /// <summary>
        /// Gives the placed instances the instance parameter values of the last earlier instance of
        /// their type, so that symbols placed one after another keep the values set on them.
        /// </summary>
        public void setParameters(Document doc, List<ElementId> addedInstances)
        {
            var added = new HashSet<long>(addedInstances.Select(i => i.Value));
            using (var transaction = new Transaction(doc, "Set parameters"))
            {
                transaction.Start();
                foreach (var instance in addedInstances.Select(doc.GetElement).OfType<FamilyInstance>())
                {
                    var previous = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                        .Where(f => !added.Contains(f.Id.Value) && f.Symbol?.Id.Value == instance.Symbol?.Id.Value)
                        .OrderByDescending(f => f.Id.Value).FirstOrDefault();
                    if (previous == null)
                        continue;
                    foreach (Parameter parameter in previous.Parameters)
                    {
                        var target = instance.LookupParameter(parameter.Definition.Name);
                        if (target == null || target.IsReadOnly || !parameter.HasValue)
                            continue;
                        switch (parameter.StorageType)
                        {
                            case StorageType.Double: target.Set(parameter.AsDouble()); break;
                            case StorageType.Integer: target.Set(parameter.AsInteger()); break;
                            case StorageType.String: target.Set(parameter.AsString()); break;
                        }
                    }
                }
                transaction.Commit();
            }
        }

        private static CRevCommandItemExpanderVM group(string header, IEnumerable<CRevCommandItemVM> items)
        {
            var view = new ListCollectionView(items.ToList());
            view.Filter = item => string.IsNullOrEmpty(filterText) || ((CRevCommandItemVM)item).FilteringTexts.Contains(filterText);
            return new CRevCommandItemExpanderVM(header) { Items = view };
        }

        private static CRevDockableTabItemVM tab(string header, IEnumerable<CRevCommandItemExpanderVM> groups)
            => new CRevDockableTabItemVM(header) { Groups = new ListCollectionView(groups.ToList()) };
    }
}
