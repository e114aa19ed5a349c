/*
 * Base id for face-recognition objects. The object's kind is stored in FolderId as a
 * MediaObjectIdType value, so IsPerson, IsFace and IsPersonGroup just compare FolderId with that
 * value.
 */
using System;
using System.Linq;

namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
    public class FaceRecognitionId : MediaObjectId
    {
        internal FaceRecognitionId(MediaObjectIdType idType, string name)
        {
            // A name holding ':' is parsed as a whole serialized id, so the kind comes from the
            // string and not from idType. For example, "5:abc" gives FolderId 5 and BaseName
            // "abc", while "1:a:b" makes SetId throw.
            if (name.Contains(SeparatorChar)) // Compatibility mode for old mechanism that re-created face objects from name.
            {
                this.SetId(name);
                return;
            }

            FolderId = (int)idType;
            BaseName = name;
        }

        public bool IsPerson()
        {
            return FolderId == (int)MediaObjectIdType.Person;
        }

        public bool IsFace()
        {
            return FolderId == (int)MediaObjectIdType.Face;
        }

        public bool IsPersonGroup()
        {
            return FolderId == (int)MediaObjectIdType.Group;
        }
    }
}
