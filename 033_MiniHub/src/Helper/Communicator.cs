using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;

namespace MiniHub.Helper
{
    /// <summary>
    /// The link to the program that started the browser to pick files (OutPipeName on the
    /// command line): a named pipe on this computer. A command is its name on one line, then one
    /// value per line, then an empty line. Without a pipe name (or when the pipe can't be reached)
    /// there is no OutputWriter and nothing is sent.
    /// </summary>
    public sealed class Communicator
    {
        private const int ConnectTimeout = 3000;

        private static readonly Lazy<Communicator> instance = new Lazy<Communicator>(() => new Communicator(ArgumentProcessor.Instance.OutPipeName));

        private readonly object syncRoot = new object();

        internal Communicator(string pipeName)
        {
            if (string.IsNullOrEmpty(pipeName))
            {
                return;
            }

            try
            {
                var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.Out);
                pipe.Connect(ConnectTimeout);
                OutputWriter = new StreamWriter(pipe) { AutoFlush = true };
            }
            catch (TimeoutException ex)
            {
                Trace.TraceError("Output pipe " + pipeName + " not reached: " + ex.Message);
            }
            catch (IOException ex)
            {
                Trace.TraceError("Output pipe " + pipeName + " not reached: " + ex.Message);
            }
        }

        public static Communicator Instance
        {
            get { return instance.Value; }
        }

        /// <summary>
        /// The writer of the pipe; null when there is no pipe.
        /// </summary>
        public TextWriter OutputWriter { get; private set; }

        /// <summary>
        /// Hands the paths of the picked files on.
        /// </summary>
        public void AddFilesCommand(IEnumerable<string> paths)
        {
            WriteCommand("AddFiles", paths);
        }

        /// <summary>
        /// Hands the library keys of the picked files on (in the order of their paths).
        /// </summary>
        public void AddKeysCommand(IEnumerable<string> keys)
        {
            WriteCommand("AddKeys", keys);
        }

        private void WriteCommand(string name, IEnumerable<string> values)
        {
            var writer = OutputWriter;
            if (writer == null)
            {
                return;
            }

            lock (syncRoot)
            {
                writer.WriteLine(name);
                foreach (var value in values)
                {
                    writer.WriteLine(value);
                }

                writer.WriteLine();
            }
        }
    }
}
