using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using BrabeRex;
using CalculateDataConvert;
using QuanoZo;
using Verification;

namespace ZalveZo
{
    /// <summary>
    /// The stress calculation of a support: the frame analysis of its calculation model (001) and
    /// the member checks of the results by the design code's settings (070). The model is in mm,
    /// N and N/mm²; the analysis runs in m, N and N/m².
    /// </summary>
    public partial class StressCalLogic
    {
        public static string SHDefaultDensityConfigFileName() => string.Format("{0}SH_default.dencfg", SHCommonSettings.SHConfigurationsPath);

        public static string SHHistoryLengthConfigFileName() => string.Format("{0}SH_history.lengthcfg", SHCommonSettings.SHConfigurationsPath);

        public static string SHHistoryLoadConfigFileName() => string.Format("{0}SH_history.loadcfg", SHCommonSettings.SHConfigurationsPath);

        /// <summary>
        /// Horizontal when the ends are level, vertical when one is above the other, oblique when
        /// the element lies in a vertical plane along X or Y, otherwise in space (0.1 mm tolerance).
        /// </summary>
        public static ElementDiretion GetElementDirType(Point3D start, Point3D end)
        {
            const double tol = 0.1;
            double dx = Math.Abs(end.X - start.X), dy = Math.Abs(end.Y - start.Y), dz = Math.Abs(end.Z - start.Z);
            if (dz < tol)
                return ElementDiretion.HoriEle;
            if (dx < tol && dy < tol)
                return ElementDiretion.VertiEle;
            if (dx < tol || dy < tol)
                return ElementDiretion.ObliqueEle;
            return ElementDiretion.SpaceEle;
        }

        /// <summary>The element's direction: the unit vector from start to end (zero when they meet).</summary>
        public static Vector3D GetElementDir(Point3D start, Point3D end)
        {
            double dx = end.X - start.X, dy = end.Y - start.Y, dz = end.Z - start.Z;
            double l = Math.Sqrt(dx * dx + dy * dy + dz * dz);
            return l == 0 ? new Vector3D(0, 0, 0) : new Vector3D(dx / l, dy / l, dz / l);
        }

