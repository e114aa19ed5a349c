/*
 * Exception for a failed project creation that can carry the paths of the files that caused the
 * failure. The path list is kept in a read-only field and exposed through Files. It is written to
 * serialization data under the name "Files" and read back from there, so the list survives
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elnolin.DataModel
{
    [Serializable]
    public class CreateProjectException : Exception
    {
        #region Constructors
        /// <summary>
        /// Only the constructor that takes a file list sets Files; this one and the next two leave
        /// it null.
        /// </summary>
        public CreateProjectException()
        {
        }

        public CreateProjectException(string message)
            : base(message)
        {
        }

        public CreateProjectException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public CreateProjectException(string message, IList<string> files)
            : base(message)
        {
            // The caller's list reference is stored as is, so later changes to that list show
            // through Files.
            this.files = files;
        }

        protected CreateProjectException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back the value stored by GetObjectData; the as cast yields null when the
            // stored value is not an IList<string>.
            this.files = info.GetValue("Files", typeof(IList<string>)) as IList<string>;
        }

        #endregion

        #region Properties

        public IList<string> Files { get { return this.files; } }

        #endregion

        #region Methods

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Files", this.files, typeof(IList<string>));
        }

        #endregion

        #region Data

        private readonly IList<string> files;

        #endregion
    }
}
