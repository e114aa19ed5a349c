/*
 * Pairs a media object id with a file change date. The second constructor copies both from a COM
 * query and throws on null.
 */
using System;
using Ellemex.Framework.SmmContracts.Com;

namespace Ellemex.Framework.SmmContracts
{
    public class MetadataQuery : object
    {
        #region Construction

        public MetadataQuery()
        {
        }

        public MetadataQuery(Ellemex.Framework.SmmContracts.Com.IMetadataQuery comQuery)
        {
            if (comQuery == null)
            {
                throw new ArgumentNullException("comQuery");
            }

            // The 'as' cast gives null without throwing when the COM object id is some other
            // IMediaObjectId implementation.
            ObjectId = (comQuery.ObjectId as MediaObjectId);
            FileChangeDate = comQuery.FileChangeDate;
        }

        #endregion

        public MediaObjectId ObjectId { get; set; }
        public DateTime FileChangeDate { get; set; }
    }
}
