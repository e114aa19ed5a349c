/*
 * Exception type reporting a file that cannot be decoded, which can carry an ExternalDecoder that
 * callers may use to decode the file instead.
 */
using System;
using System.Runtime.Serialization;

namespace SelleVan.AssetsManager
{
    [Serializable]
    public sealed class LackDecoderException : SelleVan.Common.NVException
    {
        /// <summary>
        /// Set only by the constructor that takes a decoder. After any other constructor, including
        /// the private one that restores the exception from serialization data, it stays null.
        /// </summary>
        private ExternalDecoder _externalDecoder;
        /// <summary>
        /// Gets ExternalDecoder object which could be used to decoding file which can't be decoded correctly.
        /// </summary>
        public ExternalDecoder ExternalDecoder
        {
            get { return _externalDecoder; }
        }

        public LackDecoderException() { }
        public LackDecoderException(string message) : base(message) { }
        public LackDecoderException(string message, Exception innerException) : base(message, innerException) { }
        private LackDecoderException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public LackDecoderException(ExternalDecoder externalDecoder, string message)
            : base(message)
        {
            _externalDecoder = externalDecoder;
        }
    }
}
