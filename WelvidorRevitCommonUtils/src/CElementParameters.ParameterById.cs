using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Parameters by the add-in's numeric parameter id: the add-in's shared parameters carry their
    /// id at the end of their name (e.g. BelviLixPartNumber_2507).
    /// </summary>
    public partial class CElementParameters
    {
        public bool tryGetValue<T>(int id, ref T value) => TryReadInto(parameterById(id), null, ref value);

        public bool setValue<T>(int id, T value) => Write(parameterById(id), value, null);

        public bool resetValue(int id) => Reset(parameterById(id));

        private Parameter parameterById(int id)
        {
            string suffix = "_" + id;
            return element?.Parameters.Cast<Parameter>().FirstOrDefault(p => p.Definition.Name.EndsWith(suffix));
        }
    }
}
