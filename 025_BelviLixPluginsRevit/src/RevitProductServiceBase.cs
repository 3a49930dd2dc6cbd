/*
 * Inserts a product into a Revit document as a family, its instances, connector instances and an
 * assembly. AddProduct runs the whole insert inside one transaction group: RenameFamily picks a
 * free family name, then an existing symbol for the product variant is reused or CreateFamily
 * builds the family from templates while a progress form runs on another thread, and finally
 * CreateFamilyInstances places the instances. The steps share state through fields: Families
 * records every found, loaded or created family name, FamilyBuiltInCategory filters all symbol
 * lookups, and FamilyInstances collects the placed instances that the parameter, system, metadata
 * and connector steps read. Derived classes supply ProductDataSettings, GetProductVariant and the
 * three abstract Set* hooks.
 */
#region Header

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Application.ProgressBar;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.Models.Hood;
using BelviLix.Plugins.Models.Ventilation;
using BelviLix.Plugins.QPD;
using BelviLix.Plugins.Revit.CreateFamily;
using BelviLix.Plugins.Revit.Ventilation;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Document = Autodesk.Revit.DB.Document;
using CpFamilyData = BelviLix.Plugins.Revit.CreateFamily.CreateFamily;

#endregion

namespace BelviLix.Plugins.Revit
{
  /// <summary>
  /// Only the constructor taking a DBCommon sets productToInsert and partClassId, and AddProduct
  /// and the name check depend on both.
  /// </summary>
  public abstract class RevitProductServiceBase
  {
    public const string FamilyTemplatesFolder = "FamilyTemplates";
    public const string DatabaseDictionaryFile = "Magiqpd.ddq";
    /// <summary>
    /// Written on a family type by SetModelParameterForFamilyType.
    /// </summary>
    private const BuiltInParameter ProductModelParameter = (BuiltInParameter)(-1010109);
    public UIDocument RevitUiDoc;
    public Document RevitDoc;
    public Autodesk.Revit.ApplicationServices.Application RevitApp;
    public FamilySymbol FamilySymbol;

    /// <summary>
    /// CreateFamilyInstances appends to this list, while CreateFamilyInstance replaces slot 0. The
    /// metadata setters and connector creation read it afterwards.
    /// </summary>
    public List<FamilyInstance> FamilyInstances = new List<FamilyInstance>();
    /// <summary>
    /// Entries are added without a duplicate check. The first entry is the family that
    /// CreateFamilyInstances places, and also the one CreateFamilyInstance uses when it gets no
    /// names.
    /// </summary>
    public List<string> Families { get; set; } = new List<string>();

    /// <summary>
    /// Stays INVALID until a family is found, loaded or created. GetFamilySymbols and
    /// GetFamilySymbol filter by it, so it must be set before either is called.
    /// </summary>
    public BuiltInCategory FamilyBuiltInCategory { get; set; } =
      BuiltInCategory.INVALID;

    public int SystemId { get; set; } = 0;

    /// <summary>
    /// When null or empty, CreateRevitAssembly returns without grouping anything.
    /// </summary>
    protected string assemblyName;
    /// <summary>
    /// Passed to DeleteInstanceAndFittings before new instances are placed.
    /// </summary>
    protected string removableInstanceId;
    /// <summary>
    /// When false, CreateFamilyInstances skips SetFamilyParams.
    /// </summary>
    protected bool setFamilyParams = true;
    /// <summary>
    /// Class id of the product being inserted; it stays 0 unless the product constructor runs.
    /// ValidateFilename and ContainsSameClassId compare each symbol's class-id parameter against
    /// it.
    /// </summary>
    private readonly uint partClassId;
    /// <summary>
    /// Null unless the product constructor ran, in which case AddProduct fails at once with
    /// "Product insert failed.".
    /// </summary>
    private DBCommon productToInsert;

    /// <summary>
    /// Called once instances exist. In CreateFamilyInstance it runs inside the "Set family
    /// instance" transaction; in CreateFamilyInstances no transaction is opened around it.
    /// </summary>
    public abstract void SetFamilyInstanceParams();

    /// <summary>
    /// Called right after SetFamilyInstanceParams in both placement methods.
    /// </summary>
    public abstract void SetFamilyInstanceSystems();

    /// <summary>
    /// Called before any instance is placed, and in CreateFamilyInstances only when setFamilyParams
    /// is true.
    /// </summary>
    public abstract void SetFamilyParams();

