/*
 * Starts the AirLink server and keeps the process alive until console input arrives.
 */
using System;

namespace AirLinkService
{
    class Program
    {
        static void Main(string[] args)
        {
            System.Console.WriteLine("/----- start AirLinkService -------/");
            AirLinkService.Instance.Start();
            System.Console.Read();
        }
    }
}
