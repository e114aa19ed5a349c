/*
 * Shared setup for the AI tests: one AICloudServer on a loopback port, an environment variable
 * pointing at it, a scratch folder, and a helper that fills files with bytes.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CymeLixAICloud;
using Xunit;

namespace CymeLix.NET.AI.Tests
{
    /// <summary>
    /// Starts the cloud stand-in on a free loopback port and points the AI layer's setting at it.
    /// </summary>
    public sealed class AIServiceFixture : IDisposable
    {
        public AICloudServer Server { get; }
        public string WorkFolder { get; }

        public AIServiceFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Binding to port 0 lets the system pick a free port. The listener is then stopped so
            // the server can bind that number.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = new AICloudServer(port);
            Environment.SetEnvironmentVariable("CYMELIX_AI_BASE_ADDRESS", Server.BaseAddress);
            WorkFolder = Path.Combine(Path.GetTempPath(), "cymelix-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(WorkFolder);
        }

        public string CreateFile(string name, int size)
        {
            var bytes = new byte[size];
            // Seeding with the size makes the content repeatable, so two files of the same size
            // get the same bytes.
            new Random(size).NextBytes(bytes);
            string path = Path.Combine(WorkFolder, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(WorkFolder, true);
        }
    }

    /// <summary>
    /// Classes marked with this collection name share one fixture instance, created before their
    /// first test and disposed after the last.
    /// </summary>
    [CollectionDefinition("AI service")]
    public class AIServiceCollection : ICollectionFixture<AIServiceFixture>
    {
    }
}
