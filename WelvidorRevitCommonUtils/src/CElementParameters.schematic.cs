namespace Welvidor.RevitCommonUtils
{
    public partial class CElementParameters
    {
        /// <summary>Whether the element has the parameter of the id's name.</summary>
        public bool paramExists(CParamId id) => element?.LookupParameter(id.ToString()) != null;
    }
}
