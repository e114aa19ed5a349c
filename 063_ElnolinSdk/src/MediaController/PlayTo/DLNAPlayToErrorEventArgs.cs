/*
 * Event data for a failed controller action, holding the action, the exception and either one file
 * URI or a sequence of them. Each constructor sets only one of the two, and RefersToSpecificFile
 * looks only at the single URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.SmmBasics.Helper;

namespace MediaController.PlayTo
{
    public class DLNAPlayToErrorEventArgs : EventArgs
    {
        #region Constructors and destructor

        /// <summary>
        /// The cast picks the single-URI constructor; a bare null would fit both the Uri and the
        /// IEnumerable&lt;Uri&gt; overloads and would not compile.
        /// </summary>
        public DLNAPlayToErrorEventArgs(IDLNAControllerAction action, Exception exception)
            : this(action, exception, (Uri)null)
        {
        }

        public DLNAPlayToErrorEventArgs(IDLNAControllerAction action, Exception exception, Uri fileUri)
        {
            Exception = exception;
            Action = action;
            FileUri = fileUri;
        }

        public DLNAPlayToErrorEventArgs(IDLNAControllerAction action, Exception exception, IEnumerable<Uri> fileUris)
        {
            Exception = exception;
            Action = action;
            FileUris = fileUris;
        }

        #endregion

        #region Public properties

        public Exception Exception
        {
            get;
            private set;
        }

        public Uri FileUri
        {
            get;
            private set;
        }

        public IEnumerable<Uri> FileUris
        {
            get;
            private set;
        }

        /// <summary>
        /// False for the sequence constructor even when the sequence is non-empty.
        /// </summary>
        public bool RefersToSpecificFile
        {
            get
            {
                return FileUri != null;
            }
        }

        public IDLNAControllerAction Action
        {
            get;
            private set;
        }

        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            string result = "DLNAError." + DebugHelper.DebugString(Action) + " "
                            + "  Exception:" + (Exception != null ? Exception.ToString() : "(null)");
            // A non-empty sequence wins and shows only its first element followed by ", ..."; an
            // empty or null sequence falls back to the single URI or "(null)".
            if (FileUris != null && FileUris.Any())
            {
                result += "  Files:(" + DebugHelper.DebugString(FileUris.First()) + ", ...)";
            }
            else
            {
                result += "  File:" + (FileUri != null ? FileUri.ToString() : "(null)");
            }
            return result;
        }

        #endregion
    }
}
