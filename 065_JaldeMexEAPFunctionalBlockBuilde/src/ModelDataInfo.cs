/*
 * Bundles one model's source, loads, main distribution, further distribution networks, parameters
 * and settings as plain settable properties. The two lists start empty and the single references
 * start null. The setters also accept a null list, so readers of Loads or Networks cannot rely on
 * a non-null value after assignment.
 */
using System.Collections.Generic;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public class ModelDataInfo
    {
        private SourceBunch source = null;
        public SourceBunch Source
        {
            get { return source; }
            set { source = value; }
        }

        private List<LoadBunch> loads = new List<LoadBunch>();
        public List<LoadBunch> Loads
        {
            get { return loads; }
            set { loads = value; }
        }

        /// <summary>
        /// Distribution holds a single bunch while Networks holds any number; the two are
        /// independent fields.
        /// </summary>
        private DistributionBunch distribution = null;
        public DistributionBunch Distribution
        {
            get { return distribution; }
            set { distribution = value; }
        }

        private List<DistributionBunch> networks = new List<DistributionBunch>();
        public List<DistributionBunch> Networks
        {
            get { return networks; }
            set { networks = value; }
        }

        private ProjectParameters parameters = null;
        public ProjectParameters Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        private ProjectSettings settings = null;
        public ProjectSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }       
    }
}
