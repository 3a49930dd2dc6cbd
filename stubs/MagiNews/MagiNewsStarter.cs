// Stand-in for the news viewer's starter (the news service and its window can't be had here):
// it keeps the viewer's state and says on the console that the news were offered.
using System;

namespace DalneNex.Connect.Common
{
    public class MagiNewsStarter
    {
        public MagiNewsStarter(string product, string caller, string version)
        {
            Product = product;
            Caller = caller;
            Version = version;
        }

        public string Product { get; }

        public string Caller { get; }

        public string Version { get; }

        public bool IsRunning { get; private set; }

        public void StartMagiNews()
        {
            IsRunning = true;
            Console.WriteLine($"News offered: {Product} for {Caller}, version {Version}");
        }

        public void ShutDownMagiNews()
        {
            IsRunning = false;
        }
    }
}
