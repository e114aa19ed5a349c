/*
 * Plain mutable data holder for a face: its key and state, the person it belongs to, the file it
 * comes from, and a matched face with its score.
 */
namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
  using Ellemex.Framework.MediaLibrary;

  public class FaceChangedMetadata
  {
    public long FaceKey { get; set; }

    public FaceState FaceKind { get; set; }

    public long PersonKey { get; set; }

    public string PersonName { get; set; }

    public long FileKey { get; set; }

    public string FaceGuid { get; set; }

    public long MatchedFaceKey { get; set; }

    public double MatchingScore { get; set; }
  }
}