        /// <summary>
        /// Runs the frame analysis of calModel under its loads (load case 1: the dead and live
        /// loads of the services, downwards) with the given material, and fills calResult with the
        /// section forces and displacements of every element. False when the analysis fails.
        /// </summary>
        public static bool CalculateStressSH(CalculationModel calModel, MechanicalProperty material, ref CalculationResult calResult)
        {
            if (calModel == null || calModel.m_calElements.Count == 0)
                return false;
            XMLAysInputData data = ToAnalysisInput(calModel, material);
            var input = new XMLAysInputFile();
            input.CheckConfigs.Add(data);
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            try
            {
                if (!XMLAysInputFile.Serialize(dir + XMLAysInputFile.FileName(), input) || !AnalysisExchange.Execute(dir, dir))
                    return false;
                XMLAysOutputFile output;
                using (var stream = File.OpenRead(dir + XMLAysOutputFile.FileName()))
                    output = (XMLAysOutputFile)new DataContractJsonSerializer(typeof(XMLAysOutputFile)).ReadObject(stream);
                calResult = new CalculationResult();
                foreach (XMLAysElementResult ele in output.ElementDatas)
                {
                    var result = new ElementCalResult();
                    result.SecPosList.AddRange(ele.AysSecPositions);
                    foreach (XMLAysLoadCaseResult lc in ele.AysLoadCaseResults)
                    {
                        result.LoadCaseToSecForce[(int)lc.iLoadCaseNo] = lc.AysSectForceResults
                            .Select(f => new SectionForce { dFx = f.dFx, dFy = f.dFy, dFz = f.dFz, dMx = f.dMx, dMy = f.dMy, dMz = f.dMz }).ToList();
                        result.LoadCaseToSecOffset[(int)lc.iLoadCaseNo] = lc.AysDispResults.Select(d => new Vector3D(d.dUx, d.dUy, d.dUz)).ToList();
                    }
                    calResult.EleCalResults[(int)ele.iElemNo] = result;
                }
                return true;
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Checks every element of the calculated model by the current design code
        /// (SHCommonSettings.CurrentCheckCode) and the limits of config (an XMLCheckConfig), and
        /// gives each element's check results, keyed by element number.
        /// </summary>
        public static Dictionary<int, XMLElemCheckResult> CheckSHByConfig(CalculationModel calModel, CalculationResult calResult, object config, bool bClcLenCoeffi)
        {
            var checkConfig = config as XMLCheckConfig;
            if (calModel == null || calResult == null || checkConfig == null)
                return null;
            var setting = new XmlCodeSetting
            {
                CheckCode = SHCommonSettings.CurrentCheckCode,
                ManufacturerCode = checkConfig.ManufacturerCode,
                RigidValue = checkConfig.RigidValue,
                SlenderValuePull = checkConfig.SlenderValuePull,
                SlenderValuePush = checkConfig.SlenderValuePush,
                DeflectionValue = checkConfig.DeflectionValue,
                StrengthValueCoeff = checkConfig.StrengthValueCoeff,
                StrengthLimitCoeff = checkConfig.StrengthLimitCoeff,
                NetSectCoeff = checkConfig.NetSectCoeff,
            };
            foreach (XMLWorkingCondition wc in checkConfig.WorkingConditions)
                setting.WorkingConditions.Add(new XMLLoadCase { SHloadFactor = wc.SHloadFactor, EarthloadFactor = wc.EarthloadFactor });
            XmlCalModel model = ToCheckModel(calModel);
            var result = new XMLCalModelResult();
            // the checks number the elements by their place in the lists, from 0
            foreach (var ele in calResult.EleCalResults.OrderBy(e => e.Key))
            {
                var eleResult = new XMLCalElementResult { iElemNo = ele.Key - 1, iSectNum = ele.Value.SecPosList.Count };
                eleResult.CalSecPositions.AddRange(ele.Value.SecPosList);
                foreach (var lc in ele.Value.LoadCaseToSecForce)
                {
                    var lcResult = new XMLCalLoadCaseResult { iLoadCaseNo = lc.Key };
                    lcResult.CalSectForceResults.AddRange(lc.Value.Select(f => new XMLSectionForce { dFx = f.dFx, dFy = f.dFy, dFz = f.dFz, dMx = f.dMx, dMy = f.dMy, dMz = f.dMz }));
                    List<Vector3D> offsets;
                    if (ele.Value.LoadCaseToSecOffset.TryGetValue(lc.Key, out offsets))
                        lcResult.CalDispResults.AddRange(offsets.Select(d => new XMLSectionDisp { dUx = d.X, dUy = d.Y, dUz = d.Z }));
                    eleResult.CalLoadCaseResults.Add(lcResult);
                }
                result.EleCalResults.Add(eleResult);
            }
            var manager = new verfiSHCheckManager(model, result, setting);
            manager.PreInitCheck(bClcLenCoeffi);
            Dictionary<int, verfiSHMemberCheck> memberChecks = manager.CheckByConfig(null);
            if (memberChecks == null)
                return null;
            var checks = new Dictionary<int, XMLElemCheckResult>();
            foreach (var check in memberChecks)
            {
                var elemResult = new XMLElemCheckResult { iElemNo = check.Key + 1 };
                elemResult.CheckDatas.AddRange(check.Value.GetCheckResultList().Values);
                checks.Add(check.Key + 1, elemResult);
            }
            return checks;
        }

        private static XMLAysInputData ToAnalysisInput(CalculationModel calModel, MechanicalProperty material)
        {
            var data = new XMLAysInputData();
            foreach (var node in calModel.m_nodeList)
                data.AnysNodeDatas.Add(new XmlAysNodeBaseData { iNo = node.Key + 1, dX = node.Value.NodePos.X / 1000, dY = node.Value.NodePos.Y / 1000, dZ = node.Value.NodePos.Z / 1000, bSupport = node.Value.bFix });
            data.AnysMaterialDatas.Add(new XmlAysMaterial { iNo = 1, dE = material.ElasticityModulus * 1e6, dG = material.ShearModulus * 1e6 });
            data.AnysLoadCaseDatas.Add(new XmlAysLoadCase { iNo = 1 });
            foreach (var ele in calModel.m_calElements)
            {
                SectionProperty sect = ele.Value.BusiEle.SteelData.SymbolData.SectionData;
                data.AnysSectionDatas.Add(new XmlAysSection { iNo = ele.Key, dArea = sect.Area * 1e-6, dIy = sect.Iy * 1e-12, dIz = sect.Iz * 1e-12, dJ = (sect.Iy + sect.Iz) * 1e-12 });
                var aysEle = new XmlAysElementBaseData
                {
                    iNo = ele.Key, iStartPtNo = ele.Value.StartNode + 1, iEndPtNo = ele.Value.EndNode + 1, iSectNo = ele.Key, iMatNo = 1,
                    AysLoadIndexList = new List<long>(),
                };
                Point3D start = calModel.m_nodeList[ele.Value.StartNode].NodePos;
                foreach (int k in ele.Value.LoadIndexs)
                {
                    MEPLoad load = calModel.m_mepLoadList[k];
                    double dead = 0, live = 0;
                    string unit = null;
                    load.GetLoadValue(MepLoadType.MepLoadType_SL, ref dead, ref unit);
                    load.GetLoadValue(MepLoadType.MepLoadType_CL, ref live, ref unit);
                    double pos = Math.Sqrt(Math.Pow(load.LoadPos.X - start.X, 2) + Math.Pow(load.LoadPos.Y - start.Y, 2) + Math.Pow(load.LoadPos.Z - start.Z, 2)) / 1000;
                    aysEle.AysLoadIndexList.Add(data.AnysElementLoadDatas.Count);
                    data.AnysElementLoadDatas.Add(new XmlAysLoadElement { iNo = data.AnysElementLoadDatas.Count + 1, iLoadCaseNo = 1, bConcentrate = true, dForce = dead + live, dStartPos = pos, dDirLoadZ = -1 });
                }
                data.AnysElementDatas.Add(aysEle);
            }
            return data;
        }

        private static XmlCalModel ToCheckModel(CalculationModel calModel)
        {
            var model = new XmlCalModel();
            var nodes = calModel.m_nodeList.ToDictionary(n => n.Key, n => new XmlCalNode { iNodeNo = n.Key, dX = n.Value.NodePos.X, dY = n.Value.NodePos.Y, dZ = n.Value.NodePos.Z, bFix = n.Value.bFix });
            model.m_nodeList = nodes.Values.ToList();
            foreach (var ele in calModel.m_calElements)
            {
                SHSteel steel = ele.Value.BusiEle.SteelData;
                SectionProperty s = steel.SymbolData.SectionData;
                MechanicalProperty m = steel.SymbolData.MechanicalData;
                model.m_calElements.Add(new XmlCalModelElement
                {
                    iElemNo = ele.Key - 1, StartNode = ele.Value.StartNode, EndNode = ele.Value.EndNode,
                    StartNodeData = nodes[ele.Value.StartNode], EndNodeData = nodes[ele.Value.EndNode],
                    ux = ele.Value.ux, uy = ele.Value.uy, StartRigidValue = ele.Value.StartRigidValue, EndRigidValue = ele.Value.EndRigidValue,
                    CalSteel = new XMLCalSteel
                    {
                        Code = steel.FamilyData.Code, Specification = steel.SymbolData.Specification,
                        MechanicalData = new XMLMechanicalProperty { ElasticityModulus = m.ElasticityModulus, ShearModulus = m.ShearModulus, YieldStrength = m.YieldStrength, TensionStrength = m.TensionStrength, ShearStrength = m.ShearStrength, AllowableAxisStress = m.AllowableAxisStress, AllowableShearStress = m.AllowableShearStress, AllowableBendMoment = m.AllowableBendMoment },
                        SectionData = new XmlSectionProperty { Area = s.Area, Iy = s.Iy, Iz = s.Iz, SH = s.SH, SW = s.SW, Tw = s.Tw, Tf = s.Tf, W1y = s.W1y, W2y = s.W2y, W1z = s.W1z, W2z = s.W2z, Ry = s.Ry, Rz = s.Rz, Sy = s.Sy, Sz = s.Sz, CToL = s.CToL, CToB = s.CToB },
                    },
                });
            }
            return model;
        }
    }
}
