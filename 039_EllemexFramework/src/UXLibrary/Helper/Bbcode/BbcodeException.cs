/*
 * Defines a serializable exception type for the Bbcode helper that derives from FrameworkException
 * and passes every constructor argument unchanged to its base.
 */
using System;

using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode {
    [Serializable]
    public class BbcodeException : FrameworkException {
        public BbcodeException() {
        }

        public BbcodeException(string why) : base(why) {
        }

        public BbcodeException(string why, Exception inner) : base(why, inner) {
        }

        /// <summary>
        /// Deserialization of a [Serializable] exception needs this constructor.
        /// </summary>
        protected BbcodeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
            : base(info, context) {
        }
    }
}
