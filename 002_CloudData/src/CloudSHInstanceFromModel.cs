using System.Collections.Generic;
using BrabeRex;

namespace CloudData
{
    public partial class CloudSHInstance
    {
        /// <summary>
        /// A serialisable copy of a support instance: its family, type and instance properties as Cloud*
        /// copies, and its int-keyed MEP and part maps with string keys (parts copied the same way).
        /// </summary>
        public CloudSHInstance(SHInstance instance) : this()
        {
            m_oSHFamily = new CloudSHFamilyProperty(instance.FamilyData);
            m_oSHSymbol = new CloudSHSymbolProperty(instance.SymbolData);
            m_oSHInstance = new CloudSHInstanceProperty(instance.InstanceData);
            m_strInstanceId = instance.InstanceID;
            m_InstanceLinkId = instance.InstanceLinkId;
            m_oInstancePlacement = instance.InstancePlacement;
            m_strRootSHID = instance.RootSHID;
            m_strAntiSeisParentSHID = instance.AntiSeisParentSHID;
            m_strListHostSHIdsOfNestSH = instance.HostSHIdsOfNestSH;
            m_oShRootInstallInfoList = instance.ShRootInstallInfoList;
            m_oAvHorAngleList = new List<int>(instance.AvHorAngleList);
            foreach (KeyValuePair<int, MEPModelData> pair in instance.MEPPipeNoList)
            {
                m_MEPPipeNoList.Add(pair.Key.ToString(), pair.Value);
            }
            foreach (KeyValuePair<int, SHInstance> pair in instance.PartToSHInstanceList)
            {
                m_oPartToSHInstanceList.Add(pair.Key.ToString(), new CloudSHInstance(pair.Value));
            }
        }

        /// <summary>
        /// Instance parameters, then type parameters (a type value wins over an instance value of the same name).
        /// </summary>
        public Dictionary<string, double> GetAllParameters()
        {
            Dictionary<string, double> allParams = new Dictionary<string, double>(m_oSHInstance.InstanceParameters);
            foreach (KeyValuePair<string, double> typeParam in m_oSHSymbol.TypeParameters)
            {
                allParams[typeParam.Key] = typeParam.Value;
            }
            return allParams;
        }
    }
}
