// Stand-in for the cloud account service: runs the AccountServer until Enter is pressed.
using System;

namespace AccountService
{
    public static class Program
    {
        /// <summary>AccountService.exe &lt;prefix, e.g. http://127.0.0.1:35508/&gt; &lt;users file&gt;</summary>
        public static void Main(string[] args)
        {
            using (var server = new AccountServer(args[0], args[1]))
            {
                server.Start();
                Console.WriteLine("Account service stand-in on " + args[0] + "; Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
