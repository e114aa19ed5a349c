using System;

namespace Ellemex.Recode.Helper.GoogleAnalytics
{
    /// <summary>
    /// What the usage tracking needs to remember between events: whether the disc being imported
    /// came from a folder structure, and which files came in by drag and drop, as local files or
    /// as audio files.
    /// </summary>
    public sealed class GAnalyticsStateManager
    {
        private static readonly GAnalyticsStateManager _instance = new GAnalyticsStateManager();

        private GAnalyticsStateManager()
        {
            ListManagerForDragDropFile = new FilePathListManager();
            ListManagerForLocalFile = new FilePathListManager();
            ListManagerForAudioFile = new FilePathListManager();
        }

        public static GAnalyticsStateManager Instance
        {
            get { return _instance; }
        }

        public bool IsFromDiscStruct { get; set; }

        public FilePathListManager ListManagerForDragDropFile { get; private set; }

        public FilePathListManager ListManagerForLocalFile { get; private set; }

        public FilePathListManager ListManagerForAudioFile { get; private set; }
    }
}
