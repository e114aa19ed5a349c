using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// A location that can't be taken as a media path (for example a URI that names no drive).
    /// </summary>
    [Serializable]
    public class MediaPathException : SmmException
    {
        public MediaPathException(string message)
            : base(message)
        {
        }

        public MediaPathException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected MediaPathException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
