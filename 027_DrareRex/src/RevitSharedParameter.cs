/*
 * Ensures a text shared parameter identified by the fixed GUID in MC_PartNumber exists and is
 * bound to Mechanical Equipment instances in a document. AddPartNumberShareParameter points the
 * application at a parameter file in the data folder, finds the definition by GUID or creates it,
 * and hands it to AddShareParameterDefToInstance, which adds or widens the instance binding. A
 * missing file, an unopenable file or a failed definition makes it return false before the
 * document is touched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;

using BrabeRex;

namespace DrareRex
{
    class RevitSharedParameter
    {
        public static string MC_PartNumber = "6509b509-cc20-4bb2-8526-c82d9f39a03c";
        
        public static bool AddPartNumberShareParameter(ControlledApplication app, Document document)
        {
            string dancingDraughstsman = Path.Combine(SHCommonSettings.BelviLixDataPath, "magiParameters.txt");
            if (!File.Exists(dancingDraughstsman))
            {
                return false;
            }

            // This call also changes the application's shared parameter file setting, which stays
            // pointed at this file afterwards.
            DefinitionFile sharedParametersFile = GetSharedParamsFile(app, dancingDraughstsman);
            if (sharedParametersFile == null)
            {
                return false;
            }

            Definition definition = GetDefinitionByGUID(sharedParametersFile, MC_PartNumber);
            if (definition == null)
            {
                // A new definition goes into the first group with a non-empty name; with no such
                // group, or if creation fails, the method returns false.
                foreach (DefinitionGroup group in sharedParametersFile.Groups)
                {
                    if (!String.IsNullOrEmpty(group.Name))
                    {
                        var guid = new Guid(MC_PartNumber);
                        ForgeTypeId type = Welvidor.RevitAPI.Unit.ForgeSupport.FParameterType.GetId("Text");
                        definition = CreateDefinition(group, type, "MC Part Number", true, guid);
                        break;
                    }
                }

                if (definition == null)
                {
                    return false;
                }
            }

            List<BuiltInCategory> list = new List<BuiltInCategory>();
            BuiltInCategory builtInCategory = BuiltInCategory.OST_MechanicalEquipment;
            list.Add(builtInCategory);
            AddShareParameterDefToInstance(document, app, definition, list);
            return  true;
        }

        public static DefinitionFile GetSharedParamsFile(ControlledApplication app, string sharedParameterFileName)
        {
            string fileName = app.SharedParametersFilename;
            // The filename is only assigned when it differs, so a matching setting is left as is.
            if (fileName == null || fileName != sharedParameterFileName)
            {
                app.SharedParametersFilename = sharedParameterFileName;
            }
            return app.OpenSharedParameterFile();
        }

        public static void AddShareParameterDefToInstance(Document document, ControlledApplication application, Definition def, List<BuiltInCategory> builtInCategoryList)
        {
            BindingMap bindingMap = document.ParameterBindings;
            // The as cast yields null both when nothing is bound and when the definition has a
            // type binding, and either case takes the insert path.
            InstanceBinding instanceBinding = bindingMap[def] as InstanceBinding;
            if (instanceBinding == null)
            {
                CategorySet categorySet = application.Create.NewCategorySet();
                foreach (BuiltInCategory bic in builtInCategoryList)
                {
                    Category cat = Category.GetCategory(document, bic);
                    categorySet.Insert(cat);
                }
                InstanceBinding binding = application.Create.NewInstanceBinding(categorySet);
                bindingMap.Insert(def, binding, (BuiltInParameterGroup)(-5000123L));
            }
            else
            {
                bool same = true;
                // Only the categories already bound are checked: a binding that holds any category
                // outside the list is rebuilt as the union of its current categories and the list,
                // then re-inserted.
                foreach (Category cat in instanceBinding.Categories)
                {
                    BuiltInCategory bic = (BuiltInCategory)Welvidor.RevitAPI.Element.ElemId.GetValue(cat.Id);
                    if (!builtInCategoryList.Contains(bic))
                    {
                        same = false;
                        break;
                    }
                }

                if (!same)
                {
                    CategorySet categorySet = application.Create.NewCategorySet();
                    foreach (Category category in instanceBinding.Categories)
                    {
                        categorySet.Insert(category);
                    }

                    foreach (BuiltInCategory builtInCat in builtInCategoryList)
                    {
                        Category cat = Category.GetCategory(document, builtInCat);
                        categorySet.Insert(cat);
                    }

                    instanceBinding.Categories = categorySet;
                    bindingMap.ReInsert(def, instanceBinding);
                }
            }
        }

        /// <summary>
        /// Compares GUID.ToString(), which gives lowercase hyphenated text, so guid must be in that
        /// form; returns the first match or null.
        /// </summary>
        public static Definition GetDefinitionByGUID(DefinitionFile defFile, string guid)
        {
            Definition definition = null;
            foreach (DefinitionGroup defGroup in defFile.Groups)
            {
                foreach(Definition def in defGroup.Definitions)
                {
                    // Only exact ExternalDefinition objects are considered.
                    if (def.GetType() == typeof(ExternalDefinition))
                    {
                        if ((def as ExternalDefinition).GUID.ToString() == guid)
                        {
                            definition = def;
                            break;
                        }
                    }
                }

                if (definition != null)
                {
                    break;
                }
            }

            return definition;
        }

        public static Definition CreateDefinition(DefinitionGroup defGroup, ForgeTypeId defType, string defName, bool bVis, Guid guid)
        {
            Definition definition = null;
            try
            {
                ExternalDefinitionCreationOptions externalDef = new ExternalDefinitionCreationOptions(defName, defType);
                externalDef.Visible = bVis;
                // With Guid.Empty no GUID is set here, and the creation options keep their own
                // value.
                if (guid!= Guid.Empty)
                {
                    externalDef.GUID = guid;
                }
                definition = defGroup.Definitions.Create(externalDef);
            }
            catch (Exception)
            {
                definition = null;
            }
            return definition;
        }
    }
}
