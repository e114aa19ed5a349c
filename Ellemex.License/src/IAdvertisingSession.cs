using System;

namespace Ellemex.License
{
    /// <summary>
    /// Collects the limitations hit while it is open and shows their upgrade messages.
    /// </summary>
    public interface IAdvertisingSession : IDisposable
    {
        IntPtr ParentWindow { get; set; }

        void SetAutoDisplayDelay(int milliseconds);

        void SetCustomAdvertisingText(AdvertisingType type, LicenseLimitationId[] limitations, string caption, string title, string text, WebLinkId webLink = WebLinkId.NO_LINK);

        LimitationEvent[] GetEventList();

        void RemoveEvent(int eventId);

        void ResetSession();

        DisplayMessagesResult DisplayMessages();

        bool DisplayMessagesEx(ref DisplayMessagesResult result, string replacementForPlaceHolder);
    }
}
