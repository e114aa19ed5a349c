// Stand-in for the advertising (upgrade message) session of the native licence engine LicenseWrap.dll.
// There is no advertising service here: the session collects no limitation events, shows no message
// and answers that there was none to show.
using System;
using System.Collections.Generic;

namespace LicenseWrap
{
    public sealed class AdvertisingSession
    {
        /// <summary>Answer of a message display: there was no message to show.</summary>
        public const int NoMessage = 0;

        private readonly List<int> eventIds = new List<int>();

        private CustomText customText;

        private sealed class CustomText
        {
            public int AdvertisingType;
            public int[] LimitationIds;
            public string Caption;
            public string Title;
            public string Text;
            public int WebLinkId;
        }

        public AdvertisingSession(IntPtr parentWindow, string applicationName, int mode)
        {
            ParentWindow = parentWindow;
            ApplicationName = applicationName;
            Mode = mode;
        }

        public IntPtr ParentWindow { get; set; }

        public string ApplicationName { get; }

        public int Mode { get; }

        /// <summary>Delay before pending messages show by themselves, in milliseconds.</summary>
        public int AutoDisplayDelay { get; set; }

        /// <summary>Ids of the limitation events the session holds: none is raised here.</summary>
        public IList<int> EventIds
        {
            get { return eventIds.AsReadOnly(); }
        }

        /// <summary>Replaces the standard message of the given limitations; kept until the session ends (nothing is shown here).</summary>
        public void SetCustomText(int advertisingType, int[] limitationIds, string caption, string title, string text, int webLinkId)
        {
            customText = new CustomText { AdvertisingType = advertisingType, LimitationIds = limitationIds, Caption = caption, Title = title, Text = text, WebLinkId = webLinkId };
        }

        public void RemoveEvent(int eventId)
        {
            eventIds.Remove(eventId);
        }

        public void Reset()
        {
            eventIds.Clear();
        }

        /// <summary>Shows the pending messages; there are none.</summary>
        public int DisplayMessages(string replacementForPlaceHolder)
        {
            return NoMessage;
        }

        /// <summary>The language the licence's messages use; none is installed.</summary>
        public static string GetLanguage()
        {
            return null;
        }
    }
}
