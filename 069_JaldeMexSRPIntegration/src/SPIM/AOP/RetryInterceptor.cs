/*
 * Retries an intercepted call after refreshing the token whenever the call fails with
 * InvalidTokenException, up to a configured limit; every other exception passes straight through.
 */
using System;
using JaldeMex.SRP.Integration.Core.Contracts;
using JaldeMex.SRP.Integration.SPIM.Contracts;

namespace JaldeMex.SRP.Integration.SPIM.AOP
{
    class RetryInterceptor : IMethodInterceptor
    {
        private readonly ITokenManager _tokenManager;

        public RetryInterceptor(ITokenManager tokenManager)
        {
            _tokenManager = tokenManager;
        }

        public object InvokeMethod(Func<object> invokeNext)
        {
            Int32 retryCount = 0;
            while (true)
            {
                try
                {
                    return invokeNext.Invoke();
                }
                catch (Exception ex)
                {
                    // Only the exact type counts, so a subclass of InvalidTokenException is
                    // rethrown without a retry.
                    if (ex.GetType() != typeof(InvalidTokenException)) throw ex;
                    retryCount++;
                    // With TokenRefreshRetryCount 3, the call runs at most three times and the
                    // token is refreshed twice; a limit of 1 or less rethrows the first failure.
                    if (retryCount >= Convert.ToInt32(BLMSetting.Default.TokenRefreshRetryCount)) throw ex;
                    _tokenManager.RefreshToken();
                }
            }
        }
    }
}
