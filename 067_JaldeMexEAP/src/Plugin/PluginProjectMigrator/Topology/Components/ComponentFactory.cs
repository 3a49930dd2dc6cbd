using JaldeMex.EAP.Common;
using System;
using System.Linq;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components
{
    /// <summary>
    /// Singleton that hands out a component object for a drawing version and block type, with one
    /// lazily built factory per version.
    /// </summary>
    public class ComponentFactory
    {
        /// <summary>
        /// The one three
        /// </summary>
        private Lazy<GenericFactory<NetBlockNameEnumerator, OneThree.PPMComponentOneThree>> oneThree = new Lazy<GenericFactory<NetBlockNameEnumerator, OneThree.PPMComponentOneThree>>();

        /// <summary>
        /// The one four
        /// </summary>
        private Lazy<GenericFactory<NetBlockNameEnumerator, OneFour.PPMComponentOneFour>> oneFour = new Lazy<GenericFactory<NetBlockNameEnumerator, OneFour.PPMComponentOneFour>>();

        /// <summary>
        /// The one five
        /// </summary>
        private Lazy<GenericFactory<NetBlockNameEnumerator, OneFive.PPMComponentOneFive>> oneFive = new Lazy<GenericFactory<NetBlockNameEnumerator, OneFive.PPMComponentOneFive>>();

        /// <summary>
        /// The one six
        /// </summary>
        private Lazy<GenericFactory<NetBlockNameEnumerator, OneSix.PPMComponentOneSix>> oneSix = new Lazy<GenericFactory<NetBlockNameEnumerator, OneSix.PPMComponentOneSix>>();

        /// <summary>
        /// The current
        /// </summary>
        private Lazy<GenericFactory<NetBlockNameEnumerator, Current.PPMComponentCurrent>> current = new Lazy<GenericFactory<NetBlockNameEnumerator, Current.PPMComponentCurrent>>();

        /// <summary>
        /// Prevents a default instance of the <see cref="ComponentFactory"/> class from being created.
        /// </summary>
        private ComponentFactory() { }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static ComponentFactory Instance
        {
            get
            {
                // Private constructor plus a shared singleton means every caller uses the same set
                // of factories.
                return ThreadSafeSingleton<ComponentFactory>.Instance;
            }
        }

        /// <summary>
        /// Creates the specified version.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="block">The block.</param>
        public PPMComponentBase Create(PPMVersionEnum version, NetBlockNameEnumerator block)
        {
            // Stays null for a version not in the switch, so callers get null instead of an
            // exception.
            PPMComponentBase instance = null;

            switch (version)
            {
                case PPMVersionEnum.OneThree:
                    // Each Lazy builds its factory on first use, so only the versions actually
                    // migrated pay the setup cost.
                    instance = oneThree.Value.Create(block);
                    break;
                case PPMVersionEnum.OneFour:
                    instance = oneFour.Value.Create(block);
                    break;
                case PPMVersionEnum.OneFive:
                    instance = oneFive.Value.Create(block);
                    break;
                case PPMVersionEnum.OneSix:
                    instance = oneSix.Value.Create(block);
                    break;
                case PPMVersionEnum.Current:
                    instance = current.Value.Create(block);
                    break;
                default:
                    break;
            }

            return instance;
        }

    }
}
