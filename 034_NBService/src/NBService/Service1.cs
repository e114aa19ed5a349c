/*
 * Provides the service's process-wide logger and a single shared wrapper around the file transfer
 * service. ServiceLogImpl writes every enabled message to System.Diagnostics.Trace, prefixed with
 * the process id, the managed thread id and the local time. FileServiceAdapter creates one
 * FileTransferService on the first successful Start, starts and closes it, and hands out its
 * connection details. It returns defaults when no service exists.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;
using System.Threading;
using System.Configuration.Install;
using System.Diagnostics;
using AirLinkService;
using BackItUp.LiveUpdate;
using NBWcfRestLib;
using NBWcfRestLib.Files;

namespace NBService
{
    internal class ServiceLogImpl : IServiceLog
    {
        /// <summary>
        /// The instance lives in the nested class, so it is built on the first read of
        /// DefaultLogger.
        /// </summary>
        public static IServiceLog DefaultLogger { get { return Nested.instance; } }
        public ServiceLogImpl() { }

        /// <summary>
        /// Adds only the first level of InnerException; deeper inner exceptions are left out.
        /// </summary>
        private string GetExceptionFormat(object message, Exception ex)
        {
            var sb = new StringBuilder();
            sb.Append(message);
            if (ex != null)
            {
                sb.Append(", Exception.Message:");
                sb.Append(ex.Message);
                sb.Append("\n==Exception.StackTrace:\n");
                sb.Append(ex.StackTrace);
                if (ex.InnerException != null)
                {
                    sb.Append("\n==InnerException.Message:");
                    sb.Append(ex.InnerException.Message);
                    sb.Append("\n==InnerException.StackTrace:\n");
                    sb.Append(ex.InnerException.StackTrace);
                }
            }
            return sb.ToString();
        }

        public bool IsEnabled { get { return true; } }


        public void Debug(object message)
        {
            // Null messages are dropped without output.
            if (IsEnabled && message != null)
            {
                OutputLog(message.ToString());
            }
        }

        public void Debug(object message, Exception exception)
        {
            if (IsEnabled && message != null)
            {
                string log = GetExceptionFormat(message, exception);
                OutputLog(log);
            }
        }

        /// <summary>
        /// No null check here, so a null format makes string.Format throw.
        /// </summary>
        public void DebugFormat(string format, params object[] args)
        {
            if (IsEnabled)
            {
                string log = string.Format(format, args);
                OutputLog(log);
            }
        }

        private void OutputLog(string msg)
        {
            // Produces, for example, "[NBService] [1234] [7] [<local time>] text".
            System.Diagnostics.Trace.WriteLine(string.Format("[NBService] [{0}] [{1}] [{2}] {3}", Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId, DateTime.Now.ToString(), msg));
        }

        private class Nested
        {
            internal static readonly IServiceLog instance = new ServiceLogImpl();
        }
    }

    class FileServiceAdapter
    {
        /// <summary>
        /// Eager singleton; the private constructor stops other instances from being made.
        /// </summary>
        private static readonly FileServiceAdapter instance = new FileServiceAdapter();

        private FileTransferService FileService;

        private int ListeningPort;

        private FileServiceAdapter() { }

        public static FileServiceAdapter Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Returns false instead of throwing. The port is stored each time, but an existing
        /// FileService keeps the port it was built with.
        /// </summary>
        public bool Start(int port)
        {
            bool succ = false;
            try
            {
                ListeningPort = port;
                if (FileService == null)
                {
                    FileService = new FileTransferService(ListeningPort);
                }
                FileService.Start();

                succ = true;
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
                // Discards the failed service, so the next Start builds a new one with that call's
                // port.
                FileService = null;
            }
            return succ;
        }

        public void Stop()
        {
            // FileService is not cleared, so a later Start calls Start again on the same closed
            // object.
            if (FileService != null)
                FileService.Close();
        }

        public ServiceConnectionInfo GetConnectionInfo()
        {
            if (FileService != null)
                return FileService.ConnectionInfo;

            // Callers get an empty default object instead of null when nothing is running.
            return new ServiceConnectionInfo();
        }

        public string GetConnectionInfoString()
        {
            if (FileService != null)
                return FileService.ConnectionInfoJson;

            return null;
        }

    }
}
