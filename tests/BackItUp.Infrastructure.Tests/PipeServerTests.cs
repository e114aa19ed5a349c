using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using BackItUp.Infrastructure.NamedPipe;
using Xunit;

namespace BackItUp.Infrastructure.Tests
{
    public class PipeServerTests
    {
        private static string Ask(string message)
        {
            using (var client = new NamedPipeClientStream(".", "BackItUp_{8A1CBA58-B7FC-4C20-9E6D-0F16C470E579}", PipeDirection.InOut))
            {
                client.Connect(5000);
                var request = Encoding.UTF8.GetBytes(message);
                client.Write(request, 0, request.Length);
                client.Flush();
                return new StreamReader(client).ReadLine();
            }
        }

        // One test: once an application is made here, "appstate" waits on its dispatcher through Invoke, which Mono's
        // WindowsBase never returns from.
        [Fact]
        public void A_second_start_learns_the_running_copys_state_and_shows_its_window_over_the_pipe()
        {
            PipeServer.Instance.Listen();
            try
            {
                Assert.Equal("{\"hidden\":\"False\",\"hasRunningJob\":\"False\"}", Ask("{\"check\":\"AppState\"}"));

                // A copy started hidden (/WinStart) and minimized: its main window, on a thread that runs the application's
                // dispatcher.
                var window = new Window { Visibility = Visibility.Hidden, WindowState = WindowState.Minimized };
                new Thread(() =>
                {
                    new Application().MainWindow = window;
                    Dispatcher.Run();
                }) { IsBackground = true }.Start();
                SpinWait.SpinUntil(() => Application.Current != null, 5000);
                // The server holds each connection two seconds before it listens again; under Mono a client that
                // connects before then reaches the closing listener and is reset.
                Thread.Sleep(2500);

                Ask("{\"check\":\"show\"}");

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
