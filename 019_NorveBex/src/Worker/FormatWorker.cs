/*
 * Runs a drive job on a pool thread as a fixed sequence of optional phases, each skipped once
 * IsCanceled is set. Phase changes go to the stat reporter and to Progress unthrottled, while
 * progress within a phase is throttled. Byte counts and times gathered while copying and verifying
 * feed the speed figures and the final averages. Any exception ends in the catch block of Execute.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NorveBex.Model;
using NorveBex.Util;
using USBDriveEngine;

namespace NorveBex.Worker
{
    /// <summary>
    /// Runs the job for one drive: secure delete, format, copy (a folder, the files of an ISO or a
    /// disc image), verify against the source checksums and eject, reporting each phase and the
    /// progress. A failure is reported as the Failed phase and thrown as FormatFailedException.
    /// </summary>
    public class FormatWorker
    {
        /// <summary>
        /// One 1 MiB buffer serves every file that CopyFolder copies.
        /// </summary>
        private const int BufferSize = 1024 * 1024;

        /// <summary>Reports closer together than this are dropped, except phase changes.</summary>
        private static readonly TimeSpan ReportInterval = TimeSpan.FromMilliseconds(200);

        private readonly USBOption _option;

        /// <summary>
        /// MinValue makes the first throttled report always pass.
        /// </summary>
        private DateTime _lastReport = DateTime.MinValue;

        /// <summary>
        /// Running totals for the speed averages. They are never reset, so one worker should run
        /// one job.
        /// </summary>
        private long _written;
        private TimeSpan _writeTime;
        private long _read;
        private TimeSpan _readTime;

        public FormatWorker(USBOption option)
        {
            _option = option ?? throw new ArgumentNullException(nameof(option));
        }

        /// <summary>Stops the job at the next block; a stopped job reports no end phase.</summary>
        public bool IsCanceled { get; set; }

        public Task ExecuteAsync()
        {
            // Execute runs on a pool thread; a FormatFailedException reaches the caller through
            // the returned task.
            return Task.Run(() => Execute());
        }

        private void Execute()
        {
            // The copy target is the drive every phase works on, secure delete and format
            // included.
            var target = _option.CopyOption.Target;
            try
            {
                EnterPhase(WorkerPhase.Started);

                if (_option.SecureDeleteOption.SecureDelete && !IsCanceled)
                {
                    EnterPhase(WorkerPhase.SecureDelete);
                    // SevenPasses gives 7 passes, ThreePasses gives 3, and any other algorithm
                    // gives 1.
                    int passes = _option.SecureDeleteOption.Algorithm == SecureDeleteAlgorithm.SevenPasses ? 7
                        : _option.SecureDeleteOption.Algorithm == SecureDeleteAlgorithm.ThreePasses ? 3 : 1;
                    DriveEngine.SecureDelete(target, passes, percentage =>
                    {
                        Report(new FormatProgress { WorkPhase = WorkerPhase.SecureDelete, Progress = percentage }, false);
                        // The callback answers false once the job has been canceled.
                        return !IsCanceled;
                    });
                }

                if (_option.FormatOption.Format && !IsCanceled)
                {
                    EnterPhase(WorkerPhase.Format);
                    // The file system is passed as its enum name, such as FAT32, and the quick
                    // flag is the inverse of FullFormat.
                    DriveEngine.Format(target, _option.FormatOption.FileSystem.ToString(), _option.FormatOption.VolumeLabel, !_option.FormatOption.FullFormat);
                }

                if (_option.CopyOption.Copy && !IsCanceled)
                {
                    EnterPhase(WorkerPhase.Copy);
                    Copy(_option.CopyOption.Source, target);
                }

                if (_option.VerifyOption.Verify && !IsCanceled)
                {
                    EnterPhase(WorkerPhase.Verify);
                    Verify();
                }

                if (_option.EjectOption.Eject && !IsCanceled)
                {
                    // Unlike the other phases, Eject is reported after its work is done.
                    DriveEngine.Eject(target);
                    EnterPhase(WorkerPhase.Eject);
                }

                if (!IsCanceled)
                {
                    StatReport(WorkerPhase.Finished);
                    // The averages are null when no bytes were written or read.
                    Report(new FormatProgress
                    {
                        WorkPhase = WorkerPhase.Finished,
                        Progress = 100,
                        AverageWriteSpeed = Average(_written, _writeTime),
                        AverageReadSpeed = Average(_read, _readTime),
                    }, true);
                }
            }
            catch (Exception e)
            {
                // Any exception, including one thrown by a progress handler, reports Failed and is
                // rethrown wrapped together with the options.
                StatReport(WorkerPhase.Failed);
                Report(new FormatProgress { WorkPhase = WorkerPhase.Failed }, true);
                throw new FormatFailedException("Job failed on " + target, e, _option);
            }
        }

        /// <summary>
        /// A folder is copied as it is, empty folders included; an ISO has been extracted by the ISO
        /// dialog into %TEMP%\USBCopy_ISO, whose files are copied; any other file is a disc image,
        /// which the engine writes to the drive.
        /// </summary>
        private void Copy(string source, string target)
        {
            // The folder test comes first, so a folder whose name ends in .iso is copied as a
            // folder.
            if (Directory.Exists(source))
            {
                CopyFolder(source, target);
            }
            else if (string.Equals(Path.GetExtension(source), ".iso", StringComparison.OrdinalIgnoreCase))
            {
                // TEMP is used when set, otherwise the system temp path.
                CopyFolder(Path.Combine(Environment.GetEnvironmentVariable("TEMP") ?? Path.GetTempPath(), "USBCopy_ISO"), target);
            }
            else
            {
                var watch = Stopwatch.StartNew();
                long total = new FileInfo(source).Length;
                // The engine's count is treated as a running total: reports of 4 MiB and then 10
                // MiB add 4 MiB and then 6 MiB to the written total.
                long last = 0;
                DriveEngine.WriteImage(source, target, written =>
                {
                    AddWritten(written - last, watch);
                    last = written;
                    ReportCopy(written, total);
                    return !IsCanceled;
                });
            }
        }

        private void CopyFolder(string source, string target)
        {
            var root = new DirectoryInfo(source);
            string sourcePath = root.FullName;
            // The total comes from the options, not from the files; when it is 0 the copy reports
            // no percentage.
            long total = _option.CopyOption.TotalSize;
            long copied = 0;
            var buffer = new byte[BufferSize];
            // ToList finishes the listing before any file is written, so files created by the copy
            // cannot join it.
            foreach (var file in FileUtil.RecursiveGetFiles(root, sourcePath, target, true).ToList())
            {
                var targetFile = TargetPathOf(file.FullName, sourcePath, target);
                // Creates any missing folders on the path and leaves existing ones as they are.
                Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
                using (var input = file.OpenRead())
                using (var output = new FileStream(targetFile, FileMode.Create, FileAccess.Write))
                {
                    int count;
                    var watch = Stopwatch.StartNew();
                    while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (IsCanceled)
                        {
                            // Cancelling leaves the current file partly written and skips setting
                            // its attributes.
                            return;
                        }
                        output.Write(buffer, 0, count);
                        copied += count;
                        AddWritten(count, watch);
                        ReportCopy(copied, total);
                    }
                }
                // Attributes are set after the stream closes, so a read-only source file does not
                // block writing its own copy.
                File.SetAttributes(targetFile, file.Attributes);
            }
        }

        /// <summary>
        /// Hashes each copied file the way its source was hashed and compares the two.
        /// </summary>
        private void Verify()
        {
            // With no hashes the loop does nothing, and the final report says the check passed.
            var hashes = _option.VerifyOption.Hash ?? new Dictionary<FileInfo, string>();
            string sourcePath = new DirectoryInfo(_option.VerifyOption.Source).FullName;
            long total = _option.VerifyOption.TotalSize;
            long verified = 0;
            bool passed = true;
            var checkSums = new Dictionary<FileInfo, string>();
            foreach (var pair in hashes)
            {
                if (IsCanceled)
                {
                    return;
                }
                var targetFile = new FileInfo(TargetPathOf(pair.Key.FullName, sourcePath, _option.VerifyOption.Target));
                var watch = Stopwatch.StartNew();
                // A missing target file gets an empty hash, which always fails the check.
                string hash = targetFile.Exists ? HashUtil.GetHashValue(targetFile) : string.Empty;
                if (targetFile.Exists)
                {
                    // Files larger than HashUtil.memorySize count as two buffers of reading rather
                    // than their full length.
                    long length = targetFile.Length > HashUtil.memorySize ? 2L * HashUtil.bufferSize : targetFile.Length;
                    _read += length;
                    _readTime += watch.Elapsed;
                    _option.VerifyOption.SpeedBucket?.Fill(length);
                    // Progress advances by the source file's length, and only for files that exist
                    // on the target.
                    verified += pair.Key.Length;
                    checkSums.Add(targetFile, hash);
                }
                // Hashes are compared without regard to case, and one mismatch makes the whole
                // result false.
                passed &= hash.Length > 0 && string.Equals(hash, pair.Value, StringComparison.OrdinalIgnoreCase);
                Report(new FormatProgress
                {
                    WorkPhase = WorkerPhase.Verify,
                    Progress = total > 0 ? Math.Min(100, verified * 100.0 / total) : 100,
                    ReadSpeed = Average(_read, _readTime),
                }, false);
            }
            Report(new FormatProgress
            {
                WorkPhase = WorkerPhase.Verify,
                Progress = 100,
                CheckSum = checkSums,
                VerifyResult = passed,
            }, true);
        }

        private static string TargetPathOf(string sourceFile, string sourcePath, string target)
        {
            var relative = sourceFile.Substring(sourcePath.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return Path.Combine(target, relative);
        }

        private void AddWritten(long count, Stopwatch watch)
        {
            _written += count;
            // Adds the time since the last restart; restarting makes the next call time only its
            // own block.
            _writeTime += watch.Elapsed;
            watch.Restart();
            _option.CopyOption.SpeedBucket?.Fill(count);
        }

        private void ReportCopy(long copied, long total)
        {
            Report(new FormatProgress
            {
                WorkPhase = WorkerPhase.Copy,
                Progress = total > 0 ? Math.Min(100, copied * 100.0 / total) : (double?)null,
                WriteSpeed = Average(_written, _writeTime),
            }, false);
        }

        private static double? Average(long bytes, TimeSpan time)
        {
            if (bytes == 0)
            {
                return null;
            }
            // Bytes per second, with the time floored at 1 ms so a tiny time cannot divide by
            // zero: 10 MiB over 2 s gives 5,242,880.
            return bytes / Math.Max(time.TotalSeconds, 0.001);
        }

        private void EnterPhase(WorkerPhase phase)
        {
            StatReport(phase);
            // Started reports 0 percent; other phases report no percentage until their work does.
            Report(new FormatProgress { WorkPhase = phase, Progress = phase == WorkerPhase.Started ? 0 : (double?)null }, true);
        }

        private void StatReport(WorkerPhase phase)
        {
            // Stat reports bypass the throttle and name the drive from FormatOption.
            _option.StatReporter?.Report(new StatReport
            {
                Phase = phase,
                TimeStamp = DateTimeOffset.Now,
                DriveLabel = _option.FormatOption.DriveInfo?.Name,
            });
        }

        private void Report(FormatProgress progress, bool always)
        {
            var now = DateTime.UtcNow;
            // Throttled reports are dropped, not queued: with one sent at 0 ms and others tried at
            // 50 ms and 250 ms, only the 0 and 250 ms reports go out.
            if (always || now - _lastReport >= ReportInterval)
            {
                _lastReport = now;
                _option.Progress?.Report(progress);
            }
        }
    }
}
