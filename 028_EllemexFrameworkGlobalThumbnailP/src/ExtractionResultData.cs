/*
 * Holds the outcome of an extraction, which defaults to ExtractionResult.Ok, together with a list
 * of storage slots. The list stays null until Add creates it or Set replaces it.
 */
#region #using Directives

using System;
using System.Collections.Generic;

#endregion #using Directives

namespace Ellemex.Framework.GlobalThumbnailProvider
{
    /// <summary>
    /// Stores information about item storage locations.
    /// </summary>
    [Serializable]
    class ExtractionResultData
    {
        #region #constructors

        public ExtractionResultData()
        {
            this.ExtractionResult = ExtractionResult.Ok;
        }

        #endregion #constructors

        #region #public methods

        public ExtractionResult ExtractionResult { get; set; }

        public void Add( StorageSlot t )
        {
            if ( WhereStored == null )
                WhereStored = new List<StorageSlot>();

            WhereStored.Add( t );
        }

        /// <summary>
        /// Stores the given list reference rather than a copy, so later Add calls append to the
        /// caller's list, and passing null resets the field to null.
        /// </summary>
        public void Set( List<StorageSlot> ws )
        {
            WhereStored = ws;
        }

        public List<StorageSlot> WhereStored { get; private set; }

        #endregion #public methods
    }
}
