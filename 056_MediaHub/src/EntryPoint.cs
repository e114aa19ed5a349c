/*
 * Picks which application to start from whether the magic keys are held, and returns that
 * application's exit code. Before that, it sets a per-user token in the environment and removes
 * the default trace listener. Any exception is traced and flushed, then rethrown.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Runtime;

namespace MediaHub
{
     class EntryPoint
     {
        [STAThread]        
        public static int Main(string[] args)
        {
            Trace.TraceInformation($"EntryPoint.Main (start)");

            try
            {
                string appToken = System.Environment.UserName + "@ObviRix11.App";
                // The token is set in the process environment, so child processes started later
                // inherit it.
                Environment.SetEnvironmentVariable("NTFSWatcherAppToken", appToken);

                Trace.Refresh();
                Trace.Listeners.Remove("Default");

                Trace.TraceInformation($"Main()");
                var MagicKeys = Elnolin.ServiceMenuApp.MagicKeysPressed; /// Must exec this first before any Dispatching, as need to fetch Magic Keys state whilst its unaltered.

                return (MagicKeys) ? Elnolin.ServiceMenuApp.CoreMain() : Elnolin.App.CoreMain(args);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
                // Flushing first ensures the error reaches the listeners before the rethrow can
                // end the process.
                Trace.Flush();
                throw;
            }
        }
    }
}
