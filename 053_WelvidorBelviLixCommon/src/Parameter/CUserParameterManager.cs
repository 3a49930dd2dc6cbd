using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;
using RC = Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Parameter
{
    /// <summary>
    /// Definition of user parameter.
    /// Used by <see cref="UserParameterManager"/> to manage setting of all sharedparameters to active Revit section.
    /// Defines shared or project parameter.
    /// </summary>
    public struct UserParameterDefinition
    {
        public UserParameterDefinition(System.Guid id, string name, ForgeTypeId grp, ForgeTypeId type, bool isInstance, string defaultValue)
        {
            Id = id;
            Name = name;
            Group = grp;
            Type = type;
            IsInstance = isInstance;
            DefaultValue = defaultValue;
        }
        /// <summary>
        /// Id of the shared parameter. System.Guid.Empty for Project parameter.
        /// </summary>
        public System.Guid Id { get; private set; }
        /// <summary>
        /// true -- Instance parameter, false type parameter.
        /// </summary>
        public bool IsInstance { get; private set; }
        /// <summary>
        /// Name of the parameter
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Default value  in string format.
        /// </summary>
        public string DefaultValue { get; private set; }
        /// <summary>
        /// Family group of the parameter.
        /// </summary>
        public ForgeTypeId Group { get; private set; }
        /// <summary>
        /// Type id for parameter type.
        /// </summary>
        public ForgeTypeId Type { get; private set; }
    }

    /// <summary>
    /// Class for setting shared and project parameters for given model
    /// </summary>
    public class UserParameterManager
    {
        private RC.CParamDefs paramDefinitions;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pdefs">Belongs to plugin information.</param>
        public UserParameterManager(RC.CParamDefs pdefs)
        {
            this.paramDefinitions = pdefs;
        }

        /// <summary>
        /// List all definitions. <see cref="IUserParameterSource.ParameterDefinitionsShared"/> information of each definition is used for
        /// constructing <see cref="RC.CSharedParamDef"/>.
        /// </summary>
        /// <param name="ps">For whom to define the parameter bindings.</param>
        /// <returns>Binding for all the shared parameter sets of product.</returns>
        public List<RC.CSharedParamDef> UserSharedParamDefinitions(IUserParameterSource ps)
        {
            List<RC.CSharedParamDef> ret = new List<RC.CSharedParamDef>();
            foreach (var pDef in ps.ParameterDefinitionsShared)
            {
                ret.Add(SharedParamDefinition(pDef, ps.CategoryForParameterSource));
            }

            return ret;
        }
        /// <summary>
        /// List all definitions. <see cref="IUserParameterSource.ParameterDefinitionsAll"/> information of each definition is used for
        /// constructing <see cref="RC.CSharedParamDef"/>.
        /// </summary>
        /// <param name="ps">For whom to define the parameter bindings.
        /// Contains the category and parameter information.</param>
        /// <returns>Binding for all the parameters of product.</returns>
        public List<RC.CSharedParamDef> UserParamDefinitions(IUserParameterSource ps)
        {
            List<RC.CSharedParamDef> ret = new List<RC.CSharedParamDef>();
            foreach (var pDef in ps.ParameterDefinitionsAll)
            {
                ret.Add(SharedParamDefinition(pDef, ps.CategoryForParameterSource));
            }

            return ret;
        }

        /// <summary>
        /// Set user parameters based on <paramref name="paramSource"/> given and update the passed values to parameters.
        /// Takes into consideration the parameters declared to be ignored <paramref name="ignoredInstParams"/> (used when updating
        /// the parameters of already inserted product (if PromptValues is on).
        /// <remarks>Checks whether the list of parameters containing the parameter using id/name from definition</remarks>
        /// </summary>
        /// <param name="paramSource">If not null, then initializes shared and/or project parameters with the <see cref="IUserParameterSource.ParameterDefinitionsAll"/> 
        /// and given value for the given model elements names in <paramref name="instances"/>.
        /// <remarks>If given null, the new parameters are not set.</remarks>
        /// </param>
        /// <param name="doc">The active document</param>
        /// <param name="instances">Should contain a list of all all the instances selected.
        /// <para/> When instance specific values are changed, the types will share the instance
        /// specific values for the elements.</param>
        /// <param name="setTypeParameters">If true, set the instance/type where parameters based on the first one in the list<para/>
        /// <remarks>false -- Useeful when changing values (as they are type bound) of elements.</remarks>
        /// </param>
        /// <param name="ignoredInstParams">If true, then will not change the values of shared/project parameters corresponding to these.</param>
        /// <param name="onlySharedParameters">If true, only shared parameters will be set by this manager.</param>
        /// <returns>True if parameters where set.</returns>
        public bool SetUserParameters(IUserParameterSource paramSource, Document doc, List<ElementId> instances, bool setTypeParameters, List<RC.CSharedParamDef> ignoredInstParams, bool onlySharedParameters)
        {
            // False on null or empty input, and also when any id fails to resolve; in that case
            // instances processed earlier have already been written.
            if (instances == null || instances.Count == 0)
            {
                return false;
            }

            if (ignoredInstParams == null)
            {
                ignoredInstParams = new List<RC.CSharedParamDef>();
            }

            foreach (var instance in instances)
            {
                Autodesk.Revit.DB.Element inst = doc.GetElement(instance);
                if (inst == null)
                {
                    return false;
                }
                RC.CElementParameters ep = new RC.CElementParameters(inst);

                // A project parameter is marked by Guid.Empty and matched by name, both when
                // checking the ignore list and when looking up the parameter.
                List < UserParameterDefinition > defs = new List<UserParameterDefinition>();
                if(onlySharedParameters)
                {
                    defs = paramSource?.ParameterDefinitionsShared ?? new List<UserParameterDefinition>();
                }
                else
                {
                    defs = paramSource?.ParameterDefinitionsAll ?? new List<UserParameterDefinition>();
                }

                foreach (var def in defs)
                {
                    System.Guid guid = def.Id;
                    //check if this is set as ignored
                    bool ignorParam = ignoredInstParams?.Exists(
                       item =>
                       (!guid.Equals(System.Guid.Empty) && guid.Equals(item.guid))
                       || (guid.Equals(System.Guid.Empty) && def.Name.Equals(item.name))
                        ) ?? false;

                    if (ignorParam)
                    {
                        continue;
                    }

                    // Lookup is by GUID first; a name fallback is tried only for project
                    // parameters, so a shared parameter missing on the element is silently
                    // skipped.
                    RC.CParameter p = ep.parameter(def.Id);
                    if (p == null)
                    {
                        if (def.Id.Equals(System.Guid.Empty))
                        {
                            p = ep.parameter(def.Name);//if this is a project parameter, fetch by name.
                        }
                    }
                    // Every matching parameter, instance or type-bound, gets the definition's
                    // default; values are not taken from the instance.
                    p?.setValueString(def.DefaultValue);
                }
            }

            if (setTypeParameters && paramSource != null)
                {

                // Type parameters are set only from the first instance's type family, assuming all
                // instances share it.
                Autodesk.Revit.DB.Element el = doc.GetElement(instances[0]);
                if (el != null)
                {
                    SetUserTypeParameters(paramSource, el, onlySharedParameters);
                }
            }
            return true;
        }

        /// <summary>
        /// Set user defined type parameters to given type.
        /// </summary>
        /// <param name="paramSource"></param>
        /// <param name="type">Revit elementype to set parameters to.</param>
        /// <param name="onlySharedParameters">If true, only shared parameters will be set by this manager.</param>
        /// <returns>True for success.</returns>
        public bool SetUserTypeParameters(IUserParameterSource paramSource, ElementType type, bool onlySharedParameters)
        {
            List<ElementType> ets = new List<ElementType>();
            ets.Add(type);
            return SetUserTypeParameters(paramSource, ets, onlySharedParameters);
        }

        /// <summary>
        /// Convenience method for setting shared parameters based on the product information <see cref="UserSharedParamDefinitions"/>.
        /// And initializes their values for the model using the product default values.
        /// </summary>
        /// <param name="paramSource">If not null, then initializes shared parameters with the parameters defined here.</param>
        /// <param name="doc">The active document.</param>
        /// <param name="instances">Should contain a list of all all the instances selected.
        /// <para/> When instance specific values are changed, the types will share the instance
        /// specific values for the elements.</param>
        /// <param name="setTypeParameters">If true, set the instance/type where parameters based on the first one in the list<para/>
        /// <remarks>false -- Useeful when changing values (as they are type bound) of elements.</remarks>
        /// </param>
        /// <returns>As with <see cref="SetUserParameters(IUserParameterSource, Document, List{ElementId}, bool, List{RC.CSharedParamDef}, bool)"/></returns>
        public bool SetUserSharedParameters(IUserParameterSource paramSource, Document doc, List<ElementId> instances, bool setTypeParameters)
        {
            return SetUserParameters(paramSource, doc, instances, setTypeParameters, new List<RC.CSharedParamDef>(), true);
        }


        private RC.CSharedParamDef SharedParamDefinition(UserParameterDefinition upd, BuiltInCategory cat)
        {
            // A single binding for the source category carries the instance/type flag and the
            // default value used later by the type setter.
            RC.CCategoryBinding binding = new RC.CCategoryBinding(cat, upd.IsInstance, false, upd.DefaultValue, string.Empty);
            List<RC.CCategoryBinding> bindings = new List<RC.CCategoryBinding>();
            bindings.Add(binding);
            // A known definition keeps its stored name; otherwise the name from the source is
            // used. The GUID, type and group always come from the source.
            RC.CSharedParamDef def = paramDefinitions.definition(upd.Id);
            if (def == null)
            {
                //always adds only the default given value, as with BelviLix taskmanager
                //we are using custom db including all the parameters.
                return new RC.CSharedParamDef(upd.Name, upd.Id, upd.Type, true, upd.Group, true, string.Empty, null, bindings);
            }
            else
            {

                return new RC.CSharedParamDef(def.name, upd.Id, upd.Type, true, upd.Group, true, string.Empty, null, bindings);
            }
        }

        //
        // Summary:
        //     Try and get the current parameter to set it's value.
        //
        // Parameters:
        //   element:
        //     A Revit family instance to query parameter value from
        //
        //   guid:
        //     A parameter shared parameter guid
        //
        // Returns:
        //     Returns the CParameter if found.
        private RC.CParameter TryGetParameter(Autodesk.Revit.DB.Element element, System.Guid guid)
        {
            RC.CElementParameters ep = null;
            if (element.IsInstance())
            {
                ep = new RC.CElementParameters(element);
            }
            else if (element as ElementType is ElementType et)
            {
                ep = new RC.CElementParameters(et);
            }
            if (ep != null)
            {
                RC.CParameter p = ep.parameter(guid);
                return p;
            }

            return null;
        }
        /// <summary>
        /// Sets all the type parameters based the type of the instance given.
        /// </summary>
        /// <param name="paramSource"></param>
        /// <param name="instance">Elements the type parameters are set.<remarks>Works only for instances.</remarks></param>
        /// <param name="onlySharedParameters">If true, only shared parameters will be set by this manager.</param>
        /// <returns>False if the given element is not an instance. True otherwise.
        /// <para/>
        /// None of the type parameters might actually be set.</returns>
        private bool SetUserTypeParameters(IUserParameterSource paramSource, Autodesk.Revit.DB.Element instance, bool onlySharedParameters)
        {
            // Non-instances return false without writing anything.
            if(!instance.IsInstance())
            {
                return false;
            }

            ElementId typeId = instance.GetTypeId();
            Autodesk.Revit.DB.Element el = instance.Document.GetElement(typeId);
            List<ElementType> types = null;
            if (el is FamilySymbol fs)
            {
                // For a family symbol every type of that family in the category is updated, not
                // only the instance's own type.
                types = ElementIter.FamilySymbols(fs.Document, fs.Category.Id.GetCategoryValue(), fs.Family.Id).Cast<ElementType>().ToList();
            }
            else if (el != null)
            {
                types = new List<ElementType>();
                // For non-family types, the cast can yield null when the element is not an
                // ElementType, and the loop below would then fail.
                types.Add(el as ElementType);
            }

            return SetUserTypeParameters(paramSource, types, onlySharedParameters);
        }

        /// <summary>
        /// Sets shared (or both shared and project depending on <paramref name="onlySharedParameters"/> value) application parameters as type parameters using the product information concerning element type and .
        /// <paramref name="types"/> list as input.
        /// </summary>
        /// <param name="types">List of types the type parameters are set.</param>
        /// <param name="paramSource"></param>
        /// <param name="onlySharedParameters">If true, only shared parameters will be set by this manager.</param>
        /// <returns>True.
        /// <para/>
        /// None of the type parameters might actually be set.</returns>
        private bool SetUserTypeParameters(IUserParameterSource paramSource, List<ElementType> types, bool onlySharedParameters)
        {
            // Chooses shared-only or all definitions; the binding for each type's category decides
            // whether a definition counts as a type parameter.
            List<RC.CSharedParamDef> tpdefs = null;
            if(onlySharedParameters)
            {
                tpdefs = UserSharedParamDefinitions(paramSource);
            }
            else
            {
                tpdefs = UserParamDefinitions(paramSource);
            }

            UserSharedParamDefinitions(paramSource);

            foreach (var type in types)
            {
                RC.CElementParameters epType = new RC.CElementParameters(type);
                foreach (var td in tpdefs)
                {
                    // The bindings hold only the source category, so a type of another category
                    // has no matching binding.
                    RC.CCategoryBinding binding = td.categoryBinding(type.Category.Id.GetCategoryValue());
                    if (!binding.isInstance)
                    {
                        string val = binding.defaultValueStr;
                        RC.CParameter p = epType.parameter(td.guid);
                        if (p == null)
                        {
                            if (td.guid.Equals(System.Guid.Empty))
                            {
                                p = epType.parameter(td.name);//if this is a project parameter, fetch by name.
                            }
                        }
                        p?.setValueString(val);
                    }
                }
            }
            return true;
        }
    }
}
