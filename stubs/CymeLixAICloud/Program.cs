// Stand-in for the remote Ellemex AI cloud service: starts the loopback server on the given port
// (default 18080) and serves until Enter is pressed.
using System;

namespace CymeLixAICloud
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
            using (var server = new AICloudServer(port))
            {
                Console.WriteLine("Ellemex AI cloud stand-in at " + server.BaseAddress);
                Console.ReadLine();
            }
        }
    }
}
