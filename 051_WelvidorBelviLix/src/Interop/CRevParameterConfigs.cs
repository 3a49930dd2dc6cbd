// BelviLix element and calculation layer (Welvidor.BelviLix): the parameter merge configurations of a project, as read from
// their XML configuration file.
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix
{
    public class CRevParameterConfigs : CRevSerializeXmlBase
    {
        public List<CRevParameterConfig> configurations { get; set; } = new List<CRevParameterConfig>();

        public CRevParameterConfig configById(string id) => configurations.FirstOrDefault(c => c.id == id);

        /// <summary>Whether everything read from the file is there: a list of configurations, each with its lists and no empty entry.</summary>
        public static bool checkConfigFormat(CRevParameterConfigs confs, string configFile)
        {
            if (confs?.configurations == null)
                return false;
            foreach (var conf in confs.configurations)
            {
                if (conf == null || conf.targets == null || conf.items == null || conf.targets.Any(t => t == null) || conf.items.Any(i => i == null))
                {
                    MTrace.WriteLine(MTrace.Error, "Bad merge configuration in " + configFile);
                    return false;
                }
            }
            return true;
        }
    }
}
