// BelviLix element and calculation layer (Welvidor.BelviLix): the value a merge configuration's piece takes for an element:
// its fixed text, or the value of the source parameter on the element, else on its type.
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Features.Common;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix
{
    public class CRevConfigItemMultiValue
    {
        private readonly CRevElement m_element;

        private readonly CRevParameterConfigItem m_item;

        public CRevConfigItemMultiValue(CRevElement element, CRevParameterConfigItem item)
        {
            m_element = element;
            m_item = item;
        }

        /// <summary>Why the last getValue failed.</summary>
        public MergeMessageCodes lastError { get; private set; }

        /// <summary>The piece's text for the element; false (with lastError) when the source parameter isn't found.</summary>
        public bool getValue(ref string value)
        {
            if (string.IsNullOrEmpty(m_item.sourceId))
            {
                value = m_item.text ?? string.Empty;
                return true;
            }
            Element element = m_element.element;
            Parameter parameter = find(element) ?? find(element.Document?.GetElement(element.GetTypeId()));
            if (parameter == null)
            {
                lastError = MergeMessageCodes.unknown_source_parameter;
                return false;
            }
            value = (parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString()) ?? string.Empty;
            return true;
        }

        private Parameter find(Element element) => element?.GetOrderedParameters().FirstOrDefault(p => p.Identifier().IdentifierString == m_item.sourceId);
    }
}
