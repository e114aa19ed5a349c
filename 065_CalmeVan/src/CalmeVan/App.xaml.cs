using System.Windows;
using CalmeVan.helper;

namespace CalmeVan
{
    /// <summary>
    /// The program's start: logging and the AI layer are set up before the main window opens and
    /// the AI layer is released at exit. When a copy is already running, this one hands its
    /// command line to it over the single-instance pipe and ends.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            LogHelper.Init();
            if (PSNPipe.TrySend(StreamString.pipeName, System.Environment.GetCommandLineArgs(), 500))
            {
                StartupUri = null;
                Shutdown();
                return;
            }
            AITaskManager.Instance.Init();
            base.OnStartup(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            AITaskManager.Instance.Uninit();
            base.OnExit(e);
        }
    }
}
