using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace MiniHub
{
    /// <summary>
    /// The calling application's end of the media browser (MiniHub, MediaBrowser.exe beside this
    /// program): OpenMiniHub starts the browser with the switches its ArgumentProcessor reads
    /// (/ClientApplication, /OutPipeName, /SortingOrder, /SupportedViews) and listens on the named
    /// pipe. The browser (its Communicator) writes a command as its name on one line, one value per
    /// line, then an empty line; "AddKeys" (media library keys) raises <see cref="KeysAdded"/>, the
    /// other commands are not for this end. Both events are raised on the thread that opened the
    /// browser; <see cref="Closed"/> once the browser has exited.
    /// </summary>
    public class MiniHubStub
    {
        private const string AddKeysCommand = "AddKeys";

        private const string MediaBrowserFileName = "MediaBrowser.exe";

        private readonly string applicationToken;

        private Process process;

        public MiniHubStub(string applicationToken)
        {
            this.applicationToken = applicationToken;
            this.Categories = MediaCategories.Picture | MediaCategories.Video | MediaCategories.Music;
        }

        public event EventHandler<KeysAddedEventArgs> KeysAdded;

        public event EventHandler Closed;

        public MediaCategories Categories { get; set; }

        public SortingOrder SortingOrder { get; set; }

        public bool IsMiniHubRunning
        {
            get { return this.process != null && !this.process.HasExited; }
        }

        public void OpenMiniHub()
        {
            var dispatcher = Dispatcher.CurrentDispatcher;
            var pipeName = "MiniHub_" + Guid.NewGuid().ToString("N");
            var pipe = new NamedPipeServerStream(pipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);

            var views = new List<string>();
            if ((this.Categories & MediaCategories.Picture) != 0)
            {
                views.Add("Image");
            }

            if ((this.Categories & MediaCategories.Video) != 0)
            {
                views.Add("Video");
            }

            if ((this.Categories & MediaCategories.Music) != 0)
            {
                views.Add("Music");
            }

            var arguments = string.Format(
                CultureInfo.InvariantCulture,
                "/ClientApplication:{0} /OutPipeName:{1} /SortingOrder:{2} /SupportedViews:{3}",
                this.applicationToken,
                pipeName,
                this.SortingOrder,
                string.Join(",", views));
            try
            {
                this.process = new Process
                {
                    StartInfo = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MediaBrowserFileName), arguments) { UseShellExecute = false },
                    EnableRaisingEvents = true
                };
                this.process.Exited += (sender, e) =>
                {
                    pipe.Dispose();
                    dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => this.OnClosed()));
                };
                this.process.Start();
            }
            catch
            {
                pipe.Dispose();
                this.process = null;
                throw;
            }

            new Thread(() => this.Listen(pipe, dispatcher)) { IsBackground = true, Name = "MiniHub pipe" }.Start();
        }

        /// <summary>
        /// Asks the browser to close its window; <see cref="Closed"/> follows once it has exited.
        /// </summary>
        public void BeginCloseMiniHub()
        {
            if (this.IsMiniHubRunning)
            {
                this.process.CloseMainWindow();
            }
        }

        private void Listen(NamedPipeServerStream pipe, Dispatcher dispatcher)
        {
            try
            {
                pipe.WaitForConnection();
                using (var reader = new StreamReader(pipe))
                {
                    string command;
                    while ((command = reader.ReadLine()) != null)
                    {
                        var values = new List<string>();
                        string value;
                        while (!string.IsNullOrEmpty(value = reader.ReadLine()))
                        {
                            values.Add(value);
                        }

                        if (command == AddKeysCommand)
                        {
                            var keys = values.Select(key => long.Parse(key, CultureInfo.InvariantCulture)).ToList();
                            dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => this.OnKeysAdded(keys)));
                        }
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // The browser exited before it connected.
            }
            catch (IOException ex)
            {
                Trace.TraceWarning("MiniHub pipe: " + ex.Message);
            }
        }

        private void OnKeysAdded(IEnumerable<long> keys)
        {
            var handler = this.KeysAdded;
            if (handler != null)
            {
                handler(this, new KeysAddedEventArgs(keys));
            }
        }

        private void OnClosed()
        {
            var handler = this.Closed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
