using System.Collections.Generic;

namespace BelviLix.Plugins.Models.Shunt
{
    public class Shunt
    {
    }
}
