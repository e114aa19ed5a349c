using System;
using System.Windows.Forms;

namespace MellaTro
{
    /// <summary>
    /// Hidden window of the scheduled task. Its arguments name the finding, "junk &lt;size&gt;" or
    /// "startup &lt;count&gt;"; it shows the matching toast and stays until a toast button ends
    /// the process.
    /// </summary>
    public class MainForm : Form
    {
        public const string TaskFolderName = "Ellemex";
        public const string TaskName = "MellaTro";

        private const string JunkText = "More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly.";
        private const string StartupText = "Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly.";

        private readonly string[] _args;

        public MainForm(string[] args)
        {
            _args = args;
            ShowInTaskbar = false;
            WindowState = FormWindowState.Minimized;
            Opacity = 0;
        }

        /// <summary>
        /// The translated text with the amount put in; null when the arguments name no finding.
        /// </summary>
        public static string GetToastText(string[] args)
        {
            if (args == null || args.Length < 2)
            {
                return null;
            }

            string amount = string.Join(" ", args, 1, args.Length - 1);
            switch (args[0].ToLowerInvariant())
            {
                case "junk":
                    return string.Format(Translator.Instance.i18n(JunkText), amount);
                case "startup":
                    return string.Format(Translator.Instance.i18n(StartupText), amount);
                default:
                    return null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Hide();
            string text = GetToastText(_args);
            if (text == null)
            {
                MiniLogger.Instance.Log("Nothing to show");
                // Posted: the form is still being created here, and ending the loop now would dispose it midway.
                BeginInvoke(new Action(Application.Exit));
                return;
            }

            ToastManager.Instance.ShowToastMessageWithOpenNtiuURL(text);
        }
    }
}
