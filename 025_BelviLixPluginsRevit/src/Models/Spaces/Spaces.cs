/*
 * A named list type for Space items, adding no members.
 */
using System.Collections.Generic;

namespace BelviLix.Plugins.Models.Spaces
{
    public class Spaces : List<Space>
    {
    }
}
