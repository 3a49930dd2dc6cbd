// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FamilyManager, written from the add-ins' calls.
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

namespace Autodesk.Revit.DB
{
    public class FamilyManager : APIObject
    {
        internal readonly Document document;
        internal readonly List<FamilyParameter> parameters = new List<FamilyParameter>();
        internal readonly List<FamilyType> types = new List<FamilyType>();
        internal FamilyManager(Document document) { this.document = document; }
        public FamilyType CurrentType { get; set; }
        public FamilyTypeSet Types { get { var s = new FamilyTypeSet(); foreach (var t in types) s.Insert(t); return s; } }
        public FamilyParameterSet Parameters { get { var s = new FamilyParameterSet(); foreach (var p in parameters) s.Insert(p); return s; } }
        public IList<FamilyParameter> GetParameters() => parameters.ToList();
        public FamilyParameter get_Parameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);
        public FamilyParameter get_Parameter(Definition definition) => parameters.FirstOrDefault(p => p.Definition == definition || p.Definition.Name == definition.Name);
        public FamilyParameter get_Parameter(Guid guid) => parameters.FirstOrDefault(p => p.GUID == guid);
        public FamilyParameter get_Parameter(BuiltInParameter parameterId) => parameters.FirstOrDefault(p => p.Definition.builtIn == parameterId);
        public FamilyType NewType(string typeName)
        {
            if (types.Any(t => t.Name == typeName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A type with this name already exists.", "typeName");
            var t = new FamilyType(typeName);
            if (CurrentType != null) foreach (var kv in CurrentType.values) t.values[kv.Key] = kv.Value;
            types.Add(t); CurrentType = t;
            return t;
        }
        /// <summary>
        /// This stub accepts any name, whereas Revit throws when another type already has that
        /// name.
        /// </summary>
        public void RenameCurrentType(string typeName) => CurrentType.Name = typeName;
        public void DeleteCurrentType() { types.Remove(CurrentType); CurrentType = types.FirstOrDefault(); }
        /// <summary>
        /// This stub ignores the group argument, whereas Revit places the new parameter in that
        /// group.
        /// </summary>
        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, ForgeTypeId groupTypeId, bool isInstance) => Add(familyDefinition, isInstance);
        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, BuiltInParameterGroup parameterGroup, bool isInstance) => Add(familyDefinition, isInstance);
        public FamilyParameter AddParameter(string parameterName, ForgeTypeId groupTypeId, ForgeTypeId specTypeId, bool isInstance)
            => Add(new InternalDefinition(parameterName, BuiltInParameter.INVALID) { dataType = specTypeId, groupType = groupTypeId }, isInstance);
        private FamilyParameter Add(Definition definition, bool isInstance)
        {
            if (get_Parameter(definition.Name) != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A parameter with this name already exists.");
            var kind = definition.GetDataType().TypeId.Contains("string") || definition.GetDataType().TypeId.Contains("text") ? StorageType.String
                : definition.GetDataType().TypeId.Contains("boolean") || definition.GetDataType().TypeId.Contains("int") ? StorageType.Integer : StorageType.Double;
            var p = new FamilyParameter(definition, isInstance, kind) { Id = new ElementId(document.nextId++) };
            parameters.Add(p);
            return p;
        }
        public void RemoveParameter(FamilyParameter familyParameter) => parameters.Remove(familyParameter);
        public void Set(FamilyParameter familyParameter, double value) => Current()[familyParameter] = value;
        public void Set(FamilyParameter familyParameter, int value) => Current()[familyParameter] = value;
        public void Set(FamilyParameter familyParameter, string value) => Current()[familyParameter] = value;
        public void Set(FamilyParameter familyParameter, ElementId value) => Current()[familyParameter] = value;
        /// <summary>
        /// This stub stores the formula unchecked, whereas Revit throws on a formula it cannot use.
        /// </summary>
        public void SetFormula(FamilyParameter familyParameter, string formula) => familyParameter.Formula = formula;
        public void MakeInstance(FamilyParameter familyParameter) => familyParameter.IsInstance = true;
        public void MakeType(FamilyParameter familyParameter) => familyParameter.IsInstance = false;
        public void AssociateElementParameterToFamilyParameter(Parameter elementParameter, FamilyParameter familyParameter) => associations[elementParameter] = familyParameter;
        public FamilyParameter GetAssociatedFamilyParameter(Parameter elementParameter) => associations.TryGetValue(elementParameter, out var p) ? p : null;
        internal readonly Dictionary<Parameter, FamilyParameter> associations = new Dictionary<Parameter, FamilyParameter>();
        private Dictionary<FamilyParameter, object> Current()
        {
            if (CurrentType == null) NewType(document.Title);
            return CurrentType.values;
        }
    }
}
