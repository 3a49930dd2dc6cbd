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
    
        /// <summary>
        /// A new shunt unit starts from its primary circuit: the model's heating and cooling systems, split into
        /// supply and return, are offered and the supply and return system picked. The unit is then dimensioned
        /// by the shunt web application (webApp), which the code base does not hold; nothing in it takes that
        /// application's answer or places a shunt unit.
        /// </summary>
        public virtual void CommandInsert(int webApp = 1)
        {
            var supplySystems = new List<BelviLixProjectSystem>();
            var returnSystems = new List<BelviLixProjectSystem>();
            GetHeatingAndCoolingSystems(ref supplySystems, ref returnSystems);
            PrimarySystemSelection(supplySystems, returnSystems);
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
