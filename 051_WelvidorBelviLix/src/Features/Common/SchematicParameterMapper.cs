/*
 * Lets the user edit a mapping between host-model parameters and schema-side parameters, stored in
 * a per-document configuration file. The factory sets the model parameter set, the schema provider
 * and the file path, and Do loads the map, builds item view models and opens the mapping window.
 * While the window is open, its view model calls CreateParameterItems to list parameters for a
 * chosen entry. That lookup uses the documents dictionary that DocumentList fills when Do runs.
 * When the view model commits, SaveMappingChanges rebuilds every mapping from its items and writes
 * the file.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Utility.IO;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Parameter;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Welvidor.BelviLix.Features.Common
{
    public class SchematicParameterMapper<T> : GuiFeatureImplementationBase
    {
        #region INTERFACE
        /// <summary>
        /// Static in a generic class, so one id exists per constructed type T, shared by all its
        /// instances for the life of the process.
        /// </summary>
        private static string vmId = Guid.NewGuid().ToString();

        public override string MainVMIdentifier => vmId;

        public event EventHandler<SchemaSourceChangedEventArgs> SchemaSourceChanged;
        #endregion INTERFACE

        public IProjectParameterProvider<T> SchemaParameterProvider { get; set; }

        /// <summary>
        /// Keys are the 1-based indexes that DocumentList hands out as item ids; the dictionary is
        /// cleared and refilled on each call.
        /// </summary>
        private Dictionary<long, Document> documents = new Dictionary<long, Document>();
        private Dictionary<string, Parameter> modelParams;
        private CRevParameterDataProvider modelPdp;
        private ParameterMap pmap;
        private ParameterMapConfigVM vm;
        private string filePath;

        protected SchematicParameterMapper(UIApplication uiApp) : base(uiApp)
        { }

        public static SchematicParameterMapper<Parameter> RevitSchematicMapper(UIApplication uiApp,
            Dictionary<string, Parameter> defs, IProjectParameterProvider<Parameter> schemaPp)
        {
            // The configuration path is taken from the active document's ParMaps folder.
            string file = CRevDocumentUtil.getConfFilePath(uiApp.ActiveUIDocument.Document, ConfFolderId.ParMaps);
            var mapper = new SchematicParameterMapper<Parameter>(uiApp)
            {
                modelParams = defs,
                SchemaParameterProvider = schemaPp,
                filePath = file
            };
            // Set after the initializer because it needs the Document from the base class, which
            // the constructor call supplies.
            mapper.modelPdp = new CRevParameterDataProvider(mapper.Document);
            return mapper;
        }

        public override bool Do()
        {
            // Do returns false without showing anything if the user declines to overwrite an
            // unsupported file.
            if (!InitMap()) return false;
            if (pmap is null) return false;
            ParameterMapConfigWindow window = new ParameterMapConfigWindow();
            ParameterMapConfigData pd = new ParameterMapConfigData()
            {
                Mapping = pmap,
                LocalDomain = ParameterDomain.Host,
                RemoteDomain = ParameterDomain.Schema
            };
            var itemVms = new List<CRevParameterItemVM>();
            foreach (var par in modelParams)
            {
                // Entries with a null or empty key are left out of the item list.
                if (string.IsNullOrEmpty(par.Key))
                {
                    continue;
                }
                itemVms.Add(CRevParameterItemVM.create(par.Key, par.Value));
            }
            vm = new ParameterMapConfigVM(pd, modelPdp, itemVms,
                (long cat) => CreateParameterItems(cat), DocumentList(UiApplication));
            vm.FilePath = filePath;
            // Saving happens only through this event, not from the return value of ShowWindow.
            vm.ChangesCommitted += SaveMappingChanges;
            bool accepted = WindowManager.Instance.ShowWindow(window, CreateDefaultWindowConfiguration(vm));
            return accepted;
        }

        private void SaveMappingChanges(object sender, EventArgs eventArgs)
        {
            // All mappings are cleared first, so items removed in the dialog disappear from the
            // saved file.
            pmap.ParameterMappings.Clear();
            foreach (ParameterMapItemVM itm in vm.MapItems)
            {
                ParameterDefinition fromLocalPd = pmap.ParameterDefs.DefinitionForParameter(ParameterDomain.Host,
                    itm.LocalParameter, true);
                if (fromLocalPd.IsEmpty)
                {
                    // The first category of the item resolves the parameter, so each item must
                    // have at least one category.
                    AddToParameterDef(itm.LocalParameter, (BuiltInCategory)(itm.Categories[0].Id), ref fromLocalPd);
                }
                ParameterDefinition fromRemotePd = pmap.ParameterDefs.DefinitionForParameter(ParameterDomain.Schema,
                    itm.RemoteParameter, true);
                if (fromRemotePd.IsEmpty)
                {
                    AddToParameterDef(itm.RemoteParameter, (BuiltInCategory)(itm.Categories[0].Id), ref fromRemotePd);
                }
                foreach (SimpleItemVM cat in itm.Categories)
                {
                    // One mapping is added per category. FromLocal sets the direction: when true
                    // the local definition is the source and the remote one the target, otherwise
                    // the two swap.
                    pmap.AddMapping(cat.Id, itm.FromLocal ? fromLocalPd.Id : fromRemotePd.Id,
                        itm.FromLocal ? fromRemotePd.Id : fromLocalPd.Id, itm.SumGroupValue, itm.CopyValueToGroupElements);
                }
            }
            CRevUIUtils.GetFileStatus(pmap.SaveToFile(filePath));
        }

        /// <summary>
        /// The schema branch runs only when T is Parameter and the id matches a document index. For
        /// example, with documents {1, 2} an id of 2 selects the second listed document. With
        /// fromSchema false, the id is cast to a BuiltInCategory and queried on the host model.
        /// </summary>
        private List<CRevParameterItemVM> CreateParameterItems(long categoryId, bool fromSchema = true)
        {
            if (fromSchema == true)
            {
                if (typeof(Parameter).Equals(typeof(T)))
                {
                    if (documents.ContainsKey(categoryId))
                    {
                        Document doc = documents[categoryId];
                        // Subscribers learn the chosen document before the schema provider is
                        // queried.
                        SchemaSourceChanged?.Invoke(this, new SchemaSourceChangedEventArgs() { Document = doc });
                        var list2 = SchemaParameterProvider.ParametersByCategory(BuiltInCategory.OST_DetailComponents);
                        return CreateRevitParameterItems(list2);
                    }

                }
            }
            else
            {
                var list2 = modelPdp.ParametersByCategory((BuiltInCategory)categoryId);
                return CreateRevitParameterItems(list2);
            }
            // Also reached when fromSchema is true but T is not Parameter or the id is not a known
            // document index.
            throw new InvalidOperationException("Unsupported parameter type");
        }

        private List<CRevParameterItemVM> CreateRevitParameterItems(IList paramters)
        {
            var list = new List<CRevParameterItemVM>();
            if (paramters is not null)
            {
                // The typed range variable casts each element to Parameter, so a list holding
                // anything else throws InvalidCastException.
                var res = from Parameter p in paramters select CRevParameterItemVM.create(p.Identifier(), p);
                list = res.ToList();
            }
            return list;
        }

        /// <summary>
        /// The host domain resolves through the model provider and the schema domain through the
        /// schema provider. If neither yields a Revit Parameter, the reference is built from the
        /// view-model item itself. The definition is changed in place, and the method always
        /// returns true.
        /// </summary>
        private bool AddToParameterDef(CRevParameterItemVM paramItem, BuiltInCategory category,
            ref ParameterDefinition pdef)
        {
            ParameterReference pr = null;
            if (pdef.Domain == ParameterDomain.Host)
            {
                var param = modelPdp.ParameterOfCategory(paramItem.IdentifierString, category);
                if (param is not null)
                {
                    pr = ParameterReference.FromRevitParameter(param);
                }
            }
            else
            {
                var param = SchemaParameterProvider.ParameterOfCategory(paramItem.IdentifierString, category);
                // The exact type is compared, so a subclass result falls through to the item-based
                // reference.
                if (param?.GetType() == typeof(Autodesk.Revit.DB.Parameter))
                {
                    pr = ParameterReference.FromRevitParameter((param as Autodesk.Revit.DB.Parameter));
                }
            }
            if (pr is null)
            {
                pr = ParameterReference.FromParameter(paramItem);
            }
            pdef.Parameters.Add(pr);
            return true;
        }

        /// <summary>
        /// Ids stay contiguous because the index advances only for documents that are kept. For
        /// example, open documents A (project), B (family) and C (project) become A=1 and C=2.
        /// </summary>
        private List<SimpleItemVM> DocumentList(UIApplication app)
        {
            documents.Clear();
            var items = new List<SimpleItemVM>();
            int indx = 1;
            foreach (Document doc in app.Application.Documents)
            {
                if (doc.IsFamilyDocument || doc.IsLinked)
                {
                    continue; //Document not in palatable category for mapping
                }
                documents.Add(indx, doc);
                SimpleItemVM vm = new SimpleItemVM()
                {
                    Text1 = doc.Title,
                    Text2 = doc.PathName,
                    Id = indx,
                    Model = doc
                };
                // Matching is by title, so two open documents with the active title would both
                // start selected.
                if (app.ActiveUIDocument.Document.Title.Equals(doc.Title))
                {
                    vm.IsSelected = true;
                }
                items.Add(vm);
                indx++;
            }
            return items;
        }

        /// <summary>
        /// Returns false only when the file's format string is not "181" and the user refuses to
        /// overwrite.
        /// </summary>
        private bool InitMap()
        {
            pmap = ParameterMap.Create(filePath);
            var res2 = FileUtils.GetFileStatus(filePath);
            CRevUIUtils.GetFileStatus(res2);
            if (!string.Equals(pmap.Format, "181"))
            {
                if (!CRevUIUtils.yesNoMsg(34152,
                    "Existing configuration file format is not supported. Do you want to overwrite?"))
                {
                    return false;
                }
                // On yes, the loaded map is discarded for one created without a file; the next
                // save writes it over the existing file.
                pmap = ParameterMap.Create(string.Empty);
            }
            return true;
        }
    }
}
