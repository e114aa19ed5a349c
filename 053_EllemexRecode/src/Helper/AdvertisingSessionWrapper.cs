using System;
using Ellemex.License;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// An advertising session of the licence SDK for the program's main window, open while the
    /// wrapper lives. The session collects the limitations hit meanwhile; DisplayMessages shows
    /// the messages for them.
    /// </summary>
    public class AdvertisingSessionWrapper : IDisposable
    {
        private IAdvertisingSession _session;

        public AdvertisingSessionWrapper(EllemexAdverSessionMode mode)
        {
            var app = App.Current;
            var parent = app != null ? app.MainWindowHandle : IntPtr.Zero;
            var name = app != null && app.EllemexApplication != null ? app.EllemexApplication.GetApplicationName() : "Ellemex Recode";
            _session = new CAdvertisingSessionAdapter(parent, name, mode);
        }

        /// <summary>
        /// Shows the session's messages; the placeholder in them is replaced with the given text.
        /// </summary>
        public DisplayMessagesResult DisplayMessages(string replacementForPlaceHolder = null)
        {
            var result = DisplayMessagesResult.DisplayMessagesResult_NoMessage;
            if (_session != null)
            {
                _session.DisplayMessagesEx(ref result, replacementForPlaceHolder);
            }
            return result;
        }

        public void Dispose()
        {
            if (_session != null)
            {
                _session.Dispose();
                _session = null;
            }
        }
    }
}
