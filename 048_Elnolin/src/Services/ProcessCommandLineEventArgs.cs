using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ellemex.MediaHome.Services
{
    /// <summary>
    /// The command line that the hub was started with, handed to ArgumentProcessor.PreProcess before the plug-ins see it.
    /// A handler that takes the command line over sets Handled (and Result).
    /// </summary>
    public class ProcessCommandLineEventArgs : EventArgs
    {
        public ProcessCommandLineEventArgs(ReadOnlyCollection<string> arguments, IDictionary<string, string> switches)
        {
            Arguments = arguments;
            Switches = switches;
        }

        public ReadOnlyCollection<string> Arguments { get; private set; }

        public IDictionary<string, string> Switches { get; private set; }

        public bool Handled { get; set; }

        public bool Result { get; set; }
    }
}
