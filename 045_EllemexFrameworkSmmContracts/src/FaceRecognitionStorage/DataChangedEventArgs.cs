/*
 * Event data that hands the ids of changed media objects to handlers. The constructor keeps the
 * given sequence reference, and ChangedIds returns that same reference, whether it is null, empty
 * or a lazy query.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
    public class DataChangedEventArgs : EventArgs
    {
        private IEnumerable<MediaObjectId> changedIds;

        public DataChangedEventArgs(IEnumerable<MediaObjectId> changedIds)
        {
            this.changedIds = changedIds;
        }

        public IEnumerable<MediaObjectId> ChangedIds
        {
            get
            {
                return changedIds;
            }
        }
    }
}
