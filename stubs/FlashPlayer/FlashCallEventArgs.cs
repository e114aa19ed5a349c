// Stand-in for the Flash Player ActiveX control's FlashCall event data (_IShockwaveFlashEvents_FlashCallEvent):
// the ExternalInterface invoke request the movie sent.
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
    public class FlashCallEventArgs : EventArgs
    {
        public FlashCallEventArgs(string request)
        {
            Request = request;
        }

        public string Request { get; private set; }
    }
}
