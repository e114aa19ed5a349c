/*
 * Person-group id: always passes the Group kind to the base, with an empty name unless one is
 * given.
 */
namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
    public class PersonGroupId : FaceRecognitionId
    {
        public PersonGroupId()
        : base(MediaObjectIdType.Group, "")
        {
        }

        public PersonGroupId(string name)
        : base(MediaObjectIdType.Group, name)
        {
        }
    }
}
