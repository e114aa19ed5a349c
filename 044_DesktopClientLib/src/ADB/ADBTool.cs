/*
 * Manages one adb backend for the program. The backend is either an adb.exe server (a running one
 * it adopts, a user-given path, or one beside the assembly) or, when none is usable, the bundled
 * server wrapped by AdbProxy. Start records the requested path and calls StartImpl, which runs
 * CheckADBPath to pick the backend and then marks the tool Running once a positive port is known.
 * ForwardPort, GetADBDevices and Stop then route to adb.exe when mAdbPath is set and to the proxy
 * otherwise. Every public method except the constructor takes mMutex; StartImpl and CheckADBPath
 * take no lock themselves and are only called from inside it here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DesktopClientLib.ADB
{
	public class ADBTool
	{
		private const string ADB_ARGUMENT_FORWARD = "forward";
		private const string ADB_ARGUMENT_VERSION = "version";
		private const string ADB_ARGUMENT_STARTSERVER = "start-server";
		private const string ADB_ARGUMENT_KILLSERVER = "kill-server";
		
		private const string ADB_STANDARD_PATH = "adb.exe";
		private const string ADB_ARGUMENT_DEVICES = "devices";
		
		private const string NAS_STANDARD_PATH = "Ellemex.AndroidServer.exe";

		private int[] M_SUPPORTED_MIN_ADB_VERSION = { 1, 0, 25 };
		static char[] DEVICE_SEPARATOR = { '\t' };
		
		private enum State
		{
			Running = 0,
			Stopped = 1
		}
		
		/// <summary>
		/// Path of the adb.exe in use. Null means the proxy backend, or nothing, is in use, and
		/// ForwardPort and GetADBDevices branch on this.
		/// </summary>
		private string mAdbPath = null;
		
		/// <summary>
		/// Port reported by the last StartImpl. Start returns it again while Running, and restarts
		/// from SetADBPath and GetADBDevices reuse it.
		/// </summary>
		private int mAdbServerPort;
		private AdbProxy mAdbProxy = null;
		/// <summary>
		/// Ports forwarded through adb.exe, recorded by ADBUtils.ForwardingPort and cleared by Stop
		/// after KillAllForwardings.
		/// </summary>
		private Dictionary<string, int> mForwardedPorts = new Dictionary<string, int>();
		
		private object mMutex = new object();
		
		/// <summary>
		/// Begins Stopped. Only StartImpl sets Running, and only when it gets a positive port; only
		/// Stop sets it back.
		/// </summary>
		private State mState = State.Stopped;
		
		public ADBTool()
		{
		}
		
		/// <summary>
		/// Path the caller asked for, where null means autodetect. CheckADBPath reads it on every
		/// StartImpl.
		/// </summary>
		private string mUserSpecificADBPath = null;
		
		public bool SetADBPath(string absoluteADBPath)
		{
			Trace.TraceInformation("Set the adb path: {0}", absoluteADBPath == null ? "<null>" : absoluteADBPath);
			// Blank input becomes null, meaning autodetect, instead of failing the file check.
			if(absoluteADBPath != null &&
			   absoluteADBPath.Trim().Length == 0)
			{
				absoluteADBPath = null;
			}
			
			lock(mMutex)
			{

			// A missing file is refused before any field changes, so the current backend keeps
			// running.
			if(absoluteADBPath != null && !File.Exists(absoluteADBPath))
			{
				Trace.TraceError("the specified path {0} does not exist => it fails to change the adb", absoluteADBPath == null ? "null": absoluteADBPath);
				return false;
			}

			mUserSpecificADBPath = absoluteADBPath;

			// With adb.exe active and the same path given again, nothing restarts. Otherwise the
			// old adb server is shut down with kill-server, or the proxy is stopped, before
			// StartImpl picks a backend again.
			if(mAdbPath != null)
			{
				if(absoluteADBPath != null &&
				   mAdbPath.Equals(absoluteADBPath))
				{
					Trace.TraceInformation("no change of the adb => ignore the SetADBPath {0}", absoluteADBPath);
					return true;
				}
				
				Trace.TraceInformation("Trying to kill the current adb.exe ({0}) .....", mAdbPath);
				Process killProc = ADBUtils.CreateProcess(mAdbPath, ADB_ARGUMENT_KILLSERVER, false, false);
				killProc.Start();
				killProc.WaitForExit();
				killProc.Close();
				
				mAdbPath = null;
			}
			else if(mAdbProxy != null)
			{
				Trace.TraceInformation("Stopping Ellemex.AndroidServer.exe ...");
				mAdbProxy.Stop();
				mAdbProxy = null;
			}
			else
			{
				Trace.TraceWarning("Neither Ellemex.AndroidServer.exe nor adb.exe is running .....");
			}

			// Reuses the last port. StartImpl sets Running again if it gets a positive port.
			StartImpl(mAdbServerPort);
			} //the end of the lock(mMutex)
			
			return true;
		}

		protected void CheckADBPath(string adbPathWithFileName)
		{
			string absolutePath = null;
			// With no path given, the candidate is adb.exe next to this assembly. With a path, the
			// candidate is used only if the file exists; otherwise absolutePath ends up null.
			if(String.IsNullOrEmpty(adbPathWithFileName))
			{
				absolutePath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath) + "\\adb.exe";
				if(!File.Exists(absolutePath))
				{
					absolutePath = null;
				}
			}
			else
			{
				absolutePath = adbPathWithFileName;
			}
			
			if(absolutePath != null &&
			   !File.Exists(absolutePath))
			{
				absolutePath = null;
			}
			
			Trace.TraceInformation("Get the path of adb.exe: {0}", absolutePath);
			
			Process startedADB = null;
			try
			{
				// A running adb process that listens on some port is adopted as mAdbPath. If adb
				// processes exist but none listens, mAdbPath keeps its previous value. The
				// ADBException thrown when none exist is treated as nothing running.
				startedADB = GetStartedADBProcess();
				
				if(startedADB != null)
				{
					mAdbPath = ADBUtils.GetProcessImagePath(startedADB);
				}
				
				if(!String.IsNullOrEmpty(mAdbPath))
				{
					Trace.TraceInformation("the running process is detected: {0}", mAdbPath);
				}
			}
			catch(ADBException)
			{
				Trace.TraceInformation("no running adb process ...");
				mAdbPath = null;
				//not found, just ignore it
			}
			
			// The adopted process is killed and replaced when nothing was adopted, or when the
			// candidate differs from it ignoring case. Example: running C:\a\adb.exe with
			// candidate C:\b\adb.exe kills the first and starts the second.
			if(mAdbPath == null ||
			   (absolutePath != null && !String.Equals(absolutePath, mAdbPath, StringComparison.CurrentCultureIgnoreCase)))
			{
				if(startedADB != null)
				{
					//kill the started adb process
					startedADB.Kill();
				}
				
				// If the candidate is null too, mAdbPath becomes null and the bundled server is
				// used instead.
				mAdbPath = absolutePath;
				if(mAdbPath != null)
				{
					Trace.TraceInformation("Staring the adb.exe with the path: " + mAdbPath);
					if(mAdbProxy != null)
					{
						Trace.TraceInformation("Our own Ellemex.AndroidServer.exe is running => terminate it");
						mAdbProxy.Stop();
						mAdbProxy = null;
					}
					
					// adb start-server is run to completion, so the server is up before StartImpl
					// continues.
					Process preInitializedProcess = ADBUtils.CreateProcess(mAdbPath, ADB_ARGUMENT_STARTSERVER, false, false);
					preInitializedProcess.Start();
					preInitializedProcess.WaitForExit();
					preInitializedProcess.Close();
				}
				else
				{
					Trace.TraceInformation("Using our Ellemex.AndroidServer.exe");

					string nasADBPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath) + "\\Ellemex.AndroidServer.exe";
					if(File.Exists(nasADBPath))
					{
						if(mAdbProxy != null)
						{
							mAdbProxy.Stop();
						}
						// The proxy only stores the path and the port range 9033–9333 here. Its
						// server is brought up later by AdbProxy.Start in StartImpl.
						mAdbProxy = new AdbProxy(nasADBPath, 9033, 9333);
					}
					else
					{
						// mAdbProxy is left as it was, so if it was null, neither backend is set
						// up.
						Trace.TraceError("{0} is not found, Installation error?!", nasADBPath);
						nasADBPath = null;
					}
				}
			}
			
			if(startedADB != null)
			{
				// Close only releases the Process handle; an adopted adb server keeps running.
				startedADB.Close();
			}

			return;
		}
		
		public int Start(string adbPathWithFileName, int portForAdbServer)
		{
			Trace.TraceInformation("starting adb server on " + portForAdbServer);
			lock(mMutex)
			{
				// Any state other than Stopped returns the earlier port and ignores the new path
				// and port.
				if(mState != State.Stopped)
				{
					Trace.TraceInformation("State ({0}) is not initial => return {1}", mState, mAdbServerPort);
					return mAdbServerPort;
				}
				
				mUserSpecificADBPath = adbPathWithFileName;
				
				return StartImpl(portForAdbServer);
			}
		}
		
		protected int StartImpl(int portForAdbServer)
		{
			//1. get the current running adb.exe process, if any
			CheckADBPath(mUserSpecificADBPath);
			
			// For adb.exe the requested port is echoed back. Only the proxy replaces it, with the
			// port its server really listens on, or -1.
			mAdbServerPort = portForAdbServer;
			if(mAdbProxy != null)
			{
				Trace.TraceInformation("starting Ellemex.AndroidServer.exe");
				mAdbServerPort = mAdbProxy.Start(portForAdbServer);
				Trace.TraceInformation("proxy server started on {0}", mAdbServerPort);
			}

			// A port of 0 or below leaves mState as it was, so a failed first Start keeps the tool
			// Stopped and a later Start can retry.
			if(mAdbServerPort > 0)
			{
				mState = State.Running;
			}
			
			return mAdbServerPort;
		}
		
		public void Stop()
		{
			Trace.TraceInformation("stopping adb proxy server");
			AdbProxy adbProxy = null;
			lock(mMutex)
			{
				if(mState != State.Running)
				{
					return ;
				}
		
				mState = State.Stopped;
		
				// The proxy reference is taken under the lock, but AdbProxy.Stop and its external
				// process calls run after mMutex is released.
				adbProxy = mAdbProxy;
				if(mForwardedPorts != null && mForwardedPorts.Count > 0)
				{
					// Forwardings are removed against the fixed port 5037, whichever backend is
					// active.
					ADBUtils.KillAllForwardings(mForwardedPorts, 5037);
					mForwardedPorts.Clear();
				}
			}
			
			if(adbProxy != null)
			{
				adbProxy.Stop();
			}
		}
		
		private static Process GetStartedADBProcess()
		{
			Trace.TraceInformation("Checking the running adb.exe process ...");
			//1. get the current running adb.exe process, if any
			Process[] startedADBList = null;
			try
			{
				// A failure to read the process list is rethrown as ADBException.
				startedADBList = Process.GetProcessesByName("adb");
			}
			catch(System.InvalidOperationException ex)
			{
				throw new ADBException(ex.Message);
			}
			
			Process prototype = null;
			// Only the first adb process found listening on a port in 0–100000 is returned, still
			// open; the others are closed. The result is null if processes exist but none listens,
			// and an ADBException is thrown if there are none at all.
			if(startedADBList.Count() > 0)
			{
				foreach(Process adbProc in startedADBList)
				{
					try
					{
						if(prototype == null &&
						   ADBUtils.GetListeningPort(adbProc.Id, 0, 100000) > 0)
						{
							prototype = adbProc;
						}
						else
						{
							adbProc.Close();
						}
					}
					catch(Exception ex)
					{
						Trace.TraceWarning("Exception when checking the adb.exe process: {0}", ex.Message);
						
						adbProc.Close();
					}
				}
			}
			else
			{
				Trace.TraceWarning("No adb Process was found.");
				throw new ADBException("No adb Process was found.");
			}
			
			return prototype;
		}
		
		/* return the positive value if success,
		 * otherwise, return -1
		 */
		public int ForwardPort(string serialNumber, int remotePort, string protocol)
		{
			Trace.TraceInformation("forwarding tcp port {0} to {1}", serialNumber, remotePort);
			lock(mMutex)
			{
				if(mState != State.Running)
				{
					return -1;
				}
				
				if(mAdbPath != null)
				{
					// The adb.exe path needs a protocol name; the proxy path below ignores
					// protocol and always forwards TCP.
					if(protocol == null || "".Equals(protocol))
					{
						throw new CannotBindSocket("Cannot bind socket empty protocol");
					}
					
					// The forward is recorded in mForwardedPorts so Stop can remove it.
					return ADBUtils.ForwardingPort(mForwardedPorts, mAdbPath, null, protocol, serialNumber, remotePort);
				}
			
				//we are using Ellemex.AndroidServer
				//always using the Ellemex.AndroidServer
				try
				{
					return mAdbProxy.ForwardTCP(serialNumber, remotePort);
				}
				catch(ADBException)
				{
					//reconnect
					StartImpl(ADBUtils.AllocateFreeport(9033, 9333));
				}
			}
			Trace.TraceInformation("forward finished");
			return -1;
		}
		
		public ADBDevice GetDevice (string adbDeviceSerialNumber)
		{
			lock(mMutex)
			{
				try
				{
					// Only builds the object; it does not check that the device is attached.
					// InvalidSerialNumber is rethrown as a plain ADBException.
					return new ADBDevice(adbDeviceSerialNumber, this);
				}
				catch(InvalidSerialNumber ex)
				{
					throw new ADBException(ex.Message);
				}
				catch(ADBException ex)
				{
					throw ex;
				}
			}
		}
		
		public IEnumerable<ADBDevice> GetADBDevices (bool bTipIsDeviceAdded)
		{
			Trace.TraceInformation("ADBTool.GetADBDevcies");
			lock(mMutex)
			{
				List<ADBDevice> retDevices = new List<ADBDevice>();
				//try 3 times
				for(int i = 0; i < 3; ++i)
				{
					if(i > 0)
					{
						Trace.TraceWarning("Something goes wrong when detecting the devices via USB, repeat the process in 2 seconds");
					}
					
					string[] deviceNames = null;
					Thread.Sleep(2000);
					if(mAdbPath != null)
					{
						Trace.TraceInformation("Looking for the usb-devices via {0}", mAdbPath);
						try
						{
							// Any listing failure becomes a null list, which later triggers a
							// backend restart.
							deviceNames = ADBUtils.ParseDevicesFromOutput(ADBUtils.GetOutputStreamFromADBTool(mAdbPath, ADB_ARGUMENT_DEVICES));
						}
						catch(ADBException ex)
						{
							Trace.TraceError(ex.Message);
							deviceNames = null;
						}
					}
					else
					{
						Trace.TraceInformation("Looking for the usb-devices via the internal tool");
						try
						{
							deviceNames = mAdbProxy.ListDevices();
						}
						catch(ADBException ex)
						{
							Trace.TraceError(ex.Message);
							deviceNames = null;
						}
					}
					
					Trace.TraceInformation("Found Devices: {0}", deviceNames == null ? "null" : deviceNames.Length.ToString());
					if(deviceNames != null)
					{
						// Blank serials are skipped instead of failing the whole list.
						for(int j = 0; j < deviceNames.Length; ++j)
						{
							try
							{
								Trace.TraceInformation("Found Device: " + deviceNames[j]);
								retDevices.Add(new ADBDevice(deviceNames[j], this));
							}
							catch(InvalidSerialNumber )
							{
								//do nothing
							}
							catch(ADBException)
							{
							}
						}
					}
					
					// Stops once a device is found or, when the caller is not expecting a new
					// device, as soon as a listing succeeds even if empty. Example: with
					// bTipIsDeviceAdded true, an empty list keeps trying for all three rounds.
					if(retDevices.Count() > 0 ||
					   !bTipIsDeviceAdded && deviceNames != null)
					{
						break;
					}
					
					// Only a failed listing restarts the backend on the same port; a successful
					// but empty one just waits for the next round.
					if(deviceNames == null)
					{
						Trace.TraceWarning("Checking the adb.exe/ellemex.androidserver.exe again ....");
						/* try to start ADB again */
						StartImpl(mAdbServerPort);
					}
				}
				
				return retDevices;
			}
		}
	}

}
