/*
 * Starts the WinForms app: logs the command-line arguments, sets visual styles and text rendering,
 * then runs MainForm with those arguments until it closes.
 */
using System;
using System.Windows.Forms;

namespace MellaTro
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            MiniLogger.Instance.Log("Start MellaTro: args = " + string.Join(" ", args));
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args));
        }
    }
}
