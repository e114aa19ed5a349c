namespace Elnolin.DeviceOperations
{
    using System;

    /// <summary>
    /// The outcome of copying one file, and the file it produced.
    /// </summary>
    public class CopyResult
    {
        public ItemResult Result { get; set; }

        public Uri ResultFile { get; set; }
    }
}
