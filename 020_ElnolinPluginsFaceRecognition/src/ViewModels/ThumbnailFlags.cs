/*
 * Combinable bit values, so UpdateSmall | UpdateNormal gives 3.
 */
using System;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    [Flags]
    internal enum ThumbnailFlags
    {
        /// <summary>
        /// Being zero, Dirty matches every value under HasFlag.
        /// </summary>
        Dirty = 0,
        UpdateSmall = 1,
        UpdateNormal = 2
    }
}
