/*
 * Adds a URL to browse and the allowed hosts to the common arguments.
 */
using System.Collections.Generic;
using MagiQpdSrv;

namespace RenriRix.Interfaces
{
    public interface IDalneNexCustomBrowseArgs : IDalneNexCommonArgs
    {
        string Url { get; }

        IEnumerable<string> ValidHosts { get; }
    }
}
