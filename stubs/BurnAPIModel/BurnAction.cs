// Stand-in for the native engine's burn action: checks the disc in the target drive (asking the
// user to insert another one when it is missing, of a type the drive can't write, or too small),
// then writes the compilation's files into the drive's folder, reporting progress by bytes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.BurnAPIModel
{
    public class BurnAction : BurnAPIAction
    {
        private const int BufferSize = 64 * 1024;

        public BurnAction(BurnContext context) : base(context)
        {
        }

        public override ActionType ActionType
        {
            get { return ActionType.Burn; }
        }

        protected override BurnError Perform()
        {
            OpticalDevice device = OnContext(() => Context.TargetDevice);
            ICompilation compilation = OnContext(() => Context.Compilation);
            if (device == null || compilation == null)
            {
                return BurnError.NoMediaInDrive;
            }
            OnContext(() => { Context.CurrentBurnPhase = BurnPhase.Analyzing; Context.BurnProgress = 0.0; return true; });
            Context.ActionRuns(this);

            BurnError mediaState;
            while ((mediaState = CheckMedia(device, compilation)) != BurnError.NoError)
            {
                var info = new BurnContext.WaitForMediaInfo
                {
                    ExpectedMediaTypes = OnContext(() => device.MediaWriteSupport),
                    DetectedMediaType = OnContext(() => device.CurrentDiscInDrive == null ? default(MediaType) : device.CurrentDiscInDrive.MediaType),
                    ReasonForWait = mediaState
                };
                object data = info;
                UserInteractionReturnType answer = OnContext(() =>
                {
                    Context.CurrentSubBurnPhase = SubBurnPhase.WaitingForMedia;
                    return Context.OnUserInteraction(UserInteractionInputType.InsertMedia, ref data);
                });
                if (answer != UserInteractionReturnType.Retry || IsAborted)
                {
                    return answer == UserInteractionReturnType.Cancel || IsAborted ? BurnError.Aborted : mediaState;
                }
            }

            string target = FolderOf(device);
            var files = Expand(compilation.Files).ToList();
            long total = files.Sum(f => new FileInfo(f.Value).Length);
            long written = 0;
            var watch = Stopwatch.StartNew();
            OnContext(() => { Context.CurrentBurnPhase = BurnPhase.Writing; Context.CurrentSubBurnPhase = SubBurnPhase.WritingData; return true; });
            var buffer = new byte[BufferSize];
            foreach (var file in files)
            {
                string destination = Path.Combine(target, file.Key);
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                OnContext(() => { Context.TransferItem = file.Value; return true; });
                using (var input = File.OpenRead(file.Value))
                using (var output = File.Create(destination))
                {
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (IsAborted)
                        {
                            return BurnError.Aborted;
                        }
                        output.Write(buffer, 0, read);
                        written += read;
                        double progress = total == 0 ? 1.0 : (double)written / total;
                        int speed = (int)(written / 1024 / Math.Max(watch.Elapsed.TotalSeconds, 0.001));
                        OnContext(() => { Context.BurnProgress = progress; Context.TransferSpeed = speed; return true; });
                    }
                }
            }

            OnContext(() =>
            {
                device.CurrentDiscInDrive.Capacity.freeCapacity.Bytes -= written;
                Context.BurnProgress = 1.0;
                Context.CurrentBurnPhase = BurnPhase.Finished;
                return true;
            });
            return BurnError.NoError;
        }

        private BurnError CheckMedia(OpticalDevice device, ICompilation compilation)
        {
            return OnContext(() =>
            {
                OpticalMedia disc = device.CurrentDiscInDrive;
                if (disc == null)
                {
                    return BurnError.NoMediaInDrive;
                }
                if (device.MediaWriteSupport == null || !device.MediaWriteSupport.Contains(disc.MediaType))
                {
                    return BurnError.WrongMediaType;
                }
                if (disc.Capacity.freeCapacity.Bytes < compilation.Size)
                {
                    return BurnError.MediaTooSmall;
                }
                return BurnError.NoError;
            });
        }

        /// <summary>
        /// The files to write, each with its path on the disc: a file goes to the root, a folder
        /// keeps its name and its tree.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> Expand(IEnumerable<string> items)
        {
            foreach (var item in items)
            {
                if (Directory.Exists(item))
                {
                    string root = Path.GetDirectoryName(Path.GetFullPath(item).TrimEnd(Path.DirectorySeparatorChar));
                    foreach (var file in Directory.GetFiles(item, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    {
                        yield return new KeyValuePair<string, string>(Path.GetFullPath(file).Substring(root.Length).TrimStart(Path.DirectorySeparatorChar), file);
                    }
                }
                else
                {
                    yield return new KeyValuePair<string, string>(Path.GetFileName(item), item);
                }
            }
        }
    }
}
