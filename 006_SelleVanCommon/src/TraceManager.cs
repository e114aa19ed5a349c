using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Security;
using System.Security.Permissions;

namespace SelleVan.Common
{
	/// <summary>
	/// Keeps the named trace instances.
	/// </summary>
	sealed public class TraceManager
	{
		//provide constructor for TraceManager
		private TraceManager()
		{
		}

		//The mapping for name and ITrace collection.
		static Dictionary<string, TraceImplementation> _traceDict = new Dictionary<string, TraceImplementation>();

		//Initialize the trace instance.
        public static void InitializeTrace(string name, IConfig config)
		{
			if(name == null)
			{
                throw new ArgumentNullException("name");
			}

			if(name.Length == 0)
			{
				throw new ArgumentException("Please specified the name of trace", "name");
			}

			// ContainsKey and Add run separately, so two threads initializing the same name can
			// both pass this check, and the second Add then throws.
			if(_traceDict.ContainsKey(name))
			{
				throw new ArgumentException("The tracer already exist.", "name");
			}		

			// The name checks run before the config check, so a duplicate name is reported even
			// when config is null.
			if(config == null)
			{
				throw new ArgumentNullException("config");
			}
			
			//create a ITrace instance and return it.
			TraceImplementation newTrace = new TraceImplementation(config.CreateListener(name));
			lock(_traceDict)
			{
				_traceDict.Add(name, newTrace);
			}
		}

		public static bool Exists(string name)
		{
			if(name == null)
			{
                throw new ArgumentNullException("name");
			}

			if(name.Length == 0)
			{
				throw new ArgumentException("Please specified the name of trace", "name");
			}

			return _traceDict.ContainsKey(name);
		}

		public static ITrace GetTrace(string name)
		{
			if(name == null)
			{
                throw new ArgumentNullException("name");
			}

			if(name.Length == 0)
			{
				throw new ArgumentException("Please specified the name of trace", "name");
			}

			if(_traceDict.ContainsKey(name))
			{
				return _traceDict[name];
			}

			// An unknown name returns null instead of throwing, so callers must check the result.
			return null;
		}

		/// <summary>
        /// Close the trace.
		/// </summary>
		/// <param name="name">The trace instance name to be closed.</param>
        public static void CloseTrace(string name)
		{
			if(name == null)
			{
                throw new ArgumentNullException("name");
			}

			if(name.Length == 0)
			{
				throw new ArgumentException("Please specified the name of trace", "name");
			}

			if(_traceDict.ContainsKey(name))
			{
				// The trace stays in the dictionary after closing, so InitializeTrace with the
				// same name still throws.
				_traceDict[name].Close();
			}
		}

        /// <summary>
        /// Close all traces.
        /// </summary>
        public static void CloseAllTrace()
        {
			lock(_traceDict)
			{
				// Closed traces are not removed, so calling this twice closes them again and logs
				// a second elapsed-time message.
				foreach(TraceImplementation trace in _traceDict.Values)
				{
					trace.Close();
				}
			}
        }
	}
}
