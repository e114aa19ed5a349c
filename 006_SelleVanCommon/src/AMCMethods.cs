/*
 * Declares P/Invoke entry points into two native libraries, AMC.dll and ExpressUI.dll, and adds a
 * few managed helpers on top of them. The no-argument overloads forward to the native calls with
 * zero pointers. DialogHandler publishes an event through AppSolution's aggregator before making
 * the native dialog call. ExpressFunc is a static slot that other code sets and reads.
 */
using Ellemex.Common;
using SelleVan.Resource;
using SelleVan.Wizard;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace SelleVan.Common
{
    public static class AMCMethods
    {
        [DllImport("AMC.dll")]
        public static extern Boolean AMCInit();

        [DllImport("AMC.dll")]
        public static extern void AMCUnInit();

        /// <summary>
        /// CharSet.Unicode marshals the string as UTF-16. The other imports take no strings, so
        /// their default charset has no effect on them.
        /// </summary>
        [DllImport("AMC.dll", CharSet = CharSet.Unicode)]
        static internal extern void Trace(String str);

        [DllImport("ExpressUI.dll")]
        public static extern Boolean MessageHandler(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("ExpressUI.dll")]
        public static extern int PageHandler(AMCPageCmdId cmd, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Private under a lowercase name, so outside callers reach it only through the public
        /// DialogHandler wrapper.
        /// </summary>
        [DllImport("ExpressUI.dll", EntryPoint = "DialogHandler")]
        private static extern Boolean dialogHandler(AMCDialogId cmd, IntPtr wParam, IntPtr lParam); //use AMCMethods.DialogHandler, see below

        [DllImport("ExpressUI.dll")]
        public static extern Boolean CommandHandler(AMCCommandId cmd, IntPtr wParam, IntPtr lParam);

        [DllImport("ExpressUI.dll")]
        public static extern void GetExportHWAOption();

        [DllImport("ExpressUI.dll")]
        public static extern Boolean GetEditingTitle(out IntPtr info);

        [DllImport("ExpressUI.dll")]
        public static extern Int64 GetPartHWDecodingOption();

        [DllImport("ExpressUI.dll")]
        public static extern int GetOptimized();

        [DllImport("ExpressUI.dll")]
        public static extern int CheckAISRNeedUpdated();

        [DllImport("ExpressUI.dll")]
        public static extern IntPtr GetAIGraphicsDevice();

        [DllImport("ExpressUI.dll")]
        public static extern void DownloadAISR();

        [DllImport("ExpressUI.dll")]
        public static extern void SendFeedback();

        [DllImport("ExpressUI.dll")]
        public static extern Boolean CheckAIOptimizeAvaiable();

        /// <summary>
        /// A page command with no arguments.
        /// </summary>
        public static int PageHandler(AMCPageCmdId cmd)
        {
            // Zero pointers stand for "no arguments". The CommandHandler overload below follows
            // the same pattern.
            return PageHandler(cmd, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// A command with no arguments.
        /// </summary>
        public static Boolean CommandHandler(AMCCommandId cmd)
        {
            return CommandHandler(cmd, IntPtr.Zero, IntPtr.Zero);
        }

        public static IExpressFunctions ExpressFunc
        {
            get;
            set;
        }

        //DialogHandler notifies modeless dialogs to close first
        public static Boolean DialogHandler(AMCDialogId cmd, IntPtr wParam, IntPtr lParam)
        {
            // Publishing comes before the native call, so subscribers to
            // NotifyCloseModelessDialogEvent can shut their dialogs before the native dialog
            // opens. The native result is returned unchanged.
            AppSolution.GetEvent<NotifyCloseModelessDialogEvent>().Publish(EventArgs.Empty);
            return dialogHandler(cmd, wParam, lParam);
        }

        [DllImport("ExpressUI.dll")]
        public static extern int GetMediaTypeInContentPage();
    }
}
