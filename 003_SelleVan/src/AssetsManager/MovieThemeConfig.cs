using System;
using SelleVan.Assets.Interface;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// One version of a movie theme: its template for an aspect ratio and resolution.
    /// </summary>
    public class MovieThemeConfig
    {
        public Guid Guid { get; set; }

        public double AspectRatio { get; set; }

        public bool IsHd { get; set; }

        public string Label { get; set; }

        public string TemplateFile { get; set; }

        public string DefaultAuthoringMenu { get; set; }

        public FrameSource Thumbnail { get; set; }
    }
}