    /// <summary>
    /// Configures ConnectorCreator with sewer and cold-water connector types and empty system ids,
    /// so that every placed instance also gets connector instances. This constructor does not set a
    /// product, so AddProduct returns false.
    /// </summary>
    protected RevitProductServiceBase(Autodesk.Revit.ApplicationServices.Application revitApp, UIDocument revitUiDoc,
      Models.Hood.Hood hood, MemoryStream modelStream, string modelParameters)
    {
      RevitApp = revitApp;
      RevitUiDoc = revitUiDoc;
      RevitDoc = revitUiDoc.Document;
      ConnectorCreator = new ConnectorCreator(
        RevitDoc, new List<ConnectorTypeAndSystemId> {
          new ConnectorTypeAndSystemId(ConnectorFamily.ConnectorType.Sewer, String.Empty),
          new ConnectorTypeAndSystemId(ConnectorFamily.ConnectorType.ColdWater, String.Empty)
        }, modelStream,
        modelParameters);
    }

    /// <summary>
    /// Sets only the document references; RevitApp, ConnectorCreator and the product stay unset.
    /// </summary>
    protected RevitProductServiceBase(UIDocument revitUiDoc)
    {
      RevitUiDoc = revitUiDoc;
      RevitDoc = revitUiDoc.Document;
    }

    protected RevitProductServiceBase(UIDocument revitUiDoc, Autodesk.Revit.ApplicationServices.Application revitApp,
      DBCommon product)
    {
      RevitUiDoc = revitUiDoc;
      RevitDoc = revitUiDoc.Document;
      RevitApp = revitApp;
      productToInsert = product;
      // Stores the product class as a numeric id, which the family-name check compares with
      // existing symbols.
      partClassId = (uint)QPDManager.MagiQpdSrvClassId(product.Class);
      // The family name comes from the product's full code, trimmed of spaces and stripped of
      // illegal rfa characters.
      SetFamilyName(product.GetProductCodeAll());
    }

    public string FamilyName { get; set; }

    public ConnectorCreator ConnectorCreator { get; set; }

    /// <summary>The Revit systems the product's connectors are joined to.</summary>
    protected RevitSystemsService RevitSystemsService { get; } = new RevitSystemsService();

    /// <summary>
    /// Returns true only when instances were created and the group was assimilated. Every failure
    /// path returns false, and the group's changes are rolled back. oneInstanceOnly is passed
    /// through to instance placement.
    /// </summary>
    public bool AddProduct(out string statusMsg, bool oneInstanceOnly = false)
    {
      statusMsg = String.Empty;
      Thread progressBarThread = null;
      PluginProgressBarForm progressBar = null;
      TransactionGroup transGro = null;

      try
      {
        if (productToInsert == null)
        {
          statusMsg = "Product insert failed.";
          return false;
        }

        // The group collects all inner transactions. Assimilate merges them into one undo step,
        // while disposing a started group that was not assimilated rolls everything back, for
        // example when CreateFamilyInstances returns false.
        using (transGro = new TransactionGroup(RevitDoc, "Insert " + FamilyName))
        {
          transGro.Start();

          // Renaming runs first, so that the lookup and the creation below both use the
          // conflict-free name.
          RenameFamily();

          var productVariant = GetProductVariant();

          // No need to create model family if it already exists.
          FamilySymbol famSymbol = null;
          if (productVariant != null)
          {
            // Looks for an existing symbol whose family is FamilyName and whose type name is the
            // variant's full product code.
            famSymbol = RevitUtils.GetFamilySymbolWithFamilyAndVariantName(
              RevitUiDoc.Document, FamilyName, productVariant.GetProductCodeAll());
          }

          if (famSymbol != null)
          {
            Families.Add(FamilyName);
            // Setting the category lets the later symbol lookups in CreateFamilyInstances find the
            // reused family.
            FamilyBuiltInCategory = famSymbol.BuiltInCategoryValue();
          }
          else
          {
            // The progress form runs its own modal loop on a separate thread, so the Revit thread
            // stays free to build the family. Once creation succeeds it is closed on its own
            // thread, as soon as it has a window, and the thread aborted.
            progressBarThread = new Thread(() =>
            {
              progressBar = new PluginProgressBarForm(String.Empty, String.Empty);
              progressBar.ShowDialog();
            });

            progressBarThread.Start();

            // Create and load family
            if (CreateFamily(ProductDataSettings(), ref statusMsg))
            {
              if (progressBarThread.IsAlive)
              {
                while (progressBarThread.IsAlive && (progressBar == null || !progressBar.IsHandleCreated)) Thread.Sleep(10);
                if (progressBarThread.IsAlive) progressBar.Invoke(new Action(progressBar.Close));
                // Ends the progress thread once its form has been closed.
                progressBarThread.Abort();
              }
            }
            else
            {
              // Throwing sends control to the catch, which closes the form, stops the thread and
              // rolls back the group.
              throw new Exception("Family creation failed");
            }
          }

          // Create family instances
          if (CreateFamilyInstances(ref statusMsg, oneInstanceOnly))
          {
            transGro.Assimilate();
            return true;
          }
        }
      }
      catch
      {
        // Cleanup for any failure, so that neither a partial family nor partial instances remain
        // in the document.
        progressBar?.Close();
        if (progressBarThread != null && progressBarThread.IsAlive) progressBarThread.Abort();
        if (transGro != null && transGro.IsValidObject && transGro.HasStarted()) transGro.RollBack();
      }

      return false;
    }

