namespace Welvidor.BelviLix.Electrical.Ecodial
{
    using System;
    using System.Configuration;
    using System.ServiceModel;
    using System.ServiceModel.Configuration;

    /// <summary>
    /// A channel factory whose client endpoint is read from a configuration file of its own
    /// (the add-in's, beside the assembly) instead of the host program's configuration.
    /// </summary>
    public class CustomClientChannel<T> : ChannelFactory<T>
    {
        private readonly string configurationPath;

        public CustomClientChannel(string endpointConfigurationName, string configurationPath)
            : base(typeof(T))
        {
            this.configurationPath = configurationPath;
            InitializeEndpoint(endpointConfigurationName, null);
        }

        /// <summary>
        /// Takes the address of the named client endpoint from the file; its binding is a basic
        /// HTTP binding.
        /// </summary>
        protected override void ApplyConfiguration(string configurationName)
        {
            var map = new ExeConfigurationFileMap { ExeConfigFilename = configurationPath };
            Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            ServiceModelSectionGroup serviceModel = ServiceModelSectionGroup.GetSectionGroup(configuration);
            if (serviceModel != null)
            {
                foreach (ChannelEndpointElement endpoint in serviceModel.Client.Endpoints)
                {
                    if (endpoint.Name == configurationName)
                    {
                        Endpoint.Address = new EndpointAddress(endpoint.Address);
                        Endpoint.Binding = new BasicHttpBinding();
                        return;
                    }
                }
            }
            throw new InvalidOperationException("No client endpoint " + configurationName + " in " + configurationPath);
        }
    }
}
