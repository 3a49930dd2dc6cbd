// BelviLix element and calculation layer (Welvidor.BelviLix): a family document opened from a file for a project, edited and loaded into the project.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevFamilyDocument
    {
        private readonly Document projectDocument;
        private readonly string familyPath;
        private Family nestedFamily;

        public CRevFamilyDocument(Document projectDocument, string familyPath)
        {
            this.projectDocument = projectDocument;
            this.familyPath = familyPath;
        }

        /// <summary>The family document, once open() has opened it.</summary>
        public Document document { get; private set; }

        /// <summary>Opens the family file; false when it does not open as a family document.</summary>
        public bool open()
        {
            try
            {
                document = projectDocument.Application.OpenDocumentFile(familyPath);
            }
            catch (Autodesk.Revit.Exceptions.ApplicationException)
            {
                document = null;
            }
            return document != null && document.IsFamilyDocument;
        }

        /// <summary>Loads the family file into this family as a nested family; the object type tells how its instance is drawn.</summary>
        public bool loadFamilySymbolToFamily(string path, int objectType)
        {
            using (Transaction transaction = new Transaction(document, "Load nested family"))
            {
                transaction.Start();
                if (!document.LoadFamily(path, out nestedFamily) || nestedFamily == null)
                {
                    transaction.RollBack();
                    return false;
                }
                nestedObjectType = objectType;
                transaction.Commit();
                return true;
            }
        }

        /// <summary>The object type given for the nested family.</summary>
        public int nestedObjectType { get; private set; }

        /// <summary>Ties the parameters of the nested family's instances to this family's parameters of the same name.</summary>
        public void associateParameters()
        {
            if (nestedFamily == null)
                return;
            FamilyManager manager = document.FamilyManager;
            using (Transaction transaction = new Transaction(document, "Associate parameters"))
            {
                transaction.Start();
                foreach (FamilyInstance instance in nestedInstances())
                {
                    foreach (Parameter parameter in instance.Parameters)
                    {
                        FamilyParameter familyParameter = manager.get_Parameter(parameter.Definition.Name);
                        if (familyParameter != null)
                            manager.AssociateElementParameterToFamilyParameter(parameter, familyParameter);
                    }
                }
                transaction.Commit();
            }
        }

        /// <summary>Places an instance of the nested family's first type at the family's origin.</summary>
        public FamilyInstance createTwoDInstance()
        {
            FamilySymbol symbol = nestedFamily?.GetFamilySymbolIds().Select(id => document.GetElement(id) as FamilySymbol).FirstOrDefault(s => s != null);
            if (symbol == null)
                return null;
            using (Transaction transaction = new Transaction(document, "Place nested family"))
            {
                transaction.Start();
                if (!symbol.IsActive)
                    symbol.Activate();
                FamilyInstance instance = document.FamilyCreate.NewFamilyInstance(XYZ.Zero, symbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                transaction.Commit();
                return instance;
            }
        }

        /// <summary>Loads the edited family into the project, over a copy already there, and closes the family document.</summary>
        public Family loadDocumentAndClose()
        {
            if (document == null)
                return null;
            Family family = document.LoadFamily(projectDocument, new AutomaticFamilyLoadOptions());
            document.Close(false);
            document = null;
            return family;
        }

        private IEnumerable<FamilyInstance> nestedInstances()
            => new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(i => i.Symbol?.Family?.Id == nestedFamily.Id);

        /// <summary>The open family document of the family, or null when the family is not open for editing.</summary>
        public static Document findDocumentFromApp(UIApplication uiApp, Family family)
        {
            foreach (Document doc in uiApp.Application.Documents)
            {
                if (doc.IsFamilyDocument && doc.OwnerFamily != null && doc.OwnerFamily.Name == family.Name)
                    return doc;
            }
            return null;
        }

        /// <summary>Shows or hides the reference lines in every view of the family document.</summary>
        public static void setReferenceLineVisibility(Document familyDocument, bool visible)
        {
            Category category = Category.GetCategory(familyDocument, BuiltInCategory.OST_ReferenceLines);
            if (category == null)
                return;
            using (Transaction transaction = new Transaction(familyDocument, "Reference line visibility"))
            {
                transaction.Start();
                foreach (View view in new FilteredElementCollector(familyDocument).OfClass(typeof(View)).Cast<View>().Where(v => !v.IsTemplate))
                {
                    view.SetCategoryHidden(category.Id, !visible);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Adds the shared parameters the family lacks to the family of the symbol, each as an
        /// instance or type parameter as it is bound to the category, and loads the family back into
        /// the project. Returns the symbol of the same name from the reloaded family, or null.
        /// </summary>
        public static FamilySymbol addSharedParameters(FamilySymbol symbol, BuiltInCategory category, int partClass, List<CSharedParamId> parameters)
        {
            Document projectDocument = symbol.Document;
            Document familyDocument = projectDocument.EditFamily(symbol.Family);
            if (familyDocument == null)
                return null;
            CParamDefs definitions = CParamDefs.instance(projectDocument.Application);
            DefinitionFile file = projectDocument.Application.OpenSharedParameterFile();
            bool added = true;
            using (Transaction transaction = new Transaction(familyDocument, "Add shared parameters"))
            {
                transaction.Start();
                foreach (CSharedParamId id in parameters)
                {
                    if (familyDocument.FamilyManager.get_Parameter(id.ToString()) != null)
                        continue;
                    CSharedParamDef definition = definitions.definition(id);
                    ExternalDefinition external = definition == null || file == null ? null
                        : file.Groups.Cast<DefinitionGroup>().SelectMany(g => g.Definitions.OfType<ExternalDefinition>()).FirstOrDefault(d => d.GUID == definition.guid);
                    if (external == null)
                    {
                        added = false;
                        continue;
                    }
                    familyDocument.FamilyManager.AddParameter(external, definition.group, definition.categoryBinding(category).isInstance);
                }
                transaction.Commit();
            }
            Family family = familyDocument.LoadFamily(projectDocument, new AutomaticFamilyLoadOptions());
            familyDocument.Close(false);
            if (!added || family == null)
                return null;
            return family.GetFamilySymbolIds().Select(id => projectDocument.GetElement(id) as FamilySymbol).FirstOrDefault(s => s?.Name == symbol.Name);
        }
    }
}
