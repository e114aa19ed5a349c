/*
 * Checks the single-instance handover over a named pipe in both directions through StreamString. A
 * frame is a two-byte big-endian length followed by the UTF-16 bytes of the text. Each pipe test
 * reads on a server task and writes from a client, with a unique pipe name per test so runs don't
 * collide. A five-second race against Task.Delay turns a hung read into a failure instead of a
 * stuck run.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using SelleVan;
using Xunit;

namespace SelleVan.Tests
{
    /// <summary>
    /// The single-instance hand-over: a second start sends its command line over the named pipe
    /// (App.TryConnectExistedNV) and the running instance reads it (MainWindow's pipe thread), both
    /// through StreamString's framing.
    /// </summary>
    public class InstanceHandoffTests
    {
        [Fact]
        public async Task CommandLineCrossesThePipe()
        {
            string pipeName = "SelleVanTest-" + Guid.NewGuid().ToString("N");
            string commandLine = string.Join("|", new[] { "SelleVan.exe", "-icf", "C:\\Videos\\Ferien 2024.nvp" });

            using (var server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1))
            {
                Task<string> received = Task.Run(() =>
                {
                    server.WaitForConnection();
                    return new StreamString(server).ReadString();
                });

                using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
                {
                    client.Connect(3000);
                    // WriteString returns the bytes written: two per UTF-16 character plus the
                    // two-byte header.
                    Assert.Equal(commandLine.Length * 2 + 2, new StreamString(client).WriteString(commandLine));
                }

                // WhenAny returns the read task only when it finished within five seconds.
                Assert.Same(received, await Task.WhenAny(received, Task.Delay(5000)));
                Assert.Equal(commandLine, await received);
            }
        }

        [Fact]
        public async Task ACommandLineThatArrivesInTwoPiecesIsReadWhole()
        {
            string pipeName = "SelleVanTest-" + Guid.NewGuid().ToString("N");
            string commandLine = string.Join("|", new[] { "SelleVan.exe", "-icf", "C:\\Videos\\Ferien 2024.nvp" });
            byte[] text = new System.Text.UnicodeEncoding().GetBytes(commandLine);

            using (var server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1))
            {
                Task<string> received = Task.Run(() =>
                {
                    server.WaitForConnection();
                    return new StreamString(server).ReadString();
                });

                using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
                {
                    client.Connect(3000);
                    // The header is written by hand, high byte first. The body is then sent as 10
                    // bytes and the rest after a 500 ms pause, so ReadString must keep reading
                    // until the announced length has arrived.
                    client.Write(new[] { (byte)(text.Length / 256), (byte)(text.Length & 255) }, 0, 2);
                    client.Write(text, 0, 10);
                    client.Flush();
                    await Task.Delay(500);
                    client.Write(text, 10, text.Length - 10);
                    client.Flush();

                    Assert.Same(received, await Task.WhenAny(received, Task.Delay(5000)));
                    Assert.Equal(commandLine, await received);
                }
            }
        }

        [Fact]
        public void FramingEdges()
        {
            // Longer than the two-byte length can hold: cut to 65535 bytes on the wire.
            var stream = new MemoryStream();
            string longText = new string('x', 40000);
            new StreamString(stream).WriteString(longText);
            Assert.Equal(2 + 65535, stream.Length);
            Assert.Equal(0xFF, stream.ToArray()[0]);
            Assert.Equal(0xFF, stream.ToArray()[1]);

            // A closed or empty pipe reads as "" (the server then restarts its pipe).
            Assert.Equal(string.Empty, new StreamString(new MemoryStream()).ReadString());
        }
    }
}
