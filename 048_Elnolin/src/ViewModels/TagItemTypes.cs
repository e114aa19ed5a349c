/*
 * Bit flags for tag item kinds, one bit per member.
 */
using System;

namespace Elnolin.ViewModels
{
    [Flags]
    public enum TagItemTypes
    {
        Folders = 0x01,
        Faces = 0x02,
        Tags = 0x04,
        Albums = 0x08,
        Places = 0x10,
        SceneTag = 0x20,
        /// <summary>
        /// Combines every bit: 1+2+4+8+16+32 = 0x3F, or 63.
        /// </summary>
        All = Folders | Faces | Tags | Places | Albums | SceneTag
    }
}
