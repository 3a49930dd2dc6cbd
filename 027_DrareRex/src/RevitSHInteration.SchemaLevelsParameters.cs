/*
 * Moves data between the current Revit document and the SH model objects. It copies stored schema
 * data from family instances, families and symbols into SH objects, and rebuilds root and
 * structure relations recursively through each SH's parts. It applies SH placements to elements,
 * part by part, and reads project and link names and levels. It collects mechanical-equipment SH
 * instances by active view or by level, lists shared-parameter names, reads parameter values, and
 * copies SH instances while keeping SHInstanceDB in step. Elements are resolved by unique id
 * string through getCurDoc(), and SHInstanceDB is keyed by the document's hash code. The
 * transaction wrappers start a transaction, call the worker method, and on an exception roll back
 * and rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using AlveVia;
using BelviLixPluginsBelviLixUtil;
using BrabeRex;
using System.Diagnostics;
using System.Resources;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using System.Windows.Forms;

namespace DrareRex
{
    public partial class RevitSHInteration : AlveVia.ISHInteraction
    {
        #region SchemaData
        /// <summary>
        /// 从文档处获取数据到SHInstance上
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sh"></param>
        public virtual void restoreInstanceSchemaData(string id, SHInstance sh)
        {
            // A null id or SH returns silently, leaving the SH data untouched.
            if (id != null && sh != null)
            {
                Element elem = getCurDoc().GetElement(id);
                // The exact runtime type is compared rather than using an is-check, so only
                // elements whose type is exactly FamilyInstance are read.
                if (elem != null && elem.GetType() == typeof(FamilyInstance))
                {
                    FamilyInstance ts = (FamilyInstance)elem;
                    // The schema data is written into sh.InstanceData in place; nothing is
                    // returned.
                    RevitSchemaUtility.storeDataInSHInstance(ts, sh.InstanceData);
                }
            }
        }

        /// <summary>
        /// 从文档处获取数据到SHFamily上
        /// </summary>
        /// <param name="id"></param>
        /// <param name="faPro"></param>
        public void restoreFamilySchemaData(string id, SHFamilyProperty faPro)
        {
            Element elem = getCurDoc().GetElement(id);
            // When the id does not resolve to an element of exactly type Family, faPro is left as
            // it was.
            if (elem != null && elem.GetType() == typeof(Family))
            {
                Family fa = (Family)elem;
                RevitSchemaUtility.storeDataInSHFamily(fa, faPro);
            }
        }

        /// <summary>
        /// 从文档处获取数据到SHSymbol上
        /// </summary>
        /// <param name="id"></param>
        /// <param name="symPro"></param>
        public void restoreSymbolSchemaData(string id, SHSymbolProperty symPro)
        {
            Element elem = getCurDoc().GetElement(id);
            // Same pattern as the family case: only an element of exactly type FamilySymbol fills
            // symPro.
            if (elem != null && elem.GetType() == typeof(FamilySymbol))
            {
                FamilySymbol fySym = (FamilySymbol)elem;
                RevitSchemaUtility.storeDataInSHFamilySymbol(fySym, symPro);
            }
        }

        /// <summary>
        /// 根据构件Id获取其家族PMC
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public SHFamilyProperty GetFamilySchemaData(string id)
        {
            // Stays null, and is returned as null, when the id does not resolve to a Family.
            SHFamilyProperty schemaData = null;
            Element elem = getCurDoc().GetElement(id);
            if (elem != null && elem.GetType() == typeof(Family))
            {
                Family fa = (Family)elem;
                schemaData = RevitSchemaUtility.getDataInSHFamily(fa);
            }
            return schemaData;
        } 
        #endregion

        #region 结构相关操作
        /// <summary>
        /// 重置结构关系。
        /// 用于SH创建之前，具有结构关系的SH对象传递前提材料信息需要的操作
        /// </summary>
        /// <param name="sh"></param>
        /// <param name="bDealPart"></param>
        public virtual void resetInstanceRootRelation(ref SHInstance sh, bool bDealPart)
        {
            SHInstance tInst = null;

            // Both relationships are cleared before createSHRootRelation, so the rebuilt root
            // relation does not sit alongside stale assembling or structure links.
            sh.InstanceData.clearAssemblingRelationship();
            sh.InstanceData.clearStructureRelationship();

            RevitSHCreate.createSHRootRelation(sh);

            // With bDealPart the reset recurses through every level of parts, because each
            // recursive call passes true again.
            if (bDealPart)
            {
                List<SHInstance> curRootPartList = new List<SHInstance>();

                foreach (KeyValuePair<int, SHInstance> sInstance in sh.PartToSHInstanceList)
                {
                    tInst = sInstance.Value;
                    // Each part is stamped with this SH's InstanceID as its root before its own
                    // relations are rebuilt, so the root id flows down from parent to child.
                    tInst.RootSHID = sh.InstanceID;
                    resetInstanceRootRelation(ref tInst, true);
                    // The list collects the references as they stand after the ref call, so any
                    // instance the recursive call swaps in is what gets passed on.
                    curRootPartList.Add(tInst);
                }

                // Runs only after every direct part has been reset, so the host id is appended
                // into assemblies that have already been rebuilt.
                appendHostIdIntoRootPartAssembly(sh, curRootPartList);
            }
        }

        #region 移动

        /// <summary>
        /// 变换构件。
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sh"></param>
        /// <param name="bDealPart"></param>
        public virtual void transformInstanceLocationInTransaction(string id, SHInstance sh, bool bDealPart)
        {
            Transaction trans = new Transaction(getCurDoc());
            ResourceManager manager = SHCommonSettings.SHResourceManager;
            try
            {
                // The transaction name comes from the shared resource manager, and the worker runs
                // only when Start reports Started.
                if (trans.Start(manager.GetString("TRANSACTION_TransformSH")) == TransactionStatus.Started)
                {
                    transformInstanceLocation(id, sh, bDealPart);
                }
            }
            catch (System.Exception)
            {
                // Any exception from the transform undoes the partial changes, and the original
                // exception is rethrown to the caller.
                trans.RollBack();
                throw;
            }

            // Reached only when no exception was thrown.
            trans.Commit();
        }
        public virtual void transformInstanceLocation(string id, SHInstance sh, bool bDealPart)
        {
            // The assert fires only in debug builds; release builds rely on the null check below
            // and return without doing anything.
            Debug.Assert(id != null);
            if (id == null)
                return;
            Element elem = getCurDoc().GetElement(id);
            if (elem != null && elem.GetType() == typeof(FamilyInstance))
            {
                FamilyInstance fi = (FamilyInstance)elem;

                Vector3D axisY = sh.InstancePlacement.AxisY;
                Vector3D axisX = sh.InstancePlacement.AxisX;
                // Only the location goes through ConvertInchValue; the two axis vectors are passed
                // to ConvertXYZ directly.
                Point3D point = ConvertUtility.ConvertInchValue(sh.InstancePlacement.Location);

                // The element is placed by an origin plus X and Y axes; no Z axis is passed.
                RevitSHCreate.transformSH(
                    fi,
                    ConvertUtility.ConvertXYZ(ref point),
                    ConvertUtility.ConvertXYZ(ref axisX),
                    ConvertUtility.ConvertXYZ(ref axisY));
            }

            // Parts are transformed even when the parent id does not resolve to a FamilyInstance.
            // Each part uses its own InstanceID and placement, and the recursion passes true, so
            // all descendants are reached.
            if (bDealPart) //对子对象进行变换定位
            {
                foreach (KeyValuePair<int, SHInstance> item in sh.PartToSHInstanceList)
                {
                    transformInstanceLocation(item.Value.InstanceID, item.Value, true);
                }
            }
        }
        #endregion
        #endregion

        #region 获取相关信息
        /// <summary>
        /// 获取所有工程文件名称
        /// </summary>
        /// <returns>
        /// key：工程文件路径
        /// value：工程文件名称
        /// </returns>
        public virtual Dictionary<string, string> GetProjectNames()
        {
            Document doc = getCurDoc();
            Dictionary<string, string> mapProjectPath= new Dictionary<string, string>();
            IEnumerator<Element> it;

            try
            {
                string name = "";
                // An unsaved document has no path, so its title is used as the display name.
                if (string.IsNullOrEmpty(doc.PathName))
                {
                    name = GetCurDocumentTitle();
                }
                else
                {
                    // The name is the text after the last backslash. For "D:\\Work\\Tower.rvt"
                    // that is "Tower.rvt". When there is no backslash, LastIndexOf gives -1, so
                    // Substring(0) keeps the whole path.
                    name = doc.PathName.Substring(doc.PathName.LastIndexOf("\\") + 1);
                }
                mapProjectPath.Add(doc.PathName, name);

                Document linkDoc = null;
                string linkDocName;
                ElementClassFilter fI = new ElementClassFilter(typeof(RevitLinkInstance));
                FilteredElementCollector elements = new FilteredElementCollector(doc);
                elements.WherePasses(fI);
                // Links that are not loaded (no link document), unsaved links and paths already
                // present are skipped. The ContainsKey check also stops Dictionary.Add from
                // throwing when several instances point at the same linked file, or when a link
                // shares the host's path.
                for (it = elements.GetEnumerator(); it.MoveNext();)
                {
                    linkDoc = (it.Current as RevitLinkInstance).GetLinkDocument();

                    if (linkDoc != null && !string.IsNullOrEmpty(linkDoc.PathName) && 
                        mapProjectPath.ContainsKey(linkDoc.PathName) == false)
                    {
                        linkDocName = linkDoc.PathName.Substring(linkDoc.PathName.LastIndexOf("\\") + 1);
                        mapProjectPath.Add(linkDoc.PathName, linkDocName);
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // On cancellation the entries gathered so far are returned rather than an empty
                // map.
                return mapProjectPath;
            }
            catch (System.Exception)
            {
                throw;
            }
            return mapProjectPath;
        }

        /// <summary>
        /// 获取所有的楼层信息
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetLevelNames()
        {
            Document doc = getCurDoc();
            List<string> levelLs = new List<string>();
            IEnumerator<Element> it;
            Level level;

            try
            {
                FilteredElementCollector levels = new FilteredElementCollector(doc);
                levels.OfClass(typeof(Level));
                // Names are added in collector order, not sorted by elevation; GetAllLevels
                // provides the sorted form.
                for (it = levels.ToElements().GetEnumerator(); it.MoveNext(); )
                {
                    level = it.Current as Level;
                    if (level != null)
                    {
                        levelLs.Add(level.Name);
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Cancellation yields null rather than an empty list, so callers must check for
                // null.
                return null;
            }
            catch (System.Exception)
            {
                throw;
            }
            return levelLs;
        }

        /// <summary>
        /// 获取所有的楼层信息
        /// </summary>
        /// <returns>
        /// 结果按Level标高从小到大排序
        /// </returns>
        public virtual SortedList<double, string> GetAllLevels()
        {
            Document doc = getCurDoc();
            SortedList<double, string> levelLs = new SortedList<double, string>();
            IEnumerator<Element> it;
            Level level;
            double elevationVal = 0.0;

            try
            {
                FilteredElementCollector levels = new FilteredElementCollector(doc);
                levels.OfClass(typeof(Level));
                for (it = levels.ToElements().GetEnumerator(); it.MoveNext(); )
                {
                    level = it.Current as Level;
                    if (level != null)
                    {
                        // The elevation is converted with ConvertMetricValue before it becomes the
                        // sort key, so keys are in that unit and SortedList orders them from
                        // lowest to highest.
                        elevationVal = ConvertUtility.ConvertMetricValue(level.ProjectElevation);

                        // Elevation is the key, so only the first level met at a given elevation
                        // is kept. If two levels both convert to 3000, the second level's name is
                        // dropped.
                        if (levelLs.ContainsKey(elevationVal) == false)
                        {
                            levelLs.Add(elevationVal, level.Name);
                        }
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // As in GetLevelNames, cancellation yields null rather than an empty list.
                return null;
            }
            catch (System.Exception)
            {
                throw;
            }
            return levelLs;
        }

        /// <summary>
        /// 获取当前视图中的SH
        /// </summary>
        /// <param name="groupSHList">
        /// 结果按Group分组
        /// </param>
        /// <returns></returns>
        public virtual bool GetSHInCurrentView(ref List<List<SHInstance>> groupSHList)
        {
            Document doc = getCurDoc();
            SHInstanceDB shDB = SHInstanceDB.GetDB();
            // SH instances are looked up per document by its hash code; when the DB has no entry
            // for this document, the method returns false and groupSHList is left unchanged.
            Dictionary<string, SHInstance> shIn = shDB.GetAllSHInDocument(doc.GetHashCode());
            if (shIn == null)
            {
                Debug.Assert(false, "Get SHInstanceDB Failed!");
                return false;
            }

            try
            {
                // Passing the active view id limits the collector to elements visible in that
                // view. The AND filter then keeps only mechanical-equipment FamilyInstances.
                FilteredElementCollector collector = new FilteredElementCollector(doc, doc.ActiveView.Id);
                ElementCategoryFilter MechanicalEquipmentSetFilter = new ElementCategoryFilter(BuiltInCategory.OST_MechanicalEquipment);
                LogicalAndFilter andFilter = new LogicalAndFilter(new ElementClassFilter(typeof(FamilyInstance)), MechanicalEquipmentSetFilter);
                IList<Element> eleLs = collector.WherePasses(andFilter).ToElements();
                string strID = null;
                List<string> retStringList = new List<string>();
                {
                    foreach(Element element in eleLs)
                    {
                        strID = element.UniqueId;
                        retStringList.Add(strID);
                    }
                }                

                // The unique ids are matched against the document's SH dictionary and grouped, and
                // groupSHList is replaced by the result.
                groupSHList = SHSearchUtil.RetrieveSHListByGroupFromStringIDList(retStringList, shIn);
                List<Document> refDocs = new List<Document>();
                refDocs.Add(doc);
                // Invalid SH instances are pruned, checked against this document only.
                DeleteInValidSH(ref groupSHList, refDocs);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
            {
                // Revit's cancellation is rethrown as SHOperationCanceledException with the same
                // message, so callers handle a single cancel type.
                throw new SHOperationCanceledException(ex.Message);
            }
            catch (System.Exception)
            {
                throw;
            }
            // True only when at least one group is left after pruning.
            return groupSHList.Count > 0 ? true : false;
        }

        /// <summary>
        /// 获取楼层的SH
        /// </summary>
        /// <param name="levels">
        /// 楼层名称
        /// </param>
        /// <param name="groupSHList">
        /// 结果按Group分组
        /// </param>
        public virtual bool GetSHInLevels(List<string> levels, ref List<List<SHInstance>> groupSHList)
        {
            IEnumerator<Element> it;
            // An empty level list returns false before the DB is touched. The list must not be
            // null, because Count is read directly.
            if (levels.Count == 0)
            {
                return false;
            }

            Document doc = getCurDoc();
            SHInstanceDB shDB = SHInstanceDB.GetDB();
            Dictionary<string, SHInstance> shIn = shDB.GetAllSHInDocument(doc.GetHashCode());
            if (shIn == null)
            {
                Debug.Assert(false, "Get SHInstanceDB Failed!");
                return false;
            }

            try
            {
                // Unlike GetSHInCurrentView, this collector covers the whole document, not just
                // the active view.
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                ElementCategoryFilter MechanicalEquipmentSetFilter = new ElementCategoryFilter(BuiltInCategory.OST_MechanicalEquipment);
                LogicalAndFilter andFilter = new LogicalAndFilter(new ElementClassFilter(typeof(FamilyInstance)), MechanicalEquipmentSetFilter);
                IList<Element> elementList = collector.WherePasses(andFilter).ToElements();
                Element ele = null;
                Level level = null;
                List<string> retStringList = new List<string>();
                string strSths;
                for (it = elementList.GetEnumerator(); it.MoveNext(); )
                {
                    ele = it.Current;

                    // Only elements that IsSHInstance accepts are considered, before any level
                    // lookup.
                    if (SHSearchUtil.IsSHInstance(ele))
                    {
                        level = doc.GetElement(ele.LevelId) as Level;
                        // Elements without a resolvable Level, such as those whose LevelId points
                        // to no Level, are skipped.
                        if (level == null)
                            continue;
                        strSths = level.Name;
                        // List.Contains uses default string equality, so level names must match
                        // exactly, including case.
                        if (levels.Contains(strSths) == true)
                        {
                            retStringList.Add(ele.UniqueId);
                        }
                    }    
                }
                // From here on this mirrors GetSHInCurrentView: group by id, prune invalid
                // entries, and return true when any group remains.
                groupSHList = SHSearchUtil.RetrieveSHListByGroupFromStringIDList(retStringList, shIn);
                List<Document> refDocs = new List<Document>();
                refDocs.Add(doc);
                DeleteInValidSH(ref groupSHList, refDocs);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
            {
                throw new SHOperationCanceledException(ex.Message);
            }
            catch (System.Exception)
            {
                throw;
            }
            return groupSHList.Count > 0 ? true : false;
        }

        /// <summary>
        /// 获取机电属性信息
        /// </summary>
        /// <param name="paramNames">
        /// 1、按类别分组
        /// 2、参数列表(key:参数GUID,value:参数名称) 
        /// </param>
        /// <returns></returns>
        public virtual bool GetMechEquitParameters(ref Dictionary<string, Dictionary<string, string>> paramNames)
        {
            //获取当前文档中的SharedParameter
            Document doc = getCurDoc();
            // This first pass over SharedParameterElements runs outside the try, so a cancellation
            // here propagates instead of returning false.
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            ElementClassFilter ClassFilter = new ElementClassFilter(typeof(SharedParameterElement));
            IList<Element> ieles = collector.WherePasses(ClassFilter).ToElements();
            
            // Maps each shared-parameter name to every GUID that carries it, because different
            // shared parameters can share a name.
            Dictionary<string, List<string>> mapExParamsDefinGuidList = new Dictionary<string, List<string>>();
            Dictionary<string, Definition> dictDefinGuidDefinition = new Dictionary<string, Definition>();
            {
                foreach (Element ele in ieles)
                {
                    if (ele != null)
                    {
                        SharedParameterElement shEle = ele as SharedParameterElement;
                        if (shEle != null)
                        {
                            if (mapExParamsDefinGuidList.ContainsKey(shEle.Name) == false)
                            {
                                mapExParamsDefinGuidList.Add(shEle.Name, new List<string>());
                            }
                            mapExParamsDefinGuidList[shEle.Name].Add(shEle.GuidValue.ToString());
                            // Keyed by GUID string so that, for duplicated names, the binding's
                            // definition can be compared with each candidate's definition.
                            dictDefinGuidDefinition.Add(shEle.GuidValue.ToString(), shEle.GetDefinition());
                        }
                    }
                }
            }

            //得到机电设备实例属性
            paramNames = new Dictionary<string, Dictionary<string, string>>();
            // paramNames is replaced before the try, so on cancellation the caller receives
            // whatever was gathered up to that point.
            try
            {
                Category category = doc.Settings.Categories.get_Item(BuiltInCategory.OST_MechanicalEquipment);
                DefinitionBindingMapIterator it = doc.ParameterBindings.ForwardIterator();
                it.Reset();
                while (it.MoveNext())
                {
                    Definition def = it.Key;

                    InternalDefinition idef = def as InternalDefinition;
                    // Hidden definitions are skipped whether they are internal or external.
                    if (idef != null && !idef.Visible)
                    {
                        continue;
                    }

                    ExternalDefinition edef = def as ExternalDefinition;
                    if (edef != null && !edef.Visible)
                    {
                        continue;
                    }

                    // A binding counts only when it covers mechanical equipment and its name
                    // matches a shared parameter from the first pass. Bound parameters with no
                    // matching SharedParameterElement are left out.
                    if (((ElementBinding)it.Current).Categories.Contains(category) &&
                        mapExParamsDefinGuidList.ContainsKey(def.Name))
                    {
                        // With a single GUID for the name, that GUID is recorded directly under
                        // the label of the definition's parameter group.
                        if (mapExParamsDefinGuidList[def.Name].Count == 1)
                        {
                            string strGroup = ForgeCalls.LabelUtils_GetLabelForGroup(ForgeCalls.Definition_ParameterGroup(def));
                            if(paramNames.ContainsKey(strGroup) == false)
                            {
                                paramNames.Add(strGroup, new Dictionary<string, string>());
                            }
                            // A GUID already present in the group is not added again, so a
                            // repeated binding cannot make Add throw.
                            if(paramNames[strGroup].ContainsKey(mapExParamsDefinGuidList[def.Name][0]) == false)
                            {
                                paramNames[strGroup].Add(mapExParamsDefinGuidList[def.Name][0], def.Name);
                            }
                        }
                        else   //SharedParameter存在多个相同的参数名，取GUID与当前文档BindingMap中的GUID匹配的项
                        {
                            // For a duplicated name, the first GUID whose definition matches the
                            // binding's parameter group and parameter type is taken, and the break
                            // stops the search. If none match, the binding contributes nothing.
                            foreach (string strGUID in mapExParamsDefinGuidList[def.Name])
                            {
                                if (dictDefinGuidDefinition[strGUID].ParameterGroup == def.ParameterGroup &&
                                    ForgeCalls.Definition_ParameterType(dictDefinGuidDefinition[strGUID]) == ForgeCalls.Definition_ParameterType(def))
                                {
                                    {
                                        string strGroup = ForgeCalls.LabelUtils_GetLabelForGroup(ForgeCalls.Definition_ParameterGroup(def));
                                        if (paramNames.ContainsKey(strGroup) == false)
                                        {
                                            paramNames.Add(strGroup, new Dictionary<string, string>());
                                        }
                                        if (paramNames[strGroup].ContainsKey(strGUID) == false)
                                        {
                                            paramNames[strGroup].Add(strGUID, def.Name);
                                        }
                                        break;
                                    }
                                }        
                            }
                        }
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch (System.Exception)
            {
                throw;
            }

            return true;
        }

        /// <summary>
        /// 返回指定构件中的某个参数值
        /// </summary>
        /// <param name="eleUniueId"></param>
        /// <param name="paramName"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public virtual bool GetParameterValue(string eleUniueId, string paramName, ref string strValue)
        {
            // A null id gives false with strValue untouched.
            if (eleUniueId == null)
                return false;

            try
            {
                Document doc = getCurDoc();
                Element ele = null;

                ele = doc.GetElement(eleUniueId);

                if (ele == null)
                {
                    // When the id is not in the current document, each reference document from
                    // PickRevitModel is searched in order, and the first one that contains it
                    // wins.
                    List<Document> lstDocLink = PickRevitModel.GetReferenceDocList(doc);
                    foreach (Document theDoc in lstDocLink)
                    {
                        ele = theDoc.GetElement(eleUniueId);
                        if (ele != null)
                        {
                            break;
                        }
                    }
                    if (ele == null)
                    {
                        return false;
                    }
                }
                //元素的ID
                if (paramName == "ElementID")
                {
                    strValue = ele.Id.ToString() ;
                    return true; ;
                }

                IList<Parameter> parameters = ele.GetParameters(paramName);
                Parameter param = null;
                // The first instance parameter with that name is used. If there is none and the
                // element is exactly a FamilyInstance, its type (Symbol) is searched the same way.
                if (parameters.Count != 0)
                {
                    param= parameters[0];
                }
                else if (ele.GetType() == typeof(FamilyInstance))
                {
                    FamilyInstance fi = (FamilyInstance)ele;
                    Element elemType = fi.Symbol as Element;
                    IList<Parameter> TypeParameters = elemType.GetParameters(paramName);
                    if (TypeParameters.Count != 0)
                    {
                        param = TypeParameters[0];
                    }
                }
                if (param == null)
                {
                    return false;
                }
                // AsValueString gives the formatted display text. When it returns null, the
                // storage type decides the fallback below.
                strValue = param.AsValueString();
                if (strValue == null)
                {
                    strValue = param.ToString();
                    if (param.StorageType == StorageType.Integer)
                    {//整数
                        int dintValue = param.AsInteger();
                        strValue = dintValue.ToString();
                    }
                    else if (param.StorageType == StorageType.Double)
                    {//浮点数
                        double dvalue = param.AsDouble();
                        // A double falls back to its raw stored value, unformatted and written
                        // with the current culture's number format.
                        strValue = dvalue.ToString();
                    }
                    else if (param.StorageType == StorageType.String)
                    {//字符串
                        strValue = param.AsString();
                    }
                    else if (param.StorageType == StorageType.ElementId)
                    {//查看元素ID
                        // Element-id parameters, like unknown storage types, keep the text of
                        // param.ToString().
                        strValue = param.ToString();
                    }
                    else
                        strValue = param.ToString();
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Cancellation returns false, while any other exception is rethrown.
                return false;
            }
            catch (System.Exception)
            {
                throw;
            }
            return true;
        }
        
        /// <summary>
        /// 获取指定GUID的参数数值
        /// </summary>
        /// <param name="eleUniueId"></param>
        /// <param name="paramGUID"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public virtual bool GetParameterValueByID(string eleUniueId, string paramGUID, ref string strValue)
        {
            if (eleUniueId == null)
                return false;

            try
            {
                Document doc = getCurDoc();
                Element ele = null;

                ele = doc.GetElement(eleUniueId);

                if (ele == null)
                {
                    // Same lookup order as GetParameterValue: current document first, then the
                    // reference documents.
                    List<Document> lstDocLink = PickRevitModel.GetReferenceDocList(doc);
                    foreach (Document theDoc in lstDocLink)
                    {
                        ele = theDoc.GetElement(eleUniueId);
                        if (ele != null)
                        {
                            break;
                        }
                    }
                    if (ele == null)
                    {
                        return false;
                    }
                }

                Parameter param = null;
                // The Guid constructor throws on a malformed string, and that exception is
                // rethrown by the general catch.
                Guid guid = new Guid(paramGUID);
                param = ele.get_Parameter(guid);

                // The type is searched both when the instance lacks the parameter and when it has
                // the parameter with no value. In the second case the type's result replaces the
                // instance parameter, even if that result is null.
                if (param == null || !param.HasValue)
                {
                    if (ele.GetType() == typeof(FamilyInstance))
                    {
                        FamilyInstance fi = (FamilyInstance)ele;
                        Element elemType = fi.Symbol as Element;

                        guid = new Guid(paramGUID);
                        param = elemType.get_Parameter(guid);
                    }
                }

                // A parameter that exists but has no value still reaches the formatting below for
                // elements that are not FamilyInstances.
                if (param == null)
                {
                    return false;
                }

                // Uses the same formatted-first, storage-type fallback as GetParameterValue.
                strValue = param.AsValueString();
                if (strValue == null)
                {
                    strValue = param.ToString();
                    if (param.StorageType == StorageType.Integer)
                    {//整数
                        int dintValue = param.AsInteger();
                        strValue = dintValue.ToString();
                    }
                    else if (param.StorageType == StorageType.Double)
                    {//浮点数
                        double dvalue = param.AsDouble();
                        strValue = dvalue.ToString();
                    }
                    else if (param.StorageType == StorageType.String)
                    {//字符串
                        strValue = param.AsString();
                    }
                    else if (param.StorageType == StorageType.ElementId)
                    {//查看元素ID
                        strValue = param.ToString();
                    }
                    else
                    {
                        strValue = param.ToString();
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch (System.Exception)
            {
                throw;
            }
            return true;
        }
        
        /// <summary>
        /// 返回文档的路径名称
        /// </summary>
        public virtual string GetDocumentPathName()
        {
            return getCurDoc().PathName;
        }

        public virtual int GetDocumentHashCode()
        {
            // This hash code is the document key used for SHInstanceDB in the lookup and copy
            // methods here.
            return getCurDoc().GetHashCode();
        }
        
        public virtual string GetCurDocumentTitle()
        {
            Document doc = getCurDoc();
            if (doc != null)
            {
                return doc.Title;
            }
            // With no current document an empty string is returned instead of null.
            return "";
        }

        public virtual void clearTempFilesOnShutdown()
        {
            {
                // Cleanup is delegated to a fresh BelviLixUtil instance on each call.
                BelviLixUtil belvilixUtil = new BelviLixUtil();
                belvilixUtil.clearTempFilesOnShutdown();
            }
        } 
        #endregion

        #region SH操作

        /// <summary>
        /// 复制SH
        /// </summary>
        /// <param name="id"></param>
        /// <param name="translation">平移量</param>
        /// <returns></returns>
        public virtual string copySHInstance(string id, Vector3D translation)
        {
            Document doc = getCurDoc();
            // The document hash code keys the SHInstanceDB entry for the copy.
            int docID = doc.GetHashCode();
            long curLongID = 0;
            string uniID = null;

            try
            {
                Element elem = doc.GetElement(id);
                // The translation is converted with ConvertInchValue before being handed to the
                // Revit copy.
                XYZ xyzTrans = ConvertUtility.ConvertInchValue(translation);
                // CopyElement can return several new ids, but only the first is registered because
                // of the break. If nothing is returned, the result is null.
                foreach (ElementId itemId in ElementTransformUtils.CopyElement(doc, elem.Id, xyzTrans))
                {
                    elem = doc.GetElement(itemId);
                    // curLongID is set before the DB insert, so the cleanup in the catch still
                    // runs if conversion or AddSHInstance fails after this point.
                    curLongID = ElemId.GetValue(itemId);
                    uniID = elem.UniqueId;
                    SHInstanceDB.GetDB().AddSHInstance(docID, curLongID, 
                        uniID, ConvertUtility.convertElementToSHInstance(elem));
                    break;
                }
            }
            catch (System.Exception)
            {
                if (curLongID != 0)
                {
                    // Removes the DB entry for a copy whose creation failed, so the DB does not
                    // hold an element that the caller's rollback will discard.
                    SHInstanceDB.GetDB().RemoveSHInstance(docID, curLongID);
                }
                throw;
            }

            return uniID;
        }

        /// <summary>
        /// 带InsTransaction的复制
        /// </summary>
        /// <param name="id"></param>
        /// <param name="translation"></param>
        /// <returns></returns>
        public virtual bool copySHInstanceInTransaction(string id, Vector3D translation, AdditionalOperation copyIntegrateSH)
        {
            Document doc = getCurDoc();
            Transaction trans;
            string strID = null;

            ResourceManager manager = SHCommonSettings.SHResourceManager;
            // The transaction name comes from the shared resource manager; copySHInstance itself
            // does not open a transaction.
            trans = new Transaction(doc, manager.GetString("TRANSACTION_ArraySH"));
            try
            {
                trans.Start();
                strID = copySHInstance(id, translation);
                {
                    if (copyIntegrateSH != null)
                    {
                        // The optional callback receives the new unique id inside the same
                        // transaction, so its changes commit or roll back together with the copy.
                        copyIntegrateSH(strID);
                    }
                    // When the commit does not succeed, SyncSHInstanceDB realigns the DB with the
                    // document, because copySHInstance has already added an entry for the copy.
                    if (trans.Commit() != TransactionStatus.Committed)
                    {
                        SyncSHInstanceDB();
                        return false;
                    }
                }
            }
            catch (System.Exception)
            {
                // Exceptions from the copy or the callback roll back the transaction before being
                // rethrown.
                trans.RollBack();
                throw;
            }
            return true;
        }

        /// <summary>
        /// 获取SH的计算数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="shInstance"></param>
        /// <param name="meps"></param>
        /// <param name="ptOut"></param>
        /// <returns></returns>
        public virtual bool getCalculateData(string id, ref SHInstance shInstance, ref MEPDataList meps, ref Point3D ptOut)
        {
            // shInstance is filled by getSHInstance with its third argument true; on failure,
            // false is returned and meps and ptOut are untouched.
            if (!getSHInstance(id, ref shInstance, true))
            {
                return false;
            }

            // When no MEP data is found, false is returned even though shInstance has already been
            // filled.
            meps = getMepDatasBySH(shInstance);
            if (meps == null)
            {
                return false;
            }

            // The location is copied straight from the SH placement without unit conversion,
            // unlike transformInstanceLocation.
            ptOut = shInstance.InstancePlacement.Location;
            return true;
        }
        #endregion
    }
}
