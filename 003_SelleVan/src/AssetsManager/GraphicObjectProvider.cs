/*
 * Groups the graphic objects of the first group of the GraphicObject category by output format, so
 * that callers can fetch a name-sorted list for one format. BuildGraphicObjectLibrary empties and
 * refills the dictionary. Each asset's aspect ratio selects its formats, and an asset without a
 * usable aspect goes into every format except the enum's default value. GetGraphicObjects hands
 * out the stored list itself, so a list obtained before a rebuild is not filled by that rebuild.
 * IsGraphicObject together with ConvertTo works out formats from a file name rather than from
 * stored metadata.
 */
using System;
using System.Collections.Generic;
using SelleVan.Common;
using System.IO;

namespace SelleVan.AssetsManager
{
    public class GraphicObjectProvider
    {
        /// <summary>
        /// Maps each format to its assets, sorted by name without regard to case. A format has an
        /// entry only once at least one asset has been added for it.
        /// </summary>
        Dictionary<AssetFormat, IList<GraphicsAsset>> graphicObjects = new Dictionary<AssetFormat, IList<GraphicsAsset>>();

        public GraphicObjectProvider() { }

        /// <summary>
        /// Returns the live list, not a copy, or null when the format has no assets.
        /// </summary>
        public IList<GraphicsAsset> GetGraphicObjects(AssetFormat format)
        {
            IList<GraphicsAsset> graphicObjs = null;
            if (graphicObjects.TryGetValue(format, out graphicObjs))
                return graphicObjs;
            return null;
        }

        //    Format   4x3     16x9  HD-Menu  
        //------------------------------------------------
        //NTSC  1       2        6
        //PAL   4       5        3
        public void BuildGraphicObjectLibrary()
        {
            this.graphicObjects.Clear();

            // Only Groups[0] is read, and each item is cast to GraphicsAsset. The category and at
            // least one group must therefore exist, and every asset in that group must be a
            // GraphicsAsset.
            var assets = CategoryManager.Instance.GetCategory(CategoryType.GraphicObject).Groups[0].Assets;
            foreach (GraphicsAsset asset in assets)
            {
                IList<AssetFormat> fromats = GetSuitableFormats(asset.AspectRatio);
                if (fromats != null && fromats.Count > 0)
                {
                    foreach (AssetFormat format in fromats)
                    {
                        AddToLibrary(format, asset);
                    }
                }
                else
                {
                    // A null format list (Zero aspect) or an empty one (an aspect the switch does
                    // not list) puts the asset in all formats, skipping the enum's default value.
                    foreach (AssetFormat format in Enum.GetValues(typeof(AssetFormat)))
                    {
                        if (format == default(AssetFormat))
                            continue;
                        this.AddToLibrary(format, asset);
                    }
                }
            }
        }

        /// <summary>
        /// Maps an aspect ratio to the formats it fits: null for Zero, NTSC and PAL for 4:3, six
        /// 16:9 formats for 16:9, and an empty list for any other value.
        /// </summary>
        IList<AssetFormat> GetSuitableFormats(AspectRatio aspectRatio)
        {
            if (aspectRatio == AspectRatio.Zero)
                return null;
            List<AssetFormat> suitableFormats = new List<AssetFormat>();
            switch (aspectRatio)
            {
                case AspectRatio.IsAspectRatio4X3:
                    suitableFormats.Add(AssetFormat.NTSC);
                    suitableFormats.Add(AssetFormat.PAL);
                    break;
                case AspectRatio.IsAspectRatio16X9:
                    suitableFormats.Add(AssetFormat.PALWith16X9);
                    suitableFormats.Add(AssetFormat.NTSCWith16X9);
                    suitableFormats.Add(AssetFormat.NTSCWith16X9IntendedForHDMenu);
                    suitableFormats.Add(AssetFormat.PALWith16X9IntendedForHDMenu);
                    suitableFormats.Add(AssetFormat.PALWith16X9MenuParameters);
                    suitableFormats.Add(AssetFormat.NTSCWith16X9MenuParameters);
                    break;
            }
            return suitableFormats;
        }

        /// <summary>
        /// A name that FormatDetector marks as 4:3 or 16:9 and that yields a non-empty display name
        /// gives those formats and returns true. A thumbnail name sets isThumb and returns false.
        /// Any other name returns true, with the bare file name as the display name and formats
        /// left null.
        /// </summary>
        static bool IsGraphicObject(string fileName, out List<AssetFormat>formats, out string displayName,out bool isThumb)
        {
            formats = null;
            displayName = null;
            isThumb = false;
            if (string.IsNullOrEmpty(fileName))
                return false;

            //文件名去后缀名
            string name = Path.GetFileNameWithoutExtension(fileName);

            AssetFormatFactor factors;
            if (FormatDetector.Is4X3(name, out displayName) && !string.IsNullOrEmpty(displayName))
            {
                factors = AssetFormatFactor.Is4X3;
                formats = ConvertTo(factors);
                return true;
            }
            if (FormatDetector.Is16X9(name, out displayName) && !string.IsNullOrEmpty(displayName))
            {
                factors = AssetFormatFactor.Is16X9;
                formats = ConvertTo(factors);
                return true;
            }
            if (FormatDetector.IsThumb(name, out displayName) && !string.IsNullOrEmpty(displayName))
            {
                isThumb = true;
                return false;
            }
            displayName = name;
            return true;
        }

        private void AddToLibrary(AssetFormat format, GraphicsAsset asset)
        {
            IList<GraphicsAsset> assets = this.GetGraphicObjects(format);
            if (assets == null)
            {
                assets = new List<GraphicsAsset>();
                this.graphicObjects.Add(format, assets);
            }
            // This is a linear insertion that stops at the first entry whose name sorts after the
            // new one, so equal names keep their arrival order. For example, inserting "beam" into
            // [Arrow, Star] passes Arrow and stops at Star, giving [Arrow, beam, Star].
            int destIndex = 0;
            while (destIndex < assets.Count)
            {
                if (string.Compare(asset.Name, assets[destIndex].Name, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    break;
                }
                destIndex++;
            }
            assets.Insert(destIndex, asset);
        }

        /// <summary>
        /// Returns null unless the lowest bit of the factor value is set. Otherwise it lists NTSC
        /// and PAL for 4:3, four 16:9 formats (none of the menu-parameter ones) for 16:9, and
        /// nothing for any other value.
        /// </summary>
        static List<AssetFormat> ConvertTo(AssetFormatFactor factors)
        {
            if (((int)factors & 1) <= 0)
                return null;

            List<AssetFormat> formats = new List<AssetFormat>();
            switch (factors)
            {
                case AssetFormatFactor.Is4X3:
                    formats.Add(AssetFormat.NTSC);
                    formats.Add(AssetFormat.PAL);
                    break;
                case AssetFormatFactor.Is16X9:
                    formats.Add(AssetFormat.NTSCWith16X9);
                    formats.Add(AssetFormat.PALWith16X9IntendedForHDMenu);
                    formats.Add(AssetFormat.PALWith16X9);
                    formats.Add(AssetFormat.NTSCWith16X9IntendedForHDMenu);
                    break;
            }
            return formats;
        }
    }
}
