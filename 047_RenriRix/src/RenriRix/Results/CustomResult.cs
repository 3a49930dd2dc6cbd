/*
 * Result type that carries only a settable Success flag for ICustomResult callers.
 */
using RenriRix.Interfaces;

namespace RenriRix.Results
{
    /// <summary>
    /// 在<seealso cref="IDalneNex"/>中所<see cref="ILocalClientController"/>返回的原始结果容器
    /// </summary>
    public class CustomResult : ICustomResult
    {
        public bool Success { get; set; }
    }
}
