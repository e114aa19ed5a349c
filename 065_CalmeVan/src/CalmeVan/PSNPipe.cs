using System;
using System.IO.Pipes;
using System.Security.Principal;
using System.Threading;

namespace CalmeVan
{
    /// <summary>
    /// The single-instance pipe. The first copy listens on the pipe; a later copy connects, sends
    /// its command line joined with '|' (StreamString's framing) and ends. Each message is handed
    /// to the receiver split again at '|' (the sender's executable path first), and the pipe is
    /// made again for the next copy. An empty message, such as Abort's wake-up, only recycles the
    /// pipe; after Abort it is not made again.
    /// </summary>
    public class PSNPipe
    {
        private readonly string pipeName;
        private readonly Action<string[]> received;
        private NamedPipeServerStream pipeServer;
        private Thread serverPipe;
        private volatile bool pipeConnected;
        private volatile bool restartPipe = true;

        public PSNPipe(string pipeName, Action<string[]> received)
        {
            this.pipeName = pipeName;
            this.received = received;
        }

        /// <summary>
        /// Starts listening. False when the pipe can't be made, e.g. another copy already listens.
        /// </summary>
        public bool Start()
        {
            try
            {
                // One server instance: making a second one with the same name throws.
                pipeServer = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return false;
            }

            serverPipe = new Thread(ServerThread) { Name = "pipeServer", IsBackground = true };
            serverPipe.Start();
            return true;
        }

        /// <summary>
        /// Stops listening: WaitForConnection has no timeout, so this connects with an empty
        /// message after clearing restartPipe. Skipped while a real client is connected.
        /// </summary>
        public void Abort()
        {
            restartPipe = false;
            if (pipeConnected)
                return;

            try
            {
                using (var clientStream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation))
                {
                    clientStream.Connect(500);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        private void ServerThread()
        {
            string message = "";
            try
            {
                pipeConnected = false;
                pipeServer.WaitForConnection();
                pipeConnected = true;
                message = new StreamString(pipeServer).ReadString();
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            finally
            {
                pipeServer.Dispose();
                pipeServer = null;
                pipeConnected = false;
            }

            if (!string.IsNullOrEmpty(message))
            {
                try
                {
                    received(message.Split('|'));
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }

            if (restartPipe)
            {
                Start();
            }
        }

        /// <summary>
        /// A later copy's side: sends its command line to the copy listening on the pipe. False
        /// when no copy listens within the timeout (milliseconds).
        /// </summary>
        public static bool TrySend(string pipeName, string[] commandLine, int timeout)
        {
            try
            {
                using (var pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation))
                {
                    pipeClient.Connect(timeout);
                    return new StreamString(pipeClient).WriteString(string.Join("|", commandLine)) > 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