    /// <summary>
    /// Reuses a family already in the document under the target name. Otherwise it loads the family
    /// from path in its own transaction and renames it. With an empty familyName, a path like
    /// C:\x\Fan.rfa gives the name "Fan". Returns null on failure.
    /// </summary>
    public virtual Family LoadFamily(string path, string familyName = "")
    {
      Transaction trans = null;

      try
      {
        string fileName = String.IsNullOrEmpty(familyName) ? System.IO.Path.GetFileNameWithoutExtension(path) : familyName;
        var family = RevitUtils.GetFamilyWithName(RevitDoc, fileName);

        if (family != null)
        {
          FamilyBuiltInCategory = family.BuiltInCategoryValue();
          Families.Add(fileName);

          return family;
        }

        using (trans = new Transaction(RevitDoc, "Load family: " + fileName))
        {
          trans.Start();
          if (!RevitUiDoc.Document.LoadFamily(path, out family))
          {
            throw new Exception("Family load failed " + fileName);
          }

          // The rename makes the family match the name recorded in Families and used by later name
          // lookups.
          family.Name = fileName;

          trans.Commit();
          FamilyBuiltInCategory = family.BuiltInCategoryValue();
          Families.Add(fileName);

          return family;
        }
      }
      catch
      {
        if (trans != null && trans.IsValidObject && trans.HasStarted()) trans.RollBack();
      }

      return null;
    }

    /// <summary>
    /// A name is usable when ValidateFilename accepts it. Otherwise a four-digit counter is
    /// appended: "Silencer" is tried as "Silencer_0001", then "Silencer_0002", and so on, while
    /// "Box_" becomes "Box_0001" without a second underscore.
    /// </summary>
    public virtual void RenameFamily()
    {
      // If family name can be used in same revit doc --> it is valid
      if (ValidateFilename(FamilyName)) return;

      string validFileName;
      var counter = 1;
      string modelFamilyNameFormat = FamilyName.EndsWith("_") ? "{0}{1}" : "{0}_{1}";

      do
      {
        // Family name can't be used, increment number at the end of file name
        validFileName = String.Format(modelFamilyNameFormat, FamilyName, (counter++).ToString("0000"));
      } while (!ValidateFilename(validFileName));

      FamilyName = validFileName;
    }

    /// <summary>
    /// Templates are read from the FamilyTemplates folder next to the executing assembly.
    /// CFamilyCreator builds the family inside one transaction, and on a Failed result each message
    /// is appended to statusMsg as an "objectId: description" line.
    /// </summary>
    public virtual bool CreateFamily(CProductDataSettings productDataSettings, ref string statusMsg)
    {
      Transaction trans = null;

      try
      {
        if (productDataSettings == null) throw new Exception("Create family: No settings defined");
        string assemblyPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        // GetDirectoryName gives null for a root path, and then no templates folder can be formed.
        if (assemblyPath == null)
        {
          return false; }
        var templatesPath = System.IO.Path.Combine(assemblyPath, FamilyTemplatesFolder);

        // If 2D rfa file exists --> download it from project client server
        if (!string.IsNullOrEmpty(productToInsert.Symbol2D.RfaFilename) && !string.IsNullOrEmpty(productToInsert.Symbol2D.SeriesId))
        {
          var rfaPath =
            Product2DSymbols.Download2DSymbolRfaFile(productToInsert.Symbol2D.RfaFilename,
              productToInsert.Symbol2D.SeriesId, RevitApp, CustomerSpecificData.ApplicationName);
          productDataSettings.ParametricSymbolRfaPath = rfaPath;
        }

        using (trans = new Transaction(RevitDoc, "Create family"))
        {
          trans.Start();
          CFamilyCreator fromBasicTemplateCreator = new CFamilyCreator(
            RevitApp,
            RevitDoc, templatesPath);

          var famSymbol = default(FamilySymbol);
          COperationResult res = fromBasicTemplateCreator.CreateFamily(productDataSettings,
            trans, ref famSymbol);
          // Rolling back discards the partly built family.
          if (res.result == COperationResult.ResultType.Failed)
          {
            trans.RollBack();
            foreach (COperationResultMessage m in res)
              statusMsg += m.objectId + ": " + m.description + Environment.NewLine;
            return false;
          }

          trans.Commit();
          FamilyBuiltInCategory = famSymbol.BuiltInCategoryValue();
          // The recorded name is the settings' RfaName, which CreateFamilyInstances later passes
          // to GetFamilySymbol as the family name.
          Families.Add(productDataSettings.RfaName);
          return true;
        }
      }
      catch
      {
        if (trans != null && trans.IsValidObject && trans.HasStarted()) trans.RollBack();
      }

      return false;
    }

