// Stand-in for the remote stress calculation service behind TordaRen.ElvoTec: starts
// CalculationServer on this machine until Enter is pressed.
using System;

namespace CalculationServer
{
    public static class Program
    {
        /// <param name="args">The URL prefix to listen on; default http://127.0.0.1:47613/StressCalculation/</param>
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:47613/StressCalculation/";
            using (new CalculationServer(prefix))
            {
                Console.WriteLine("Listening on " + prefix + " (Enter stops)");
                Console.ReadLine();
            }
        }
    }
}
