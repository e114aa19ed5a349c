// Stand-in for the cloud backup service: starts the loopback server on the given port (default 18092) with the
// accounts given as email:password, and serves until Enter is pressed.
using System;
using System.Linq;

namespace BackItUpCloud
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18092;
            using (var server = new CloudServer(port))
            {
                foreach (string account in args.Skip(1))
                {
                    int colon = account.IndexOf(':');
                    server.CreateAccount(account.Substring(0, colon), account.Substring(colon + 1));
                }

                Console.WriteLine("Cloud backup stand-in at " + server.BaseAddress);
                Console.ReadLine();
            }
        }
    }
}
