namespace Ellemex.DeviceManagerLibrary
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Elnolin.Sdk;

    /// <summary>
    /// Class indicating errors in media transfer.
    /// </summary>
    [Serializable]
    public class MediaTransferException : InternalException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaTransferException"/> class.
        /// </summary>
        public MediaTransferException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaTransferException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public MediaTransferException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaTransferException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is a cause of the current exception.</param>
        public MediaTransferException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaTransferException"/> class.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.</param>
        protected MediaTransferException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The "ErrorCode" key must match the one written in GetObjectData, or deserialization
            // fails.
            this.ErrorCode = (MediaTransferErrorCode)info.GetValue("ErrorCode", typeof(MediaTransferErrorCode));
        }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        public MediaTransferErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Sets the System.Runtime.Serialization.SerializationInfo with information about the exception.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.</param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first. The error code is then added under its own key, so
            // it survives serialization.
            base.GetObjectData(info, context);
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("ErrorCode", this.ErrorCode);
        }
    }
}
