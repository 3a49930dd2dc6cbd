using System;
using System.Collections.Generic;
using System.Linq;
using BrabeRex;

namespace QuanoZo
{
    /// <summary>
    /// The loads the supports carry: each service's mass per metre (its wall, medium and
    /// insulation, by the densities of the material library or of the host's materials) over the
    /// length it spans, at the point where it crosses the support.
    /// </summary>
    public partial class SHGenMepLoad
    {
        /// <summary>The material library (density templates) of the current language, by material type and by id.</summary>
        public void LoadMaterialLibrary()
        {
            m_dicTypeMatrialList = new Dictionary<string, List<XMLMaterial>>();
            m_dicMaterialName = new Dictionary<string, XMLMaterial>();
            List<XMLDenTem> templates = SHDenComfig.GetAllDenTemplates(SHCommonSettings.SHDensitylConfigFileName()) ?? new List<XMLDenTem>();
            var mine = templates.Where(t => XMLDenTem.ConvertToEnum(t.Language) == SHCommonSettings.CurrentLanguage).ToList();
            foreach (XMLDenTem t in mine.Count > 0 ? mine : templates)
            {
                if (t.MaterialType == null)
                    continue;
                if (!m_dicTypeMatrialList.ContainsKey(t.MaterialType))
                    m_dicTypeMatrialList[t.MaterialType] = new List<XMLMaterial>();
                foreach (XMLMaterial m in t.Materials)
                {
                    m_dicTypeMatrialList[t.MaterialType].Add(m);
                    if (m.UniqueID != null)
                        m_dicMaterialName[m.UniqueID] = m;
                }
            }
            m_dicMaterialSetting = new Dictionary<string, XMLDefaDenTem>();
            foreach (XMLDefaDenTem d in SHDefaDenComfig.GetAllDefaDenTemplates(ZalveZo.StressCalLogic.SHDefaultDensityConfigFileName()) ?? new List<XMLDefaDenTem>())
                if (d.DefinedGuid != null)
                    m_dicMaterialSetting[d.DefinedGuid] = d;
        }

        /// <summary>The library's materials of a type (pipe, medium, insulation...); null when it has none.</summary>
        public List<XMLMaterial> GetMaterialList(string materialType)
        {
            List<XMLMaterial> list = null;
            if (m_dicTypeMatrialList != null && materialType != null)
                m_dicTypeMatrialList.TryGetValue(materialType, out list);
            return list;
        }

