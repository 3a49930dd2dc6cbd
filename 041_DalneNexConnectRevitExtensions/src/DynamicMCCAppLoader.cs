/*
 * Turns each extension module found on disk into a Revit external application by emitting an
 * in-memory assembly per module. Each assembly holds a settings class, an app class derived from
 * DynamicMCCAppBase, and one command class per feature. LoadDynamicModules first hooks
 * AppDomain.TypeResolve and then builds or reuses one DynamicModuleAssembly per module key. It
 * records each command type's full name against its dynamic assembly and swaps each feature's
 * command type for a precompiled proxy command linked both ways to the real one. The resolver map,
 * the built assemblies, the proxy counter and the per-key feature lists are static and shared by
 * all calls; nothing in these classes removes entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Extension.Interfaces;
using DalneNex.Connect.Integration;
using DalneNex.Connect.Revit.Extensions.Commands;
using RenriRix;
using RenriRix.Utils;
using Autodesk.Revit.Attributes;
using System.Reflection.Emit;
using Autodesk.Revit.UI;
using System.Threading.Tasks;
using DalneNex.Connect.Extension.Data;
using DalneNex.Connect.Integration.Data;
using DalneNex.Connect.Integration.Extensions;
using DalneNex.Connect.Revit.Extensions.Settings;

namespace DalneNex.Connect.Revit.Extensions
{
    public static class DynamicMCCAppLoader
    {
        #region Methods
        /// <summary>
        /// Folder under the MCC temp path; RenewDynamicAssemlySaveDirectory deletes and recreates
        /// it.
        /// </summary>
        static string DynamicAssemlySaveDirectory { get; } = ConfigManager.Path.MCCTempPath + @"\ConnectDynamicModules";
        /// <summary>
        /// One entry per module key; a module seen again reuses its entry, so its types are not
        /// emitted twice.
        /// </summary>
        static HashSet<DynamicModuleAssembly> DynamicAssemblies { get; set; } = new HashSet<DynamicModuleAssembly>();
        /// <summary>
        /// Keys are Type.FullName values (namespace plus class, no assembly part), matching the
        /// names the runtime passes to OnTypeResolveHandler.
        /// </summary>
        static Dictionary<string, Assembly> TypeToDynamicAssemblyMapping { get; set; } = new Dictionary<string, Assembly>();

        private static void RenewDynamicAssemlySaveDirectory()
        {
            // Delete all exisiting files
            if (Directory.Exists(DynamicAssemlySaveDirectory))
                Directory.Delete(DynamicAssemlySaveDirectory, true);
            // Make sure the directory is actually deleted, observed this issue in MiniZinc MCC where .gitignore 
            // was not deleted in a timely fashion which then caused an exception in the following Directory.CreateDirectory.
            Task.Run(() =>
            {
                // The deadline is five seconds from now in UTC; past it a TimeoutException is
                // thrown, and Wait() rethrows it wrapped in an AggregateException.
                DateTime timeoutTime = DateTime.UtcNow + new TimeSpan(0, 0, 5);
                while (Directory.Exists(DynamicAssemlySaveDirectory))
                {
                    if (DateTime.UtcNow > timeoutTime)
                    {
                        throw new TimeoutException("Unable clear previous dynamic assemblies.");
                    }
                    Task.Delay(10);
                }
            }).Wait();

            // Reached only after the loop saw the folder gone, so the new folder starts empty.
            Directory.CreateDirectory(DynamicAssemlySaveDirectory);
        }
        /// <summary>
        /// TypeResolve is raised when the runtime cannot find a type by name in the assemblies it
        /// searches; emitted command types live only in dynamic assemblies, so name lookups such as
        /// Type.GetType reach them through this hook.
        /// </summary>
        private static void CreateTypeResolvers()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;

            string.Join("\n", AppDomain.CurrentDomain.GetAssemblies().ToList().ConvertAll(a => a.FullName + " " + a.ImageRuntimeVersion));

            //Executing assemblies resolution
            currentDomain.TypeResolve += new ResolveEventHandler(OnTypeResolveHandler);
        }
        private static Assembly OnTypeResolveHandler(object sender, ResolveEventArgs args)
        {
            string name = args.Name;
            // Only exact full names registered in CreateDerivedMCCApp match; returning null lets
            // resolution fail as it would without the handler.
            if (TypeToDynamicAssemblyMapping.ContainsKey(name))
            {
                return TypeToDynamicAssemblyMapping[name];
            }
            return null;
        }
        /// <summary>
        /// Returns null, not an empty list, when no modules are found; modules whose app could not
        /// be built are logged and left out, so the result can be shorter than the module list.
        /// </summary>
        public static List<MCCAppBase> LoadDynamicModules()
        {
            CreateTypeResolvers();

            // Find all Connect modules on disk
            var modules = ExtensionModuleHandler.TryGetExtensionModules();
            // No Connect modules found => Nothing to do here => Let's go home.
            if (modules == null) return null;

            // Create an instance of this type that implements the specific actions for each Connect module.
            return modules.ConvertAll<MCCAppBase>(m => TryCreateDerivedMCCApp(m)).Where(m => m != null).ToList();
        }

        private static DynamicMCCAppBase TryCreateDerivedMCCApp(IExtensionModule module)
        {
            try
            {
                return CreateDerivedMCCApp(module);
            }
            catch (Exception e)
            {
                // Any exception while emitting or registering a module is handled here and turned
                // into null, so one failing module does not stop the others.
                ErrorUtils.HandleError(e);
                return null;
            }
        }
        private static DynamicMCCAppBase CreateDerivedMCCApp(IExtensionModule module)
        {
            // The emitted MCCApp constructor sets Key to the module key, so matching on Key finds
            // the assembly already built for this module.
            var dynamicMCCApp = DynamicAssemblies.FirstOrDefault(da => da.MCCAppInstance.Key == module.Info.ModuleKey)
                                ?? new DynamicModuleAssembly(module);

            // True only for a freshly built assembly; a reused one already has its types mapped
            // and proxies assigned, so the loop must not run again for it.
            if (!DynamicAssemblies.Contains(dynamicMCCApp))
            {
                DynamicAssemblies.Add(dynamicMCCApp);

                // Provide all commands associated with the module to the Revit startup loader.
                // We do this by matching each type to the DynamicAssembly to which it belongs.
                // The commands of the dynmaic assembly (incl. it's proxies) are dynamically requested as soon as Revit splits the commands to different tabs over multiple panels.
                // Revit will then update the UI based on that and request the types dynamically using our type resolver. 
                // For this we need to have a mapping from type => assembly. Basically the type is ask for by Revit and we return the assambly so Revit can load the type from there then. 

                // Also, register the proxy types that unfortunately seem to be required by Revit to be able to separate commands in different locations.

                foreach (ConnectFeatureInfo featureKey in dynamicMCCApp.MCCAppInstance.Features.Keys)
                {
                    // The keys are the ConnectDynamicFeatureInfo objects put into Features by
                    // DynamicModuleAssembly; at this point their CommandType is the emitted
                    // command class.
                    ConnectFeatureInfo feature = featureKey as ConnectDynamicFeatureInfo;
                    var type = feature.CommandType;
                    string typeName = type.FullName;
                    // Dictionary.Add throws on a name already present, for example two modules
                    // yielding the same command full name; the exception ends this module's setup
                    // in TryCreateDerivedMCCApp.
                    TypeToDynamicAssemblyMapping.Add(typeName, dynamicMCCApp.DynamicAssembly);
                    // Sanity check. testing type load
                    TestTypeLoad(typeName);
                    // From here the feature points at the proxy, while the Features dictionary
                    // values still hold the emitted command types stored earlier.
                    feature.CommandType = GetNextProxyCommandType(feature.CommandType);
                }
            }
            return dynamicMCCApp.MCCAppInstance;
        }
        private static void TestTypeLoad(string typeFullName)
        {
            // With a name lacking an assembly part, Type.GetType searches only the calling
            // assembly and mscorlib before raising TypeResolve, so success proves the mapping just
            // added works.
            if (Type.GetType(typeFullName) == null)
            {
                throw new TypeAccessException("The type " + typeFullName + " cannot be accessed.");
            }
        }
        #endregion Methods

        #region ProxyTypeHandling
        /// <summary>
        /// Shared by every module and only ever incremented, so each feature in the process takes
        /// the next proxy number.
        /// </summary>
        static int UsedProxyCommandCount { get; set; } = 0;
        /// <summary>
        /// Get an unboud proxy command type from the static predefined proxy command array
        /// </summary>
        private static Type GetNextProxyCommandType(Type realType)
        {
            // Incremented before use, so the first feature gets ProxyCommand_001; D3 pads to three
            // digits, e.g. 7 becomes 007 and 42 becomes 042.
            ++UsedProxyCommandCount;
            // The name has no assembly part, so the proxy types are looked up in this assembly
            // rather than emitted.
            var type = Type.GetType(string.Format("{0}.Proxy.ProxyCommand_{1:D3}", typeof(Commands.ProxyCommandBase).Namespace, UsedProxyCommandCount));
            // Links both directions through static properties: the emitted command's
            // ProxyCommandType, declared in CreateCommandClassForFeature, and the proxy's
            // RealType.
            realType.GetProperty("ProxyCommandType").SetValue(null, type);
            type.GetProperty("RealType")
                .SetValue(null, realType);
            return type;
        }
        #endregion ProxyTypeHandling
    }

    /// <summary>
    /// Builds and holds one module's in-memory assembly; its constructor emits the types, creates
    /// the app instance and registers the features in one pass.
    /// </summary>
    public class DynamicModuleAssembly
    {
        #region Properties
        private AssemblyName CurrentAssemblyName { get; set; }
        private string RootNamespace { get; set; }
        private AssemblyBuilder CurrentAssemblyBuilder { get; set; }
        /// <summary>
        /// The AssemblyBuilder is itself the runtime Assembly, so it is what the type resolver
        /// returns for this module's type names.
        /// </summary>
        public Assembly DynamicAssembly => CurrentAssemblyBuilder;
        private ModuleBuilder CurrentModuleBuilder { get; set; }
        /// <summary>
        /// The classname => type mapping of all commands contained within this assembly
        /// </summary>
        private Dictionary<string, Type> CommandTypes { get; set; } = new Dictionary<string, Type>();

        public Module DynamicMainModule => CurrentModuleBuilder;

        public DynamicMCCAppBase MCCAppInstance { get; set; }
        Type MCCAppType { get; set; }
        Type AppSettingsType { get; set; }
        /// <summary>
        /// Selects the access mode and the .dll suffix handling in CreateNewAssemblyAndModule, and
        /// whether the constructor saves the assembly.
        /// </summary>
        private bool SaveDll = false;
        public string Filepath { get; private set; }
        #endregion Properties

        #region StaticInterop
        /// <summary>
        /// Keyed by module key, so code that has only a key can reach the feature list through
        /// GetFeatures.
        /// </summary>
        static Dictionary<string, List<ConnectDynamicFeatureInfo>> DynamicModuleFeaturesDictionary { get; set; } = new Dictionary<string, List<ConnectDynamicFeatureInfo>>();
        public static List<ConnectDynamicFeatureInfo> GetFeatures(string key)
        {
            // TryGetValue leaves value null for an unknown key, so callers get null rather than an
            // exception.
            DynamicModuleFeaturesDictionary.TryGetValue(key, out var value);
            return value;
        }
        /// <summary>
        /// MethodInfo of the public static GetFeatures, resolved once when the class is
        /// initialized.
        /// </summary>
        private static MethodInfo GetFeaturesMethodInfo { get; } = typeof(DynamicModuleAssembly).GetMethod(nameof(GetFeatures),
                            BindingFlags.Static | BindingFlags.Public);
        #endregion

        #region Methods
        public DynamicModuleAssembly(IExtensionModule module)
        {
            var assemblyName = module.Info.ModuleName;
            var moduleKey = module.Info.ModuleKey;
            // The same feature objects are later given command types, stored in Features and
            // registered below, so all holders share them.
            var features = module.Info.Features.ConvertAll(f => f.ConvertToConnectDynamicFeatureInfo(module.Info)).ToList();
            // For example, a module named Foo yields the assembly name and root namespace
            // Foo.Dynamic.
            assemblyName = assemblyName + ".Dynamic";
            CreateNewAssemblyAndModule(assemblyName);
            // Runs after the assembly and module exist, because GetTypeBuilder defines types in
            // CurrentModuleBuilder under RootNamespace.
            CreateClassesAndMCCAppInstance(moduleKey, module, features);

            // Add throws ArgumentException for a key registered before; CreateDerivedMCCApp reuses
            // the existing assembly for a known key instead of constructing a new one.
            DynamicModuleFeaturesDictionary.Add(moduleKey, features);

            if (SaveDll)
            {
                CurrentAssemblyBuilder.Save(CurrentAssemblyName.Name);
                // Filepath takes the CodeBase set when the assembly name was created.
                Filepath = CurrentAssemblyName.CodeBase;
            }
        }

        private void CreateNewAssemblyAndModule(string name)
        {
            AssemblyBuilderAccess access;
            // The check is case-insensitive: with saving, Foo.Dynamic becomes Foo.Dynamic.dll;
            // without saving, Foo.Dynamic.DLL becomes Foo.Dynamic.
            if (SaveDll)
            {
                // Make sure the dll-ending is part of the name
                if (!name.ToLower().EndsWith(".dll")) name = name + ".dll";
                access = AssemblyBuilderAccess.RunAndSave;
            }
            else
            {
                // Make sure there is no dll-ending as part of the name
                if (name.ToLower().EndsWith(".dll")) name = name.Remove(name.Length - 4);
                access = AssemblyBuilderAccess.Run;
            }
            
            CurrentAssemblyName = new AssemblyName(name);
            CurrentAssemblyName.CodeBase = AssemblyUtils.EnsureFullPath(CurrentAssemblyName.Name);
            // Defined in the current AppDomain; Run keeps it in memory only, while RunAndSave also
            // permits Save.
            CurrentAssemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(CurrentAssemblyName, access);
            // Every emitted type's namespace starts with the assembly name, including the .dll
            // suffix in the save case.
            RootNamespace = name;
            CurrentModuleBuilder = CurrentAssemblyBuilder.DefineDynamicModule(CurrentAssemblyName.Name);
        }
      
        private void CreateClassesAndMCCAppInstance(string keyDefaultValue, IExtensionModule module, List<ConnectDynamicFeatureInfo> features)
        {
            // Order matters: the settings type becomes the type of MCCApp's AllSettings property,
            // and MCCAppType is written into each command class.
            CreateAppSettingsClass(keyDefaultValue, features, module.Info.PanelName());
            // Must be emitted before the Activator call below, which runs the generated
            // parameterless constructor that passes the module key to the base.
            CreateMCCAppClass(keyDefaultValue);

            // Create an instance of the new MCC App
            MCCAppInstance = (DynamicMCCAppBase)Activator.CreateInstance(MCCAppType);
            CreateCommandClassesForFeatures(features);
            // define the features dictionary the MCCApp class might require it
            MCCAppInstance.Features = new Dictionary<ConnectFeatureInfo, Type>();
            // Runs after CreateCommandClassesForFeatures, because only then does each feature's
            // CommandType hold its emitted command class.
            foreach (var f in features)
            {
                MCCAppInstance.Features.Add(f, f.CommandType);
            }

            // Fill the initialize delegate
            MCCAppInstance.InitializeDelegate = new DynamicMCCAppBase.InitializeExtensionDelegate(module.Initialize);
        }

        private void CreateAppSettingsClass(string keyDefaultValue, List<ConnectDynamicFeatureInfo> features, string panelName)
        {
            // Emits root.Settings.AppSettings derived from DynamicAppSettingsBase, e.g.
            // Foo.Dynamic.Settings.AppSettings.
            TypeBuilder tb = GetTypeBuilder("AppSettings", "Settings", typeof(DynamicAppSettingsBase), null);

            CreateProperty(tb, "FeatureInfos", typeof(List<ConnectDynamicFeatureInfo>), true);
            CreateProperty(tb, "PanelName", typeof(string), true);

            CreateDefaultContructor(tb);
            // Static values can be set only on the created type, so FeatureInfos and PanelName are
            // assigned afterwards; they belong to the type, not to any instance.
            AppSettingsType = tb.CreateType();
            AppSettingsType.GetProperty("FeatureInfos", BindingFlags.Static | BindingFlags.Public).SetValue(null, features);
            AppSettingsType.GetProperty("PanelName", BindingFlags.Static | BindingFlags.Public).SetValue(null, panelName);
        }

        private void CreateMCCAppClass(String defaultKey)
        {
            // Emitted as root.MCCApp with no sub-namespace, derived from DynamicMCCAppBase.
            TypeBuilder tb = GetTypeBuilder("MCCApp", typeof(DynamicMCCAppBase), new Type[] { typeof(IExternalApplication) });
            // Named by StaticAllSettingsOfDerivedTypePropertyName and typed as the settings class,
            // so DynamicMCCAppBase finds it by reflection and reads AllSettingsType from it.
            CreateProperty(tb, DynamicMCCAppBase.StaticAllSettingsOfDerivedTypePropertyName, AppSettingsType, true);

            // The app's constructor hands the module's key to the base, so the app is found and given its
            // features under that key.
            ConstructorBuilder constructor = tb.DefineConstructor(MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig
                | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName, CallingConventions.Standard, Type.EmptyTypes);
            ILGenerator il = constructor.GetILGenerator();
            // IL: load this, push the key literal, call DynamicMCCAppBase(string), return; the key
            // is baked into the type as a constant.
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldstr, defaultKey);
            il.Emit(OpCodes.Call, typeof(DynamicMCCAppBase).GetConstructor(new[] { typeof(string) }));
            il.Emit(OpCodes.Ret);
            MCCAppType = tb.CreateType();
        }

        private void CreateCommandClassesForFeatures(List<ConnectDynamicFeatureInfo> features)
        {
            foreach (var f in features)
            {
                CreateCommandClassForFeature(f);
            }
        }

        private void CreateCommandClassForFeature(ConnectDynamicFeatureInfo feature)
        {
            // E.g. Foo.Dynamic.Commands plus the feature's class name, derived from
            // DynamicCommandBase and implementing IExternalCommand.
            TypeBuilder tb = GetTypeBuilder(feature.CommandClassName, "Commands", typeof(DynamicCommandBase), new Type[] { typeof(IExternalCommand) });

            // Both attributes use the Manual option, the same transaction mode DynamicMCCAppBase
            // declares.
            AddRegenerationAttributeToType(tb);
            AddTransactionAttributeToType(tb);
            CreateProperty(tb, "MCCAppType", typeof(Type), true);
            // ProxyCommandType stays null here; GetNextProxyCommandType fills it when the loader
            // registers the module.
            CreateProperty(tb, "ProxyCommandType", typeof(Type), true);
            CreateProperty(tb, "FeatureInfo", typeof(ConnectFeatureInfo), true);

            CreateDefaultContructor(tb);
            // CreateType has to come before the static setters; the feature now points at the real
            // command type, which the loader later swaps for a proxy.
            feature.CommandType = tb.CreateType();
            feature.CommandType.GetProperty("MCCAppType", BindingFlags.Static | BindingFlags.Public).SetValue(null, MCCAppType);
            feature.CommandType.GetProperty("FeatureInfo", BindingFlags.Static | BindingFlags.Public).SetValue(null, feature);
        }

        private void AddTransactionAttributeToType(TypeBuilder typeBuilder)
        {
            CustomAttributeBuilder attributeBuilder = new CustomAttributeBuilder(
                typeof(TransactionAttribute).GetConstructor(new Type[] { typeof(TransactionMode) }),
                new object[] { TransactionMode.Manual }
            );
            typeBuilder.SetCustomAttribute(attributeBuilder);
        }

        private void AddRegenerationAttributeToType(TypeBuilder typeBuilder)
        {
            CustomAttributeBuilder attributeBuilder = new CustomAttributeBuilder(
                typeof(RegenerationAttribute).GetConstructor(new Type[] { typeof(RegenerationOption) }),
                new object[] { RegenerationOption.Manual }
            );
            typeBuilder.SetCustomAttribute(attributeBuilder);
        }
        private TypeBuilder GetTypeBuilder(string className, Type baseType = null, Type[] interfaceTypes = null)
        {
            return GetTypeBuilder(className, null, baseType, interfaceTypes);
        }
        private TypeBuilder GetTypeBuilder(string className,
                                            string subNamespace,
                                            Type baseType = null,
                                            Type[] interfaceTypes = null)
        {
            // For example, root Foo.Dynamic, sub-namespace Commands and class Run give
            // Foo.Dynamic.Commands.Run; a null or empty sub-namespace adds no segment.
            subNamespace = string.IsNullOrEmpty(subNamespace) ? "" : "." + subNamespace;
            var fullClassName = RootNamespace + subNamespace + "." + className;
            // With no base given, the type derives from object.
            if (baseType == null) baseType = typeof(object);
            var TypeBuilderResult = CurrentModuleBuilder.DefineType(fullClassName,
                TypeAttributes.Public | TypeAttributes.AutoClass | TypeAttributes.BeforeFieldInit, baseType);
            if (interfaceTypes != null)
            {
                foreach (var ifType in interfaceTypes)
                {
                    TypeBuilderResult.AddInterfaceImplementation(ifType);
                }
            }
            return TypeBuilderResult;
        }

        private static void CreateDefaultContructor(TypeBuilder typeBuilder)
        {
            // FamANDAssem and Family together form the Public access value (2 | 4 = 6), so the
            // constructor is public; it calls the base type's parameterless constructor.
            typeBuilder.DefineDefaultConstructor(MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig
                | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName);
        }
        private static void CreateProperty(TypeBuilder tb, string propertyName, Type propertyType, bool isStatic = false)
        {
            //PRIVATE HELPER METHOD FOR CLASS CONSTRUCTION
            FieldAttributes fieldAttributes = FieldAttributes.Private;
            if (isStatic) fieldAttributes |= FieldAttributes.Static;
            // The backing field is private, named with a leading underscore (e.g. _FeatureInfos),
            // and static when the property is.
            FieldBuilder fieldBuilder = tb.DefineField("_" + propertyName, propertyType, fieldAttributes);
            // As in CreateDefaultContructor, the two flags add up to Public, so both accessors are
            // public and the GetProperty calls with public binding flags find the property.
            MethodAttributes methodAttributes = MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName;
            if (isStatic) methodAttributes |= MethodAttributes.Static;
            // Static accessors take no hidden this argument, which shifts the argument numbers
            // used below.
            var callConvention = isStatic ? CallingConventions.Standard : CallingConventions.HasThis;

            PropertyBuilder propertyBuilder = tb.DefineProperty(propertyName, PropertyAttributes.HasDefault, propertyType, null);
            MethodBuilder getPropMethodBuilder = tb.DefineMethod("get_" + propertyName, methodAttributes, callConvention, propertyType, Type.EmptyTypes);
            ILGenerator getIl = getPropMethodBuilder.GetILGenerator();

            // A static getter loads the field directly; an instance getter first pushes this.
            if (isStatic)
            {
                getIl.Emit(isStatic ? OpCodes.Ldsfld : OpCodes.Ldfld, fieldBuilder);
            }
            else
            {
                getIl.Emit(OpCodes.Ldarg_0);
                getIl.Emit(OpCodes.Ldfld, fieldBuilder);
            }
            getIl.Emit(OpCodes.Ret);

            MethodBuilder setPropMethodBuilder = tb.DefineMethod("set_" + propertyName, methodAttributes, callConvention, null, new Type[] { propertyType });
            ILGenerator setIl = setPropMethodBuilder.GetILGenerator();
            Label modifyProperty = setIl.DefineLabel();
            Label exitSet = setIl.DefineLabel();

            setIl.MarkLabel(modifyProperty);
            if (isStatic)
            {
                // In a static setter, argument 0 is the new value itself because there is no this.
                setIl.Emit(OpCodes.Ldarg_0);
                setIl.Emit(OpCodes.Stsfld, fieldBuilder);
            }
            else
            {
                // Instance setter: push this, then the value, then store into the field.
                setIl.Emit(OpCodes.Ldarg_0);
                setIl.Emit(OpCodes.Ldarg_1);
                setIl.Emit(OpCodes.Stfld, fieldBuilder);
            }

            setIl.Emit(OpCodes.Nop);
            setIl.MarkLabel(exitSet);
            setIl.Emit(OpCodes.Ret);

            propertyBuilder.SetGetMethod(getPropMethodBuilder);
            propertyBuilder.SetSetMethod(setPropMethodBuilder);
        }

        static void CreateMethod<T>(TypeBuilder tb, object implementation, string methodName = null, bool isStatic = false)
        {
            // The implementation is read through dynamic, so any object with a Method property is
            // accepted, and a missing property fails only when this line runs.
            MethodInfo methodInfo = ((dynamic)implementation).Method;
            MethodAttributes methodAttributes = MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName;
            if (isStatic) methodAttributes |= MethodAttributes.Static;

            SetImplementation(tb.DefineMethod(methodName, methodAttributes
                , CallingConventions.Standard, methodInfo.ReturnType, methodInfo.GetParameters().Select(pi => pi.ParameterType).ToArray()), methodInfo);
        }

        static void CreateMethod<T>(TypeBuilder tb, Delegate implementation)
        {
            CreateProxyMethod(tb, implementation.Method);
        }

        private static void CreateProxyMethod(TypeBuilder tb, MethodInfo info)
        {
            // The new method copies the name, attributes, calling convention, return type and
            // parameter types from info.
            SetImplementation(tb.DefineMethod(info.Name, info.Attributes, info.CallingConvention, info.ReturnType, info.GetParameters().Select(pi => pi.ParameterType).ToArray()), info);
        }

        private static void SetImplementation(MethodBuilder methodBuilder, MethodInfo implementationInfo)
        {
            methodBuilder.GetILGenerator().EmitCall(OpCodes.Call, implementationInfo, null);
        }
        #endregion Methods
    }
}
