/*
 * Turns one support-and-hanger instance into a Revit family and type in the project. CreateFamily
 * first looks for an existing mechanical-equipment family and type by name, then tries a cached
 * RFA file. Only then does it generate the family from an XML request passed to
 * CPluginFamilyCreator, caching the result as an RFA outside detailed mode. Next it renames the
 * family, adds or edits the type through Module1 and activates inactive types. CreateRFAFile
 * follows the same generation path keyed by the family data ID but only ensures the family exists
 * and its RFA is written. Each model change runs in its own short transaction, and RFA saving
 * happens between them, since editing a family needs the project to have no open transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using System.IO;
using System.Xml;
using Welvidor.RevitCommonUtils;
using System.Diagnostics;

using Application = Autodesk.Revit.ApplicationServices.Application;

namespace DrareRex
{
    class RevitFamilyConvertor
    {
        /// <summary>
        /// The support instance whose names, IDs and data drive every step.
        /// </summary>
        private BrabeRex.SHInstance m_SH = null;
        private Application m_application = null;
        private Autodesk.Revit.DB.Document m_doc;
        private string m_templateFolder;
        private string m_strQPDFile;
        private string m_strDDQFile;
        /// <summary>
        /// Text and numeric type parameters passed unchanged to Module1.RevitAddEditType when
        /// CreateFamily adds or edits the type.
        /// </summary>
        private Dictionary<string, string> m_textParams;
        private Dictionary<string, double> m_symbolParams;
        /// <summary>
        /// Detailed mode neither reads nor writes the RFA cache and asks the XML request to remove
        /// invisible geometry.
        /// </summary>
        private bool m_bDetailed;

        public RevitFamilyConvertor(
            Application application, Autodesk.Revit.DB.Document project, string templateFolder, BrabeRex.SHInstance shInstance,
            string strQPDFile, string strDDQFile, Dictionary<string, string> textParams, Dictionary<string, double> symbolParams,bool bDetailed)

        {
            m_application = application;
            m_doc = project;
            m_templateFolder = templateFolder;
            m_SH = shInstance;
            m_strQPDFile = strQPDFile;
            m_strDDQFile = strDDQFile;
            m_textParams = textParams;
            m_symbolParams = symbolParams;
            m_bDetailed = bDetailed;
        }

        /// <summary>
        /// Static, so the per-name counters in GenerateRfaName are shared by all convertor
        /// instances and are never reset.
        /// </summary>
        static Dictionary<string, int> m_tempFamilyToIndexs = null;
        
        /// <summary>
        /// 添加Revit构件
        /// </summary>
        public bool CreateFamily(ref bool isSymbolExisted)
        {
            String familyName = m_SH.GetFamilyName();
            String symbolName = m_SH.GetFamilySymbolName();
            Family family = null;
            isSymbolExisted = false;
            foreach (var f in new FilteredElementCollector(m_doc).OfClass(typeof(Family)).ToElements())
            {
                if (f.Name == familyName)
                {
                    family = f as Family;
                    // A same-named family outside mechanical equipment is passed over and the
                    // search goes on, though the variable still holds it if no later family
                    // matches.
                    if ((int)Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(family.FamilyCategory.Id) != (int)BuiltInCategory.OST_MechanicalEquipment)//替代默认族。
                        continue;

                    foreach (var sId in family.GetFamilySymbolIds())
                    {
                        var fs = family.Document.GetElement(sId);
                        if (fs != null && fs.Name == symbolName)
                        {
                            {
                                // Returning here leaves the existing type untouched;
                                // isSymbolExisted tells the caller nothing was created.
                                isSymbolExisted = true;
                                return true;
                            }
                        }
                    }

                    // A matching family without the wanted type ends the search; the code below
                    // then adds the type to it.
                    break;
                }
            }

            // Built by plain concatenation, so the configured folder must end with a separator;
            // the file name is the family data ID, not the family name.
            string rfaPath = BrabeRex.SHCommonSettings.SHFamilyRFAPath + m_SH.FamilyData.ID + ".rfa";
            // Outside detailed mode a previously saved RFA is tried first, avoiding regeneration;
            // LoadFamilyRFA returns null when the file is missing.
            if (!m_bDetailed && family == null)
                family = LoadFamilyRFA(m_doc, rfaPath);
            if(family == null)
            {
                //先调用CreateSHXML函数,生成族定义文件
                Stream xmlStream = new MemoryStream();
                // 动态创建族
                CreateSHXML(m_SH.GetFamilyName(), m_SH.SymbolData.ID, m_strQPDFile, m_strDDQFile,
                    m_templateFolder, m_bDetailed, xmlStream);

                var doc = m_doc;

                // The XML request names the QPD and DDQ files, template folder and product ID; the
                // creator builds the family from it and returns its new type, or null on failure.
                var creator = new CPluginFamilyCreator(m_application, doc, xmlStream);

                var symbol = creator.CreateFamily();

                if (symbol == null)
                {
                    // Debug.Assert only reacts in debug builds; release builds just return false.
                    Debug.Assert(false, "Convert Rfa Wrong!");
                    return false;
                }

                family = symbol.Family;

                {
                    using (Transaction trans = new Transaction(m_doc))
                    {
                        // The generated type gets the expected symbol name, which the name search
                        // at the top matches on later calls. The RFA save below comes after this
                        // commit because EditFamily cannot run while a transaction is open.
                        if (trans.Start("Rename S&H Symbol Name") == TransactionStatus.Started)
                        {
                            symbol.Name = symbolName;
                        }
                        trans.Commit();
                    }
                }

                //不是明细才需要存储成RFA
                if (!m_bDetailed)
                    SaveFamilyToRFA(family, rfaPath);
            }

            // A loaded or generated family takes the expected name here before its type is added.
            if (family.Name != familyName)
            {
                using (Transaction trans = new Transaction(m_doc))
                {
                    if (trans.Start("Rename S&H Name") == TransactionStatus.Started)
                    {
                        family.Name = familyName;
                    }
                    trans.Commit();
                }
            }
            //先重命名为临时的，下面添加族类型时，族类型名称不合法时Revit自动创建时，product id中的/变成了_，导致S&H系统无法识别族类型
            bool isOldProductId = false;
            if (familyName.Contains("/"))
            {
                isOldProductId = true;
                // For example "AB/12" becomes "AB-12" while the type is added or edited.
                var tempName = familyName.Replace("/","-");
                using (Transaction trans = new Transaction(m_doc))
                {
                    if (trans.Start("Rename S&H Name Before") == TransactionStatus.Started)
                    {
                        family.Name = tempName;
                    }
                    trans.Commit();
                }
            }
            // Returns the family holding the added or edited type; on null the method returns
            // false, leaving the family under its temporary name if one was set.
            Family soleSymbol = Module1.RevitAddEditType(m_doc, family, symbolName, m_textParams, m_symbolParams);
            if (soleSymbol == null)
            {
                return false;
            }
            //重命名回旧的
            if (isOldProductId)
            {
                // The family returned by RevitAddEditType gets its slash form back.
                using (Transaction trans = new Transaction(m_doc))
                {
                    if (trans.Start("Rename S&H Name After") == TransactionStatus.Started)
                    {
                        soleSymbol.Name = familyName;
                    }
                    trans.Commit();
                }
            }
            // From 2016 on, inactive types are activated, each in its own transaction, because
            // Revit requires a type to be active before instances of it are placed.
            if ((int)AlveVia.SHInteractionManager.GetInstance().RevitVer >= 2016)
            {
                //激活构件
                foreach (var sId in soleSymbol.GetFamilySymbolIds())
                {
                    var fs = soleSymbol.Document.GetElement(sId);
                    if (fs != null)
                    {
                        FamilySymbol fSymbol = (FamilySymbol)fs;
                        if (!fSymbol.IsActive)//需激活族类型
                        {
                            using (Transaction trans = new Transaction(m_doc))
                            {
                                if (trans.Start("Active S&H") == TransactionStatus.Started)
                                {
                                    fSymbol.Activate();
                                }
                                trans.Commit();
                            }
                        }
                    }
                }
                // Both version branches report success.
                return true;
            }
            else
                return true;
        }

        /// <summary>
        /// 创建RFA文件
        /// </summary>
        /// <returns></returns>
        public bool CreateRFAFile(string RfaFileFolder, ref bool isFamilyExisted)
        {
            // Families are matched here by family data ID rather than by family name, and no type
            // is added, edited or activated.
            string pluginFamilyID = m_SH.FamilyData.ID;
            string symbolName = m_SH.GetFamilySymbolName();
            Family family = null;
            isFamilyExisted = false;
            foreach (var f in new FilteredElementCollector(m_doc).OfClass(typeof(Family)).ToElements())
            {
                if (f.Name == pluginFamilyID)
                {
                    family = f as Family;
                    if ((int)Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(family.FamilyCategory.Id) != (int)BuiltInCategory.OST_MechanicalEquipment)//替代默认族。
                        continue;
                    // Whenever family is non-null after the loop, including a same-named family of
                    // another category, nothing is generated and no RFA is written.
                    isFamilyExisted = true;
                    break;
                }
            }

            // RfaFileFolder is concatenated directly, so it must end with a separator.
            string rfaPath = RfaFileFolder + m_SH.FamilyData.ID + ".rfa";
            if (family == null)
            {
                Stream xmlStream = new MemoryStream();
                // 动态创建族
                CreateSHXML(pluginFamilyID, m_SH.SymbolData.ID, m_strQPDFile, m_strDDQFile,
                    m_templateFolder, m_bDetailed, xmlStream);

                var doc = m_doc;

                var creator = new CPluginFamilyCreator(m_application, doc, xmlStream);

                var symbol = creator.CreateFamily();

                if (symbol == null)
                {
                    Debug.Assert(false, "Convert Rfa Wrong!");
                    return false;
                }

                family = symbol.Family;

                using (Transaction trans = new Transaction(m_doc))
                {
                    if (trans.Start("Rename S&H Symbol Name") == TransactionStatus.Started)
                    {
                        symbol.Name = symbolName;
                    }
                    trans.Commit();
                }
                //对于明细，内存中生成就可以了。
                if (!m_bDetailed)
                {
                    // True is returned whatever SaveFamilyToRFA reports; in detailed mode the
                    // family exists only in the project.
                    SaveFamilyToRFA(family, rfaPath);
                }
            }
            return true;
        }

        /// <summary>
        /// 尝试加载族，请保证族文件必须存在
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="RfaPath"></param>
        /// <returns></returns>
        Family LoadFamilyRFA(Document curDoc, string RfaPath)
        {
            // Stays null when the file is missing, the transaction does not start, or LoadFamily
            // produces no family.
            Family LoadedFamily = null;

            if (File.Exists(RfaPath))
            {
                using (Transaction trans = new Transaction(curDoc))
                {

                    if (trans.Start("Load SH Family") == TransactionStatus.Started)
                    {
                        // Loading runs inside a transaction because it modifies the project.
                        curDoc.LoadFamily(RfaPath, out LoadedFamily);//加载
                    }
                    trans.Commit();

                }
            }

            return LoadedFamily;
        }

        /// <summary>
        /// 保存为rfa文件
        /// </summary>
        /// <param name="shFamily"></param>
        /// <param name="RfaPath"></param>
        /// <returns></returns>
        bool SaveFamilyToRFA(Family shFamily, string RfaPath)
        {
            // Opens a separate family document, closed again without saving once it is written or
            // has failed; the project document is not saved.
            Document shDoc = m_doc.EditFamily(shFamily);//编辑族

            // EditFamily opens the family's own document; a null result means nothing was written.
            if (shDoc == null)
            {
                return false;
            }

            try
            {
                // SaveAs refuses to overwrite an existing file without overwrite options, so any
                // old cache file is deleted first.
                if (File.Exists(RfaPath))
                {
                    File.Delete(RfaPath);
                }

                shDoc.SaveAs(RfaPath);

                return true;
            }

            catch (Exception)
            {
                // Any failure, such as a file that cannot be deleted, returns false; finally still
                // closes the family document.
                return false;
            }
            finally
            {
                shDoc.Close(false);
            }
        }

        string GenerateRfaName()
        {
            string retRfaName = m_SH.GetFamilyName();

            if (m_tempFamilyToIndexs == null)
            {
                m_tempFamilyToIndexs = new Dictionary<string, int>();
            }

            if (m_tempFamilyToIndexs.ContainsKey(retRfaName))
            {
                m_tempFamilyToIndexs[retRfaName] = m_tempFamilyToIndexs[retRfaName] + 1;
            }

            else
            {
                m_tempFamilyToIndexs.Add(retRfaName, 1);
            }

            // Successive calls for family name N give "N_Tmp1", "N_Tmp2" and so on.
            return retRfaName + "_Tmp" + m_tempFamilyToIndexs[retRfaName];
        }

        /// <summary>
        /// 2019.0401 之前CreateSHXML 是需要返回一个xml stream的
        /// 现在自动插入构建后，ObjectDesigner会自动出现QPD中指定干涉区域对应的干涉圆柱，影响构建生成，所以修改成这样，只有生成构件定义的时候，才需要创建xmlStream
        /// 其他情况，恢复S&H默认设置，让ObjectDesigner自己写xml内容
        /// </summary>
        /// <param name="rfaName"></param>
        /// <param name="strQPDFile"></param>
        /// <param name="templateFolder"></param>
        /// <param name="xmlStream"></param>
        /// <returns></returns>
        private static bool CreateSHXML(string rfaName, string productID, string strQPDFile, string strDDQFile,
            string templateFolder, bool bDetailed, Stream xmlStream)
        {
            //初始化xml
            XmlDocument document = new XmlDocument();
            // The request has a root CreateFamily holding, in this order, QPDClass with Name and
            // Id, ProductID, QPD and DDQ each with a Filename, TemplateFolder, RfaName,
            // CatalogueMode and RemoveInvisibleGeometry.
            XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", null, null);
            document.AppendChild(declaration);

            //CreateFamily节点
            XmlNode rootNode = document.CreateElement("CreateFamily");
            document.AppendChild(rootNode);

            //QPD class节点
            XmlNode partClassNode = document.CreateElement("QPDClass");
            //Name节点
            XmlNode clsNameNode = document.CreateElement("Name");
            clsNameNode.InnerText = "SupportAndHanger";
            partClassNode.AppendChild(clsNameNode);
            //Id节点
            XmlNode clsIdNode = document.CreateElement("Id");
            int classId = BrabeRex.SHFamilyProperty.getPartClassId();
            clsIdNode.InnerText = classId.ToString();
            partClassNode.AppendChild(clsIdNode);
            rootNode.AppendChild(partClassNode);

            XmlNode productIDNode = document.CreateElement("ProductID");
            // The product ID is the symbol data ID, while RfaName receives the caller's name: the
            // family name from CreateFamily, the family data ID from CreateRFAFile.
            productIDNode.InnerText = productID;
            rootNode.AppendChild(productIDNode);

            //QPD节点
            XmlNode qpdNode = document.CreateElement("QPD");
            //Filename子节点
            XmlNode qpdFilenameNode = document.CreateElement("Filename");
            qpdFilenameNode.InnerText = strQPDFile;
            qpdNode.AppendChild(qpdFilenameNode);
            rootNode.AppendChild(qpdNode);

            //DDQ节点
            XmlNode ddqNode = document.CreateElement("DDQ");
            //Filename子节点
            XmlNode ddqFilenameNode = document.CreateElement("Filename");
            ddqFilenameNode.InnerText = strDDQFile;
            ddqNode.AppendChild(ddqFilenameNode);
            rootNode.AppendChild(ddqNode);

            //模板文件夹路径
            XmlNode templateFolderNode = document.CreateElement("TemplateFolder");
            templateFolderNode.InnerText = templateFolder;
            rootNode.AppendChild(templateFolderNode);

            //RfaName
            XmlNode rfaNameNode = document.CreateElement("RfaName");
            rfaNameNode.InnerText = rfaName;
            rootNode.AppendChild(rfaNameNode);

            //目录模式：1:Structure Free Catalogue
            XmlNode catalogueModeNode = document.CreateElement("CatalogueMode");
            catalogueModeNode.InnerText = "1";
            rootNode.AppendChild(catalogueModeNode);

            //是否精简几何体。即去除由Revit不可见实体产生的处理，如去除只有SKETCH实体的处理、由空Extrusion产生的处理等
            XmlNode removeNode = document.CreateElement("RemoveInvisibleGeometry");
            // Detailed mode writes 1, asking for invisible geometry to be removed; otherwise 0.
            if (bDetailed)
            {
                removeNode.InnerText = "1";
            }
            else
            {
                removeNode.InnerText = "0";
            }
            rootNode.AppendChild(removeNode);

            //输出到流
            document.Save(xmlStream);

            // Always returns true.
            return true;
        }
    }
}
