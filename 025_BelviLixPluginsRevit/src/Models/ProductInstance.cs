using System;
using System.Collections.Generic;

namespace BelviLix.Plugins.Models
{
    /// <summary>A placed product: the model element id and the product data it carries.</summary>
    public class ProductInstance
    {
    }
}
