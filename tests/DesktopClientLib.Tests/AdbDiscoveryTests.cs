/*
 * Tests USB discovery by giving ADBTool a shell script as its adb. The script appends every
 * argument line to calls.txt and answers the devices command with one online and one offline
 * serial. The logged calls then show exactly which commands ADBTool issued and in what order.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using DesktopClientLib.ADB;
using Xunit;

namespace DesktopClientLib.Tests
{
    /// <summary>
    /// USB discovery through adb: the test hands ADBTool an adb that lists two phones (one offline)
    /// and records the calls it gets.
    /// </summary>
    public class AdbDiscoveryTests
    {
        /// <summary>
        /// With firstForwardError set, the first forward fails with that message on stderr and exit
        /// code 1, and the refused marker file lets every later forward pass. $3 is forward because
        /// -s and the serial come first. chmod makes the script runnable, so these tests need a
        /// Unix shell.
        /// </summary>
        private static string FakeAdb(string dir, string firstForwardError = null)
        {
            string path = Path.Combine(dir, "adb");
            string refused = Path.Combine(dir, "refused");
            File.WriteAllText(path,
                "#!/bin/sh\n" +
                "echo \"$@\" >> \"" + Path.Combine(dir, "calls.txt") + "\"\n" +
                "case \"$1\" in devices) printf 'List of devices attached\\nSER1\\tdevice\\nSER2\\toffline\\n';; esac\n" +
                (firstForwardError == null ? "" :
                    "if [ \"$3\" = forward ] && [ ! -e \"" + refused + "\" ]; then touch \"" + refused + "\"; echo '" + firstForwardError + "' >&2; exit 1; fi\n"));
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            return path;
        }

        [Fact]
        public void OnlineDevicesAreFoundAndTheirPortForwarded()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string adb = FakeAdb(dir);
            ADBTool tool = new ADBTool();

            Assert.Equal(9100, tool.Start(adb, 9100));
            ADBDevice[] devices = tool.GetADBDevices(false).ToArray();
            // Only SER1 comes back because SER2 is offline. Its device port 8080 is forwarded from
            // a local port that ADBTool picks between 9343 and 9843.
            int port = devices[0].ForwardPort(8080, ADBDevice.PROTOCOL_TCP);

            Assert.Equal(new[] { "SER1" }, devices.Select(d => d.GetSerialNumber()).ToArray());
            Assert.InRange(port, 9343, 9843);
            string[] calls = File.ReadAllLines(Path.Combine(dir, "calls.txt"));
            Assert.Equal(new[] { "start-server", "devices", "-s SER1 forward tcp:" + port + " tcp:8080" }, calls);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AForwardThatAdbRefusesIsTriedAgain()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string adb = FakeAdb(dir, "error: cannot bind to socket");
            ADBTool tool = new ADBTool();

            Assert.Equal(9100, tool.Start(adb, 9100));
            int port = tool.GetADBDevices(false).First().ForwardPort(8080, ADBDevice.PROTOCOL_TCP);

            string[] forwards = File.ReadAllLines(Path.Combine(dir, "calls.txt")).Where(c => c.Contains(" forward ")).ToArray();
            // The refused forward is followed by a second one, on the port that ForwardPort
            // returns.
            Assert.Equal(2, forwards.Length);
            Assert.Equal("-s SER1 forward tcp:" + port + " tcp:8080", forwards[1]);
            Directory.Delete(dir, true);
        }
    }
}
