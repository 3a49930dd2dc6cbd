using System.Collections.Generic;

namespace Welvidor.WPFAPI.SimpleServices
{
    /// <summary>
    /// Finds services by name; a name that no one registered gives null.
    /// </summary>
    public class ServiceProvider
    {
        private readonly Dictionary<string, IService> services = new Dictionary<string, IService>();

        public static ServiceProvider Default { get; } = new ServiceProvider();

        public void Register(string name, IService service)
        {
            lock (services)
                services[name] = service;
        }

        public IService GetService(string name)
        {
            lock (services)
                return services.TryGetValue(name, out IService service) ? service : null;
        }
    }
}
