using Verification;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CalculateDataConvert
{
    /// <summary>
    /// The analysis and the check behind Execute, ExecuteCheck and the section selection.
    /// </summary>
    public partial class AnalysisExchange
    {
        /// <summary>
        /// Runs the member checks (and, outside a selection, the joint checks) of the check input
        /// and fills one result per checked element, in model order. Creates the manager when it
        /// is null.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool InnerExecuteCheck(XMLCheckInputFile xmlInputFile, ref XMLCheckOutputFile xmlOutputFile, ref verfiSHCheckManager checkManager, [MarshalAs(UnmanagedType.U1)] bool bSelection, List<int> checkEles)
        {
            if (xmlInputFile == null || xmlInputFile.calModal == null || xmlInputFile.calResult == null || xmlInputFile.calSetting == null)
            {
                return false;
            }

            if (checkManager == null)
            {
                checkManager = new verfiSHCheckManager(xmlInputFile.calModal, xmlInputFile.calResult, xmlInputFile.calSetting);
                checkManager.PreInitCheck(false);
            }

            Dictionary<int, verfiSHMemberCheck> memberChecks = checkManager.CheckByConfig(checkEles);
            if (memberChecks == null)
            {
                return false;
            }

            xmlOutputFile = new XMLCheckOutputFile();
            foreach (XmlCalModelElement element in xmlInputFile.calModal.m_calElements)
            {
                verfiSHMemberCheck memberCheck;
                if (memberChecks.TryGetValue(element.iElemNo, out memberCheck))
                {
                    XMLElemCheckResult elemResult = new XMLElemCheckResult();
                    elemResult.iElemNo = element.iElemNo;
                    elemResult.CheckDatas.AddRange(memberCheck.GetCheckResultList().Values);
                    xmlOutputFile.CheckElems.Add(elemResult);
                }
            }

            if (!bSelection)
            {
                Dictionary<int, SHNodeCheck> nodeChecks = checkManager.CheckNodeByConfig();
                if (nodeChecks == null)
                {
                    return false;
                }

                foreach (SHNodeCheck nodeCheck in nodeChecks.Values)
                {
                    xmlOutputFile.CheckNodes.Add(nodeCheck.GenerateNodeCheckResult());
                }
            }

            return true;
        }

        /// <summary>
        /// Linear static analysis of the 3D frame of the first analysis input: every element is
        /// cut at its stations (quarter points, load points), solved with 6 degrees of freedom a
        /// node (shear deformation from the shear areas), and its section forces (local axes,
        /// tension positive) and global displacements are written per station and load case, in N
        /// and mm.
        /// Supports are fixed; an element end with a joint value of 0.5 to 1 is a hinge.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool InnerExecuteCalulation(string shInstallPath, string shFilePath, XMLAysInputFile xmlInputFile, ref XMLAysOutputFile xmlOutputFile, ref AnalysisSapData sapData)
        {
            if (xmlInputFile == null || xmlInputFile.CheckConfigs == null || xmlInputFile.CheckConfigs.Count == 0)
            {
                return false;
            }

            try
            {
                FrameModel model = new FrameModel(xmlInputFile.CheckConfigs[0]);
                XMLAysOutputFile result = model.Solve();
                if (result == null)
                {
                    return false;
                }

                xmlOutputFile = result;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
