/*
 * Puts the engine's advertising session behind IAdvertisingSession, converting enums and arrays
 * into the integers the session takes. Every instance member goes through the Session property,
 * which throws ObjectDisposedException once Dispose has dropped the session reference.
 * DisplayMessages and DisplayMessagesEx share one path: the first calls the second with no
 * placeholder replacement and returns only the result code.
 */
using System;
using System.Globalization;
using System.Linq;
using LicenseWrap;

namespace Ellemex.License
{
    /// <summary>
    /// IAdvertisingSession over the licence engine's advertising session.
    /// </summary>
    public class CAdvertisingSessionAdapter : IAdvertisingSession
    {
        private AdvertisingSession session;

        public CAdvertisingSessionAdapter(IntPtr parentWindow, string applicationName, EllemexAdverSessionMode mode)
        {
            session = new AdvertisingSession(parentWindow, applicationName, (int)mode);
        }

        /// <summary>The language of the licence's messages; null when the licence names none.</summary>
        public static CultureInfo GetLanguage()
        {
            string name = AdvertisingSession.GetLanguage();
            // A null or empty name gives null; a name .NET does not know makes GetCultureInfo
            // throw CultureNotFoundException.
            return string.IsNullOrEmpty(name) ? null : CultureInfo.GetCultureInfo(name);
        }

        private AdvertisingSession Session
        {
            get
            {
                if (session == null)
                {
                    throw new ObjectDisposedException(nameof(CAdvertisingSessionAdapter));
                }
                return session;
            }
        }

        public IntPtr ParentWindow
        {
            get { return Session.ParentWindow; }
            set { Session.ParentWindow = value; }
        }

        public void SetAutoDisplayDelay(int milliseconds)
        {
            Session.AutoDisplayDelay = milliseconds;
        }

        /// <summary>The text shown instead of the standard message when one of the limitations is hit.</summary>
        public void SetCustomAdvertisingText(AdvertisingType type, LicenseLimitationId[] limitations, string caption, string title, string text, WebLinkId webLink = WebLinkId.NO_LINK)
        {
            // A null limitation array stays null rather than becoming an empty one.
            Session.SetCustomText((int)type, limitations?.Select(id => (int)id).ToArray(), caption, title, text, (int)webLink);
        }

        public LimitationEvent[] GetEventList()
        {
            // Each event id from the session becomes a LimitationEvent with only eventId set.
            return Session.EventIds.Select(id => new LimitationEvent { eventId = id }).ToArray();
        }

        public void RemoveEvent(int eventId)
        {
            Session.RemoveEvent(eventId);
        }

        public void ResetSession()
        {
            Session.Reset();
        }

        public DisplayMessagesResult DisplayMessages()
        {
            // This starting value is overwritten by DisplayMessagesEx.
            var result = DisplayMessagesResult.DisplayMessagesResult_NoMessage;
            DisplayMessagesEx(ref result, null);
            return result;
        }

        /// <summary>Shows the pending messages; returns whether one was shown.</summary>
        public bool DisplayMessagesEx(ref DisplayMessagesResult result, string replacementForPlaceHolder)
        {
            result = (DisplayMessagesResult)Session.DisplayMessages(replacementForPlaceHolder);
            return result != DisplayMessagesResult.DisplayMessagesResult_NoMessage;
        }

        public void Dispose()
        {
            // After this, every member that goes through Session throws ObjectDisposedException.
            session = null;
        }
    }
}
