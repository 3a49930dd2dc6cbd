/*
 * A named list type for ProvisionForVoid items, adding no members.
 */
using System.Collections.Generic;

namespace BelviLix.Plugins.Models.Provision
{
    public class ProvisionForVoids : List<ProvisionForVoid>
    {
    }
}
