// BelviLix element and calculation layer (Welvidor.BelviLix): a command's hold on a discipline's user interface, written from its callers.
// The native core's side of it (syncing the project's data with the user's folder) is not rebuilt: here it only
// counts which disciplines are open, and releases this instance's holds when it is disposed.
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevInitUI : IDisposable
    {
        private static readonly Dictionary<UIDisciplines, int> openCounts = new Dictionary<UIDisciplines, int>();
        private readonly List<UIDisciplines> held = new List<UIDisciplines>();

        /// <summary>The reason the last initUI failed, or null.</summary>
        public CRevResultMessage lastError { get; private set; }

        /// <summary>Opens the discipline's user interface for this instance.</summary>
        public bool initUI(UIDisciplines discipline)
        {
            lastError = null;
            openCounts.TryGetValue(discipline, out var n);
            openCounts[discipline] = n + 1;
            held.Add(discipline);
            return true;
        }

        /// <summary>Releases this instance's hold on the discipline.</summary>
        public void cleanUpUI(UIDisciplines discipline)
        {
            if (!held.Remove(discipline))
                return;
            openCounts[discipline]--;
        }

        public void Dispose()
        {
            foreach (var discipline in held.ToArray())
                cleanUpUI(discipline);
        }
    }
}
