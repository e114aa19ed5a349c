/*
 * Immutable event data carrying the previous and current file URI and the previous and current
 * virtual URI; all four are stored as given, so any of them may be null.
 */
using System;
using Ellemex.Framework.SmmBasics.Helper;

namespace MediaController.PlayTo
{
    public class DLNACurrentUriChangedEventArgs : EventArgs
    {
        #region Constructors and destructor

        public DLNACurrentUriChangedEventArgs(Uri previousFileUri, Uri currentFileUri, Uri previousVirtualUri, Uri currentVirtualUri)
        {
            PreviousFileUri = previousFileUri;
            CurrentFileUri = currentFileUri;
            PreviousVirtualUri = previousVirtualUri;
            CurrentVirtualUri = currentVirtualUri;
        }

        #endregion

        #region Public properties

        public Uri PreviousFileUri
        {
            get;
            private set;
        }

        public Uri CurrentFileUri
        {
            get;
            private set;
        }

        public Uri PreviousVirtualUri
        {
            get;
            private set;
        }

        public Uri CurrentVirtualUri
        {
            get;
            private set;
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Only the current file URI appears in the text, and neither virtual URI does; for a null
        /// one the result is "DLNACurrentUriChanged  File:(null)", with two spaces before File.
        /// </summary>
        public override string ToString()
        {
            string result = "DLNACurrentUriChanged" + "  File:" + (CurrentFileUri != null ? CurrentFileUri.ToString() : "(null)");
            return result;
        }

        #endregion
    }
}
