// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): the warnings a piping or HVAC calculation left on an element, read back.
using System.Globalization;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevWarningElementData
    {
        /// <summary>The element settings' fields the piping and the HVAC calculation leave their warnings in.</summary>
        public const string PipingWarningsStorageName = "MC Piping Calculation Warnings";
        public const string HvacWarningsStorageName = "MC HVAC Calculation Warnings";

        private readonly bool m_isPiping;

        public CRevWarningElementData(Element element, bool isPiping) : this(element)
        {
            m_isPiping = isPiping;
        }

        public Element apiElem => element;

        /// <summary>
        /// Reads the warnings of the element's discipline, one a line as "code|isError|description";
        /// true when it has any.
        /// </summary>
        public bool readWarningData()
        {
            warningsAndErrors.Clear();
            var text = new CRevElementSettings(element).value(m_isPiping ? PipingWarningsStorageName : HvacWarningsStorageName);
            foreach (var line in (text ?? string.Empty).Split('\n'))
            {
                var fields = line.Trim('\r').Split(new[] { '|' }, 3);
                int code;
                if (fields.Length == 3 && int.TryParse(fields[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
                    warningsAndErrors.Add(new CRevWarningItem(code, fields[2], fields[1] == "1"));
            }
            return warningsAndErrors.Count > 0;
        }
    }
}
