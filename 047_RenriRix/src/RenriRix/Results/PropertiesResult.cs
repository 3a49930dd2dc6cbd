using RenriRix.Interfaces;

namespace RenriRix.Results
{
    /// <summary>
    /// Wrapper for the dynamic result values returned by <see cref="IDalneNex"/>
    /// in <see cref="ILocalClientController"/>
    /// </summary>
    public class PropertiesResult : IPropertiesResult
    {
        /// <summary>
        /// Only the success flag is carried. The dynamic values are not held on this type.
        /// </summary>
        public bool Success { get; set; }
    }
}
