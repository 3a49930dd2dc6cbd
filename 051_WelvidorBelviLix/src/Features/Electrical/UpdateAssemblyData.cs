/*
 * Writes summary parameters on an assembly instance from its member elements. The system type of
 * each member's primary electrical connector picks two target shared parameters, one for object
 * ids and one for circuit ids. The member's eMcMepIdentityMark and eMcElectricalCircuitId values
 * are gathered under those two targets. Each list is then de-duplicated, sorted with
 * NaturalStringOrderComparer, joined with newlines and written to the assembly. Members of unknown
 * type and empty values add nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.Features.Electrical
{
    public static class UpdateAssemblyData
    {
        public static void UpdateElement(AssemblyInstance elem)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // A null assembly is traced and rejected with ArgumentException before any work is
                // done.
                if (elem == null)
                {
                    MTrace.WriteLine(MTrace.Note, "elem is null.");
                    throw new ArgumentException("elem is null");
                }

                var assyInst = new CRevAssemblyInstance(elem);

                MTrace.WriteLine(MTrace.Note, "elem: {0}", ElemId.GetValueOrNull(elem.Id));

                MTrace.WriteLine(MTrace.Note, "Getting parameter values...");
                // Holds the fourteen target parameters, two for each connector type; only these
                // keys are ever written, and each one is written even if its list stays empty.
                var paramValues = new Dictionary<CSharedParamId, List<string>>()
        {
          {CSharedParamId.eMcElecConnGroupObjectId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupCommunicationObjectId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupDataObjectId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupFireAlarmObjectId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupNurseCallObjectId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupSecurityObjectId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupTelephoneObjectId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupCircuitId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupCommunicationCircuitId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupDataCircuitId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupFireAlarmCircuitId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupNurseCallCircuitId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupSecurityCircuitId, new List<string>()},
          {CSharedParamId.eMcElecConnGroupTelephoneCircuitId, new List<string>()}
        };

                // This query is lazy and runs in the foreach below. Each member gives two pairs: a
                // power device with mark "L1" and circuit "3" gives (eMcElecConnGroupObjectId,
                // "L1") and (eMcElecConnGroupCircuitId, "3").
                var assyValues = assyInst.elements
                  .Select(e => new {Elem = e, ConnType = GetConnectorType(e)}) // (elem, connector type)
                  .SelectMany(// Resolve the object id and circuit id parameters
                    e =>
                        new[]
                          {
                            new
                            {
                              // For Unknown types the mapping falls back to eMcMepIdentityMark or
                              // eMcElectricalCircuitId; neither is a key in paramValues, so the
                              // Where clause drops them.
                              ParamId = GetObjectIdType(e.ConnType),
                              ParamValue = GetElementParameter(e.Elem, CSharedParamId.eMcMepIdentityMark)
                            },
                            new
                            {
                              ParamId = GetCircuitIdType(e.ConnType),
                              ParamValue = GetElementParameter(e.Elem, CSharedParamId.eMcElectricalCircuitId)
                            }
                          })
                  .Where(p => !String.IsNullOrEmpty(p.ParamValue) && paramValues.ContainsKey(p.ParamId));

                // Put the parameter values into the list for each parameter id
                foreach (var v in assyValues)
                    paramValues[v.ParamId].Add(v.ParamValue);

                MTrace.WriteLine(MTrace.Note, "Setting parameter values...");
                var comparer = new NaturalStringOrderComparer();
                // Every key is written, so a type with no members gets an empty string in place of
                // what the parameter held before.
                foreach (var p in paramValues)
                {
                    MTrace.WriteLine(MTrace.Note, "Param: {0}, Values: {1}", p.Key, p.Value?.Count);
                    // Duplicates collapse first: circuit ids "3", "3" and "12" give two values,
                    // which are ordered by the comparer and joined with Environment.NewLine.
                    CElementParameters.setValue(elem,
                      p.Key,
                      String.Join(Environment.NewLine, p.Value.Distinct().OrderBy(s => s, comparer)));
                }

                MTrace.WriteLine(MTrace.Note, "Complete.");
            }
        }

        /// <summary>
        /// Classifies a member by the system type of its first primary electrical connector; a
        /// member with no primary connector is Unknown.
        /// </summary>
        private static EConnectorType GetConnectorType(Element elem)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                if (elem == null)
                {
                    MTrace.WriteLine(MTrace.Error, "elem is null.");
                    throw new ArgumentException("elem is null");
                }

                MTrace.WriteLine("Elem: (cat: {0}, id: {1})",
                  ElemId.GetCategoryValueOrNull(elem.Category?.Id),
                  ElemId.GetValueOrNull(elem.Id));

                var element = new CRevElement(elem);
                // A member with no electrical connectors gets an empty set, so the loop below runs
                // zero times.
                var elConnectorSet = element.electricalConnectors ?? new CRevConnectorSet();

                MTrace.WriteLine(MTrace.Note, "Conns: {0}", elConnectorSet.size);

                CRevConnector primaryConnector = null;
                // Stops at the first primary connector found; any later ones are ignored.
                foreach(CRevConnector con in elConnectorSet)
                {
                    if( con != null && con.isPrimary() )
                    {
                        primaryConnector = con;
                        break;
                    }
                }

                if (primaryConnector == null)
                {
                    MTrace.WriteLine(MTrace.Note, "No primary connector.");
                    return EConnectorType.Unknown;
                }

                var sysType = primaryConnector.connector.ElectricalSystemType;
                MTrace.WriteLine(MTrace.Note, "SysType: {0}", sysType);

                EConnectorType connType;
                switch (sysType)
                {
                    // Electrical
                    case ElectricalSystemType.PowerBalanced:
                    // All three power system types map to Electrical, so balanced and unbalanced
                    // circuits share the same target parameters.
                    case ElectricalSystemType.PowerCircuit:
                    case ElectricalSystemType.PowerUnBalanced:
                        connType = EConnectorType.Electrical;
                        break;
                    // Communication
                    case ElectricalSystemType.Communication:
                        connType = EConnectorType.Communication;
                        break;
                    // Data
                    case ElectricalSystemType.Data:
                        connType = EConnectorType.Data;
                        break;
                    // Fire alarm
                    case ElectricalSystemType.FireAlarm:
                        connType = EConnectorType.FireAlarm;
                        break;
                    // Nurse call
                    case ElectricalSystemType.NurseCall:
                        connType = EConnectorType.NurseCall;
                        break;
                    // Security
                    case ElectricalSystemType.Security:
                        connType = EConnectorType.Security;
                        break;
                    // Telephone
                    case ElectricalSystemType.Telephone:
                        connType = EConnectorType.Telephone;
                        break;
                    // Any other system type becomes Unknown, and UpdateElement later drops its
                    // values.
                    default:
                        connType = EConnectorType.Unknown;
                        break;
                }

                MTrace.WriteLine(MTrace.Note, "ConnType: {0}", connType);
                MTrace.WriteLine(MTrace.Note, "Complete.");
                return connType;
            }
        }

        /// <summary>
        /// Reads a shared parameter as text and turns a failed read or a null value into an empty
        /// string, so it never returns null; the Where in UpdateElement then discards empty
        /// results.
        /// </summary>
        private static string GetElementParameter(Element elem, CSharedParamId paramId)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                if (elem == null)
                {
                    MTrace.WriteLine(MTrace.Error, "elem is null.");
                    throw new ArgumentException("elem is null");
                }

                MTrace.WriteLine("Elem: (cat: {0}, id: {1}), Param: {2}",
                  ElemId.GetCategoryValueOrNull(elem.Category?.Id),
                  ElemId.GetValueOrNull(elem.Id),
                  paramId);

                string paramValue = null;
                if (!CElementParameters.tryGetValue(elem, paramId, ref paramValue) || paramValue == null)
                    paramValue = String.Empty;

                MTrace.WriteLine(MTrace.Note, "Value: {0}", paramValue);
                return paramValue;
            }
        }

        /// <summary>
        /// Maps a connector type to the assembly parameter that collects object ids; Unknown gets
        /// eMcMepIdentityMark, which UpdateElement filters out.
        /// </summary>
        private static CSharedParamId GetObjectIdType(EConnectorType connType)
        {
            switch (connType)
            {
                case EConnectorType.Electrical:
                    return CSharedParamId.eMcElecConnGroupObjectId;
                case EConnectorType.Communication:
                    return CSharedParamId.eMcElecConnGroupCommunicationObjectId;
                case EConnectorType.Data:
                    return CSharedParamId.eMcElecConnGroupDataObjectId;
                case EConnectorType.FireAlarm:
                    return CSharedParamId.eMcElecConnGroupFireAlarmObjectId;
                case EConnectorType.NurseCall:
                    return CSharedParamId.eMcElecConnGroupNurseCallObjectId;
                case EConnectorType.Security:
                    return CSharedParamId.eMcElecConnGroupSecurityObjectId;
                case EConnectorType.Telephone:
                    return CSharedParamId.eMcElecConnGroupTelephoneObjectId;
                default:
                    return CSharedParamId.eMcMepIdentityMark;
            }
        }

        /// <summary>
        /// Maps a connector type to the assembly parameter that collects circuit ids; Unknown gets
        /// eMcElectricalCircuitId, which UpdateElement also filters out.
        /// </summary>
        private static CSharedParamId GetCircuitIdType(EConnectorType connType)
        {
            switch (connType)
            {
                case EConnectorType.Electrical:
                    return CSharedParamId.eMcElecConnGroupCircuitId;
                case EConnectorType.Communication:
                    return CSharedParamId.eMcElecConnGroupCommunicationCircuitId;
                case EConnectorType.Data:
                    return CSharedParamId.eMcElecConnGroupDataCircuitId;
                case EConnectorType.FireAlarm:
                    return CSharedParamId.eMcElecConnGroupFireAlarmCircuitId;
                case EConnectorType.NurseCall:
                    return CSharedParamId.eMcElecConnGroupNurseCallCircuitId;
                case EConnectorType.Security:
                    return CSharedParamId.eMcElecConnGroupSecurityCircuitId;
                case EConnectorType.Telephone:
                    return CSharedParamId.eMcElecConnGroupTelephoneCircuitId;
                default:
                    return CSharedParamId.eMcElectricalCircuitId;
            }
        }
    }
}
