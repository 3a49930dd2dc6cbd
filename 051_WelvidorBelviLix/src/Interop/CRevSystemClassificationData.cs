// BelviLix element and calculation layer (Welvidor.BelviLix): the system type classification values of an element, carried over to others.
using System.Collections.Generic;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevSystemClassificationData
    {
        private static readonly CSharedParamId[] s_parameters =
        {
            CParamDefs.MCclassification, CParamDefs.MCclass, CParamDefs.MCtype, CParamDefs.MCtypeCode, CParamDefs.MCtypeAbbr,
        };

        private readonly Dictionary<CSharedParamId, string> m_values = new Dictionary<CSharedParamId, string>();

        /// <summary>Reads the classification values the element has.</summary>
        public void getParamValues(CRevElement element)
        {
            m_values.Clear();
            foreach (var id in s_parameters)
            {
                string value = null;
                if (element.Parameters.tryGetValue(id, ref value) && value != null)
                    m_values[id] = value;
            }
        }

        /// <summary>Writes the values read into the element's classification parameters that it has.</summary>
        public void setParamValues(CRevElement element)
        {
            foreach (var pair in m_values)
                if (element.Parameters.paramExists(pair.Key))
                    element.Parameters.setValue(pair.Key, pair.Value);
        }
    }
}
