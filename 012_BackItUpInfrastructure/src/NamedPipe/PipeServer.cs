/*
 * Runs a single-instance named-pipe server that answers one request per connection. Listen creates
 * the first server stream and starts an asynchronous wait. Each connection is handled in
 * WaitForConnectionCallBack, which reads the request, gets the reply from MessageParser.Parse,
 * writes it back, closes the stream and starts a new server and wait. Listening therefore
 * continues from one callback to the next. Instance is a lazily created singleton.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using BackItUp.Infrastructure.Interface;
using BackItUp.NLogger;

namespace BackItUp.Infrastructure.NamedPipe
{
    public sealed class PipeServer
    {
        private NamedPipeServerStream _pipeServer;
        private const string _PIPE_NAME = "BackItUp_{8A1CBA58-B7FC-4C20-9E6D-0F16C470E579}";

        /// <summary>
        /// Holds the singleton. Its static constructor stops the runtime from running the field
        /// initializer early, so the PipeServer is built on first use of Instance under the
        /// runtime's thread-safe type initialization.
        /// </summary>
        private class Nested
        {
            static Nested()
            {
            }

            internal static readonly PipeServer instance = new PipeServer();
        }

        public static PipeServer Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        public void Listen()
        {
            try
            {
                // maxNumberOfServerInstances is 1, so no second server with this name can exist
                // while this one is open.
                _pipeServer = new NamedPipeServerStream(_PIPE_NAME, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                _pipeServer.BeginWaitForConnection(new AsyncCallback(WaitForConnectionCallBack), _pipeServer);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("PipeServer Listen Failed", ex);
            }
        }

        private void WaitForConnectionCallBack(IAsyncResult iar)
        {
            try
            {
                NamedPipeServerStream pipeServer = (NamedPipeServerStream)iar.AsyncState;

                // End waiting for the connection
                try
                {
                    pipeServer.EndWaitForConnection(iar);

                    byte[] buffer = new byte[4096];
                    // A request is whatever one Read returns: at most 4096 bytes decoded as UTF-8.
                    // Bytes beyond that are not read.
                    int size = pipeServer.Read(buffer, 0, 4096);
                    var message = Encoding.UTF8.GetString(buffer, 0, size);

                    LogHelper.UILogger.DebugFormat("PipeServer WaitForConnectionCallBack, ReadLine={0}", message + Environment.NewLine);

                    // A parse exception, such as from invalid JSON, lands in the catch below. No
                    // reply is written, but the stream is still closed and listening resumes.
                    var result = MessageParser.Parse(message);

                    LogHelper.UILogger.DebugFormat("PipeServer Write: {0}", result);

                    using (var sw = new StreamWriter(pipeServer))
                    {
                        sw.AutoFlush = true;
                        sw.WriteLine(result);
                    }
                    

                    try
                    {
                        pipeServer.WaitForPipeDrain();
                    }
                    catch(Exception ex)
                    {
                        LogHelper.UILogger.Debug("PipeServer WaitForPipeDrain", ex);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.UILogger.Debug("PipeServer Write Failed", ex);
                }

                // Delays Close by 2 seconds. Since only one instance is allowed, the close must
                // come before the new server below, and clients connecting in between are not
                // served.
                Thread.Sleep(2000);
                try
                {
                    pipeServer.Close();
                }
                catch (Exception ex)
                {
                    LogHelper.UILogger.Debug("PipeServer Close Failed", ex);
                }

                pipeServer = null;
                pipeServer = new NamedPipeServerStream(_PIPE_NAME, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                // Each callback arms the next one. If creating the new server throws, the outer
                // catch logs an Error and listening stops.
                pipeServer.BeginWaitForConnection(new AsyncCallback(WaitForConnectionCallBack), pipeServer);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("PipeServer WaitForConnectionCallBack Failed", ex);
            }
        }

        public void Close()
        {
            if (_pipeServer != null)
                _pipeServer.Close();

            _pipeServer = null;
        }
    }
}
