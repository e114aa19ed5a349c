/*
 * Face id: always passes the Face kind to the base, with an empty name unless one is given.
 */
namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
    public class FaceId : FaceRecognitionId
    {
        public FaceId()
        : base(MediaObjectIdType.Face, "")
        {
        }

        public FaceId(string name)
        : base(MediaObjectIdType.Face, name)
        {
        }
    }
}
