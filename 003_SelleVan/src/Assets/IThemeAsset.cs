/*
 * Read-only contract extending IAsset with an identity, group, template path, aspect ratio,
 * default menu and an HD flag.
 */
using System;

namespace SelleVan.Assets
{
    public interface IThemeAsset : IAsset
    {
        Guid Guid { get; }
        string GroupName { get; }
        string TemplatePath { get; }
        SelleVan.Common.VMDAspectRatio AspectRatio { get; }
        string DefaultMenu { get; }
        bool IsHD { get; }
    }
}
