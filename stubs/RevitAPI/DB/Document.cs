// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Document, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public partial class Document : IDisposable
    {
        internal readonly SortedDictionary<long, Element> elements = new SortedDictionary<long, Element>();
        internal readonly Stack<TransactionScope> scopes = new Stack<TransactionScope>();
        internal readonly List<string> committedChanges = new List<string>();
        internal bool loading;
        internal long nextId = 100000;
        public event EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs> DocumentClosing;
        internal Document(Application application, string pathName)
        {
            Application = application; PathName = pathName ?? "";
            Title = System.IO.Path.GetFileNameWithoutExtension(PathName);
            Settings = new Settings(this);
            Create = new Autodesk.Revit.Creation.Document(this);
        }
        public Application Application { get; }
        public Autodesk.Revit.Creation.Document Create { get; }
        public Settings Settings { get; }
        public string Title { get; internal set; }
        public string PathName { get; internal set; }
        public bool IsFamilyDocument { get; internal set; }
        public bool IsLinked { get; internal set; }
        public bool IsWorkshared { get; internal set; }
        /// <summary>Makes the document workshared (worksets themselves are not modelled).</summary>
        public void EnableWorksharing(string worksetNameGridLevel, string worksetName) => IsWorkshared = true;
        public bool IsModelInCloud { get; internal set; }
        /// <summary>The central model's path of a workshared document (its own path here); null when not workshared.</summary>
        public ModelPath GetWorksharingCentralModelPath() => IsWorkshared ? ModelPathUtils.ConvertUserVisiblePathToModelPath(PathName) : null;
        public bool IsReadOnly { get; internal set; }
        public bool IsModified => committedChanges.Count > 0;
        public bool IsModifiable => scopes.Any(s => s.modifies);
        /// <summary>
        /// This stub always gives true, even after Close, while Revit gives false once the document
        /// is closed.
        /// </summary>
        public bool IsValidObject => true;
        public View ActiveView { get; internal set; }
        public ProjectInfo ProjectInformation => elements.Values.OfType<ProjectInfo>().FirstOrDefault();
        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.Value, out var e) ? e : null;
        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);
        public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
        public ICollection<ElementId> Delete(ElementId elementId) => Delete(new List<ElementId> { elementId });
        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            var gone = new List<ElementId>();
            foreach (var id in elementIds)
            {
                var e = GetElement(id);
                if (e == null) continue;
                // an element takes with it the elements that it owns (hosted instances, a type's instances)
                var owned = elements.Values.Where(o => o != e && (o.OwnerOf(e) || o.GetTypeId() == id)).Select(o => o.Id).ToList();
                RemoveElement(e);
                gone.Add(id);
                gone.AddRange(Delete(owned));
            }
            return gone;
        }
        /// <summary>
        /// Does nothing in this stub, while Revit recomputes the model's geometry and parameters.
        /// </summary>
        public void Regenerate() { }
        /// <summary>
        /// The stub only checks that the id names an element type and ignores the category, while
        /// Revit also checks that the type suits that category.
        /// </summary>
        public bool IsDefaultFamilyTypeIdValid(ElementId familyCategoryId, ElementId familyTypeId) => GetElement(familyTypeId) is ElementType;
        public ElementId GetDefaultElementTypeId(ElementTypeGroup defaultTypeId) => defaultTypes.TryGetValue(defaultTypeId, out var id) ? id : ElementId.InvalidElementId;
        public void SetDefaultElementTypeId(ElementTypeGroup defaultTypeId, ElementId typeId) => defaultTypes[defaultTypeId] = typeId;
        internal readonly Dictionary<ElementTypeGroup, ElementId> defaultTypes = new Dictionary<ElementTypeGroup, ElementId>();
        public Units GetUnits() => units;
        public void SetUnits(Units units) => this.units = units;
        internal Units units = new Units(UnitSystem.Metric);
        public bool Close() => Close(false);
        /// <summary>
        /// saveModified is ignored and nothing is saved in this stub, while Revit saves a modified
        /// document first when it is true.
        /// </summary>
        public bool Close(bool saveModified)
        {
            var args = new Autodesk.Revit.DB.Events.DocumentClosingEventArgs(this);
            DocumentClosing?.Invoke(this, args);
            Application.RaiseClosing(this);
            Application.documents.Remove(this);
            Application.RaiseClosed(this);
            return true;
        }
        /// <summary>
        /// This stub writes no file: it only raises the saving event and clears the change list,
        /// while Revit writes the model to its path.
        /// </summary>
        public void Save() { Application.RaiseSaving(this); committedChanges.Clear(); }
        public void SaveAs(string filepath) { Application.RaiseSavingAs(this, filepath); PathName = filepath; Title = System.IO.Path.GetFileNameWithoutExtension(filepath); committedChanges.Clear(); Application.RaiseSavedAs(this); }
        /// <summary>
        /// The options are ignored and no file is written in this stub, while Revit writes the
        /// model with those options.
        /// </summary>
        public void SaveAs(string filepath, SaveAsOptions options) => SaveAs(filepath);
        public void Dispose() { }
        public override string ToString() => Title;

        internal T AddElement<T>(T element) where T : Element
        {
            if (element.Id == ElementId.InvalidElementId || elements.ContainsKey(element.Id.Value)) element.Id = new ElementId(nextId++);
            else nextId = Math.Max(nextId, element.Id.Value + 1);
            element.Document = this;
            if (element.location != null) element.location.owner = element;
            elements[element.Id.Value] = element;
            element.deleted = false;
            Record("added " + Describe(element), () => { elements.Remove(element.Id.Value); element.deleted = true; }, 'a', element.Id);
            return element;
        }
        internal void RemoveElement(Element element)
        {
            // the elements joined to it keep their connectors, free again
            var own = (element as MEPCurve)?.connectors ?? (element as FamilyInstance)?.connectors;
            if (own != null) foreach (var c in own.list) foreach (var other in c.links.ToList()) c.DisconnectFrom(other);
            var text = "deleted " + Describe(element);
            elements.Remove(element.Id.Value);
            element.deleted = true;
            Record(text, () => { elements[element.Id.Value] = element; element.deleted = false; }, 'd', element.Id);
        }
        internal void Change(Element element, string what, Action undo)
        {
            if (element.Document != this || !elements.ContainsKey(element.Id.Value)) return;
            Record("modified " + Describe(element) + ": " + what, undo, 'm', element.Id);
        }
        private void Record(string change, Action undo, char kind, ElementId id)
        {
            if (loading) return;
            if (!IsModifiable) throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            var scope = scopes.Peek();
            scope.undo.Add(undo);
            scope.changes.Add(change);
            scope.ids.Add((kind, id));
        }
        internal static string Describe(Element e) => e.Id + " " + e.GetType().Name + " \"" + e.Name + "\"";
        internal void EndScope(TransactionScope scope, bool commit)
        {
            while (scopes.Count > 0 && scopes.Peek() != scope) EndScope(scopes.Peek(), false);
            if (scopes.Count == 0) return;
            scopes.Pop();
            if (commit)
            {
                if (scopes.Count > 0) { scopes.Peek().undo.AddRange(scope.undo); scopes.Peek().changes.AddRange(scope.changes); scopes.Peek().ids.AddRange(scope.ids); }
                else committedChanges.AddRange(scope.changes);
            }
            else for (int i = scope.undo.Count - 1; i >= 0; i--) scope.undo[i]();
        }
        /// <summary>What the committed transactions changed, for the host runner.</summary>
        internal IList<string> Changes => committedChanges;
        public FamilyManager FamilyManager => IsFamilyDocument ? familyManager ?? (familyManager = new FamilyManager(this)) : null;
        internal FamilyManager familyManager;
        public Family OwnerFamily { get; internal set; }
        public Autodesk.Revit.Creation.FamilyItemFactory FamilyCreate => IsFamilyDocument ? new Autodesk.Revit.Creation.FamilyItemFactory(this) : null;
        public ProjectLocation ActiveProjectLocation => elements.Values.OfType<ProjectLocation>().FirstOrDefault();
        public BindingMap ParameterBindings { get; } = new BindingMap();
        public PrintManager PrintManager { get; } = new PrintManager();
        public Document EditFamily(Family loadedFamily)
        {
            var d = Application.Open(null);
            d.IsFamilyDocument = true; d.Title = loadedFamily.Name; d.OwnerFamily = loadedFamily; d.source = loadedFamily;
            // the family's solid (its box, in the family's own coordinates) is a form of the family document
            if (loadedFamily.shapeBox != null) d.AddHidden(new Form { shapeBox = loadedFamily.shapeBox });
            // the family's types open with it, the first one current, with the family's parameters (its types' and its
            // instances'), each type with its own values
            foreach (var symbol in elements.Values.OfType<FamilySymbol>().Where(s => s.familyId == loadedFamily.Id))
            {
                var manager = d.FamilyManager;
                var type = new FamilyType(symbol.Name);
                foreach (var (p, isInstance) in symbol.parameters.Select(x => (x, false)).Concat(symbol.instanceParameters.Select(x => (x, true))))
                {
                    var fp = manager.get_Parameter(p.Definition.Name);
                    if (fp == null) manager.parameters.Add(fp = new FamilyParameter(p.Definition, isInstance, p.StorageType) { Id = new ElementId(d.nextId++) });
                    if (p.value != null) type.values[fp] = p.value;
                }
                manager.types.Add(type);
            }
            if (d.familyManager != null) d.familyManager.CurrentType = d.familyManager.types.FirstOrDefault();
            return d;
        }
        internal Family source;
        /// <summary>Loads a family file: an empty family named after the file, of the category the file names, if any.</summary>
        public bool LoadFamily(string filename, out Family family)
        {
            family = elements.Values.OfType<Family>().FirstOrDefault(f => f.Name == System.IO.Path.GetFileNameWithoutExtension(filename));
            if (family != null) return false;
            if (!System.IO.File.Exists(filename)) return false;
            // a family file may name the family's category (a line "category=OST_..."), as a family document holds it,
            // its types (lines "type=<name>"; else one named after the family), their parameters ("p:<name>=<value>", a
            // value as the model file gives it) and the instance parameters that new instances take ("instance:<name>=<value>")
            var lines = System.IO.File.ReadAllLines(filename).Select(l => l.Trim()).Where(l => !l.StartsWith("#")).ToList();
            var named = lines.Select(l => System.Text.RegularExpressions.Regex.Match(l, @"^category=(OST_\w+)")).FirstOrDefault(m => m.Success);
            var category = named != null ? Settings.Categories.get_Item((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), named.Groups[1].Value)) : null;
            family = AddElement(new Family { name = System.IO.Path.GetFileNameWithoutExtension(filename), category = category });
            var types = lines.Where(l => l.StartsWith("type=")).Select(l => l.Substring(5)).DefaultIfEmpty(family.name);
            foreach (var type in types)
            {
                var symbol = AddElement(new FamilySymbol { name = type, familyId = family.Id, category = category });
                foreach (var line in lines.Where(l => l.StartsWith("p:") || l.StartsWith("instance:")))
                {
                    int colon = line.IndexOf(':'), eq = line.IndexOf('=');
                    var (storage, value) = FileValue(line.Substring(eq + 1));
                    var parameter = new Parameter(symbol, new InternalDefinition(line.Substring(colon + 1, eq - colon - 1), BuiltInParameter.INVALID), storage, value);
                    (line.StartsWith("p:") ? symbol.parameters : symbol.instanceParameters).Add(parameter);
                }
            }
            return true;
        }
        /// <summary>A family file's value: i:<int>, a number (a double) or text.</summary>
        private static (StorageType, object) FileValue(string value)
        {
            if (value.StartsWith("i:")) return (StorageType.Integer, int.Parse(value.Substring(2), System.Globalization.CultureInfo.InvariantCulture));
            if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d)) return (StorageType.Double, d);
            return (StorageType.String, value);
        }
        public bool LoadFamily(string filename) => LoadFamily(filename, out Family _);
        /// <summary>
        /// familyLoadOptions is ignored in this stub, so a family already loaded just gives false,
        /// while Revit asks the options whether to reload it.
        /// </summary>
        public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family) => LoadFamily(filename, out family);
        public Family LoadFamily(Document targetDocument) => LoadFamily(targetDocument, null);
        public Family LoadFamily(Document targetDocument, IFamilyLoadOptions familyLoadOptions)
        {
            // Revit loads a family document in a transaction of its own, where the target has none open
            if (targetDocument.IsModifiable) return LoadInto(targetDocument, familyLoadOptions);
            using (var own = new Transaction(targetDocument, "Load Family"))
            {
                own.Start();
                var loaded = LoadInto(targetDocument, familyLoadOptions);
                own.Commit();
                return loaded;
            }
        }
        private Family LoadInto(Document targetDocument, IFamilyLoadOptions familyLoadOptions)
        {
            // a family document goes back into the project it came from, replacing the family of that name
            var name = source?.Name ?? Title;
            var existing = targetDocument.elements.Values.OfType<Family>().FirstOrDefault(f => f.Name == name);
            if (existing != null)
            {
                // The stub ignores the answer and always reloads, while Revit cancels the load
                // when OnFamilyFound returns false and honours overwriteParameterValues.
                familyLoadOptions?.OnFamilyFound(true, out bool _);
                // the family's new types come along
                if (familyManager != null)
                    foreach (var t in familyManager.types.Where(t => !targetDocument.elements.Values.OfType<FamilySymbol>().Any(s => s.familyId == existing.Id && s.Name == t.Name)))
                        targetDocument.AddElement(new FamilySymbol { name = t.Name, familyId = existing.Id, category = existing.FamilyCategory });
                CarryParameters(targetDocument, existing);
                CarryConnectors(targetDocument, existing);
                return existing;
            }
            // the family keeps the category its family document gives it
            var own = OwnerFamily?.FamilyCategory;
            var category = own == null ? null : Category.GetCategory(targetDocument, own.Id);
            var family = targetDocument.AddElement(new Family { name = name, category = category });
            if (familyManager != null)
                foreach (var t in familyManager.types) targetDocument.AddElement(new FamilySymbol { name = t.Name, familyId = family.Id, category = category });
            CarryParameters(targetDocument, family);
            return family;
        }
        /// <summary>The family document's connectors that the family's instances lack, placed on each instance where its transform takes them.</summary>
        private void CarryConnectors(Document target, Family family)
        {
            foreach (var instance in target.elements.Values.OfType<FamilyInstance>().Where(i => i.Symbol?.Family?.Id == family.Id))
            {
                var transform = instance.GetTransform();
                if (instance.MEPModel == null && elements.Values.OfType<ConnectorElement>().Any()) instance.MEPModel = new MechanicalEquipment { owner = instance };
                foreach (var made in elements.Values.OfType<ConnectorElement>())
                {
                    var at = transform.OfPoint(made.Origin);
                    if (instance.connectors.list.Any(c => c.Origin.IsAlmostEqualTo(at))) continue;
                    var c = instance.connectors.Add(made.Domain, at, transform.OfVector(made.Direction));
                    c.Shape = made.Shape; c.Radius = made.Radius; c.Width = made.Width; c.Height = made.Height;
                }
            }
        }
        /// <summary>The family's parameters with each type's values: type parameters on its types, instance parameters as their instances' defaults.</summary>
        private void CarryParameters(Document target, Family family)
        {
            if (familyManager == null) return;
            foreach (var t in familyManager.types)
            {
                var symbol = target.elements.Values.OfType<FamilySymbol>().FirstOrDefault(s => s.familyId == family.Id && s.Name == t.Name);
                if (symbol == null) continue;
                foreach (var fp in familyManager.parameters)
                {
                    t.values.TryGetValue(fp, out var value);
                    var list = fp.IsInstance ? symbol.instanceParameters : symbol.parameters;
                    var p = list.FirstOrDefault(x => x.Definition.Name == fp.Definition.Name);
                    if (p == null) list.Add(new Parameter(symbol, fp.Definition, fp.StorageType, value) { GUID = fp.GUID });
                    else p.value = value;
                }
            }
        }
        /// <summary>
        /// The face and material are ignored in this stub, and any face of a painted element then
        /// counts as painted, while Revit paints the given face with the given material.
        /// </summary>
        public void Paint(ElementId elementId, Face face, ElementId materialId) => painted.Add(elementId);
        public bool IsPainted(ElementId elementId, Face face) => painted.Contains(elementId);
        internal T AddHidden<T>(T element) where T : Element { var was = loading; loading = true; try { return AddElement(element); } finally { loading = was; } }
        internal readonly HashSet<ElementId> painted = new HashSet<ElementId>();
        /// <summary>
        /// This stub touches no central model: it only raises the synchronizing event and clears
        /// the change list, while Revit saves to and reloads from the central model.
        /// </summary>
        public void SynchronizeWithCentral(TransactWithCentralOptions transactOptions, SynchronizeWithCentralOptions syncOptions) { Application.RaiseSynchronizing(this); committedChanges.Clear(); }
    }
}
