/*
 * Runs FormatWorker jobs against folders that stand in for drives. Each port is built from a
 * USBOption holding secure-delete, format, copy, verify, eject, progress and stats options. The
 * constructor builds a source tree with a text file, a 300000-byte binary, a nested file and an
 * empty folder, and Dispose deletes the whole root. Each Port gathers its worker's progress and
 * stats reports in concurrent queues, since several workers run at once. Tests check the phase
 * sequence, the copied tree, checksum verification, formatting, failure reports, cancellation and
 * the config check run before a cycle.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NorveBex.Model;
using NorveBex.Util;
using NorveBex.Worker;
using Xunit;

namespace NorveBex.Tests
{
    /// <summary>
    /// The job of each port: the worker built from the options as PortViewModel.Start builds them,
    /// run on every drive at once as USBListViewModel.StartCopy runs it. Drives are folders here.
    /// </summary>
    public class FormatWorkerTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own root, so tests never share folders.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "NorveBexTests_" + Guid.NewGuid().ToString("N"));
        private readonly string source;

        public FormatWorkerTests()
        {
            source = Path.Combine(root, "source");
            // Creating docs/deep also creates docs. "empty" holds no files and checks that empty
            // folders are copied.
            Directory.CreateDirectory(Path.Combine(source, "docs", "deep"));
            Directory.CreateDirectory(Path.Combine(source, "empty"));
            File.WriteAllText(Path.Combine(source, "readme.txt"), "top level");
            File.WriteAllBytes(Path.Combine(source, "docs", "data.bin"), Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray());
            File.WriteAllText(Path.Combine(source, "docs", "deep", "note.txt"), "nested");
        }

        public void Dispose()
        {
            try
            {
                // An IOException while deleting is ignored, so cleanup alone never fails a test.
                Directory.Delete(root, true);
            }
            catch (IOException)
            {
            }
        }

        private sealed class Port
        {
            public string Target;
            public FormatWorker Worker;
            /// <summary>
            /// Concurrent queues, because reports may be added from worker threads while another
            /// port's worker is also reporting.
            /// </summary>
            public readonly ConcurrentQueue<FormatProgress> Reports = new ConcurrentQueue<FormatProgress>();
            public readonly ConcurrentQueue<StatReport> Stats = new ConcurrentQueue<StatReport>();

            /// <summary>
            /// Distinct keeps the order in which phases first appear, so repeated reports of one
            /// phase become one entry.
            /// </summary>
            public IEnumerable<WorkerPhase> Phases => Reports.Select(r => r.WorkPhase).Distinct();
        }

        private Port CreatePort(string name, string rootDir, IReadOnlyDictionary<FileInfo, string> hash, bool format = false, Action<Port, FormatProgress> onReport = null)
        {
            var port = new Port { Target = Path.Combine(root, name) };
            Directory.CreateDirectory(port.Target);
            // The drive is the volume root holding the temp folder. The copy and verify options
            // name the port's folder as their target.
            var drive = new DriveInfo(Path.GetPathRoot(port.Target));
            // Total bytes under rootDir, or 0 when it does not exist, so the missing-source test
            // can still build its options.
            long totalSize = Directory.Exists(rootDir) ? FileUtil.RecursiveGetFiles(new DirectoryInfo(rootDir)).Sum(f => f.Length) : 0;
            // Verification is on only when a hash dictionary is passed, and formatting only when
            // format is true.
            var option = new USBOption(
                new SecureDeleteOption(drive, SecureDeleteAlgorithm.OnePass, false, 0),
                new FormatOption("Ellemex USB", drive, format, false, FileSystem.FAT32),
                new CopyOption(rootDir, port.Target, true, totalSize, new SpeedBucket()),
                new VerifyOption(hash, rootDir, port.Target, hash != null, totalSize, new SpeedBucket()),
                new BlockingProgress<FormatProgress>(p =>
                {
                    port.Reports.Enqueue(p);
                    // Every report is queued before onReport runs, so a handler reacting to a
                    // report sees it already recorded.
                    onReport?.Invoke(port, p);
                }),
                new EjectOption(false, drive),
                new BlockingProgress<StatReport>(s => port.Stats.Enqueue(s)));
            port.Worker = new FormatWorker(option);
            return port;
        }

        private static void AssertSameTree(string expected, string actual)
        {
            // Paths are cut to the part after the root and sorted, so the two trees compare file
            // by file whatever the enumeration order. Only files are compared, not folders.
            var expectedFiles = Directory.GetFiles(expected, "*", SearchOption.AllDirectories).Select(f => f.Substring(expected.Length)).OrderBy(f => f).ToList();
            var actualFiles = Directory.GetFiles(actual, "*", SearchOption.AllDirectories).Select(f => f.Substring(actual.Length)).OrderBy(f => f).ToList();
            Assert.Equal(expectedFiles, actualFiles);
            foreach (var file in expectedFiles)
            {
                Assert.Equal(File.ReadAllBytes(expected + file), File.ReadAllBytes(actual + file));
            }
        }

        [Fact]
        public async Task CopiesTheFolderToEveryDriveAndVerifiesIt()
        {
            // As ConfigViewModel.CalculateHash caches them before the copy.
            var hash = HashUtil.CalculateSha256Dictionary(new DirectoryInfo(source));
            var ports = new[] { CreatePort("usb1", source, hash), CreatePort("usb2", source, hash) };

            // Both workers run at once, as a cycle starts every port together.
            await Task.WhenAll(ports.Select(p => p.Worker.ExecuteAsync()));

            foreach (var port in ports)
            {
                AssertSameTree(source, port.Target);
                Assert.True(Directory.Exists(Path.Combine(port.Target, "empty")));
                // There is no Format phase, since format defaults to false.
                Assert.Equal(new[] { WorkerPhase.Started, WorkerPhase.Copy, WorkerPhase.Verify, WorkerPhase.Finished }, port.Phases.ToArray());
                var verified = port.Reports.Last(r => r.VerifyResult != null);
                Assert.True(verified.VerifyResult);
                // One checksum each for readme.txt, data.bin and note.txt. The empty folder adds
                // none.
                Assert.Equal(3, verified.CheckSum.Count);
                Assert.All(verified.CheckSum, pair => Assert.Equal(HashUtil.GetHashValue(pair.Key), pair.Value));
                var finished = port.Reports.Last();
                // The last report shows 100 percent and carries an average write speed.
                Assert.Equal(100, finished.Progress);
                Assert.NotNull(finished.AverageWriteSpeed);
                // The stats the cycle logs per drive, keyed by the drive's name.
                var stats = new TimeStats();
                foreach (var stat in port.Stats)
                {
                    stats.UpdateReport(stat);
                }
                // TimeStats gathers the stats reports, and its text mentions the Finished phase.
                Assert.Contains("Finished", stats.ToString());
            }
        }

        [Fact]
        public async Task ReportsAFailedCheckWhenTheCopyDiffersFromTheHashedSource()
        {
            var hash = HashUtil.CalculateSha256Dictionary(new DirectoryInfo(source));
            // The cached checksums no longer match the source that gets copied.
            File.WriteAllText(Path.Combine(source, "docs", "deep", "note.txt"), "changed");
            var port = CreatePort("usb1", source, hash);

            await port.Worker.ExecuteAsync();

            // A failed check shows as VerifyResult false, yet the job still ends in Finished
            // rather than Failed.
            Assert.False(port.Reports.Last(r => r.VerifyResult != null).VerifyResult);
            Assert.Equal(WorkerPhase.Finished, port.Reports.Last().WorkPhase);
        }

        [Fact]
        public async Task FormatsTheDriveBeforeCopying()
        {
            // format is true and there is no hash, so Format comes before Copy and no Verify phase
            // follows.
            var port = CreatePort("usb1", source, null, format: true);
            // The old file and folder must be gone after formatting, leaving exactly the source
            // tree.
            File.WriteAllText(Path.Combine(port.Target, "old.txt"), "old");
            Directory.CreateDirectory(Path.Combine(port.Target, "oldfolder"));

            await port.Worker.ExecuteAsync();

            AssertSameTree(source, port.Target);
            Assert.False(Directory.Exists(Path.Combine(port.Target, "oldfolder")));
            Assert.Equal(new[] { WorkerPhase.Started, WorkerPhase.Format, WorkerPhase.Copy, WorkerPhase.Finished }, port.Phases.ToArray());
        }

        [Fact]
        public async Task AMissingSourceFailsWithTheDriveNamed()
        {
            var port = CreatePort("usb1", Path.Combine(root, "gone"), null);

            // The failure comes out of ExecuteAsync as FormatFailedException. Its user text starts
            // with the drive root, and its full text includes the USBOption.
            var exception = await Assert.ThrowsAsync<FormatFailedException>(() => port.Worker.ExecuteAsync());

            Assert.StartsWith(Path.GetPathRoot(port.Target), exception.UserFriendlyString());
            Assert.Contains("USBOption:", exception.ToString());
            // The last progress report and the last stats report both record Failed.
            Assert.Equal(WorkerPhase.Failed, port.Reports.Last().WorkPhase);
            Assert.Equal(WorkerPhase.Failed, port.Stats.Last().Phase);
        }

        [Fact]
        public async Task ACanceledJobStopsWithoutFinishing()
        {
            var hash = HashUtil.CalculateSha256Dictionary(new DirectoryInfo(source));
            // IsCanceled is set from inside the worker's progress callback as soon as a Copy
            // report arrives.
            var port = CreatePort("usb1", source, hash, onReport: (p, report) =>
            {
                if (report.WorkPhase == WorkerPhase.Copy)
                {
                    p.Worker.IsCanceled = true;
                }
            });

            await port.Worker.ExecuteAsync();

            Assert.DoesNotContain(WorkerPhase.Verify, port.Phases.ToArray());
            Assert.DoesNotContain(WorkerPhase.Finished, port.Phases.ToArray());
            // Fewer than the source's 3 files reached the target, so the copy stopped early.
            Assert.True(Directory.GetFiles(port.Target, "*", SearchOption.AllDirectories).Length < 3);
        }

        [Fact]
        public void TheCheckBeforeTheCycleRefusesASourceMovedAfterItWasPicked()
        {
            // As USBListViewModel.StartCopy checks the config before any port starts; the view
            // model is made without its constructor, which reads and saves the user's settings.
            var config = (NorveBex.ViewModel.ConfigViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(NorveBex.ViewModel.ConfigViewModel));
            config.VolumeLable = "Ellemex USB";
            config.IsSelectISO = true;
            // RootDir names an ISO under root that was never created, so Santialize returns false.
            config.RootDir = Path.Combine(root, "moved.iso");

            Assert.False(config.Santialize());
        }
    }
}
