/*
 * Person id: always passes the Person kind to the base, with an empty name unless one is given.
 */
namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
    public class PersonId : FaceRecognitionId
    {
        public PersonId()
        : base(MediaObjectIdType.Person, "")
        {
        }

        public PersonId(string name)
        : base(MediaObjectIdType.Person, name)
        {
        }
    }
}
