using System.Collections.Generic;
using BelviLix.Plugins.Models.Shunt;
using BelviLix.Plugins.Services;

namespace BelviLix.Plugins.Application.Shunt
{
    /// <summary>Shunt application: the commands on shunt units that the platform selects; dimensioning itself is done by the shunt web application.</summary>
    public abstract class ShuntApplication : BasePluginApplication
    {
        protected ShuntApplication(string pluginName) : base(pluginName)
        {
        }
    
        public ShuntService ShuntService { get; set; }
    
        public virtual void CommandInsert(int webApp = 1)
        {
        }
    
        public virtual void CommandCopy(Models.Shunt.Shunt shunt = null, string userPrompt = null)
        {
        }
    
        public virtual void CommandRecalculate(Shunts shunts = null, int webApp = 1, string userPrompt = null)
        {
        }
    
        public virtual void CommandView(Models.Shunt.Shunt shunt = null, string userPrompt = null)
        {
        }
    
        public abstract void GetHeatingAndCoolingSystems(ref List<BelviLixProjectSystem> supplySystems, ref List<BelviLixProjectSystem> returnSystems);
    
        public abstract List<string> PrimarySystemSelection(List<BelviLixProjectSystem> systems1, List<BelviLixProjectSystem> systems2);
    }
}