    /// <summary>
    /// Serializes familyData to XML and passes it as an ASCII byte stream to CPluginFamilyCreator,
    /// which opens no transaction here. Returns false when no symbol comes back.
    /// </summary>
    public virtual bool CreateFamily(CpFamilyData familyData, out string statusMsg)
    {
      statusMsg = string.Empty;
      var serializedData = XmlSerializeUtils.SerializeObject(familyData);
      var familyStream = new MemoryStream(Encoding.ASCII.GetBytes(serializedData));
      var familyCreator = new CPluginFamilyCreator(RevitApp, RevitDoc, familyStream);
      var famSymbol = familyCreator.CreateFamily();
      // A null result returns false before famSymbol is dereferenced.
      if (famSymbol == null) return false;
      FamilyBuiltInCategory = famSymbol.BuiltInCategoryValue();
      Families.Add(familyData.RfaName);
      return famSymbol != null;
    }

    /// <summary>
    /// Looks up the variant's symbol in the first recorded family, runs SetFamilyParams and deletes
    /// the removable instance. It then places the new instances either as a bend silencer on an
    /// elbow duct or through CInstanceCreator, and applies the instance hooks, connectors and
    /// assemblies.
    /// </summary>
    public virtual bool CreateFamilyInstances(ref string statusMsg, bool oneInstanceOnly = false)
    {
      Transaction t = null;
      try
      {
        if (Families == null || Families.Count == 0) return false;

        // The symbol is the one whose type name equals the variant's full product code.
        var elbowSilencerSymbol =
          this.GetFamilySymbol(Families.First(), GetProductVariant().GetProductCodeAll());

        if (elbowSilencerSymbol == null) return false;

        // Set default values
        if (setFamilyParams) SetFamilyParams();
        var silencerDeleted = RevitUtils.DeleteInstanceAndFittings(RevitUiDoc, removableInstanceId);
        // Create new instances
        CInstanceCreator fromBasicTemplateCreator = new CInstanceCreator(
          RevitApp,
          RevitUiDoc, elbowSilencerSymbol);
        List<Element> createdElements = null;

        // IsBendSilencer places and deletes a test instance, which Revit allows only inside an
        // open transaction.
        t = new Transaction(RevitDoc, "is bend silencer check");
        t.Start();
        if (IsBendSilencer(elbowSilencerSymbol))
        {
          // The bend path assumes this service is a RevitVentilationProductService and the product
          // is a Silencer carrying the elbow duct's unique id.
          var revitVentilationProductService = (RevitVentilationProductService)this;

          try
          {
            var elbowDuct =
              (FamilyInstance)RevitUiDoc.Document.GetElement(((Silencer)productToInsert).ElbowDuctUniqueId);
            createdElements = revitVentilationProductService.InstallBendSilencer(elbowSilencerSymbol, elbowDuct);
            // If InstallBendSilencer returns null, the transaction is neither committed nor rolled
            // back here. createdElements is then null, so the Where call below throws and the
            // outer catch rolls it back and returns false.
            if (createdElements != null)
            {
              t.Commit();
            }
          }
          catch (Exception)
          {
            // Silencer installation to bounding duct failed
            t.RollBack();
            // createdElements stays null here, so the Where call below throws and the outer catch
            // returns false with this same message.
            statusMsg = "Family instance creation failed.";
          }
        }
        else
        {
          // Rolling back discards anything IsBendSilencer left in the document during its check,
          // before CInstanceCreator places the real instances.
          t.RollBack();
          createdElements = fromBasicTemplateCreator.placeInstances(oneInstanceOnly);
          if (createdElements == null)
          {
            return false;
          }
        }

        foreach (var instance in createdElements.Where(instance => instance != null))
          FamilyInstances.Add(instance as FamilyInstance);
        SetFamilyInstanceParams();
        SetFamilyInstanceSystems();

        if (ConnectorCreator != null)
        {
          foreach (FamilyInstance instance in FamilyInstances)
          {
            // Each instance gets its connector instances and then an assembly with them. statusMsg
            // is overwritten on each call, so it keeps the last instance's message.
            ConnectorCreator.CreateConnectorFamilyInstances(instance, out var connectorInstances, out statusMsg);
            CreateRevitAssembly(instance, connectorInstances);
          }
        }

        return true;
      }
      catch
      {
        if (t != null && t.IsValidObject && t.GetStatus() == TransactionStatus.Started) t.RollBack();
        t?.Dispose();
        statusMsg = "Family instance creation failed.";
      }

      return false;
    }

