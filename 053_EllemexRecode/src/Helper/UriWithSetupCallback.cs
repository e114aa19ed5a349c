using System;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// A source to play with the calls that set the player up for it: one before the source is
    /// opened (e.g. the Blu-ray title to play), one after it is opened (e.g. the audio language).
    /// </summary>
    public sealed class UriWithSetupCallback
    {
        public delegate void OnPlayerSetup(MediaPlayer mediaPlayer);

        public UriWithSetupCallback(string path, OnPlayerSetup beforeOpen, OnPlayerSetup afterOpen)
        {
            Uri = new Uri(path);
            BeforeOpen = beforeOpen;
            AfterOpen = afterOpen;
        }

        public Uri Uri { get; private set; }

        public OnPlayerSetup BeforeOpen { get; private set; }

        public OnPlayerSetup AfterOpen { get; private set; }
    }
}
