/*
 * Plain data holder pairing a person's key and name with a key face and face count.
 */
namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    public class PersonInformation
    {
        public long PersonKey { get; set; }
        public string PersonName { get; set; }
        public long KeyFace { get; set; }
        public int FaceCount { get; set; }
    }
}