    /// <summary>
    /// Picks the symbol as follows: with both names empty, the first symbol of the first recorded
    /// family; with only a family name, it fails with "Unknown family symbol"; with a symbol name,
    /// an exact name match in familyName's family. It places one instance, then rotates it and
    /// applies the hooks in a second transaction. elementIds returns the instance id first,
    /// followed by its connector ids.
    /// </summary>
    public virtual bool CreateFamilyInstance(RevitFamilyInstanceLocation location, Level level,
      out List<ElementId> elementIds, out ElementId categoryId, out string statusMsg, string familyName = "", string symbolName = "")
    {
      elementIds = new List<ElementId>();
      categoryId = null;
      statusMsg = string.Empty;
      Transaction trans = null;

      try
      {
        FamilySymbol symbol;
        if (string.IsNullOrEmpty(familyName) && string.IsNullOrEmpty(symbolName))
        {
          symbol = GetFamilySymbols(Families.First()).First();
        }
        else
        {
          if (!string.IsNullOrEmpty(familyName) && string.IsNullOrEmpty(symbolName))
          {
            statusMsg = "Unknown family symbol";
            return false;
          }
          symbol = GetFamilySymbols(familyName).Find(s => s.Name == symbolName);
        }

        if (symbol == null)
        {
          statusMsg = "Family symbol is null.";
          return false;
        }

        SetFamilyParams();

        // Create instance first, and if that is successful, then assign it to a parameter
        using (trans = new Transaction(RevitDoc, "Create family instance"))
        {
          trans.Start();
          var instanceParams = new List<FamilyInstanceCreationData>
            { new FamilyInstanceCreationData(location.Location, symbol, level, StructuralType.NonStructural) };

          // The batch holds a single creation entry, so its first id is the new instance.
          var elementId = RevitDoc.Create.NewFamilyInstances2(instanceParams).First();

          if (!(RevitDoc.GetElement(elementId) is FamilyInstance instance))
          {
            trans.RollBack();
            return false;
          }

          trans.Commit();
          // Keeping the new instance in slot 0 makes the rotation and hooks below act on it,
          // whatever was placed before.
          if (!FamilyInstances.Any()) FamilyInstances.Add(instance);
          else FamilyInstances[0] = instance;
          elementIds.Add(elementId);
        }

        // A second transaction applies the rotation and parameters to the committed instance. If
        // this step fails, the instance stays in the document.
        using (trans = new Transaction(RevitDoc, "Set family instance"))
        {
          trans.Start();
          // Rotate instance
          CInstanceCreator.rotateInstance(FamilyInstances.First(), location.HandOrientation, location.Normal);
          categoryId = FamilyInstances.First().Category.Id;

          // Optional 'additional parameters and their values' can be added here.
          SetFamilyInstanceParams();
          // Optional 'mechanical systems'. Duct terminals (= diffusers) don't need to be connected to systems.
          SetFamilyInstanceSystems();

          trans.Commit();
        }

        if (ConnectorCreator != null)
        {
          foreach (FamilyInstance instance in FamilyInstances)
          {
            ConnectorCreator.CreateConnectorFamilyInstances(instance, out var fi, out statusMsg);
            elementIds.AddRange(fi.Select(connectorInstance => connectorInstance.Id));
          }
        }

        return true;
      }
      catch(Exception e)
      {
        if (trans != null && trans.IsValidObject && trans.HasStarted()) trans.RollBack();
        statusMsg = "Family instance creation failed." + Environment.NewLine + e.Message;
      }

      return false;
    }

