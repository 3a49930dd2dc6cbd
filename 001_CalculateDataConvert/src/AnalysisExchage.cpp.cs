/*
 * Runs structural analysis and member checks from XML files, and sizes steel section groups by
 * searching ordered tables of candidate sections. Execute and ExecuteCheck each read one input
 * file from the given folder, run one stage and write its output file.
 * ExecuteSelectionCalculateAndCheck first records each group's worst ratio, then sizes the groups
 * one at a time. Every trial writes its candidate into the shared selection input (element
 * sections and analysis section) and reruns analysis and check through
 * InnerExecuteCalulationAndCheck. The analysis data and the check manager pass by reference
 * through all these runs, so the manager is built on the first run and only updated on later ones.
 */
using Verification;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace CalculateDataConvert
{
    public partial class AnalysisExchange
    {
        /// <summary>
        /// The U1 marshalling makes the result cross to native callers as a one-byte boolean. Paths
        /// are built by plain string concatenation, so shFilePath must already end with a directory
        /// separator for the files to sit inside that folder. No output file is written when the
        /// calculation fails.
        /// </summary>
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool Execute(string shInstallPath, string shFilePath)
        {
			XMLAysOutputFile xmlAysOutputFile = null;
			XMLAysInputFile xmlInputFile = XMLAysInputFile.Deserialize(shFilePath + XMLAysInputFile.FileName());
			xmlAysOutputFile = null;
			AnalysisSapData sapData = null;
			if (InnerExecuteCalulation(shInstallPath, shFilePath, xmlInputFile, ref xmlAysOutputFile, ref sapData))
			{
				return XMLAysOutputFile.Serialize(shFilePath + XMLAysOutputFile.FileName(), xmlAysOutputFile);
			}
			return false;
        }

        /// <summary>
        /// Runs the check with bSelection false and no element filter, so every element is checked,
        /// and writes the output file only when the check succeeds.
        /// </summary>
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool ExecuteCheck(string shFilePath)
		{
			XMLCheckOutputFile xmlOutputFile = null;
			verfiSHCheckManager checkManager = null;
			XMLCheckInputFile xmlInputFile = XMLCheckInputFile.Deserialize(shFilePath + XMLCheckInputFile.FileName());
			xmlOutputFile = null;
			checkManager = null;
			if (InnerExecuteCheck(xmlInputFile, ref xmlOutputFile, ref checkManager, false, null))
			{
				return XMLCheckOutputFile.Serialize(shFilePath + XMLCheckOutputFile.FileName(), xmlOutputFile);
			}
			return false;
        }

        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool ExecuteSelectionCalculateAndCheck(string shInstallPath, string shFilePath, XMLSelectionInputFile xmlInputFile, ref XMLSelectionOutputFile xmlOutputFile)
        {
			AnalysisSapData sapData = null;
			verfiSHCheckManager checkManager = null;
			Dictionary<int, double> dicSectCheckRadio = null;
			// A null input returns false before any run; otherwise xmlOutputFile is filled only
			// when the final output run succeeds.
			if (xmlInputFile == null)
			{
				return false;
			}

			// eleIndex is the element's position in m_calElements and picks its group from
			// sectMapList, so sectMapList needs at least one entry per element. dicSpec keeps the
			// specification of the first element seen in each group.
			int index = 0;
			int eleIndex = -1;
			List<int> beamIndexList = new List<int>();
			List<int> columnIndexList = new List<int>();
			Dictionary<int, string> dicSpec = new Dictionary<int, string>();
			foreach (XmlCalModelElement element in xmlInputFile.calModal.m_calElements)
			{
				eleIndex++;
				index = xmlInputFile.sectMapList[eleIndex];
				if (verfiSHStressCommon.IsBeamMember(element))
				{
					if (!beamIndexList.Contains(index))
					{
						beamIndexList.Add(index);
					}
				}
				else
				{
					if (!columnIndexList.Contains(index))
					{
						columnIndexList.Add(index);
					}
				}

				if (!dicSpec.ContainsKey(index))
				{
					dicSpec.Add(index, element.CalSteel.Specification);
				}
			}


			// Groups are sized beams first, then any column groups not already listed, so a group
			// holding both kinds is sized once, in the beam pass. Example: beams map to groups 2
			// and 0, columns to 0 and 3, giving the order 2, 0, 3.
			List<int> indexList = new List<int>(beamIndexList);
			foreach (int columnIndex in columnIndexList)
			{
				if (!indexList.Contains(columnIndex))
				{
					indexList.Add(columnIndex);
				}
			}

			bool bPass = false;
			dicSectCheckRadio = new Dictionary<int, double>();
			// The baseline run fills dicSectCheckRadio with each group's largest ratio for its
			// current sections; if that run itself fails, the dictionary stays empty.
			bool bInitPass = PassCheck(shInstallPath, shFilePath, xmlInputFile, ref sapData, ref checkManager, ref dicSectCheckRadio);
			SortedDictionary<int, XmlSectionData> selSects = new SortedDictionary<int, XmlSectionData>();//选择的截面数据<选择截面里的索引，截面数据>
			bPass = true;
			List<int> prevSecIndex = new List<int>();
			foreach (int iSelIndex in indexList)
			{
				string curSpec = null;
				if (dicSpec.ContainsKey(iSelIndex))
				{
					curSpec = dicSpec[iSelIndex];
				}
				// A group with no recorded ratio takes 1.1, which falls in BinarySearch's above-1
				// branch, so its search starts at the current section and moves only toward later
				// table entries.
				double curRadio = 1.1;
				if (dicSectCheckRadio.ContainsKey(iSelIndex))
				{
					curRadio = dicSectCheckRadio[iSelIndex];
				}

				//2分查找满足强度、稳定、长细比要求的截面结果
				bool retOfBinarySearch = BinarySearch(shInstallPath, shFilePath, xmlInputFile, iSelIndex, selSects, prevSecIndex, curSpec, curRadio, ref sapData, ref checkManager);
				if (retOfBinarySearch)
				{
					prevSecIndex.Add(iSelIndex);
				}
				else
				{
					bPass = false;
					// If the original design already failed, a failed search returns false at
					// once. Otherwise the failing group is set back to its current section, the
					// loop stops, and the groups that were not sized keep their current sections
					// for the final output run.
					if (!bInitPass)
					{
						return bPass;
					}
					bPass = true;
					// Restoring needs a matching name in the group's table; with no recorded
					// specification or no match, the group keeps the last trial section written
					// during the search.
					if (curSpec != null)
					{
						foreach (XmlSectionData origData in xmlInputFile.sectList[iSelIndex].sectDatas)
						{
							if (origData.Name.CompareTo(curSpec) == 0)
							{
								InitInputSectionData(xmlInputFile, iSelIndex, origData);
								break;
							}
						}
					}
					break;
				}
			}

			List<XmlSectionData> fileSects = new List<XmlSectionData>();
			//按截面编号排序
			foreach (KeyValuePair<int, XmlSectionData> kv in selSects)
			{
				fileSects.Add(kv.Value);
			}

			//输出
			if (InnerExecuteCalulationAndCheck(shInstallPath, shFilePath, xmlInputFile, ref xmlOutputFile, ref sapData, ref checkManager, false, null))
			{
				//补充输出计算后选择的截面数据
				xmlOutputFile.selSects = fileSects;

				//重新检查一次，校核最终截面的检查是否通过
				foreach (XMLElemCheckResult elem in xmlOutputFile.checkElems)
				{
					var checkDatas = elem.CheckDatas;
					double maxRadio = -1;
					// The final run checks every element with the sections now in the input, and
					// this loop stops at the first element whose results PassCheck rejects.
					bPass = PassCheck(checkDatas, ref maxRadio);
					if (!bPass)
					{
						break;
					}
				}

			}

			return bPass;
        }

        /// <summary>
        /// Chains the stages: the selection input is wrapped into an analysis input and analysed,
        /// its element results are converted into a check input, and the check is run. Any failing
        /// stage returns false and leaves xmlOutputFile untouched. bSelection and checkEles pass
        /// straight through to InnerExecuteCheck.
        /// </summary>
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        protected static bool InnerExecuteCalulationAndCheck(string shInstallPath, string shFilePath, XMLSelectionInputFile xmlInputFile, ref XMLSelectionOutputFile xmlOutputFile, ref AnalysisSapData sapData, ref verfiSHCheckManager checkManager, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSelection, List<int> checkEles)
		{
			XMLAysOutputFile xmlAysOutputFile = null;
			XMLCheckInputFile xmlCheckInputFile = null;
			XMLCheckOutputFile xmlCheckOutputFile = null;
			if (xmlInputFile == null)
			{
				return false;
			}

			XMLAysInputFile xmlAysInputFile = null;
			if (!ConvertSelectionToAysInputFile(xmlInputFile, ref xmlAysInputFile))
			{
				return false;
			}

			xmlAysOutputFile = null;
			if (!InnerExecuteCalulation(shInstallPath, shFilePath, xmlAysInputFile, ref xmlAysOutputFile, ref sapData))
			{
				return false;
			}


			xmlCheckInputFile = null;
			if (!ConvertSelectionToCheckInputFile(xmlInputFile, xmlAysOutputFile, ref xmlCheckInputFile))
			{
				return false;
			}

			// The manager is built and pre-initialised only on the first run; later trials reuse
			// it, pushing in the new model and results and recomputing length coefficients, so one
			// reference must be passed through a whole sizing session.
			if (checkManager == null)
			{
				checkManager = new verfiSHCheckManager(xmlCheckInputFile.calModal, xmlCheckInputFile.calResult, xmlCheckInputFile.calSetting);
				checkManager.PreInitCheck(true);
			}
			else
			{
				checkManager.UpdateModelSection(xmlCheckInputFile.calModal, xmlCheckInputFile.calResult);
				checkManager.CalculationLengthCoefficient();
			}

			xmlCheckOutputFile = null;
			if (!InnerExecuteCheck(xmlCheckInputFile, ref xmlCheckOutputFile, ref checkManager, bSelection, checkEles))
			{
				return false;
			}
			xmlOutputFile = new XMLSelectionOutputFile();
			xmlOutputFile.calResult = xmlCheckInputFile.calResult;
			xmlOutputFile.checkElems = xmlCheckOutputFile.CheckElems;
			xmlOutputFile.CheckNodes = xmlCheckOutputFile.CheckNodes;

			return true;
		}

		/// <summary>
		/// Produces an analysis input holding exactly one configuration, the selection's aysInput,
		/// and fails when the selection or that configuration is null.
		/// </summary>
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected static bool ConvertSelectionToAysInputFile(XMLSelectionInputFile xmlSelectionFile, ref XMLAysInputFile xmlInputFile)
		{
			if (xmlSelectionFile == null)
			{
				return false;
			}

			if (xmlSelectionFile.aysInput == null)
			{
				return false;
			}

			xmlInputFile = new XMLAysInputFile();
			xmlInputFile.CheckConfigs.Add(xmlSelectionFile.aysInput);
			return true;
		}

		/// <summary>
		/// Builds the check input from the selection's model and settings plus the analysis
		/// results, copying forces and displacements per load case; it fails when the model or
		/// settings are missing, leaving xmlInputFile as passed in.
		/// </summary>
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected static bool ConvertSelectionToCheckInputFile(XMLSelectionInputFile xmlSelectionFile, XMLAysOutputFile aysOutputFile, ref XMLCheckInputFile xmlInputFile)
		{
			if (xmlSelectionFile == null)
			{
				return false;
			}

			if (xmlSelectionFile.calModal != null && xmlSelectionFile.calSetting != null)
			{
				xmlInputFile = new XMLCheckInputFile();

				xmlInputFile.calModal = xmlSelectionFile.calModal;
				xmlInputFile.calSetting = xmlSelectionFile.calSetting;
				
				//创建XMLCalModelResult
				XMLCalModelResult calModalResult = new XMLCalModelResult();

				foreach (XMLAysElementResult element in aysOutputFile.ElementDatas)
				{
					XMLCalElementResult calElement = new XMLCalElementResult();
					// Analysis element numbers are shifted down by one, so element 1 becomes 0,
					// matching the zero-based positions in m_calElements and sectMapList that the
					// sizing code uses.
					calElement.iElemNo = element.iElemNo - 1;
					calElement.iSectNum = element.AysSecPositions.Count;
					calElement.CalSecPositions.AddRange(element.AysSecPositions);

					foreach (XMLAysLoadCaseResult loadcase in element.AysLoadCaseResults)
					{
						int nCalLoadCaseIndex = (int)loadcase.iLoadCaseNo;
						XMLCalLoadCaseResult calLoadcase = new XMLCalLoadCaseResult();
						calLoadcase.iLoadCaseNo = (long)nCalLoadCaseIndex;

						foreach (XmlAysSectForceResult sr in loadcase.AysSectForceResults)
						{
							XMLSectionForce force = new XMLSectionForce();
							force.dFx = sr.dFx;
							force.dFy = sr.dFy;
							force.dFz = sr.dFz;
							force.dMx = sr.dMx;
							force.dMy = sr.dMy;
							force.dMz = sr.dMz;
							calLoadcase.CalSectForceResults.Add(force);
						}

						foreach (XmlAysDispResult dr in loadcase.AysDispResults)
						{
							XMLSectionDisp disp = new XMLSectionDisp();
							disp.dUx = dr.dUx;
							disp.dUy = dr.dUy;
							disp.dUz = dr.dUz;
							calLoadcase.CalDispResults.Add(disp);
						}
						calElement.CalLoadCaseResults.Add(calLoadcase);
					}
					calModalResult.EleCalResults.Add(calElement);
				}
				xmlInputFile.calResult = calModalResult;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Finds the first passing entry in the group's section table, treating the table as
		/// ordered so that once a section passes every later one does too; the result is the lowest
		/// passing entry only when that holds. nCurrent is the position of curSpecfication in the
		/// table, or 0 when it is null or not found.
		/// </summary>
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected static bool BinarySearch(string shInstallPath, string shFilePath, XMLSelectionInputFile xmlInputFile, int iSelIndex, SortedDictionary<int, XmlSectionData> selSects, List<int> prevSecIndex,
			string curSpecfication, double curRadio, ref AnalysisSapData sapData, ref verfiSHCheckManager checkManager)
		{
			XmlSectionDataList dataList = xmlInputFile.sectList[iSelIndex];

			int nLeft, nRight, nMidle, nCurrent, iPass;

			nLeft = 0;
			nRight = dataList.sectDatas.Count - 1;
			iPass = -1;
			nCurrent = 0;
			int nCurrentIndex = -1;
			if (curSpecfication != null)
			{
				foreach (XmlSectionData data in dataList.sectDatas)
				{
					nCurrentIndex++;
					if (data.Name.CompareTo(curSpecfication) == 0)
					{
						nCurrent = nCurrentIndex;
						break;
					}
				}
			}

			// Above 1 searches from the current entry to the end, below 0.8 from the start to the
			// current entry, and from 0.8 to 1 inclusive no trial runs and the current entry is
			// kept. Example: ten entries, current 4, ratio 1.2: search 4..9, mid 6 passes (iPass
			// 6, right 5), mid 4 fails (left 5), mid 5 passes, result 5.
			if (curRadio > 1)
			{
				nLeft = nCurrent;
			}
			else if (curRadio < 0.8)
			{
				nRight = nCurrent;
			}
			else
			{
				nLeft = nCurrent + 1;
				nRight = nCurrent;
				iPass = nCurrent;
			}

			if (nLeft <= nRight)
			{
				do
				{
					nMidle = (nRight + nLeft) / 2;
					if (PassCheck(shInstallPath, shFilePath, xmlInputFile, iSelIndex, dataList.sectDatas[nMidle], prevSecIndex, ref sapData, ref checkManager))
					{
						iPass = nMidle;
						nRight = nMidle - 1;
					}
					else
					{
						nLeft = nMidle + 1;
					}
				} while (nLeft <= nRight);
			}

			//检查截面选择表的结果是否通过检查
			if (iPass != -1)
			{
				//检查通过的情况下
				XmlSectionData ehSectData = dataList.sectDatas[iPass];
				// Each trial writes its candidate into the input, and the last one tried may not
				// be the winner, so the chosen section is written back to every element of the
				// group here.
				int sectMapIndex = -1;
				foreach (XmlCalModelElement element in xmlInputFile.calModal.m_calElements)
				{
					sectMapIndex++;
					int index = xmlInputFile.sectMapList[sectMapIndex];
					if (index == iSelIndex)
					{
						element.CalSteel.SectionData = ehSectData.sectionData;
					}
				}

				//设置Sap2000计算网格截面
				XmlAysSection aysSectData = xmlInputFile.aysInput.AnysSectionDatas[iSelIndex];
				// The analysis section at the group's index gets the area divided by 10^6, both
				// second moments divided by 10^12, and both shear areas set to five sixths of the
				// area, the same scaling the other two writers use.
				if (aysSectData != null)
				{
					aysSectData.dArea = ehSectData.sectionData.Area / 1000000;
					aysSectData.dIy = ehSectData.sectionData.Iy / 1000000000000;
					aysSectData.dIz = ehSectData.sectionData.Iz / 1000000000000;
					aysSectData.dASy = aysSectData.dArea * 5 / 6;
					aysSectData.dASz = aysSectData.dArea * 5 / 6;
				}

				//记录选择的截面
				selSects.Add(iSelIndex, ehSectData);
				// Each group appears once in the sizing order, so its key is never already in
				// selSects when it is added.
				return true;
			}
			return false;
		}

		//计算并进行强度、稳定验算
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected static bool PassCheck(string shInstallPath, string shFilePath, XMLSelectionInputFile xmlInputFile, ref AnalysisSapData sapData, ref verfiSHCheckManager checkManager, ref Dictionary<int, double> dicSectCheckRadio)
		{
			// Runs analysis and a check of every element with bSelection true, then keeps the
			// largest ratio per group. The position in checkElems is used as the element position,
			// so results must come back one per element in model order. Returns false when the run
			// fails or any element fails, yet ratios are still recorded for all elements.
			XMLSelectionOutputFile xmlOutPutFile = null;
			bool bPass = true;
			if (InnerExecuteCalulationAndCheck(shInstallPath, shFilePath, xmlInputFile, ref xmlOutPutFile, ref sapData, ref checkManager, true, null))
			{
				//遍历checkElems，存储每个选择截面最大的Radio值
				int iCount = -1;
				foreach (var xmlElem in xmlOutPutFile.checkElems)
				{
					iCount++;
					var checkDatas = xmlElem.CheckDatas;
					int elemIndex = xmlInputFile.sectMapList[iCount];
					double maxRadio = -1;
					bool bInnerPassed = PassCheck(checkDatas, ref maxRadio);
					// Example: a group whose elements give 0.7 and then 0.95 ends with 0.95
					// stored; a later 0.8 would not replace it.
					if (dicSectCheckRadio.ContainsKey(elemIndex))
					{
						if (dicSectCheckRadio[elemIndex] < maxRadio)
						{
							dicSectCheckRadio[elemIndex] = maxRadio;
						}
					}
					else
					{
						dicSectCheckRadio.Add(elemIndex, maxRadio);
					}

					if (!bInnerPassed)
					{
						bPass = false;
					}
				}
			}
			else
			{
				return false;
			}

			return bPass;
		}

		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected static bool PassCheck(string shInstallPath, string shFilePath, XMLSelectionInputFile xmlInputFile, int iSelIndex, XmlSectionData ehSectData, List<int> prevSecIndex,
			ref AnalysisSapData sapData, ref verfiSHCheckManager checkManager)
		{
			// Tries one candidate for a group: its section goes to every element of the group, the
			// group's analysis section is updated, and analysis and check rerun for the elements
			// of this group and of groups already sized. checkEle holds element positions.
			int curIndex = -1;
			List<int> checkEle = new List<int>();
			foreach (var element in xmlInputFile.calModal.m_calElements)
			{
				curIndex++;
				int index = xmlInputFile.sectMapList[curIndex];
				if (index == iSelIndex)
				{
					element.CalSteel.SectionData = ehSectData.sectionData;
					checkEle.Add(curIndex);
				}
				else
				{
					if (prevSecIndex.Contains(index))
					{
						checkEle.Add(curIndex);
					}
				}
			}

			//设置Sap2000计算网格截面
			XmlAysSection aysSectData = xmlInputFile.aysInput.AnysSectionDatas[iSelIndex];
			if (aysSectData != null)
			{
				aysSectData.dArea = ehSectData.sectionData.Area / 1000000;
				aysSectData.dIy = ehSectData.sectionData.Iy / 1000000000000;
				aysSectData.dIz = ehSectData.sectionData.Iz / 1000000000000;
				aysSectData.dASy = aysSectData.dArea * 5 / 6;
				aysSectData.dASz = aysSectData.dArea * 5 / 6;
			}

			XMLSelectionOutputFile xmlOutPutFile = null;
			if (InnerExecuteCalulationAndCheck(shInstallPath, shFilePath, xmlInputFile, ref xmlOutPutFile, ref sapData, ref checkManager, true, checkEle))
			{
				bool bPass = true;
				foreach (var xmlElem in xmlOutPutFile.checkElems)
				{
					int elemIndex = (int)xmlElem.iElemNo;
					var checkDatas = xmlElem.CheckDatas;
					int curMapIndex = xmlInputFile.sectMapList[elemIndex];
					// iElemNo is read as the element position; results for elements outside this
					// group and the sized groups are skipped, and the trial fails at the first
					// rejected element.
					if (curMapIndex != iSelIndex && !prevSecIndex.Contains(curMapIndex))
					{
						continue;
					}

					double maxRadio = -1;
					if (!PassCheck(checkDatas, ref maxRadio))
					{
						bPass = false;
						break;
					}
				}
				return bPass;
			}

			return false;
		}

		//判断是否通过稳定性校核
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected static bool PassCheck(List<XMLCheckResult> checkDatas, ref double maxRatio)
		{
			// Only entries whose iCheckType is one of the ten listed codes count. Each counted
			// ratio is the absolute value of ResultValue / LimitValue, or -1 when the limit is
			// 0.001 or less, so that entry cannot raise maxRatio. Example: 150 over 200 and -180
			// over 200 give 0.75 and 0.9, leaving maxRatio 0.9. False is returned only for a
			// counted entry with bValid false; a ratio above 1 shows only in maxRatio.
			bool bPass = true;
			foreach (var fData in checkDatas)
			{
				if ((int)fData.iCheckType == 1
				|| (int)fData.iCheckType == 11
				|| (int)fData.iCheckType == 12
				|| (int)fData.iCheckType == 2
				|| (int)fData.iCheckType == 5
				|| (int)fData.iCheckType == 14
				|| (int)fData.iCheckType == 15
				|| (int)fData.iCheckType == 13
				|| (int)fData.iCheckType == 6
				|| (int)fData.iCheckType == 7)
				{
					double fRadio = -1;
					if (fData.LimitValue > 0.001)
					{
						fRadio = Math.Abs(fData.ResultValue / fData.LimitValue);
					}

					if (!fData.bValid)
					{
						maxRatio = 1.1;//如果截面属性无效，报比率大于1 
						return false;
					}

					if (fRadio > maxRatio)
					{
						maxRatio = fRadio;
					}
				}
			}
			return bPass;
		}

		/// <summary>
		/// Puts one section on every element of the group and into the group's analysis section
		/// with the same scaling as the sizing trials; used to set a group that could not be sized
		/// back to its current specification.
		/// </summary>
		protected static void InitInputSectionData(XMLSelectionInputFile xmlInputFile, int iSelIndex, XmlSectionData ehSectData)
		{
			int curMapIndex = -1;
			foreach (var element in xmlInputFile.calModal.m_calElements)
			{
				curMapIndex = curMapIndex + 1;
				int index = xmlInputFile.sectMapList[curMapIndex];
				if (index == iSelIndex)
				{
					element.CalSteel.SectionData = ehSectData.sectionData;
				}
			}

			//设置Sap2000计算网格截面
			XmlAysSection aysSectData = xmlInputFile.aysInput.AnysSectionDatas[iSelIndex];
			if (aysSectData != null)
			{
				aysSectData.dArea = ehSectData.sectionData.Area / 1000000;
				aysSectData.dIy = ehSectData.sectionData.Iy / 1000000000000;
				aysSectData.dIz = ehSectData.sectionData.Iz / 1000000000000;
				aysSectData.dASy = aysSectData.dArea * 5 / 6;
				aysSectData.dASz = aysSectData.dArea * 5 / 6;
			}
		}

    }
}
