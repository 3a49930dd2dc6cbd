// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public interface IGenericFactory<TKey, TValue>
    {
        TValue Get(TKey key);
    }
}