    public void SetRemovableInstanceId(string instanceId)
    {
      removableInstanceId = instanceId;
    }

    /// <summary>
    /// The same XML string is stored on each instance under the customer's variable name. The
    /// method returns false on the first exception, and instances handled before that keep their
    /// data.
    /// </summary>
    public virtual bool SetFamilyInstancesMetaData<T>(T product)
    {
      try
      {
        var serializedResult = XmlSerializeUtils.SerializeObject(product);
        foreach (var instance in FamilyInstances)
        {
          instance.SetElementMetaData(CustomerSpecificData.XRecordVariableName, serializedResult);
        }
      }
      catch
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Stores the metadata on the family of the first instance only. An empty FamilyInstances list
    /// makes First throw, so the method returns false.
    /// </summary>
    public virtual bool SetFamilyMetaData<T>(T product)
    {
      try
      {
        FamilyInstances.First().Symbol.Family.SetElementMetaData(CustomerSpecificData.XRecordVariableName, XmlSerializeUtils.SerializeObject(product));
      }
      catch
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// The first symbol whose name contains "Template" is renamed to symbolName. If no such symbol
    /// exists and the name is new, the last symbol is duplicated under it. For example, symbols A
    /// and B with the name C give a copy of B named C, and an existing name returns false.
    /// </summary>
    public virtual bool AddFamilySymbol(string familyName, string symbolName)
    {
      Transaction trans = null;

      try
      {
        if (string.IsNullOrEmpty(symbolName)) return false;

        var symbols = GetFamilySymbols(familyName);

        if (symbols == null || !symbols.Any()) return false;

        foreach (var symbol in symbols.Where(symbol => symbol.Name.Contains("Template")))
        {
          using (trans = new Transaction(RevitDoc, "Rename family symbol"))
          {
            trans.Start();
            symbol.Name = symbolName;
            trans.Commit();
          }

          return true;
        }

        if (symbols.Exists(symbol => symbol.Name == symbolName)) return false;
        using (trans = new Transaction(RevitDoc, "Duplicate family symbol"))
        {
          trans.Start();
          symbols.Last().Duplicate(symbolName);
          trans.Commit();
        }

        return true;
      }
      catch
      {
        if (trans != null && trans.IsValidObject && trans.HasStarted())
        {
          trans.RollBack();
        }
      }

      return false;
    }

    /// <summary>
    /// For each set, opens the family for editing and adds, one transaction each, every parameter
    /// not already found by name. It then loads the edited family back into the project.
    /// </summary>
    public void AddFamilyParams(List<RevitParameterSet> parameterSetList = null)
    {
      if (parameterSetList == null) return;
      Transaction trans = null;
      try
      {
        foreach (var paramSet in parameterSetList)
        {
          var doc = RevitDoc.EditFamily(paramSet.Family);
          foreach (var parameter in paramSet.Parameters)
          {
            using (trans = new Transaction(doc, "Create family parameters"))
            {
              trans.Start();
              var param = doc.FamilyManager.get_Parameter(parameter.Name) ?? doc.FamilyManager.AddPluginParameter(
                parameter.Name, parameter.Group, parameter.Type,
                parameter.IsInstance);

              trans.Commit();
            }
          }

          // Reloading makes the new parameters visible on the family in the project document.
          doc.LoadFamily(RevitDoc, new FamilyLoadOptions());
        }
      }
      catch
      {
        if (trans != null && trans.IsValidObject && trans.HasStarted())
        {
          trans.RollBack();
        }
      }
    }

    /// <summary>
    /// Groups the main instance and its non-null connector instances into an assembly. The assembly
    /// gets a unique name derived from assemblyName and the main instance's category.
    /// </summary>
    public void CreateRevitAssembly(FamilyInstance familyInstance, List<FamilyInstance> familyInstances)
    {
      try
      {
        if (String.IsNullOrEmpty(assemblyName) || familyInstances == null) return;
        List<ElementId> assemblyInstanceIds = new List<ElementId> { familyInstance.Id };
        assemblyInstanceIds.AddRange(familyInstances.Where(instance => instance != null).Select(instance => instance.Id));

        var name = RevitAssembly.GetUniqueName(RevitUiDoc, assemblyName);
        RevitAssembly.Create(RevitUiDoc, assemblyInstanceIds, familyInstance.Category.Id, name);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Update additional parameter values to instance
    /// OR
    /// set additional parameter values if those can not
    /// be added to family in normal way.
    /// </summary>
    /// <param name="instance"></param>
    /// <param name="additionalProperties"></param>
    public void UpdateAdditionalParamsToInstance(FamilyInstance instance, List<KeyValueItem> additionalProperties)
    {
      // Shared items are matched by GUID and the rest by parameter name, and a missing parameter
      // is skipped. On an exception, the uncommitted transaction is rolled back when disposed, and
      // a message box is shown.
      try
      {
        using (Transaction trans = new Transaction(RevitUiDoc.Document, "update additional parameters"))
        {
          trans.Start();
          var ep = new CElementParameters(instance);
          foreach (var item in additionalProperties)
          {
            if (item.Shared)
            {
              Guid g = new Guid(item.Guid);
              Parameter param = instance.get_Parameter(g);
              if (param != null)
              {
                param.Set(item.Value);
              }
            }
            else
            {
              Parameter param = instance.LookupParameter(item.Item);
              if (param != null)
              {
                param.Set(item.Value);
              }
            }
          }

          trans.Commit();
        }
      }
      catch (Exception)
      {
        System.Windows.MessageBox.Show("Failed to update additional instance parameters.", CustomerSpecificData.ApplicationName);
      }
    }

    /// <summary>
    /// Derived classes override this. With null, CreateFamily returns false, so AddProduct ends in
    /// its "Family creation failed" path when no existing symbol was found.
    /// </summary>
    protected virtual CProductDataSettings ProductDataSettings()
    {
      return null;
    }

    /// <summary>
    /// With null, AddProduct skips the existing-symbol lookup and always creates a family.
    /// </summary>
    protected virtual ProductVariant GetProductVariant()
    {
      return null;
    }

    protected void SetFamilyName(string name)
    {
      // Only space characters are trimmed; tabs and other whitespace remain.
      var rfaName = name.TrimStart(new char[] { ' ' }).TrimEnd(new char[] { ' ' });
      StaticUtils.RemoveIllegalRfaCharacters(ref rfaName);
      FamilyName = rfaName;
    }

    protected List<FamilySymbol> GetFamilySymbols(string familyName)
    {
      // Both the family lookup and the symbol lookup are filtered by FamilyBuiltInCategory.
      var family = RevitDoc.Family(FamilyBuiltInCategory, familyName);
      return RevitDoc.FamilySymbols(FamilyBuiltInCategory, family.Id);
    }

    protected FamilySymbol GetFamilySymbol(string familyName, string symbolName)
    {
      var family = RevitDoc.Family(FamilyBuiltInCategory, familyName);
      var symbols = RevitDoc.FamilySymbols(FamilyBuiltInCategory, family.Id);
      // An empty symbol list gives null, as does a list with no exact name match.
      if (symbols.Count > 0)
      {
        return symbols.Find(symbol => symbol.Name == symbolName);
      }
      else return null;
    }

    /// <summary>
    /// Writes the model value on the type in its own transaction. On failure it rolls back and
    /// rethrows to the caller.
    /// </summary>
    protected void SetModelParameterForFamilyType(FamilySymbol symbol, string modelValue)
    {
      using (Transaction t = new Transaction(symbol.Document, "Edit type params"))
      {
        try
        {
          t.Start();
          CElementParameters ep = new CElementParameters(symbol);
          ep.setValue(ProductModelParameter, modelValue);
          t.Commit();
        }
        catch
        {
          t.RollBack();
          throw;
        }
      }
    }

    /// <summary>
    /// Works inside a family document. Making the type named variantName current means the values
    /// set below apply to that type. Non-visible items are skipped. Shared items are added by GUID
    /// from the shared parameter file, while the others get their type from that file's definition,
    /// or "Text" when no definition is found.
    /// </summary>
    protected void SetAdditionalParameters(FamilyManager familyManager, string variantName, Document familyDocument, List<KeyValueItem> additionalProperties)
    {
      // If no type matches, the current type is left unchanged.
      var famTypes = familyManager.Types.ForwardIterator();
      famTypes.Reset();
      while (famTypes.MoveNext())
      {
        if (famTypes.Current is FamilyType famType)
        {
          if (famType.Name == variantName)
          {
            familyDocument.FamilyManager.CurrentType = famType;
          }
        }
      }

      if (additionalProperties == null) return;
      // This changes the application-wide shared parameter file before it is opened.
      RevitApp.SharedParametersFilename = CustomerSpecificData.SharedParamFilename;
      DefinitionFile sharedParameterFile = RevitApp.OpenSharedParameterFile();

      foreach (var pair in additionalProperties)
      {
        if (!pair.Visible) continue;
        if (pair.Shared)
        {
          FamilyParameter familyParameter = familyDocument.FamilyManager.get_Parameter(new Guid(pair.Guid));
          if (familyParameter == null)
          {
            var definition = sharedParameterFile.GetParameterDefinition(pair.Guid, CustomerSpecificData.SharedParamGroupName);
            if (definition == null)
            {
              continue;
            }

            // The final true adds the shared parameter as an instance parameter.
            familyParameter = familyDocument.FamilyManager.AddParameter(definition, definition.GroupTypeId(), true);
          }

          if (familyParameter == null)
          {
            continue;
          }

          familyParameter.SetFamilyParameterValue(pair.Value, familyDocument);
        }
        else
        {
          string parameterTypeString = "Text";
          ExternalDefinition definition = sharedParameterFile.GetParameterDefinition(pair.Guid, CustomerSpecificData.SharedParamGroupName);
          if (definition != null)
          {
            parameterTypeString = definition.GetParameterType();
          }

          if (string.IsNullOrEmpty(parameterTypeString))
          {
            continue;
          }

          var familyParameter = familyDocument.FamilyManager.get_Parameter(pair.Item) ??
                                familyDocument.FamilyManager.AddPluginParameter(pair.Item, "INVALID",
                                  parameterTypeString, true);

          if (familyParameter != null)
          {
            familyParameter.SetFamilyParameterValue(pair.Value, familyDocument);
          }
        }
      }
    }

    /// <summary>
    /// Only duct accessories qualify. A test instance is placed at (-1000, -1000, 0), far from the
    /// model, and the document is regenerated so its connectors have positions. End connectors
    /// along (1,0,0) and (0,1,0) give a cross product of length 1, which means a bend. Connectors
    /// along (1,0,0) and (-1,0,0) give 0, which means a straight part. Needs an open transaction.
    /// </summary>
    private bool IsBendSilencer(FamilySymbol famSymbol)
    {
      if (!(famSymbol.Category.Id.Value == (long)BuiltInCategory.OST_DuctAccessory)) return false;
      // A symbol has to be active before an instance of it can be placed.
      famSymbol.Activate();

      var inst = famSymbol.Document.Create.NewFamilyInstance(new XYZ(-1000, -1000, 0), famSymbol, StructuralType.NonStructural);

      if (inst == null) return false;
      famSymbol.Document.Regenerate();

      var connectors = BelviLixMgr.GetEndConnectors(inst);

      if (connectors == null) return false;

      // If cross produce between two basis vectors is not zero --> directions are not parallel
      if (connectors[0].CoordinateSystem.BasisZ.CrossProduct(connectors[1].CoordinateSystem.BasisZ).GetLength() < 0.0001)
        return false;

      famSymbol.Document.Delete(inst.Id);
      return true;
    }

    /// <summary>
    /// Returns true when no family has this name, or when every symbol of every such family carries
    /// partClassId. With partClassId 5, symbols 5 and 5 give true, while symbols 5 and 7 give
    /// false.
    /// </summary>
    private bool ValidateFilename(string rfaName)
    {
      var sameFamilies = RevitUtils.GetFamiliesWithName(RevitDoc, rfaName).ToList();
      foreach (var f in sameFamilies)
      {
        var symbolIds = f.GetFamilySymbolIds();

        foreach (var symbolId in symbolIds)
        {
          var symbol = RevitUiDoc.Document.GetElement(symbolId);
          var ep = new CElementParameters(symbol);
          int classId = 0;
          ep.tryGetValue(CParamId.BELVILIX_PRODUCT_CLASSID, ref classId);
          if (classId != partClassId)
          {
            return false;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Returns true as soon as any symbol of a family with this name carries partClassId. When no
    /// such family exists, it returns false.
    /// </summary>
    private bool ContainsSameClassId(string rfaName)
    {
      var sameFamilies = RevitUtils.GetFamiliesWithName(RevitDoc, rfaName).ToList();
      if (!sameFamilies.Any()) return false;

      foreach (var f in sameFamilies)
      {
        var symbolIds = f.GetFamilySymbolIds();

        foreach (var symbolId in symbolIds)
        {
          var sym = RevitUiDoc.Document.GetElement(symbolId);
          var ep = new CElementParameters(sym);
          int cId = 0;
          ep.tryGetValue(CParamId.BELVILIX_PRODUCT_CLASSID, ref cId);
          if (cId == partClassId)
          {
            return true;
          }
        }
      }

      return false;
    }
  }
}
