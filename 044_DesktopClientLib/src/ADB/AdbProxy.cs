/*
 * Runs and tracks a bundled server executable (NAS) that listens on a port inside a configured
 * range, and sends it devices, forward and kill-server commands prefixed with "-sp <port>". Each
 * public method first calls CheckNASProcess. That scans running NAS processes, re-identifies the
 * tracked one by image path, PID and start time, and then returns its port, switches to another
 * instance, or launches a new one. The identity fields and mForwardedPorts are shared across calls
 * and reset when the tracked process is lost. Public methods lock on the static sGlobalNasMutex
 * object, serializing all instances within this process.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Management;
using System.Threading;
using System.Linq;

namespace DesktopClientLib.ADB
{
	/// <summary>
	/// Wraps one bundled Ellemex.AndroidServer process chosen from a port range; every public
	/// member holds the process-wide lock so it never races other instances.
	/// </summary>
	class AdbProxy
	{
		private static Mutex sGlobalNasMutex = new Mutex(false, "nas_06F56E8A-B9BC-48C5-863C-38EB834897E2");
		
		private const string NAS_STANDARD_PATH = "Ellemex.AndroidServer.exe";
		private const string NAS_ARGUMENT_ADDREF = "start";
		private const string NAS_ARGUMENT_RELREF = "kill-server";
		
		/// <summary>
		/// Inclusive port range. A process counts only if GetListeningPort finds it listening
		/// inside this range.
		/// </summary>
		private int miMinAdbServerPort;
		private int miMaxAdbServerPort;
		
		/// <summary>
		/// Forwards made through the tracked instance, cleared whenever that instance is lost or
		/// killed.
		/// </summary>
		private Dictionary<string, int> mForwardedPorts = new Dictionary<string, int>();
		
		private string msMyNASPath;

		/*
		 * these belows are the information of the NAS process users are using
		 * those don't include the information of the one which is created by itself
		 * 
		 * for non-specified NAS Path, these belows just keep the latest NAS Process
		 */
		private string mCurrentNASPath = null;
		/// <summary>
		/// PID and start ticks together identify the tracked process, because a PID alone could
		/// belong to a later process.
		/// </summary>
		private int mCurrentNASPID;
		private int miCurrentServerPort;
		private long mCurrentNASStartTime;
				
		public AdbProxy(string sNASPath, int iMinServerPort, int iMaxServerPort)
		{
			// Equal bounds are rejected too, so the range always holds at least two ports.
			if(iMinServerPort >= iMaxServerPort)
			{
				throw new ArgumentException("min server port must be smaller than max server port");
			}
			
			msMyNASPath = sNASPath;
			miMinAdbServerPort = iMinServerPort;
			miMaxAdbServerPort = iMaxServerPort;
			
			AppDomain.CurrentDomain.ProcessExit += callingProcess_Exited;
		}
		
		private void callingProcess_Exited(object sender, EventArgs e)
		{
		}
		
		static void RunProcess(string path, string argument)
		{
			Trace.TraceInformation("Run process {0} {1}", path, argument);
			System.Diagnostics.Process lProc = ADBUtils.CreateProcess(path, argument, true, false);
			
			lProc.Start();
			
			// Waits up to 30 seconds; on timeout the process is killed and an ADBException is
			// thrown. The exit code is not checked.
			if(!lProc.WaitForExit(30*1000))
			{
				string sMsg = string.Format("{0} {1} does not exist!", path, argument);
				Trace.TraceError(sMsg);
				
				lProc.Kill();
				lProc.Close();
				
				throw new ADBException(sMsg);
			}
			
			lProc.Close();
		}		

		int CheckNASProcess(int iServerPort, bool bUsingTheNewProcess)
		{
			int iNewServerPort = -1;
			
			// A positive iServerPort only permits launching a new instance when none runs; with 0
			// a missing instance throws instead. Its value is otherwise unused, since a new server
			// gets a freshly allocated port.
			bool bUsingTheSpecifiedPath = iServerPort > 0;
			
			Process[] nasProcesses = null;
			
			try
			{
				nasProcesses = Process.GetProcessesByName("Ellemex.AndroidServer");
				if(nasProcesses != null)
				{
					List<Process> wellUsedProcesses = new List<Process>();
					foreach(Process p in nasProcesses)
					{
						try
						{
							// Processes not listening inside the range are closed and dropped from
							// the list.
							if(ADBUtils.GetListeningPort(p.Id, miMinAdbServerPort, miMaxAdbServerPort) > 0)
							{
								wellUsedProcesses.Add(p);
							}
							else
							{
								p.Close();								
							}
						}
						catch(Exception )
						{
							try
							{
								p.Close();
							}
							catch(Exception ) {}
						}
					}
					nasProcesses = wellUsedProcesses.ToArray();
				}
			}
			catch (System.InvalidOperationException ex)
			{
				Trace.TraceError(ex.ToString());
				nasProcesses = null;
			}
						
			if(nasProcesses == null || nasProcesses.Length == 0)
			{
				mForwardedPorts.Clear();
				
				if(!bUsingTheSpecifiedPath)
				{
					Trace.TraceError("Ellemex.AndroidServer is unavailable => re-check the process again");
					throw new ADBException("Ellemex.AndroidServer is unavailable");
				}
				
				//start NAS
				int newServerPort = ADBUtils.AllocateFreeport(miMinAdbServerPort, miMaxAdbServerPort);
				
				string argument = string.Format("-sp {0} start-server", newServerPort);
				// we may not launch the correct instance of NAS
				// we will detect the possible correct instance later
				// 
				mCurrentNASPath = null;
			
				// start-server and then start are each run on the allocated port and waited for in
				// turn.
				RunProcess(msMyNASPath, argument);
				
				argument = string.Format("-sp {0} start", newServerPort);
				RunProcess(msMyNASPath, argument);
				
				// The new instance is found by rescanning and taking the first live process
				// listening in range, which need not be the one just launched.
				nasProcesses = Process.GetProcessesByName("Ellemex.AndroidServer");
				if(nasProcesses != null)
				{
					foreach(Process sProc in nasProcesses)
					{
						try
						{
							if(!sProc.HasExited)
							{
								iNewServerPort = ADBUtils.GetListeningPort(sProc.Id, miMinAdbServerPort, miMaxAdbServerPort);
								if(iNewServerPort < 0)
								{
									continue;
								}
								
								mCurrentNASStartTime = sProc.StartTime.Ticks;
								mCurrentNASPath = msMyNASPath;
								mCurrentNASPID = sProc.Id;
								miCurrentServerPort = iNewServerPort;
								break;
							}
						}
						catch(Exception ) {} //do nothing, just of sure that sProc is still alive
					}
					
					foreach(Process sProc in nasProcesses)
					{
						sProc.Close();
					}
				}
			}
			else
			{
				Process lProc = null;
				
				try
				{			
					Process crossProc = null;
					
					foreach(Process sProc in nasProcesses)
					{
						// A match needs the same image path, PID and start time. A same-path
						// process failing the PID or start-time test becomes crossProc, with the
						// last one found winning.
						if(mCurrentNASPath != null && mCurrentNASPath.Equals(ADBUtils.GetProcessImagePath(sProc)))
						{	
							if(sProc.Id == mCurrentNASPID)
							{
								if(sProc.StartTime.Ticks == mCurrentNASStartTime)
								{
									lProc = sProc;
									break;
								}
							}
							crossProc = sProc;
						}
					}
					
					if(lProc == null)
					{
						mForwardedPorts.Clear();

						// When the tracked process is gone and switching is allowed, a same-path
						// instance is preferred, else the first in-range one. Its identity is
						// recorded, and start is sent to it on its port.
						if(bUsingTheNewProcess)
						{
							//the NAS path is changed (not specified)
							if(crossProc != null)
							{
								Trace.TraceInformation("The old process {0} was restarted", mCurrentNASPath);
								lProc = crossProc;
							}
							else
							{
								if(mCurrentNASPath != null)
								{
									Trace.TraceInformation("The old process {0} was terminated", mCurrentNASPath);
								}
								lProc = nasProcesses[0];
							}
							
							string newImagePath = ADBUtils.GetProcessImagePath(lProc);
							Trace.TraceInformation("{0} (started at {1} pid {2}) is found, updating this instance", newImagePath, lProc.StartTime.ToLongTimeString(), lProc.Id);
							
							mCurrentNASStartTime = lProc.StartTime.Ticks;
							mCurrentNASPath = newImagePath;
							mCurrentNASPID = lProc.Id;
							iNewServerPort = ADBUtils.GetListeningPort(lProc.Id, miMinAdbServerPort, miMaxAdbServerPort);
							miCurrentServerPort = iNewServerPort;
							
							if(iNewServerPort >= miMinAdbServerPort &&
							   iNewServerPort <= miMaxAdbServerPort)
							{
								string parameter = string.Format("-sp {0} start", iNewServerPort);
								RunProcess(mCurrentNASPath, parameter);						
							}
							
							
							lProc.Close();
						}
						else
						{
							// Switching is disallowed only from Stop. Tracking is dropped and
							// iNewServerPort stays -1, so the call ends in ADBException.
							Trace.TraceInformation("Invalidate mCurrentNASPath: {0}", mCurrentNASPath == null ? "" : mCurrentNASPath);
							//invalidate this path
							mCurrentNASPath = null;
						}
					}
					else
					{
						// Same process as before, so its recorded port is reused without querying
						// again.
						iNewServerPort = miCurrentServerPort;
					}
				}
				catch(Exception ex)
				{
					Trace.TraceError(ex.ToString());
					// Any failure in this branch becomes an ADBException, and the finally block
					// closes every scanned handle.
					throw new ADBException(ex.ToString());
				}
				finally
				{
					foreach(Process p in nasProcesses)
					{
						p.Close();
					}
				}
			}

			// Every path that did not find a positive listening port ends here.
			if(iNewServerPort <= 0)
			{
				throw new ADBException("Cannot locate the listening port");
			}
			
			return iNewServerPort;
		}
		
		public int Start(int iPort)
		{
			lock(sGlobalNasMutex)
			{
			try
			{
				// Every exception, including a failed launch, is swallowed and reported as -1,
				// which leaves ADBTool Stopped.
				return CheckNASProcess(iPort, true);
			}
			catch (Exception)
			{
			}
			
			return -1;
			}
		}
		
		public void Stop()
		{
			lock(sGlobalNasMutex)
			{
			try
			{
				int iServerPort = CheckNASProcess(0, false);
				
				// Forward removal and kill-server happen only when the tracked instance is
				// unchanged and its port is in range.
				if(iServerPort <= miMaxAdbServerPort && iServerPort >= miMinAdbServerPort && mCurrentNASPath != null)
				{
					//the path must be legal
					//otherwise, we can not execute it
					
					ADBUtils.KillAllForwardings(mForwardedPorts, iServerPort);
				
					mForwardedPorts.Clear();

					string argument = string.Format("-sp {0} kill-server", iServerPort);
					RunProcess(mCurrentNASPath, argument);
				}
			}
			catch(ADBException)
			{
				Trace.TraceWarning("ADB exception in AdbProxy.Stop => ignore it");
				//do nothing
			}
			
			// Tracking is cleared even after a caught ADBException, so the next call rescans from
			// scratch.
			mCurrentNASPath = null;
			}
		}
		
		public string[] ListDevices()
		{
			string[] devices = null;

			lock(sGlobalNasMutex)
			{
				int iServerPort = CheckNASProcess(0, true);
				// Returns null when no instance is tracked. An ADBException from the check
				// propagates to ADBTool.GetADBDevices, which treats it as a failed listing.
				if(mCurrentNASPath != null && iServerPort > 0)
				{
					string argument = string.Format("-sp {0} devices", iServerPort);
					devices = ADBUtils.ParseDevicesFromOutput(ADBUtils.GetOutputStreamFromADBTool(mCurrentNASPath, argument));
				}
			}
			
			return devices;
		}
		
		public int ForwardTCP(string szSN, int devicePort)
		{
			lock(sGlobalNasMutex)
			{
				int iServerPort = CheckNASProcess(0, true);
				if(mCurrentNASPath != null && iServerPort > 0)
				{
					string argument = string.Format("-sp {0}", iServerPort);
					// The "-sp <port>" prefix sends the forward to the tracked server. -1 is
					// returned when no instance is tracked.
					return ADBUtils.ForwardingPort(mForwardedPorts, mCurrentNASPath, argument, "tcp", szSN, devicePort);
				}
			}
			
			return -1;
		}
	}
}
