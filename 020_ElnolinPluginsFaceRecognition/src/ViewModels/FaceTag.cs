using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// The face cluster a face item of a face group's preview stands for.
    /// </summary>
    public class FaceTag
    {
        public FaceTag(Cluster cluster)
        {
            Cluster = cluster;
        }

        public Cluster Cluster { get; private set; }
    }
}
