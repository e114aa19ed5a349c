/*
 * Declares the native tag resource calls. Tag_Create returns a handle that the load, language,
 * count and lookup calls take, and Tag_Close releases it. A tag can be read by index, with
 * Tag_GetTagCount giving the count, or by a string ID.
 */
namespace TagResource
{
    using System;
    using System.Text;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class TagResourceProxy
    {
        [DllImport("TagResource.dll")]
        internal static extern IntPtr Tag_Create();

        [DllImport("TagResource.dll")]
        internal static extern void Tag_Close(IntPtr handle);

        [DllImport("TagResource.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Tag_LoadLabel(IntPtr handle, string labelFilePath);

        [DllImport("TagResource.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Tag_LoadResource(IntPtr handle, string resourceFilePath);

        [DllImport("TagResource.dll")]
        internal static extern int Tag_GetTagCount(IntPtr handle);

        [DllImport("TagResource.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Tag_SetDefaultLanguage(IntPtr handle, string defaultLanguage);

        /// <summary>
        /// The StringBuilder is marshalled as a writable UTF-16 buffer that the caller allocates,
        /// and the int after it carries the buffer's size. The two lookup calls below follow the
        /// same pattern.
        /// </summary>
        [DllImport("TagResource.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Tag_GetTagLabel(IntPtr handle, int nIndex, StringBuilder strLabel, int nLabel);

        [DllImport("TagResource.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Tag_GetTagByIndex(IntPtr handle, int nIndex, StringBuilder strTag, int nTag);

        [DllImport("TagResource.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Tag_GetTagByID(IntPtr handle, string tagID, StringBuilder strTag, int nTag);
    }
}
