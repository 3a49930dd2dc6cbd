using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// A set of shared parameter definitions.
    /// </summary>
    public class CParamDefs
    {
        private readonly List<CSharedParamDef> definitions;

        public CParamDefs(IEnumerable<CSharedParamDef> definitions)
        {
            this.definitions = definitions?.ToList() ?? new List<CSharedParamDef>();
        }

        /// <summary>
        /// The shared parameter definitions the add-ins bind in the application: those registered,
        /// else those of the application's shared parameter file (bindToCategory takes them from it).
        /// Where none is set in the application (Revit's default), the add-ins' own file, beside this
        /// library, becomes the application's.
        /// </summary>
        public static CParamDefs instance(Autodesk.Revit.ApplicationServices.Application application)
        {
            if (registered == null && application != null && string.IsNullOrEmpty(application.SharedParametersFilename))
            {
                application.SharedParametersFilename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(CParamDefs).Assembly.Location), OwnFileName);
            }
            return registered ?? new CParamDefs(application?.OpenSharedParameterFile()?.Groups.Cast<DefinitionGroup>().SelectMany(g => g.Definitions.OfType<ExternalDefinition>())
                .Select(d => new CSharedParamDef(d.Name, d.GUID, d.GetDataType(), d.Visible, null, d.UserModifiable, d.Description, null, null)));
        }

        /// <summary>Sets the definitions instance() gives.</summary>
        public static void register(CParamDefs definitions)
        {
            registered = definitions;
        }

        /// <summary>The system type classification parameters.</summary>
        public static CSharedParamId MCclassification => CSharedParamId.MCclassification;
        public static CSharedParamId MCclass => CSharedParamId.MCclass;
        public static CSharedParamId MCtype => CSharedParamId.MCtype;
        public static CSharedParamId MCtypeCode => CSharedParamId.MCtypeCode;
        public static CSharedParamId MCtypeAbbr => CSharedParamId.MCtypeAbbr;

        private static CParamDefs registered;

        /// <summary>The add-ins' own shared parameter file, shipped beside this library.</summary>
        private const string OwnFileName = "WelvidorSharedParameters.txt";

        /// <summary>
        /// How a parameter of the spec keeps its value.
        /// </summary>
        public static StorageType ParameterTypeToStorageType(ForgeTypeId spec)
        {
            return Welvidor.RevitAPI.Unit.ForgeSupport.FParameterType.StorageTypeOf(spec);
        }

        /// <summary>The definition with the GUID, or null.</summary>
        public CSharedParamDef definition(Guid guid)
        {
            return definitions.FirstOrDefault(d => d.guid == guid);
        }

        /// <summary>The definition named as the family parameter id, or null.</summary>
        public CSharedParamDef definition(CParamId id)
        {
            return definitions.FirstOrDefault(d => d.name == id.ToString());
        }

        /// <summary>The definition named as the shared parameter id, or null.</summary>
        public CSharedParamDef definition(CSharedParamId id)
        {
            return definitions.FirstOrDefault(d => d.name == id.ToString());
        }

        /// <summary>All the definitions.</summary>
        public IEnumerable<CSharedParamDef> all => definitions;
    }
}
