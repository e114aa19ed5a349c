using System;
using System.IO;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// The view settings of the face views (thumbnail size, sort order), kept in their own file
    /// beside the hub's view settings.
    /// </summary>
    public sealed class FaceViewHelper
    {
        private static readonly Lazy<FaceViewHelper> instance = new Lazy<FaceViewHelper>(() => new FaceViewHelper());

        private FaceViewHelper()
        {
            Settings = new ViewSettingCollection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "MediaHub", "FaceViewSettings.xml"));
        }

        public static FaceViewHelper Instance
        {
            get { return instance.Value; }
        }

        public ViewSettingCollection Settings { get; private set; }
    }
}
