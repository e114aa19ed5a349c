/*
 * Checks how the hub's ArgumentProcessor splits a command line into plain arguments and switches,
 * raises its static PreProcess event first, and then offers both to the plugins in turn until one
 * returns true. RecordingPlugin keeps what it is handed and returns a fixed answer. This lets each
 * test see which plugins were reached and with what.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Threading;
using Ellemex.MediaHome.Services;
using Elnolin.Helper;
using Elnolin.Sdk;
using Xunit;

namespace MediaHub.Core.Tests
{
    public class ArgumentProcessorTests
    {
        [Fact]
        public void CommandLineIsSplitAndHandedToThePluginsInOrderUntilOneTakesIt()
        {
            var declining = new RecordingPlugin(false);
            var taking = new RecordingPlugin(true);
            var last = new RecordingPlugin(true);

            // The list mixes a plain argument, a switch with a value after a colon, a dash switch
            // without a value, and a lone slash.
            var taken = ArgumentProcessor.Process(
                new ReadOnlyCollection<string>(new[] { "photo.jpg", "/Import:C:\\Media", "-quiet", "/" }),
                new IPlugin[] { declining, taking, last });

            Assert.True(taken);
            // A bare slash has no name and stays a plain argument, and plain arguments keep their
            // order.
            Assert.Equal(new[] { "photo.jpg", "/" }, taking.Arguments);
            Assert.Equal("C:\\Media", taking.Switches["import"]);
            // Switch lookups ignore case, and a switch without a value maps to an empty string.
            // The count of two shows the bare slash made no switch.
            Assert.Equal(string.Empty, taking.Switches["QUIET"]);
            Assert.Equal(2, taking.Switches.Count);
            // The declining plugin was asked first. The last plugin was never reached, because
            // taking returned true.
            Assert.NotNull(declining.Arguments);
            Assert.Null(last.Arguments);
        }

        [Fact]
        public void PreProcessHandlerThatTakesTheCommandLineKeepsItFromThePlugins()
        {
            var plugin = new RecordingPlugin(true);
            // A handler that sets Handled stops the plugins from being asked, and its Result
            // becomes the return value of Process.
            EventHandler<ProcessCommandLineEventArgs> handler = (sender, e) =>
            {
                if (e.Switches.ContainsKey("PhotoProducts"))
                {
                    e.Handled = true;
                    e.Result = false;
                }
            };
            // PreProcess is static, so the handler is removed in finally to keep it away from
            // other tests.
            ArgumentProcessor.PreProcess += handler;
            try
            {
                Assert.False(ArgumentProcessor.Process(new ReadOnlyCollection<string>(new[] { "/PhotoProducts" }), new IPlugin[] { plugin }));
                Assert.Null(plugin.Arguments);

                // Without the PhotoProducts switch the handler leaves Handled unset, and the
                // plugin receives the command line.
                Assert.True(ArgumentProcessor.Process(new ReadOnlyCollection<string>(new[] { "/other" }), new IPlugin[] { plugin }));
                Assert.NotNull(plugin.Arguments);
            }
            finally
            {
                ArgumentProcessor.PreProcess -= handler;
            }
        }

        /// <summary>
        /// Records the last arguments and switches it received; the other IPlugin members do
        /// nothing.
        /// </summary>
        private sealed class RecordingPlugin : IPlugin
        {
            private readonly bool takes;

            public RecordingPlugin(bool takes)
            {
                this.takes = takes;
            }

            public ReadOnlyCollection<string> Arguments { get; private set; }

            public IDictionary<string, string> Switches { get; private set; }

            public bool IsRestartManagerBlocked => false;

            public bool OnProcessArguments(ReadOnlyCollection<string> arguments, IDictionary<string, string> switches)
            {
                Arguments = arguments;
                Switches = switches;
                return takes;
            }

            public void OnStartup(Dispatcher uiDispatcher)
            {
            }

            public void OnShutdown()
            {
            }

            public void OnMainWindowClosing(CancelEventArgs e)
            {
            }
        }
    }
}
