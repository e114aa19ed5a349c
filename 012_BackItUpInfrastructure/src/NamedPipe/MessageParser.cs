/*
 * Turns one JSON request from the named pipe into a JSON reply string. The lowercased "check"
 * field picks the action, so "AppState" and "appstate" match alike. "appstate" reports whether the
 * main window is hidden and which job is running. "show" queues ResetMainWindowStatus on the UI
 * thread. Any other value adds nothing to the reply.
 */
using System.Windows;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Interface;
using BackItUp.NLogger;
using static BIUCore.DataManager;
using BIUCore.Schedule;
using LitJson;

namespace BackItUp.Infrastructure.NamedPipe
{
    class MessageParser
    {
        public static string Parse(string rawMsg)
        {
            JsonData ret = JsonMapper.ToObject(rawMsg);

            // A non-string check yields an empty string rather than JSON.
            if (!ret["check"].IsString)
            {
                return string.Empty;
            }

            var msgType = ((JsonData)ret["check"]).ToString().ToLower();
            var output = new JsonData();

            if (msgType == "appstate")
            {
                bool isHidden = false;

                if (Application.Current != null)
                {
                    // Invoke blocks until the UI thread runs the check, so isHidden is final when
                    // read below. Background priority makes it wait behind pending UI work.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
                    {
                        if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.Visibility == Visibility.Hidden)
                        {
                            isHidden = true;
                        }
                    }));
                }

                // bool.ToString gives "True" or "False", so the reply carries strings, not JSON
                // booleans.
                output["hidden"] = isHidden.ToString();
                output["hasRunningJob"] = false.ToString();
                if (UIJobManagerInstance.RunningJob != null)
                {
                    output["hasRunningJob"] = true.ToString();
                    output["runningJob"] = UIJobManagerInstance.RunningJob.JobID;
                }
            }
            else if (msgType == "show" && Application.Current != null)
            {
                // BeginInvoke does not wait, so the reply is returned before the window is reset.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                {
                    ApplicationActionUtility.ResetMainWindowStatus();
                }));
            }

            return output.ToJson();
        }
    }
}
