using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// One parameter of an element, which may be missing.
    /// </summary>
    public class CParameter
    {
        public CParameter(Parameter parameter)
        {
            ApiParameter = parameter;
        }

        public Parameter ApiParameter { get; private set; }

        public bool paramExists => ApiParameter != null;

        public bool hasValue => ApiParameter != null && ApiParameter.HasValue;

        /// <summary>
        /// Sets the value from its display text; false when the parameter is missing or read-only.
        /// </summary>
        public bool setValueString(string value)
        {
            if (ApiParameter == null || ApiParameter.IsReadOnly || value == null)
            {
                return false;
            }
            return ApiParameter.StorageType == StorageType.String ? ApiParameter.Set(value) : ApiParameter.SetValueString(value);
        }
    }
}
