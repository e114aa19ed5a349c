using System;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// State of the face detail view that its drop handling reads: whether faces are being
    /// dragged over the panel that confirms them (the view sets it).
    /// </summary>
    public sealed class FaceDetailViewHelper
    {
        private static readonly Lazy<FaceDetailViewHelper> instance = new Lazy<FaceDetailViewHelper>(() => new FaceDetailViewHelper());

        private FaceDetailViewHelper()
        {
        }

        public static FaceDetailViewHelper Instance
        {
            get { return instance.Value; }
        }

        public bool IsConfirmGroupPanelHover { get; set; }
    }
}
