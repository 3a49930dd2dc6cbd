/*
 * Holds the base URL that derived REST services build their clients on.
 */
namespace JaldeMex.SRP.Integration.REST
{
	public abstract class RestService
	{
		public RestService(string baseUrl)
		{
			this.BaseUrl = baseUrl;
		}

		protected string BaseUrl { get; private set; }
	}
}
