using System;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Puts the add-ins' shared parameters (CParamDefs) into a document: bound to their categories
    /// in a project, as family parameters in a family. The changes need an open transaction.
    /// </summary>
    public class CParameterManager : IDisposable
    {
        private readonly Document document;
        private readonly CParamDefs definitions;

        public CParameterManager(Document document)
        {
            this.document = document;
            definitions = CParamDefs.instance(document.Application);
        }

        /// <summary>Binds every definition to each category it names.</summary>
        public void addAllSharedParameters()
        {
            foreach (CSharedParamDef def in definitions.all)
            {
                foreach (CCategoryBinding binding in def.bindings)
                {
                    def.bindToCategory(document, binding.category);
                }
            }
        }

        /// <summary>Removes the bindings of every definition from the document.</summary>
        public void removeAllSharedParameters()
        {
            var names = definitions.all.Select(d => d.name).ToList();
            var bound = new System.Collections.Generic.List<Definition>();
            DefinitionBindingMapIterator it = document.ParameterBindings.ForwardIterator();
            while (it.MoveNext())
            {
                if (names.Contains(it.Key.Name))
                {
                    bound.Add(it.Key);
                }
            }
            bound.ForEach(d => document.ParameterBindings.Remove(d));
        }

        /// <summary>
        /// The family parameter of the definition, added from the shared parameter file when the
        /// family lacks it; null when the definition is unknown or the file does not hold it.
        /// </summary>
        public FamilyParameter addFamilyParameter(CSharedParamDef def, FamilySymbol symbol = null)
        {
            if (def == null)
            {
                return null;
            }
            FamilyParameter existing = document.FamilyManager.get_Parameter(def.guid);
            if (existing != null)
            {
                return existing;
            }
            ExternalDefinition external = null;
            DefinitionFile file = document.Application.OpenSharedParameterFile();
            if (file != null)
            {
                foreach (DefinitionGroup g in file.Groups)
                {
                    external = external ?? g.Definitions.OfType<ExternalDefinition>().FirstOrDefault(d => d.GUID == def.guid);
                }
            }
            bool isInstance = def.bindings.FirstOrDefault()?.isInstance ?? true;
            return external == null ? null : document.FamilyManager.AddParameter(external, def.group, isInstance);
        }

        /// <summary>
        /// The family's parameter of that name, added when missing, as an instance parameter
        /// when its first binding says so; the binding's formula is set on it.
        /// </summary>
        public FamilyParameter addFamilyParameter(CFamilyParamDef definition)
        {
            var manager = document.FamilyManager;
            var binding = definition.categoryBindings.FirstOrDefault();
            var parameter = manager.get_Parameter(definition.name)
                ?? manager.AddParameter(definition.name, definition.groupTypeId, definition.specTypeId, binding?.isInstance ?? false);
            if (!string.IsNullOrEmpty(binding?.formula))
            {
                manager.SetFormula(parameter, binding.formula);
            }
            return parameter;
        }

        /// <summary>The family parameter of the shared parameter id (see addFamilyParameter).</summary>
        public FamilyParameter addSharedFamilyParameter(CSharedParamId id, BuiltInCategory category, int group = 0)
        {
            return addFamilyParameter(definitions.definition(id));
        }

        public void Dispose()
        {
        }
    }
}
