using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// A shared parameter definition and the categories it is bound to.
    /// </summary>
    public class CSharedParamDef
    {
        public CSharedParamDef(string name, Guid guid, ForgeTypeId type, bool visible, ForgeTypeId group, bool userModifiable,
            string description, object data, List<CCategoryBinding> bindings)
        {
            this.name = name;
            this.guid = guid;
            this.type = type;
            this.visible = visible;
            this.group = group;
            this.userModifiable = userModifiable;
            this.description = description;
            this.data = data;
            this.bindings = bindings ?? new List<CCategoryBinding>();
        }

        public string name { get; }
        public Guid guid { get; }
        public ForgeTypeId type { get; }
        public bool visible { get; }
        public ForgeTypeId group { get; }
        public bool userModifiable { get; }
        public string description { get; }
        /// <summary>Additional data kept with the definition.</summary>
        public object data { get; }
        public List<CCategoryBinding> bindings { get; }

        /// <summary>
        /// The binding for the category; a type binding with no default when there is none.
        /// </summary>
        public bool isValidProjectCategory(long category)
        {
            return bindings.Any(b => (long)b.category == category);
        }

        public CCategoryBinding categoryBinding(BuiltInCategory category)
        {
            return bindings.FirstOrDefault(b => b.category == category) ?? new CCategoryBinding(category, true, false, null, string.Empty);
        }

        /// <summary>
        /// Binds the parameter to the category in the document: a binding of the same name gains the
        /// category, else the definition is taken from the shared parameter file by its GUID.
        /// False when the category or the definition is not found.
        /// </summary>
        public bool bindToCategory(Document document, BuiltInCategory category)
        {
            Category cat = Category.GetCategory(document, category);
            if (cat == null)
            {
                return false;
            }
            DefinitionBindingMapIterator it = document.ParameterBindings.ForwardIterator();
            while (it.MoveNext())
            {
                if (it.Key.Name == name && it.Current is ElementBinding existing)
                {
                    if (existing.Categories.Contains(cat))
                    {
                        return true;
                    }
                    existing.Categories.Insert(cat);
                    return document.ParameterBindings.ReInsert(it.Key, existing, group);
                }
            }
            ExternalDefinition definition = null;
            DefinitionFile file = document.Application.OpenSharedParameterFile();
            if (file != null)
            {
                foreach (DefinitionGroup g in file.Groups)
                {
                    definition = definition ?? g.Definitions.OfType<ExternalDefinition>().FirstOrDefault(d => d.GUID == guid);
                }
            }
            if (definition == null)
            {
                return false;
            }
            CategorySet categories = document.Application.Create.NewCategorySet();
            categories.Insert(cat);
            Binding binding = categoryBinding(category).isInstance
                ? (Binding)document.Application.Create.NewInstanceBinding(categories)
                : document.Application.Create.NewTypeBinding(categories);
            return document.ParameterBindings.Insert(definition, binding, group);
        }
    }
}
