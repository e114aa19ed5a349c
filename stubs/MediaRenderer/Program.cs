// Stand-in for a UPnP media renderer: answers searches on 127.0.0.1 at the given SSDP port (default 19000) under the
// given name, and serves until Enter is pressed.
using System;

namespace MediaRenderer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 19000;
            using (var renderer = new RendererServer(port, args.Length > 1 ? args[1] : "Renderer"))
            {
                Console.WriteLine("Media renderer stand-in: search address 127.0.0.1:" + port + ", description " + renderer.DescriptionAddress);
                Console.ReadLine();
            }
        }
    }
}
