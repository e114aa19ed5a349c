/*
 * Bundles one transcode request: the output format, the output resolution and the target location
 * as a URI.
 */
using System;

namespace Elnolin.Helper
{
    public struct TranscoderParameter
    {
        public TranscoderTargetFormat Format { get; set; }
        public TranscoderTargetResolution Resolution { get; set; }
        /// <summary>
        /// 目标形式为uri
        /// </summary>
        public Uri Target { get; set; }
    }
}
