/*
 * Declares a COM-visible interface extending ITag with read-only string properties and AddTag.
 */
using System;
using System.Runtime.InteropServices;

namespace SharedMetadata
{
    /// <summary>
    /// The fixed Guid keeps this interface's COM identity stable across builds.
    /// </summary>
    [ComVisible(true), Guid("5B27AACB-F796-41C0-AFA4-FBADFA09AF33")]
    public interface ITag2 : ITag
    {
        String Name { get; }
        String Size { get; }
        String Modification { get; }

        Boolean AddTag(String tag);
    }
}
