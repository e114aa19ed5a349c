/*
 * Exception the path mapper throws for paths it cannot place on a volume; the protected
 * constructor rebuilds it from serialized data, which its Serializable attribute needs.
 */
using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.SmmBasics
{
    [Serializable]
    public class PathMapperException : SmmException
    {
        public PathMapperException(string message)
            : base(message)
        {
        }

        public PathMapperException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected PathMapperException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
