using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using BackItUp.Infrastructure.NamedPipe;
using Xunit;

namespace BackItUp.Infrastructure.Tests
{
    public class PipeServerTests
    {
        // One test: the pipe's name is the machine's, and once it has served a request 012's PipeServer keeps listening
        // until the process ends.
        [Fact]
        public void A_start_close_after_the_first_has_the_starting_copy_show_its_window_and_ends()
        {
            // The first copy, still starting: it holds the mutex and serves its pipe a second later. It was started
            // hidden (/WinStart) and has a minimized window; its dispatcher runs on a thread of its own.
            using (new Mutex(true, "BackItUpInstanceMutex." + Environment.UserName))
            {
                var second = new App();
                var window = new Window { Visibility = Visibility.Hidden, WindowState = WindowState.Minimized };
                new Thread(() =>
                {
                    new Application().MainWindow = window;
                    Thread.Sleep(1000);
                    PipeServer.Instance.Listen();
                    Dispatcher.Run();
                }) { IsBackground = true }.Start();
                try
                {
                    // The second start (App.OnStartup) finds the mutex, waits for the pipe, asks the copy to show, and
                    // ends before the licence check.
                    typeof(Application).GetMethod("OnStartup", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(second, new[] { Activator.CreateInstance(typeof(StartupEventArgs), true) });

                    Assert.True(SpinWait.SpinUntil(() => window.IsActive, 5000));
                    Assert.Equal(Visibility.Visible, window.Visibility);
                    Assert.Equal(WindowState.Normal, window.WindowState);
                }
                finally
                {
                    PipeServer.Instance.Close();
                }
            }
        }
    }
}
