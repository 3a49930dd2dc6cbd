/*
 * Interceptor contract that takes the next call as a delegate and returns an object.
 */
namespace JaldeMex.SRP.Integration.SPIM.AOP
{
    using System;

    internal interface IMethodInterceptor
    {
        object InvokeMethod(Func<object> invokeNext);
    }
}
