// Stand-in for the BurnAPI COM library: writes a compilation to the recorder's disc folder on its
// own thread, reporting progress by bytes written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace BurnAPILib
{
    internal class BurnProgress : IBurnProgress
    {
        private readonly Thread _thread;
        private readonly StringBuilder _log = new StringBuilder();
        private readonly object _lock = new object();
        private volatile bool _abort;
        private long _total;
        private long _written;
        private bool _finished;
        private BurnAPILib_BurnError _error = BurnAPILib_BurnError.BURNAPILIB_NOERROR;

        internal BurnProgress(OpticalDevice device, INode root, string volumeName, bool simulate)
        {
            _total = DVDVideoCompilation.Files(root).Sum(f => f.Size);
            _thread = new Thread(() => Write(device, root, volumeName, simulate)) { IsBackground = true };
            _thread.Start();
        }

        private void Write(OpticalDevice device, INode root, string volumeName, bool simulate)
        {
            Log("Burn started: volume '" + volumeName + "', " + _total + " bytes, " + device.GetProductName() + " at " + device.WriteSpeed + " KB/s");
            try
            {
                if (root != null && root.IsFolder)
                {
                    foreach (var child in root.Children)
                    {
                        Copy(child, device.DiscFolder, simulate);
                    }
                }
                else if (root != null)
                {
                    Copy(root, device.DiscFolder, simulate);
                }
                if (_abort)
                {
                    _error = BurnAPILib_BurnError.BURNAPILIB_USER_ABORT;
                }
            }
            catch (Exception e)
            {
                _error = BurnAPILib_BurnError.BURNAPILIB_WRITE_ERROR;
                Log("Write error: " + e.Message);
            }
            Log("Burn ended: " + _error);
            lock (_lock)
            {
                _finished = true;
            }
        }

        private void Copy(INode node, string targetFolder, bool simulate)
        {
            if (_abort)
            {
                return;
            }
            var target = Path.Combine(targetFolder, node.Name);
            if (node.IsFolder)
            {
                if (!simulate)
                {
                    Directory.CreateDirectory(target);
                }
                foreach (var child in node.Children)
                {
                    Copy(child, target, simulate);
                }
                return;
            }
            Log("Writing " + target);
            if (!simulate)
            {
                Directory.CreateDirectory(targetFolder);
            }
            var buffer = new byte[1 << 16];
            using (var input = File.OpenRead(node.SourcePath))
            using (var output = simulate ? Stream.Null : File.Create(target))
            {
                int read;
                while (!_abort && (read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    Interlocked.Add(ref _written, read);
                }
            }
        }

        private void Log(string line)
        {
            lock (_log)
            {
                _log.AppendLine(DateTime.Now.ToString("s") + " " + line);
            }
        }

        public double GetCurrentBurnPhase(out BurnAPILib_BurnPhase phase)
        {
            lock (_lock)
            {
                phase = _finished ? BurnAPILib_BurnPhase.BURNAPILIB_PHASE_FINISHED : BurnAPILib_BurnPhase.BURNAPILIB_PHASE_BURNING;
            }
            return _total == 0 ? 1.0 : (double)Interlocked.Read(ref _written) / _total;
        }

        public bool WaitForThreadEnd(uint milliseconds)
        {
            return _thread.Join((int)Math.Min(milliseconds, int.MaxValue));
        }

        public BurnAPILib_BurnError GetFinalError()
        {
            return _error;
        }

        public void Abort()
        {
            _abort = true;
        }

        public string GetLog()
        {
            lock (_log)
            {
                return _log.ToString();
            }
        }
    }
}
