/*
 * Moves steel catalogue data in both directions between a .qstl file and folders of CSV sheets.
 * Each Update*Datas importer reads every CSV in one folder and turns each row after the header
 * into an entry keyed by its first column. It then passes one dictionary per sheet, with the
 * sheet's file name, to BelviLixUtil.updateSteelSymbols. The Output*Datas writers do the reverse
 * for a list of SHSteelFamily objects, writing one CSV per family in the column order the matching
 * importer reads back. UpdateSteelDatas and OutputSteelDatas run these over fixed folders under
 * D:\SHTest\, and the last two methods pass each manufacturer's QSH path to
 * updateSubpartFiletype_T and updateProductVersion_T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using BelviLixPluginsBelviLixUtil;
using BrabeRex;

namespace ZalveZo
{
    public partial class SteelDataDev
    {
        /// <summary>
        /// Update Section Datas
        /// </summary>
        /// <param name="csvPath">Sheet file path</param>
        public static void UpdateSectionDatas(String strQSTLFile, String csvPath)
        {
            // Imports section properties: each CSV in csvPath becomes one dictionary of
            // SectionProperty. GetFiles throws DirectoryNotFoundException when the folder is
            // missing, and that happens before strQSTLFile is checked for null.
            DirectoryInfo theFolder = new DirectoryInfo(csvPath);
            FileInfo[] dirInfo = theFolder.GetFiles();

            BelviLixUtil belvilix = new BelviLixUtil();

            // The DDQ path comes from the shared settings and is passed unchanged with every sheet
            // of this folder.
            String strSteelDDQS = SHCommonSettings.SHSteelDdqFullName();

            List<string> listCsvPath = new List<string>();
            for (int i = 0; i < dirInfo.Length; i++)
            {
                // Sheets are chosen by a substring test on the full path rather than by the
                // extension, and only the top level of the folder is listed.
                if (dirInfo[i].FullName.Contains(".csv"))
                {
                    listCsvPath.Add(dirInfo[i].FullName);
                }                
            }

            // Nothing is read when no .qstl path was given or no sheet was found, and the method
            // returns without any message.
            if (strQSTLFile == null || listCsvPath.Count == 0)
            {
                return;
            }

           //读取csv文件
          foreach(string path in listCsvPath)
          {
              // FileShare.None keeps other processes from opening the sheet while it is read, and
              // code page 936 matches the encoding the Output methods below write with.
              FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
              StreamReader streamReader = new StreamReader(fs, Encoding.GetEncoding(936));
               String line = "13";
              int i = 0;
              string fileName = System.IO.Path.GetFileNameWithoutExtension(path);

              Dictionary<String, SectionProperty> dicStrToSectionPro = new Dictionary<String, SectionProperty>();
            String[] headArray = null;
              while (line != null)
              {
                  line = streamReader.ReadLine();
                  if (line == null)
                      break;

                  // A plain comma split is used, so a quoted cell that holds a comma becomes two
                  // cells and shifts every later column by one.
                  String[] strs = line.Split(new char[] { ',' });
                  if (strs == null)
                      break;

                  // The first line is the header and is never turned into an entry.
                  if (i == 0)
                  {
                      headArray = strs;
                  }
                  else
                  {
                      String strNameKey = "";
                      SectionProperty curSP = new SectionProperty();
                      // Columns are mapped by position, not by header name: column 0 is the key,
                      // column 1 the UniqueHashCode text and columns 2 to 14 the numeric fields
                      // below. A short row leaves the missing fields at their defaults, and cells
                      // past column 14 are ignored; for example "H100,abc,12.5" gives key H100,
                      // UniqueHashCode abc and Area 12.5, with every other field at its default.
                      for (int j = 0; j < strs.Length; j++)
                       {
                          if (j == 0)
                          {
                              strNameKey = strs[j];
                          }
                          else if (j == 1)
                          {
                              curSP.UniqueHashCode = strs[j];
                          }
                          else if (j == 2)
                          {
                              curSP.Area = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 3)
                          {
                              curSP.Iy = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 4)
                          {
                              curSP.Iz = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 5)
                          {
                              curSP.mI1 = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 6)
                          {
                              curSP.mI2 = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 7)
                          {
                              curSP.SW = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 8)
                          {
                              curSP.SH = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 9)
                          {
                              curSP.CToL = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 10)
                          {
                              curSP.CToB = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 11)
                          {
                              curSP.Sy = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 12)
                          {
                              curSP.Sz = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 13)
                          {
                              curSP.Tw = Convert.ToDouble(strs[j]);
                          }
                          else if (j == 14)
                          {
                              curSP.Tf = Convert.ToDouble(strs[j]);
                          }

                      }

                      // Dictionary.Add throws ArgumentException when two rows share the same first
                      // cell. A blank line splits into one empty cell, so it adds key "" with
                      // default values, and a second blank line in the same sheet throws.
                      dicStrToSectionPro.Add(strNameKey, curSP);
                  }

                  i++;
              }

              // Closing the reader also closes the FileStream it wraps.
              streamReader.Close();
              BelviLixUtil belvilix1 = new BelviLixUtil();
              // Section data goes in the sixth argument while the parameter, weight and mechanical
              // slots stay null, so each sheet makes exactly one updateSteelSymbols call.
              belvilix1.updateSteelSymbols(strQSTLFile, strSteelDDQS, fileName, null, null, dicStrToSectionPro, null);
          }  
        }

        /// <summary>
        /// Follows the same flow as the section import, but each data row becomes a
        /// MechanicalProperty and the dictionary is passed in the last argument slot.
        /// </summary>
        public static void UpdateMechanicalDatas(String strQSTLFile, String csvPath)
        {
            DirectoryInfo theFolder = new DirectoryInfo(csvPath);
            FileInfo[] dirInfo = theFolder.GetFiles();

            BelviLixUtil belvilix = new BelviLixUtil();

            String strSteelDDQS = SHCommonSettings.SHSteelDdqFullName();

            List<string> listCsvPath = new List<string>();
            for (int i = 0; i < dirInfo.Length; i++)
            {
                if (dirInfo[i].FullName.Contains(".csv"))
                {
                    listCsvPath.Add(dirInfo[i].FullName);
                }
            }

            if (strQSTLFile == null || listCsvPath.Count == 0)
            {
                return;
            }

            //读取csv文件
            foreach (string path in listCsvPath)
            {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
                StreamReader streamReader = new StreamReader(fs, Encoding.GetEncoding(936));
                String line = "13";
                int i = 0;
                string fileName = System.IO.Path.GetFileNameWithoutExtension(path);

                Dictionary<String, MechanicalProperty> dicStrToMechanicalPro = new Dictionary<String, MechanicalProperty>();
                String[] headArray = null;
                while (line != null)
                {
                    line = streamReader.ReadLine();
                    if (line == null)
                        break;

                    String[] strs = line.Split(new char[] { ',' });
                    if (strs == null)
                        break;

                    if (i == 0)
                    {
                        headArray = strs;
                    }
                    else
                    {
                        string strNameKey = "";
                        MechanicalProperty curMP = new MechanicalProperty();
                        // Columns 1 to 8 are read by position in the order OutputMechanicalDatas
                        // writes them; for example "Q235,235,375" sets YieldStrength 235 and
                        // TensionStrength 375 and leaves the other fields at their defaults.
                        for (int j = 0; j < strs.Length; j++)
                        {
                            if (j == 0)
                            {
                                strNameKey = strs[j];
                            }
                            else if (j == 1)
                            {
                                curMP.YieldStrength = Convert.ToDouble(strs[j]);
                            }
                            else if (j == 2)
                            {
                                curMP.TensionStrength = Convert.ToDouble(strs[j]);
                            }
                            else if (j == 3)
                            {
                                curMP.ShearStrength = Convert.ToDouble(strs[j]);
                            }
                            else if (j == 4)
                            {
                                curMP.ElasticityModulus = Convert.ToDouble(strs[j]);
                            }
                            else if (j == 5)
                            {
                                curMP.ShearModulus = Convert.ToDouble(strs[j]);
                            }
                            else if (j == 6)
                            {
                                curMP.AllowableAxisStress = Convert.ToDouble(strs[j]);
                            }
                            else if (j == 7)
                            {
                                curMP.AllowableBendMoment = Convert.ToDouble(strs[j]);
                            }
                            else if (j == 8)
                            {
                                curMP.AllowableShearStress = Convert.ToDouble(strs[j]);
                            }
                        }

                        dicStrToMechanicalPro.Add(strNameKey, curMP);
                    }

                    i++;
                }

                streamReader.Close();
                // The BelviLixUtil instance created at the start is reused for every sheet of the
                // folder.
                belvilix.updateSteelSymbols(strQSTLFile, strSteelDDQS, fileName, null, null, null, dicStrToMechanicalPro);
            }          
        }
        
        /// <summary>
        /// Keeps each parameter row as text: every cell after the key is appended as header=value;
        /// using the header cell in the same column.
        /// </summary>
        public static void UpdateParamsDatas(String strQSTLFile, String csvPath)
        {
            DirectoryInfo theFolder = new DirectoryInfo(csvPath);
            FileInfo[] dirInfo = theFolder.GetFiles();

            BelviLixUtil belvilix = new BelviLixUtil();

            String strSteelDDQS = SHCommonSettings.SHSteelDdqFullName();

            List<string> listCsvPath = new List<string>();
            for (int i = 0; i < dirInfo.Length; i++)
            {
                if (dirInfo[i].FullName.Contains(".csv"))
                {
                    listCsvPath.Add(dirInfo[i].FullName);
                }
            }

            if (strQSTLFile == null || listCsvPath.Count == 0)
            {
                return;
            }

            //读取csv文件
            foreach (string path in listCsvPath)
            {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
                StreamReader streamReader = new StreamReader(fs, Encoding.GetEncoding(936));
                String line = "13";
                int i = 0;
                string fileName = System.IO.Path.GetFileNameWithoutExtension(path);

                Dictionary<String, String> dicStrToParam = new Dictionary<String, String>();
                String[] headArray = null;
                while (line != null)
                {
                    line = streamReader.ReadLine();
                    if (line == null)
                        break;

                    String[] strs = line.Split(new char[] { ',' });
                    if (strs == null)
                        break;

                    if (i == 0)
                    {
                        headArray = strs;
                    }
                    else
                    {
                        string strNameKey = "";
                        string paramValues = "";
                        for (int j = 0; j < strs.Length; j++)
                        {
                            if (j == 0)
                            {
                                strNameKey = strs[j];
                            }
                            else
                            {
                                // For example, header "Code,H,B" and row "H100,100,50" give key
                                // H100 and value "H=100;B=50;". headArray is indexed by the row's
                                // column, so a row with more cells than the header throws
                                // IndexOutOfRangeException.
                                paramValues = paramValues + headArray[j] + "=" + strs[j] + ";" ;
                            }

                        }

                        dicStrToParam.Add(strNameKey, paramValues);
                    }

                    i++;
                }

                streamReader.Close();
                // Parameter strings go in the fourth argument, with the other three data slots
                // null.
                belvilix.updateSteelSymbols(strQSTLFile, strSteelDDQS, fileName, dicStrToParam, null, null, null);
            }  
        }

        /// <summary>
        /// Reads only column 1 of each row as the weight, so a row that holds just a key records a
        /// weight of 0.
        /// </summary>
        public static void UpdateWeightDatas(String strQSTLFile, String csvPath)
        {
            DirectoryInfo theFolder = new DirectoryInfo(csvPath);
            FileInfo[] dirInfo = theFolder.GetFiles();

            BelviLixUtil belvilix = new BelviLixUtil();

            String strSteelDDQS = SHCommonSettings.SHSteelDdqFullName();

            List<string> listCsvPath = new List<string>();
            for (int i = 0; i < dirInfo.Length; i++)
            {
                if (dirInfo[i].FullName.Contains(".csv"))
                {
                    listCsvPath.Add(dirInfo[i].FullName);
                }
            }

            if (strQSTLFile == null || listCsvPath.Count == 0)
            {
                return;
            }

            //读取csv文件
            foreach (string path in listCsvPath)
            {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
                StreamReader streamReader = new StreamReader(fs, Encoding.GetEncoding(936));
                String line = "13";
                int i = 0;
                string fileName = System.IO.Path.GetFileNameWithoutExtension(path);

                Dictionary<String, double> dicStrToWeight = new Dictionary<String, double>();
                String[] headArray = null;
                while (line != null)
                {
                    line = streamReader.ReadLine();
                    if (line == null)
                        break;

                    String[] strs = line.Split(new char[] { ',' });
                    if (strs == null)
                        break;

                    if (i == 0)
                    {
                        headArray = strs;
                    }
                    else
                    {
                        string strNameKey = "";
                        double weight = 0;

                        for (int j = 0; j < strs.Length; j++)
                        {
                            if (j == 0)
                            {
                                strNameKey = strs[j];
                            }
                            else if (j == 1)
                            {
                                weight = Convert.ToDouble(strs[j]);
                                // The break stops the scan once the weight is read, so later cells
                                // are never parsed and may hold any text.
                                break;
                            }
                        }

                        dicStrToWeight.Add(strNameKey, weight);
                    }

                    i++;
                }

                streamReader.Close();
                // The weight dictionary goes in the fifth argument.
                belvilix.updateSteelSymbols(strQSTLFile, strSteelDDQS, fileName, null, dicStrToWeight, null, null);
            }
        }

        /// <summary>
        /// Runs the four imports in a fixed order against the first file in D:\SHTest\ whose path
        /// contains .qstl. When several match, the order GetFiles returns decides which one is
        /// used.
        /// </summary>
        public static void UpdateSteelDatas()
        {
            DirectoryInfo theFolder = new DirectoryInfo(@"D:\SHTest\");
            FileInfo[] dirInfo = theFolder.GetFiles();

            String strQSTLFile = null;

            for (int i = 0; i < dirInfo.Length; i++)
            {
                if (dirInfo[i].FullName.Contains(".qstl"))
                {
                    strQSTLFile = dirInfo[i].FullName;
                    break;
                }
            }

            if (strQSTLFile == null)
            {
                // Without a .qstl file the user sees a message box and none of the subfolders is
                // read.
                MessageBox.Show("No valid .qstl files");
                return;
            }

            // Each subfolder path ends with a separator and must already exist, because the
            // importers call GetFiles on it without checking.
            String csvSectionPath = @"D:\SHTest\Section\";
            UpdateSectionDatas(strQSTLFile, csvSectionPath);

            String csvMechanicalPath = @"D:\SHTest\Mechanical\";
            UpdateMechanicalDatas(strQSTLFile, csvMechanicalPath);

            String csvParamPath = @"D:\SHTest\Parameter\";
            UpdateParamsDatas(strQSTLFile, csvParamPath);

            String csvWeightPath = @"D:\SHTest\Weight\";
            UpdateWeightDatas(strQSTLFile, csvWeightPath);
        } 

        /// <summary>
        /// Output mechanical properties into csv file
        /// </summary>
        /// <param name="SteelFamilys">Steel data</param>
        /// <param name="csvPath">Sheet file path</param>
        public static void OutputMechanicalDatas(List<SHSteelFamily> SteelFamilys, String csvPath)
        {
            // Writes one mechanical sheet per family, named after FamilyData.Code. csvPath is
            // joined by plain concatenation, so it must end with a separator, and FileMode.Create
            // overwrites an existing sheet.
            foreach (var steelFamily in SteelFamilys)
            {
                String strSavePath = csvPath + steelFamily.FamilyData.Code + ".csv";
                FileStream fs = new FileStream(strSavePath, FileMode.Create);
                // The file is written in code page 936, the same encoding that the import reads.
                StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(936));

                // The header lists the columns in the same order UpdateMechanicalDatas reads by
                // position, so a written sheet can be imported back.
                sw.Write("Code,YieldStrength,TensionStrength,ShearStrength,ElasticityModulus,ShearModulus,AllowableAxisStress,AllowableBendMoment,AllowableShearStress\n");

                
                foreach (var symbolData in steelFamily.SymbolDataList)
                {
                    string strInfo = "";
                    // Every symbol value is cast to SHSteelSymbolProperty, and a value of another
                    // type throws InvalidCastException.
                    SHSteelSymbolProperty curData = (SHSteelSymbolProperty)symbolData.Value;
                    // A symbol without mechanical data is written with a default-constructed
                    // MechanicalProperty, so the row still has all nine cells.
                    MechanicalProperty curMP = curData.MechanicalData == null ? new MechanicalProperty() : curData.MechanicalData;

                    strInfo = strInfo + curData.Specification;
                    // Numbers are written by string concatenation, which uses each value's default
                    // ToString formatting.
                    strInfo = strInfo + "," + curMP.YieldStrength;
                    strInfo = strInfo + "," + curMP.TensionStrength;
                    strInfo = strInfo + "," + curMP.ShearStrength;
                    strInfo = strInfo + "," + curMP.ElasticityModulus;
                    strInfo = strInfo + "," + curMP.ShearModulus;
                    strInfo = strInfo + "," + curMP.AllowableAxisStress;
                    strInfo = strInfo + "," + curMP.AllowableBendMoment;
                    strInfo = strInfo + "," + curMP.AllowableShearStress;
                    strInfo = strInfo + "\n";

                    sw.Write(strInfo);
                }
                // Closing the writer flushes the buffered text before the stream is closed.
                sw.Close(); 
                fs.Close();  
            }
        }

        /// <summary>
        /// Writes one parameter sheet per family, with a header of Code followed by parameter names
        /// and then one row of values per symbol.
        /// </summary>
        public static void OutputParamsDatas(List<SHSteelFamily> SteelFamilys, String csvPath)
        {
            foreach (var steelFamily in SteelFamilys)
            {
                String strSavePath = csvPath + steelFamily.FamilyData.Code + ".csv";
                FileStream fs = new FileStream(strSavePath, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(936));

                foreach (var symbolData in steelFamily.SymbolDataList)
                {
                    // The header takes its parameter names from the first symbol only. The break
                    // ends the loop after that symbol, so a family with no symbols gets an empty
                    // file with no header line.
                    string strTopInfo = "Code";
                    foreach (var paraV in symbolData.Value.ParaValues)
                    {
                        strTopInfo = strTopInfo + ",";
                        strTopInfo = strTopInfo + paraV.Key;
                    }
                    strTopInfo = strTopInfo + "\n";
                    sw.Write(strTopInfo);
                    break;
                } 
                
                foreach (var symbolData in steelFamily.SymbolDataList)
                {
                    string strInfo = "";
                    SHSteelSymbolProperty curData = (SHSteelSymbolProperty)symbolData.Value;
                    strInfo = strInfo + curData.Specification;
                    // Each row writes values in its own ParaValues order without looking at the
                    // keys. Columns match the header only when every symbol lists the same
                    // parameters in the same order, and UpdateParamsDatas rebuilds its key=value;
                    // strings from this header.
                    foreach (var paraV in curData.ParaValues)
                    {
                        strInfo = strInfo + ",";
                        strInfo = strInfo + paraV.Value;

                    }
                    strInfo = strInfo + "\n";

                    sw.Write(strInfo);
                }
                sw.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Writes one two-column sheet per family, with Specification and UnitWeight in the columns
        /// 0 and 1 that UpdateWeightDatas reads.
        /// </summary>
        public static void OutputWeightDatas(List<SHSteelFamily> SteelFamilys, String csvPath)
        {
            foreach (var steelFamily in SteelFamilys)
            {
                String strSavePath = csvPath + steelFamily.FamilyData.Code + ".csv";
                FileStream fs = new FileStream(strSavePath, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(936));

                sw.Write("Code,Weight\n");

                foreach (var symbolData in steelFamily.SymbolDataList)
                {
                    string strInfo = "";
                    SHSteelSymbolProperty curData = (SHSteelSymbolProperty)symbolData.Value;
                    strInfo = strInfo + curData.Specification;
                    strInfo = strInfo + "," + curData.UnitWeight;
                    strInfo = strInfo + "\n";

                    sw.Write(strInfo);
                }

                sw.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Export counterpart of UpdateSteelDatas: it finds the first .qstl under D:\SHTest\ and
        /// reads its families. It then writes the four kinds of sheets into the same subfolders the
        /// importers read.
        /// </summary>
        public static void OutputSteelDatas()
        {
            DirectoryInfo theFolder = new DirectoryInfo(@"D:\SHTest\");
            FileInfo[] dirInfo = theFolder.GetFiles();

            String strQSTLFile = null;

            for (int i = 0; i < dirInfo.Length; i++)
            {
                if (dirInfo[i].FullName.Contains(".qstl"))
                {
                    strQSTLFile = dirInfo[i].FullName;
                    break;
                }
            }

            if (strQSTLFile == null)
            {
                MessageBox.Show("No valid .qstl files");
                return;
            }

            BelviLixUtil belvilix = new BelviLixUtil();
            String strDDQSBasic = SHCommonSettings.SHSteelDdqFullName();

            Dictionary<string, SHSteelFamily> dicSteelFamily = null;
            // readSecSteelDatas fills the dictionary through the ref argument, and the families
            // are then put into a list in the dictionary's enumeration order.
            belvilix.readSecSteelDatas(strQSTLFile, strDDQSBasic, ref dicSteelFamily);

            List<SHSteelFamily> SteelFamilys = new List<SHSteelFamily>();
            foreach (KeyValuePair<string, SHSteelFamily> FamilyData in dicSteelFamily)
            {
                SteelFamilys.Add(FamilyData.Value);
            }

            String strSectionDir = @"D:\SHTest\Section\";
            // Each folder is created when it is missing, so the export also works on an empty
            // D:\SHTest\ and the same folders can then feed the importers.
            if (Directory.Exists(strSectionDir) == false)
            {
                Directory.CreateDirectory(strSectionDir);
            }
            bool isSingleType = false;
            // isSingleType is passed unchanged to OutputSectionDatas for the section sheets.
            OutputSectionDatas(SteelFamilys, strSectionDir, isSingleType);

            String strMechanicalDir = @"D:\SHTest\Mechanical\";
            if (Directory.Exists(strMechanicalDir) == false)
            {
                Directory.CreateDirectory(strMechanicalDir);
            }
            OutputMechanicalDatas(SteelFamilys, strMechanicalDir);

            String strParamsDir = @"D:\SHTest\Parameter\";
            if (Directory.Exists(strParamsDir) == false)
            {
                Directory.CreateDirectory(strParamsDir);
            }
            OutputParamsDatas(SteelFamilys, strParamsDir);

            String strWeightDir = @"D:\SHTest\Weight\";
            if (Directory.Exists(strWeightDir) == false)
            {
                Directory.CreateDirectory(strWeightDir);
            }
            OutputWeightDatas(SteelFamilys, strWeightDir);
        }


        /// <summary>
        /// For each manufacturer, collects the family codes from its .qstl file and passes them,
        /// with six fixed subpart type codes, to updateSubpartFiletype_T for that manufacturer's
        /// QSH path.
        /// </summary>
        public static void UpdateSubpartFileType()
        {
            BelviLixUtil belvilix = new BelviLixUtil();

            String strPLugDDQSPath = SHCommonSettings.SHPluginDdqFullName();

            Dictionary<string, List<string>> manuToSteelInfosDic = new Dictionary<string, List<string>>();

            foreach (KeyValuePair<string, SHManufacturer> manuToManufacturerInfo in SHCommonSettings.ManuCodeToManufacturerData)
            {
                string strManuCode = manuToManufacturerInfo.Key;
                String strQSHPath = SHCommonSettings.SHQSHFullName(manuToManufacturerInfo.Value.FileName);

                // Family codes are read only for manufacturer codes mapped in
                // SteelManuCodeToQSTLName; the others are still processed, but with an empty code
                // list.
                if (SHCommonSettings.SteelManuCodeToQSTLName.ContainsKey(strManuCode))
                {
                    String strQSTLPath = SHCommonSettings.SHQSTLFullName(SHCommonSettings.SteelManuCodeToQSTLName[strManuCode]);

                    // manuToSteelInfosDic caches the code list for each manufacturer code, so a
                    // .qstl file is read at most once per manufacturer code during one call.
                    if (!manuToSteelInfosDic.ContainsKey(strManuCode))
                    {
                        Dictionary<string, SHSteelFamily> dicSteelFamily = null;
                        bool bResult = SHCommonLogic.getSteelFamiliesByPath(strQSTLPath, ref dicSteelFamily);

                        // When getSteelFamiliesByPath returns false, nothing is cached for that
                        // code and the manufacturer gets an empty code list.
                        if (bResult)
                        {
                            List<string> steelCodeList = new List<string>();
                            foreach (KeyValuePair<string, SHSteelFamily> FamilyData in dicSteelFamily)
                            {
                                steelCodeList.Add(FamilyData.Value.FamilyData.Code);
                            }

                            manuToSteelInfosDic.Add(strManuCode, steelCodeList);
                        }
                    }
                }

                // A new list is built for each manufacturer, so updateSubpartFiletype_T receives a
                // copy rather than the cached list itself.
                List<string> steelCodes = new List<string>();
                if (manuToSteelInfosDic.ContainsKey(strManuCode))
                {
                    steelCodes.AddRange(manuToSteelInfosDic[strManuCode]);
                }

                // The same six type strings are sent, in this order, for every manufacturer.
                List<string> strSubpartTypes = new List<string>();
                strSubpartTypes.Add("C");
                strSubpartTypes.Add("O"); 
                strSubpartTypes.Add("H");
                strSubpartTypes.Add("EL");
                strSubpartTypes.Add("L");
                strSubpartTypes.Add("I");
                
                belvilix.updateSubpartFiletype_T(strQSHPath, strPLugDDQSPath, steelCodes, strSubpartTypes);
            }
        }

        /// <summary>
        /// Calls updateProductVersion_T once per manufacturer in ManuCodeToManufacturerData, with
        /// that manufacturer's QSH path and the plugin DDQ path.
        /// </summary>
        public static void UpdateSHProductVersion()
        {
            BelviLixUtil belvilix = new BelviLixUtil();

            String strPLugDDQSPath = SHCommonSettings.SHPluginDdqFullName();

            Dictionary<string, List<string>> manuToSteelInfosDic = new Dictionary<string, List<string>>();

            foreach (KeyValuePair<string, SHManufacturer> manuToManufacturerInfo in SHCommonSettings.ManuCodeToManufacturerData)
            {
                string strManuCode = manuToManufacturerInfo.Key;
                String strQSHPath = SHCommonSettings.SHQSHFullName(manuToManufacturerInfo.Value.FileName);

                belvilix.updateProductVersion_T(strQSHPath, strPLugDDQSPath);
            }

        }
    }
}
