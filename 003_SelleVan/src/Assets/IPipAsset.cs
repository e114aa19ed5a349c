/*
 * Read-only contract extending IAsset with an identity, group, template path, aspect ratio,
 * default background, default and minimum durations, and a preview file.
 */
using System;

namespace SelleVan.Assets
{
    public interface IPipAsset : IAsset
    {
        Guid Guid { get; }
        string GroupName { get; }
        string TemplatePath { get; }
        SelleVan.Common.VMDAspectRatio AspectRatio { get; }
        string DefaultBackground { get; }
        double DefaultDuration { get; }
        double MinimumDuration { get; }
        string PreviewFile { get; }
    }
}
