using System.Collections.Generic;

namespace BelviLix.Plugins.Models.Spaces
{
    /// <summary>A level and the spaces on it.</summary>
    public class Floor
    {
        public long Id { get; set; }
    
        public string Name { get; set; }
    
        public List<Space> SpaceList { get; set; } = new List<Space>();
    }
}
