/*
 * Event data listing purchased reference ids; the sequence is stored as given, without copying, so
 * handlers enumerate the caller's own sequence.
 */
namespace Elnolin.Sdk.ViewModels
{
    using System;
    using System.Collections.Generic;

    public class PhotobookPurchasedEventArgs : EventArgs
    {
        public PhotobookPurchasedEventArgs(IEnumerable<string> referenceIds)
        {
            this.ReferenceIds = referenceIds;
        }

        public IEnumerable<string> ReferenceIds { get; private set; }
    }
}