        /// <summary>
        /// One load per service of each support (read from the host when the support has none):
        /// the dead load (the service's mass over its span,
        /// the history of lengths kept for the support, else the service's own length) and, where
        /// a user value is kept for the service, that mass per metre instead of the computed one.
        /// </summary>
        public List<MEPLoad> GetMepLoads()
        {
            if (m_dicTypeMatrialList == null)
                LoadMaterialLibrary();
            var loads = new List<MEPLoad>();
            var host = AlveVia.SHInteractionManager.GetInstance().SHInteraction;
            List<XMLMepLengthTem> lengths = SHMepLengthComfig.GetAllMepLengthTemplates(ZalveZo.StressCalLogic.SHHistoryLengthConfigFileName()) ?? new List<XMLMepLengthTem>();
            List<XMLMepLoadTem> userLoads = SHMepLoadComfig.GetAllMepLoadTemplates(ZalveZo.StressCalLogic.SHHistoryLoadConfigFileName()) ?? new List<XMLMepLoadTem>();
            foreach (SHInstance sh in m_shList ?? new List<SHInstance>())
            {
                // a support read from the model: its services by layer, from its relations in the host
                if (sh.MEPPipeNoList.Count == 0 && host != null)
                {
                    var meps = new MEPDataList();
                    meps.AddRange((host.getMepDatasBySH(sh) ?? new MEPDataList()).Where(m => m != null));
                    sh.MEPPipeNoList = ZalveZo.SHInstallLogic.GetExistingMEPPipeLayers(sh, meps, null, null, false);
                }
                foreach (MEPModelData mep in sh.MEPPipeNoList.Values)
                {
                    if (mep == null)
                        continue;
                    var unit = new LoadUnitMass
                    {
                        MepType = mep.SystemType,
                        MepMaterial = Material(host == null ? null : (Func<MaterialProperty>)(() => { var p = new MaterialProperty(); return host.GetMEPMaterial(mep, ref p) ? p : null; })),
                        MediumMaterial = Material(host == null ? null : (Func<MaterialProperty>)(() => { var p = new MaterialProperty(); return host.GetMediumMaterial(mep, ref p) ? p : null; })),
                        InsulationMaterial = Material(host == null ? null : (Func<MaterialProperty>)(() => { var p = new MaterialProperty(); return host.GetInsulationMaterial(mep, ref p) ? p : null; })),
                    };
                    unit.UnitMass = UnitMass(mep, unit);
                    XMLMepLoadTem user = userLoads.FirstOrDefault(u => u.MepElementId == mep.Id);
                    unit.UserDefUnitMass = user != null ? user.UserDefineValue : unit.UnitMass;

                    Point3D s = mep.StartPoint, e = mep.EndPoint;
                    Point3D at = ZalveZo.SHEditLogic.GetClosePoint(s, e, sh.InstancePlacement.Location);
                    double span = Math.Sqrt((e.X - s.X) * (e.X - s.X) + (e.Y - s.Y) * (e.Y - s.Y) + (e.Z - s.Z) * (e.Z - s.Z));
                    PipeLineInfo info = lengths.FirstOrDefault(l => l.SHElementId == sh.InstanceID)?.PipeLengthInfos?.FirstOrDefault(p => p.PipeId == mep.Id);
                    var load = new MEPLoad { LoadPos = at, MepModelData = mep, loadUnitMass = unit, LoadRangeLineDir = mep.GetMEPNormal() };
                    if (info != null && info.ValueList.Count > 0)
                    {
                        foreach (XMLPipeLength l in info.ValueList)
                            load.m_loadList[l.Type] = new MEPBasicLoad { LoadMass = unit.UserDefUnitMass * l.Length / 1000, LoadSpace = l.Length, LoadFactor = l.Factor, LoadDir = new Vector3D(0, 0, -1) };
                    }
                    else
                        load.m_loadList[(int)MepLoadType.MepLoadType_SL] = new MEPBasicLoad { LoadMass = unit.UserDefUnitMass * span / 1000, LoadSpace = span, LoadFactor = 1, LoadDir = new Vector3D(0, 0, -1) };
                    loads.Add(load);
                }
            }
            return loads;
        }

        /// <summary>The host's material, with the library's density where the library knows it (by its id, else by its name).</summary>
        private MaterialProperty Material(Func<MaterialProperty> fromHost)
        {
            MaterialProperty p = fromHost?.Invoke();
            XMLMaterial lib = null;
            if (p != null && m_dicMaterialName != null && (p.UniqueID == null || !m_dicMaterialName.TryGetValue(p.UniqueID, out lib)))
                lib = m_dicMaterialName.Values.FirstOrDefault(m => m.Name == p.Name);
            if (lib != null)
                p.Density = lib.Density;
            return p;
        }

        /// <summary>
        /// kg per metre: a pipe's wall ring, the medium inside and the insulation ring around it;
        /// a duct's sheet (its perimeter by its thickness) and insulation. Densities in kg/m³,
        /// sizes in mm.
        /// </summary>
        private static double UnitMass(MEPModelData mep, LoadUnitMass unit)
        {
            double ins = mep.HasInsualthick() ? mep.Insualthickness : 0;
            double dWall = unit.MepMaterial?.Density ?? 0, dMedium = unit.MediumMaterial?.Density ?? 0, dIns = unit.InsulationMaterial?.Density ?? 0;
            var pipe = mep as PipeData;
            if (pipe != null)
            {
                double ro = pipe.OutDiameter / 2, ri = Math.Max(0, ro - pipe.Thickness);
                unit.Parameter1 = pipe.OutDiameter;
                unit.Parameter2 = pipe.Thickness;
                return (Math.PI * (ro * ro - ri * ri) * dWall + Math.PI * ri * ri * dMedium + Math.PI * ((ro + ins) * (ro + ins) - ro * ro) * dIns) * 1e-6;
            }
            var duct = mep as DuctData;
            if (duct != null)
            {
                unit.Parameter1 = duct.Width;
                unit.Parameter2 = duct.Height;
                return (2 * (duct.Width + duct.Height) * duct.Thickness * dWall + 2 * (duct.Width + duct.Height + 2 * ins) * ins * dIns) * 1e-6;
            }
            return 0;
        }
    }
}
