/*
 * Runs the adb command-line tool and reads Windows TCP tables for a desktop client. adb is started
 * with redirected output, which is collected through a static table that maps each Process to its
 * buffer. ForwardingPort allocates a free local port, runs adb forward through
 * GetOutputStreamFromADBTool and records the port in a caller-owned dictionary keyed
 * "serial:remotePort". KillAllForwardings later reads that dictionary and sends killforward
 * requests straight to the adb server socket. Listening ports come from the raw IPv4 owner-PID
 * table that GetExtendedTcpTable returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System.Net.Sockets;
using System.Threading;

namespace DesktopClientLib.ADB
{
    class ADBUtils
    {
        /// <summary>
        /// Both ranges are inclusive and do not overlap: 9033–9333 here and 9343–9843 below, which
        /// ForwardingPort passes to AllocateFreeport.
        /// </summary>
        public const int MIN_ADBSERVERPORT = 9033;
        public const int MAX_ADBSERVERPORT = 9333;

        public const int MIN_FORWARDLOCALPORT = 9343;
        public const int MAX_FORWARDLOCALPORT = 9843;

        /// <summary>
        /// Values follow the Windows TCP_TABLE_CLASS order starting at zero, and the enum is passed
        /// to GetExtendedTcpTable as an int, so reordering members changes which table is returned.
        /// </summary>
        public enum TCP_TABLE_CLASS : int
        {
            TCP_TABLE_BASIC_LISTENER,
            TCP_TABLE_BASIC_CONNECTIONS,
            TCP_TABLE_BASIC_ALL,
            TCP_TABLE_OWNER_PID_LISTENER,
            TCP_TABLE_OWNER_PID_CONNECTIONS,
            TCP_TABLE_OWNER_PID_ALL,
            TCP_TABLE_OWNER_MODULE_LISTENER,
            TCP_TABLE_OWNER_MODULE_CONNECTIONS,
            TCP_TABLE_OWNER_MODULE_ALL
        }

        /// <summary>
        /// Returns a Win32 error code; when the buffer is too small it returns
        /// ERROR_INSUFFICIENT_BUFFER and reports the needed size through dwOutBufLen. reserved must
        /// be 0.
        /// </summary>
        [DllImport("iphlpapi.dll", SetLastError = true)]
        static extern int GetExtendedTcpTable(byte[] pTcpTable, out int dwOutBufLen, bool sort, int ipVersion, ADBUtils.TCP_TABLE_CLASS tblClass, Int32 reserved);

        public struct MIB_TCPROW_OWNER_PID
        {
            public int dwState;
            public IPEndPoint Local;
            public IPEndPoint Remote;
            public int dwOwningPid;
            public string State;
            public string ProcessName;
        }
        public struct MIB_EXTCPROW
        {
            public string StrgState;
            public int iState;
            public IPEndPoint Local;
            public IPEndPoint Remote;
            public int dwProcessId;
            public string ProcessName;
        }

        public struct MIB_EXTCPTABLE
        {
            public int dwNumEntries;
            public MIB_EXTCPROW[] table;
        }
        public struct MIB_TCPROW
        {
            public string StrgState;
            public int iState;
            public IPEndPoint Local;
            public IPEndPoint Remote;
        }

        public struct MIB_TCPTABLE
        {
            public int dwNumEntries;
            public MIB_TCPROW[] table;
        }

        public struct MIB_TCPTABLE_OWNER_MODULE
        {
            public UInt32 dwNumEntries;
            public MIB_TCPROW_OWNER_MODULE[] table;
        }

        public struct MIB_TCPTABLE_OWNER_PID
        {
            public int dwNumEntries;
            public MIB_TCPROW_OWNER_PID[] table;
        }

        public struct MIB_TCPROW_OWNER_MODULE
        {
            public const int TCPIP_OWNING_MODULE_SIZE = 16;
            public UInt32 dwState;
            public IPEndPoint Local;
            public IPEndPoint Remote;
            public UInt32 dwOwningPid;
            public UInt32 liCreateTimestamp;
            public UInt64[] OwningModuleInfo;
        }

        public struct MIB_TCPSTATS
        {
            public int dwRtoAlgorithm;
            public int dwRtoMin;
            public int dwRtoMax;
            public int dwMaxConn;
            public int dwActiveOpens;
            public int dwPassiveOpens;
            public int dwAttemptFails;
            public int dwEstabResets;
            public int dwCurrEstab;
            public int dwInSegs;
            public int dwOutSegs;
            public int dwRetransSegs;
            public int dwInErrs;
            public int dwOutRsts;
            public int dwNumConns;
        }

        const int NO_ERROR = 0;
        const int ERROR_INSUFFICIENT_BUFFER = 122;
        const int AF_INET = 2;

        /// <summary>
        /// Only configures the Process; the caller starts it and owns it. UseShellExecute has to be
        /// false for the redirection flags to be allowed.
        /// </summary>
        public static Process CreateProcess(string adbPath, string argument, bool redirectOutput, bool redirectStandardError)
        {
            //Create a new Process object
            Process currentProcess = new Process();

            //Change the name of the process
            currentProcess.StartInfo.FileName = adbPath;

            //Set the process argument
            currentProcess.StartInfo.Arguments = argument;

            //Disable the shell mode.
            currentProcess.StartInfo.UseShellExecute = false;

            // Not to pop up the process console window.
            currentProcess.StartInfo.CreateNoWindow = true;

            // Redirect the output stream
            currentProcess.StartInfo.RedirectStandardOutput = redirectOutput;
            currentProcess.StartInfo.RedirectStandardError = redirectStandardError;

            return currentProcess;
        }

        /// <summary>
        /// Reads an 8-byte address/port pair and advances nOffset by 8. The address is assembled
        /// with the first byte lowest, the order IPEndPoint's long constructor expects: bytes 7F 00
        /// 00 01 give 0x0100007F, which is 127.0.0.1. The mask keeps the value in 0..2^32-1 when a
        /// top byte of 0x80 or more makes the int shift negative.
        /// </summary>
        private static IPEndPoint BufferToIPEndPoint(byte[] buffer, ref int nOffset, bool IsRemote)
        {
            long addr = (buffer[nOffset + 3] << 24 | buffer[nOffset + 2] << 16 | buffer[nOffset + 1] << 8 | buffer[nOffset]) & 0xffffffffL;
            nOffset += 4;

            int port = 0;
            if (IsRemote && addr == 0)
            {
                port = 0;
            }
            else
            {
                // The port is stored in network byte order, so byte 0 is the high byte: bytes 23
                // 69 00 00 give 0x2369 = 9065. A remote endpoint with address 0 gets port 0
                // regardless of its bytes.
                port = (((int)buffer[nOffset]) << 8) + buffer[nOffset + 1] + (((int)buffer[nOffset + 2]) << 24) + (((int)buffer[nOffset + 3]) << 16);
            }
            nOffset += 4;

            return new IPEndPoint(addr, port);
        }

        /// <summary>
        /// Reads a little-endian 32-bit value and advances nOffset by 4.
        /// </summary>
        private static int BufferToInt(byte[] buffer, ref int nOffset)
        {
            int ret = (int)buffer[nOffset] + (buffer[nOffset + 1] << 8) + (buffer[nOffset + 2] << 16) + (buffer[nOffset + 3] << 24);
            nOffset += 4;

            return ret;
        }

        /// <summary>
        /// Returns the IPv4 ports that processId listens on. The result is null when the call fails
        /// or the table is empty. It is an empty array when there are rows but none belongs to
        /// processId.
        /// </summary>
        public static int[] GetTcpListeningPorts(int processId)
        {
            int[] ports = null;
            // When the table does not fit, the API writes the required size into buffSize. The
            // loop pads that size by 1024 bytes and retries for as long as the table still
            // outgrows the buffer.
            int buffSize = 48;

            byte[] buffer = new byte[buffSize];
            int retVal = GetExtendedTcpTable(buffer, out buffSize, true, AF_INET, ADBUtils.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_LISTENER, 0);

            while (retVal == ERROR_INSUFFICIENT_BUFFER)
            {
                buffSize += 1024;
                buffer = new byte[buffSize];
                retVal = GetExtendedTcpTable(buffer, out buffSize, true, AF_INET, ADBUtils.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_LISTENER, 0);
            }

            if (retVal == NO_ERROR)
            {
                // Get the number of entries in the table
                int offset = 0;
                int dwEntryCnt = Convert.ToInt32(buffer[offset]);

                if (dwEntryCnt == 0)
                {
                    return null;
                }
                List<int> portList = new List<int>();

                // the first entry starts to store the total number
                offset += sizeof(int);
                // Each row is 24 bytes: state, local address and port, remote address and port,
                // then the owning PID. offset must pass every field even for rows that are
                // skipped.
                for (int i = 0; i < dwEntryCnt; i++)
                {
                    int nState = Convert.ToInt32(buffer[offset]);
                    offset += sizeof(int);

                    IPEndPoint localAddr = BufferToIPEndPoint(buffer, ref offset, false);
                    IPEndPoint remoteAddr = BufferToIPEndPoint(buffer, ref offset, true);

                    int pid = BufferToInt(buffer, ref offset);

                    if ((localAddr != null) && (pid == processId))
                    {
                        portList.Add(localAddr.Port);
                    }
                }

                ports = portList.ToArray();
            }//end of if NO_ERROR
            return ports;
        }

        /// <summary>
        /// Splitting on either character with RemoveEmptyEntries handles both CRLF and LF line
        /// ends.
        /// </summary>
        static char[] CRLF = new char[] { '\r', '\n' };
        /// <summary>
        /// Shared by all concurrent adb runs and always locked on itself. An entry exists only
        /// while a process's output is still being collected. Removing it is what ends the polling
        /// loop in GetOutputStreamFromADBTool(Process).
        /// </summary>
        private static Dictionary<Object, StringBuilder> outputIndexer = new Dictionary<Object, StringBuilder>();
        /// <summary>
        /// Returns adb's combined stdout and stderr. It returns null without starting anything when
        /// path is null or missing. It also returns null when the run ends without a confirmed exit
        /// and produced no output.
        /// </summary>
        public static string GetOutputStreamFromADBTool(string path, string argument)
        {
            if (path == null || !File.Exists(path))
            {
                Trace.TraceError("The path {0} does not exist.", path == null ? "null" : path);
                return null;
            }

            try
            {
                Process process = CreateProcess(path, argument, true, true);
                string output = GetOutputStreamFromADBTool(process);
                Trace.TraceInformation("GetOutputStreamFromADBTool: {0}", output == null ? "null" : output);

                process.Close();
                return output;
            }
            catch (ADBException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the lowest port in the inclusive range that no TCP listener uses, or -1 if every
        /// port is taken. Only listening sockets from one snapshot are checked. Example: with min
        /// 9343 and listeners on 9343 and 9344, the result is 9345.
        /// </summary>
        public static int AllocateFreeport(int minPort, int maxPort)
        {
            int freePort;
            // find an available port from the port range
            freePort = minPort;
            HashSet<int> ports = new HashSet<int>();
            {
                IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                IPEndPoint[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpListeners();
                foreach (IPEndPoint endpoint in tcpConnInfoArray)
                    ports.Add(endpoint.Port);
            }
            for (; freePort <= maxPort; freePort++)
            {
                if (!ports.Contains(freePort)) break;
            }
            if (freePort > maxPort)
                freePort = -1;
            return freePort;
        }

        /// <summary>
        /// Runs on a thread-pool thread for each stdout line. A non-empty line is appended after a
        /// line break and a two-space indent, so collected text always starts with a line break.
        /// Empty lines are dropped. Lines for a process already removed from the table, such as
        /// after a timeout, are ignored.
        /// </summary>
        private static void NetOutputDataHandler(Object sendingProcess,
            DataReceivedEventArgs outLine)
        {
            // Collect the sort command output.
            Trace.TraceInformation("NetOutputDataHandler, got output from the process: {0}", outLine.Data);
            StringBuilder sb;
            lock (outputIndexer)
            {
                if (!outputIndexer.TryGetValue(sendingProcess, out sb))
                {
                    Trace.TraceWarning("NetOutputDataHandler: Cannot locate the process {0}", sendingProcess.ToString());
                    sb = null;
                }
            }
            if (sb != null && !String.IsNullOrEmpty(outLine.Data))
            {
                lock (sb)
                {
                    // Locked on the builder because the stderr handler appends to the same
                    // StringBuilder from another thread.
                    sb.Append(Environment.NewLine + "  " + outLine.Data);
                }
            }
            // The Data property is null, so it indicates this is the last line captured.
            else if (outLine.Data == null)
            {
                // Removing the entry tells the polling loop that all stdout has arrived.
                lock (outputIndexer)
                {
                    outputIndexer.Remove(sendingProcess);
                }
            }
        }

        /// <summary>
        /// Starts the process and collects stdout, plus stderr when it is redirected, into one
        /// StringBuilder. The table entry is added before Start so that early lines have a target.
        /// BeginOutputReadLine needs stdout redirected; otherwise its InvalidOperationException is
        /// rewrapped as ADBException below.
        /// </summary>
        private static string GetOutputStreamFromADBTool(Process process)
        {
            // Register the method to read async
            process.OutputDataReceived +=
                new DataReceivedEventHandler(NetOutputDataHandler);

            StringBuilder output = new StringBuilder();
            lock (outputIndexer)
            {
                outputIndexer.Add(process, output);
            }
            StringBuilder errorTarget = output;
            process.ErrorDataReceived += (sender, e) =>
            {
                if (!String.IsNullOrEmpty(e.Data))
                {
                    lock (errorTarget)
                    {
                        errorTarget.Append(Environment.NewLine + "  " + e.Data);
                    }
                }
            };
            try
            {
                process.Start();
                process.BeginOutputReadLine();
                if (process.StartInfo.RedirectStandardError)
                    process.BeginErrorReadLine();

                bool bTimeout = true;
                // Waits in 30-second slices while the id still appears in the process list, since
                // ProcessExisted returns false for a listed id. bTimeout stays true only if the id
                // leaves the list before any wait returns true.
                do
                {
                    Trace.TraceWarning("Waiting for exit of the process {0}", process.Id);
                    if (process.WaitForExit(30 * 1000))
                    {
                        bTimeout = false;
                        // The parameterless WaitForExit also waits for the asynchronous readers to
                        // reach end of stream, so the handlers have seen their final null line.
                        process.WaitForExit();
                        break;
                    }
                } while (!ProcessExisted(process.Id));

                // Without a confirmed exit the final null line cannot be relied on, so reading is
                // cancelled and the entry removed here to release the loop below. ExitCode throws
                // while the process is still running, which the empty catches absorb.
                if (bTimeout)
                {
                    try
                    {
                        Trace.TraceWarning("The process {0} was not terminated. we cancel the output.", process.Id);
                        Trace.TraceWarning("Process {0} state:\n{1}: {2}\n{3}: {4}", process.Id, "HasExited", process.HasExited,
                            "ExitCode", process.ExitCode);
                    }
                    catch (InvalidOperationException) { }
                    catch (PlatformNotSupportedException) { }
                    catch (NotSupportedException) { }
                    process.CancelOutputRead();
                    if (process.StartInfo.RedirectStandardError)
                        process.CancelErrorRead();
                    lock (outputIndexer)
                    {
                        outputIndexer.Remove(process);
                    }
                }
                Trace.TraceWarning("Finished waiting for exit of the process {0}", process.Id);

                // wait for complete of output retrieving
                while (true)
                {
                    // Polls every 5 seconds until the entry is gone. The check comes before the
                    // sleep, so there is no delay when the handler has already removed it.
                    lock (outputIndexer)
                    {
                        if (!outputIndexer.ContainsKey(process)) break;
                    }
                    Thread.Sleep(5000);
                }

                // A run that exited normally returns its text even when it is empty ("").
                if (bTimeout && (output.Length == 0))
                {
                    output = null;
                }

                return (output == null) ? null : output.ToString();
            }
            catch (ArgumentNullException e)
            {
                // Each handler removes the entry so the shared table drops the failed Process,
                // then rethrows with the same message. Start raises Win32Exception when the file
                // cannot be launched.
                lock (outputIndexer)
                {
                    outputIndexer.Remove(process);
                }
                throw new ADBException(e.Message);
            }
            catch (ObjectDisposedException e)
            {
                lock (outputIndexer)
                {
                    outputIndexer.Remove(process);
                }
                throw new ADBException(e.Message);
            }
            catch (InvalidOperationException e)
            {
                lock (outputIndexer)
                {
                    outputIndexer.Remove(process);
                }
                throw new ADBException(e.Message);
            }
            catch (Win32Exception e)
            {
                lock (outputIndexer)
                {
                    outputIndexer.Remove(process);
                }
                throw new ADBException(e.Message);
            }
            catch (OutOfMemoryException e)
            {
                lock (outputIndexer)
                {
                    outputIndexer.Remove(process);
                }
                throw new ADBException(e.Message);
            }
            catch (IOException e)
            {
                lock (outputIndexer)
                {
                    outputIndexer.Remove(process);
                }
                throw new ADBException(e.Message);
            }
        }

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern IntPtr OpenProcess(int flag, bool inheritHandle, int processid);

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr handle);

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern bool QueryFullProcessImageName(IntPtr handle, int flag, StringBuilder buff, out int size);

        /// <summary>
        /// Returns the Win32-format path of the process image, up to 2048 characters. It returns
        /// null when the process cannot be opened or the query fails. The handle is closed in
        /// finally on every path after a successful open.
        /// </summary>
        private static string GetExecutablePathAboveVista(int dwProcessId)
        {
            StringBuilder sPath = new StringBuilder(2048);

            // 0x1000: PROCESS_QUERY_LIMITED_INFORMATION
            IntPtr hprocess = OpenProcess(0x1000,
                                                    false, dwProcessId);
            if (hprocess != IntPtr.Zero)
            {
                try
                {
                    int bufferSize = sPath.Capacity;
                    if (QueryFullProcessImageName(hprocess, 0, sPath, out bufferSize))
                    {
                        return sPath.ToString();
                    }
                }
                finally
                {
                    CloseHandle(hprocess);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false when a running process has processId and true when none does. Each call
        /// takes a full process snapshot.
        /// </summary>
        private static bool ProcessExisted(int processId)
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process p in processes)
            {
                if (p.Id == processId) return false;
            }
            return true;
        }

        static char[] tab_sep = new char[] { '\t' };
        /// <summary>
        /// Returns the serials whose state column is exactly "device"; the first non-empty line is
        /// skipped as a header. It returns null for null input.
        /// </summary>
        public static String[] ParseDevicesFromOutput(String sOutput)
        {
            Trace.TraceInformation("Output from the usb device: {0}", sOutput == null ? "null" : sOutput);

            if (sOutput == null) return null;

            List<String> deviceList = new List<String>();
            String[] deviceList_raw = sOutput.Split(CRLF, StringSplitOptions.RemoveEmptyEntries);
            if (deviceList_raw == null)
                return deviceList.ToArray();

            // types of items:
            // [0]List of devices attached
            // [1]   SEC5223f29e        device [2]*offline [3]no permissions [4]unknown
            for (int idx = 1; idx < deviceList_raw.Length; idx++)
            {
                // Trim strips the two-space indent added during collection. The first
                // tab-separated column is the serial and the last is the state:
                // "SEC5223f29e\tdevice" is kept and "SEC5223f29e\toffline" is not.
                string[] cols = deviceList_raw[idx].Trim().Split(tab_sep);
                string serialNum = cols.First();
                string deviceState = cols.Last();
                if (!String.IsNullOrEmpty(serialNum) && ("device".Equals(deviceState)))
                {
                    deviceList.Add(serialNum);
                }
            }

            return deviceList.ToArray();
        }

        /// <summary>
        /// Tries MainModule first. On Win32Exception with OS major version 6 or later, it falls
        /// back to QueryFullProcessImageName and only traces a failure there. Other exceptions from
        /// MainModule reach the caller.
        /// </summary>
        public static String GetProcessImagePath(Process currentProcess)
        {
            String imagePath = null;
            try
            {
                imagePath = currentProcess.MainModule.FileName;
            }
            catch (Win32Exception)
            {
                Trace.TraceInformation("Checking the OS version: {0}", Environment.OSVersion.Version.Major);
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    Trace.TraceInformation("check the path by calling QueryFullProcessImageName");
                    try
                    {
                        imagePath = GetExecutablePathAboveVista(currentProcess.Id);
                    }
                    catch (Exception e5)
                    {
                        Trace.TraceError(e5.Message);
                    }
                }
            }

            return imagePath;
        }

        /// <summary>
        /// Returns the local port forwarded to remotePort on serialNum, or -1 when no port in
        /// 9343..9843 is free. A port remembered under "serial:remotePort" from an earlier call is
        /// tried before a new one is allocated.
        /// </summary>
        public static int ForwardingPort(Dictionary<String, int> forwardedPorts, String appPath,
            string specialArg, String protocol, String serialNum, int remotePort)
        {
            string searchKey = String.Format("{0}:{1}", serialNum, remotePort);
            int localPort = -1;
            if (!forwardedPorts.TryGetValue(searchKey, out localPort))
            {
                // make sure the provided port is free to use
                localPort = AllocateFreeport(ADBUtils.MIN_FORWARDLOCALPORT, ADBUtils.MAX_FORWARDLOCALPORT);
            }

            while (localPort != -1)
            {
                // Example: serial ABC, protocol tcp, local 9343 and remote 8080 give "-s ABC
                // forward tcp:9343 tcp:8080". specialArg, when not null, is placed in front.
                String forwardArgs = String.Format("-s {0} forward {1}:{2} {1}:{3}", serialNum, protocol, localPort, remotePort);
                if (specialArg != null)
                    forwardArgs = specialArg + " " + forwardArgs;
                string output = null;
                try
                {
                    output = GetOutputStreamFromADBTool(appPath, forwardArgs);
                }
                catch (ADBException e)
                {
                    throw new ADBException(e.Message);
                }
                // Only output beginning with "error:" after leading whitespace counts as failure.
                // In that case the key is dropped and AllocateFreeport is called again. Any other
                // output, including null, is treated as success.
                if ((output != null) && output.TrimStart().StartsWith("error:"))
                {
                    Trace.TraceWarning("forward tcp failed, adb {0} => retry", forwardArgs);
                    forwardedPorts.Remove(searchKey);
                    localPort = AllocateFreeport(ADBUtils.MIN_FORWARDLOCALPORT, ADBUtils.MAX_FORWARDLOCALPORT);
                }
                else
                {
                    Trace.TraceInformation("Allocated the local forwarding port {0} for {1}", localPort, searchKey);
                    // Add throws on an existing key, so the old entry is removed first.
                    forwardedPorts.Remove(searchKey);
                    forwardedPorts.Add(searchKey, localPort);
                    break;
                }
            }
            return localPort;
        }

        /// <summary>
        /// Uses the adb host protocol: a 4-digit hex length followed by the ASCII request. The
        /// first reply of up to 256 bytes is only traced. ArgumentNullException and SocketException
        /// are swallowed; others, such as IOException from the stream, propagate.
        /// </summary>
        private static void KillForwarding(int iServerPort, String serialNum,
            int localPort, int remotePort)
        {
            // adb killforward in ASCII with command length for the first 4 bytes.
            string message = String.Format("host-serial:{0}:killforward:tcp:{1};tcp:{2}", serialNum, localPort, remotePort);
            Byte[] messageInByte = new ASCIIEncoding().GetBytes(message);
            // ASCII encoding gives one byte per character, so Length equals the byte count.
            int msgLen = message.Length;
            // A 45-character message gives "  2d", which becomes "002d".
            string header = String.Format("{0,4:x}", msgLen);
            header = header.Replace(' ', '0');
            Byte[] headerInByte = new ASCIIEncoding().GetBytes(header);
            TcpClient socket = null;
            try
            {
                socket = new TcpClient("localhost", iServerPort);
                NetworkStream stream = socket.GetStream();

                stream.Write(headerInByte, 0, 4);
                stream.Write(messageInByte, 0, msgLen);

                Byte[] receivedInByte = new Byte[256];
                Int32 numberBytesReceived = stream.Read(receivedInByte, 0, receivedInByte.Length);
                if (numberBytesReceived > 0)
                {
                    Trace.TraceInformation(new ASCIIEncoding().GetString(receivedInByte, 0, numberBytesReceived));
                }
                else
                {
                    Trace.TraceWarning("Failed to issue the killforward command to {0} for {1}:{2}",
                        iServerPort, localPort, remotePort);
                }
                stream.Close();
                socket.Close();
            }
            catch (ArgumentNullException e)
            {
                Trace.TraceError(e.Message);
            }
            catch (SocketException e)
            {
                Trace.TraceError(e.Message);
            }
        }

        /// <summary>
        /// Returns the port in the inclusive range that pid listens on, or -1. When several
        /// qualify, the last one wins: ports 5037, 9040 and 9100 with range 9033..9333 give 9100.
        /// </summary>
        public static int GetListeningPort(int pid, int minPort, int maxPort)
        {
            int[] portArray = ADBUtils.GetTcpListeningPorts(pid);
            if ((portArray == null) || (portArray.Length == 0))
                return -1;

            int port = -1;
            foreach (int p in portArray)
            {
                if ((p >= minPort) && (p <= maxPort))
                    port = p;
            }
            return port;
        }

        /// <summary>
        /// Sends killforward for every entry without changing the dictionary. Keys are split at the
        /// last colon so serials with colons survive: "emu:5555:8080" gives serial "emu:5555" and
        /// port 8080. Keys without a numeric tail are skipped.
        /// </summary>
        public static void KillAllForwardings(Dictionary<String, int> forwardedPorts, int iPort)
        {
            int port = iPort;
            foreach (KeyValuePair<string, int> pair in forwardedPorts)
            {
                int localPort = pair.Value;
                int remotePort = -1;

                int idx = pair.Key.LastIndexOf(':');
                if ((idx >= 0) && (idx < (pair.Key.Length - 1)))
                {
                    try
                    {
                        if (!int.TryParse(pair.Key.Substring(idx + 1), out remotePort))
                            remotePort = -1;
                    }
                    catch (ArgumentException)
                    {
                        remotePort = -1;
                    }
                }
                if (remotePort < 0)
                {
                    Trace.TraceWarning("wrong key in ForwaredPorts: {0} => ignore", pair.Key);
                    continue;
                }

                String serialNum = pair.Key.Substring(0, idx);
                KillForwarding(port, serialNum, localPort, remotePort);
            }
        }
    }
}
