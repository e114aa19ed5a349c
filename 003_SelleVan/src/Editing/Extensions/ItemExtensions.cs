/*
 * Extension methods for timeline items: two methods derive a default horizontal scale for a source
 * item from its media against the movie setting, StretchDuration lengthens or shortens an item in
 * one of three ways, and the CheckItemAssetID overloads rebind items to assets in the timeline's
 * library. Both scale methods read, and may overwrite, the Horizontal value of the first property
 * of the item's third basic effect. The CheckItemAssetID overloads recurse through composite and
 * placeholder items, remove items whose asset cannot be found, and mark the timeline modified when
 * the library resolves an item to a file with a different full name.
 */
using System;
using System.Collections.Generic;
using SelleVan.Movie.Interface;
using SelleVan.MovieOption.Interface;
using SelleVan.Assets.Interface;
using SelleVan.Editing;
using SelleVan.Common;

namespace SelleVan.Editing.Extensions
{
    public static class ItemExtensions
    {
        /// <summary>
        ///  Set default item scale effect value based on Project setting
        /// </summary>
        /// <param name="sItem"></param>
        /// <param name="movieSetting"></param>
        public static void SetDefaultScaleEffectValueBySetting(this SourceItem sItem, IMovieSetting movieSetting)
        {
            // At least three basic effects are needed because index 2 is read; only Horizontal is
            // ever written, and only when a branch below decides to.
            if (sItem != null && movieSetting != null && sItem.BasicEffects.Count > 2)
            {
                FXPropertyScale sscale = sItem.BasicEffects[2].EffectProperty.Properties[0] as FXPropertyScale;
                if (sscale != null)
                {
                    // Starting from the current value means that when no branch computes a new
                    // scale, the comparison below sees no difference and the scale is left
                    // unchanged.
                    double fldoubleToScaleX = sscale.Horizontal;
                    double fldoubleToScaleY = sscale.Vertical;
                    double fldoubleMediaDAR = 1.0f;
                    if (sItem.AssetType == AssetType.Image || sItem.AssetType == AssetType.Video)
                    {
                        IMediaAsset mediaAsset = sItem.MediaAsset;
                        if (mediaAsset != null && sItem.AssetType == AssetType.Video)
                        {
                            double fldoubleVideoWidth = (double)(mediaAsset.Resolution.Width);
                            double fldoubleVideoHeight = (double)(mediaAsset.Resolution.Height);
                            // The media ratio comes from the asset's declared aspect ratio when it
                            // is standard, otherwise from raw width divided by height.
                            if (mediaAsset.AspectRatio.IsStandard)
                                fldoubleMediaDAR = mediaAsset.AspectRatio.DoubleValue;
                            else
                                fldoubleMediaDAR = (double)(mediaAsset.Resolution.Width) / (double)(mediaAsset.Resolution.Height);
                            double filldoubleMovieDar = 1.0f;
                            if (movieSetting.AspectRatio.IsStandard)
                                filldoubleMovieDar = movieSetting.AspectRatio.DoubleValue;
                            else
                                filldoubleMovieDar = (double)(movieSetting.Resolution.Width) / (double)(movieSetting.Resolution.Height);

                            int intMovieWidth = movieSetting.Resolution.Width;
                            int intMovieHeight = movieSetting.Resolution.Height;

                            // When the media is no wider than the movie ratio, movie ratio cancels
                            // and the scale is roughly media height / movie height × 100: a
                            // 640×480 video in a 1920×1080 16:9 movie gives about 853 / 1920 × 100
                            // ≈ 44.4, and a 1440×1080 16:9 video gives 100.
                            int fullImgWidth = (int)(fldoubleVideoHeight * filldoubleMovieDar);
                            if (fullImgWidth >= (int)(fldoubleMediaDAR * (double)(fldoubleVideoHeight)))
                            {
                                int intMoviePReImgWidth = (int)(intMovieHeight * filldoubleMovieDar);
                                fldoubleToScaleX = (100.0f * ((double)(fullImgWidth)) / (double)(intMoviePReImgWidth));
                            }
                            else
                            {
                                // For media wider than the movie ratio both widths are divided by
                                // the movie ratio, so the scale is about media width / movie width
                                // × 100: a 1920×800 video (ratio 2.4) in a 640×480 4:3 movie gives
                                // 1440 / 480 × 100 = 300.
                                int intVideoPreWidth = (int)(fldoubleVideoWidth / filldoubleMovieDar);
                                int intMoviePreWidth = (int)(intMovieWidth / filldoubleMovieDar);
                                fldoubleToScaleX = (100.0f * ((double)intVideoPreWidth) / (double)intMoviePreWidth);
                            }
                        }
                        else if (mediaAsset != null && sItem.AssetType == AssetType.Image)
                        {
                            double fldoubleImgWidth = (double)(mediaAsset.Resolution.Width);
                            double fldoubleImgHeight = (double)(mediaAsset.Resolution.Height);
                            // Here the media ratio comes from the movie's aspect ratio when that
                            // is not standard, and from the image's own pixel dimensions when it
                            // is.
                            if(!movieSetting.AspectRatio.IsStandard)
                                fldoubleMediaDAR = movieSetting.AspectRatio.DoubleValue;
                            else
                                fldoubleMediaDAR = (double)(mediaAsset.Resolution.Width) / (double)(mediaAsset.Resolution.Height);
                            double filldoubleMovieDar = 1.0f;
                            if (movieSetting.AspectRatio.IsStandard)
                                filldoubleMovieDar = movieSetting.AspectRatio.DoubleValue;
                            else
                                filldoubleMovieDar = (double)(movieSetting.Resolution.Width) / (double)(movieSetting.Resolution.Height);

                            int intMovieWidth = movieSetting.Resolution.Width;
                            int intMovieHeight = movieSetting.Resolution.Height;

                            // Same comparison and formulas as the video branch, with the image's
                            // width and height in place of the video's.
                            int fullImgWidth = (int)(fldoubleImgHeight * filldoubleMovieDar);
                            if (fullImgWidth >= (int)(fldoubleMediaDAR * (double)(fldoubleImgHeight)))
                            {
                                int intMoviePReImgWidth = (int)(intMovieHeight * filldoubleMovieDar);
                                fldoubleToScaleX = (100.0f * ((double)(fullImgWidth)) / (double)(intMoviePReImgWidth));
                            }
                            else
                            {
                                int intVideoPreWidth = (int)(fldoubleImgWidth / filldoubleMovieDar);
                                int intMoviePreWidth = (int)(intMovieWidth / filldoubleMovieDar);
                                fldoubleToScaleX = (100.0f * ((double)intVideoPreWidth) / (double)intMoviePreWidth);
                            }
                        }

                        // The flag is set only when the movie width and the media width are each
                        // 720 or 704; it stops the shrink below and sends the item to the overscan
                        // check instead.
                        bool isSDToSDVideo = false;
                        if (movieSetting.Resolution.Width == 720 || movieSetting.Resolution.Width == 704)
                        {
                            // mediaAsset is checked for null here, since the branches above allow
                            // it to be null.
                            if (mediaAsset != null && (mediaAsset.Resolution.Width == 720 || mediaAsset.Resolution.Width == 704))
                            {
                                isSDToSDVideo = true;
                            }
                        }

                        // A movie setting of exactly 1080 by 1920 skips every adjustment, so the
                        // item keeps its current scale.
                        if (!(movieSetting.Resolution.Width == 1080 && movieSetting.Resolution.Height == 1920))
                        {
                            // A computed scale is stored only when it is below 100 and differs
                            // from the current value; results of 100 or more, such as the 300 from
                            // the wide-video example, or an unchanged value, fall through to the
                            // overscan check.
                            if (fldoubleToScaleX < 100.0f && !DoubleUtilities.AreClose(fldoubleToScaleX, sscale.Horizontal) && !isSDToSDVideo)
                            {
                                sscale.Horizontal = fldoubleToScaleX;
                            }
                            else if (mediaAsset != null)
                            {
                                // The overscan check compares the media's square-pixel ratio with
                                // the movie's declared ratio and the two display ratios with each
                                // other; an image uses fldoubleMediaDAR for both.
                                double fldoubleMovieDisplayAspectRatio = VMDHelper.GetRealDisplayAspectRatio(movieSetting.Resolution, movieSetting.AspectRatio);
                                double fldoubleMediaSquarePixelDar;
                                double fldoubleMediaDisplayAspectRatio;
                                if (mediaAsset.Type == AssetType.Image)
                                {
                                    fldoubleMediaSquarePixelDar = fldoubleMediaDAR;
                                    fldoubleMediaDisplayAspectRatio = fldoubleMediaDAR;
                                }
                                else
                                {
                                    fldoubleMediaSquarePixelDar = mediaAsset.AspectRatio.DoubleValue;
                                    fldoubleMediaDisplayAspectRatio = VMDHelper.GetRealDisplayAspectRatio(mediaAsset.Resolution, mediaAsset.AspectRatio);
                                }

                                // When VMDHelper reports overscan for the movie, the square-pixel
                                // ratios match and the display ratios differ, the scale becomes
                                // width / (width − 16) × 100; for a 720-wide movie that is 720 /
                                // 704 × 100 ≈ 102.27.
                                if (VMDHelper.HasOverScan(movieSetting.Resolution, movieSetting.AspectRatio)
                                    && DoubleUtilities.AreClose(fldoubleMediaSquarePixelDar, movieSetting.AspectRatio.DoubleValue)
                                    && !DoubleUtilities.AreClose(fldoubleMediaDisplayAspectRatio, fldoubleMovieDisplayAspectRatio))
                                {
                                    sscale.Horizontal = (double)(movieSetting.Resolution.Width) / ((double)movieSetting.Resolution.Width - 16) * 100;
                                }
                            }
                        }
                    }
                    // Graphics are handled apart from images and video, against a fixed reference
                    // width per aspect ratio, and need a positive asset width.
                    if (sItem.AssetType == AssetType.Graphics)
                    {
                        IMediaAsset macAsset = sItem.MediaAsset;
                        if (macAsset != null && macAsset.Resolution.Width > 0)
                        {
                            if (!(movieSetting.Resolution.Width == 1080 && movieSetting.Resolution.Height == 1920))
                            {
                                if (macAsset.AspectRatio.Is16x9)
                                {
                                    // A 16:9 graphic 1280 wide gives 1280 / 1920 × 100 ≈ 66.7, and
                                    // a 4:3 graphic 1024 wide gives 1024 / 768 × 100 ≈ 133.3; for
                                    // any other ratio the starting value stays and the test below
                                    // leaves the scale alone.
                                    fldoubleToScaleX = (double)macAsset.Resolution.Width / 1920 * 100;
                                }
                                else if (macAsset.AspectRatio.Is4x3)
                                {
                                    fldoubleToScaleX = (double)macAsset.Resolution.Width / 768 * 100;
                                }

                                // Unlike images and video, a graphics scale is stored even when it
                                // is 100 or more.
                                if (!DoubleUtilities.AreClose(fldoubleToScaleX, sscale.Horizontal))
                                {
                                    sscale.Horizontal = fldoubleToScaleX;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Set default item scale effect value based on Project setting in Easy mode
        /// </summary>
        /// <param name="sItem"></param>
        /// <param name="movieSetting"></param>
        public static void SetEasyModeDefaultScaleEffectValueBySetting(this SourceItem sItem, IMovieSetting movieSetting)
        {
            // Follows the same steps as SetDefaultScaleEffectValueBySetting, but the only value it
            // can store is the overscan widening at the end, with no 1080-by-1920 exception and no
            // 720/704 test.
            if (sItem != null && movieSetting != null && sItem.BasicEffects.Count > 2)
            {
                FXPropertyScale sscale = sItem.BasicEffects[2].EffectProperty.Properties[0] as FXPropertyScale;
                if (sscale != null)
                {
                    double fldoubleToScaleX = sscale.Horizontal;
                    double fldoubleToScaleY = sscale.Vertical;
                    double fldoubleMediaDAR = 1.0f;
                    if (sItem.AssetType == AssetType.Image || sItem.AssetType == AssetType.Video)
                    {
                        IMediaAsset mediaAsset = sItem.MediaAsset;
                        if (mediaAsset != null && sItem.AssetType == AssetType.Video)
                        {
                            double fldoubleVideoWidth = (double)(mediaAsset.Resolution.Width);
                            double fldoubleVideoHeight = (double)(mediaAsset.Resolution.Height);
                            // Here the asset's declared ratio is used when it is not standard, and
                            // raw width divided by height when it is.
                            if (!mediaAsset.AspectRatio.IsStandard)
                                fldoubleMediaDAR = mediaAsset.AspectRatio.DoubleValue;
                            else
                                fldoubleMediaDAR = (double)(mediaAsset.Resolution.Width) / (double)(mediaAsset.Resolution.Height);
                            double filldoubleMovieDar = 1.0f;
                            if (movieSetting.AspectRatio.IsStandard)
                                filldoubleMovieDar = movieSetting.AspectRatio.DoubleValue;
                            else
                                filldoubleMovieDar = (double)(movieSetting.Resolution.Width) / (double)(movieSetting.Resolution.Height);

                            int intMovieWidth = movieSetting.Resolution.Width;
                            int intMovieHeight = movieSetting.Resolution.Height;

                            int fullImgWidth = (int)(fldoubleVideoHeight * filldoubleMovieDar);
                            // The product is compared without truncating it to int, so fractional
                            // widths can tip the comparison.
                            if (fullImgWidth >= fldoubleMediaDAR * (double)(fldoubleVideoHeight))
                            {
                                int intMoviePReImgWidth = (int)(intMovieHeight * filldoubleMovieDar);
                                fldoubleToScaleX = (100.0f * ((double)(fullImgWidth)) / (double)(intMoviePReImgWidth));
                            }
                            else
                            {
                                int intVideoPreWidth = (int)(fldoubleVideoWidth / filldoubleMovieDar);
                                int intMoviePreWidth = (int)(intMovieWidth / filldoubleMovieDar);
                                fldoubleToScaleX = (100.0f * ((double)intVideoPreWidth) / (double)intMoviePreWidth);
                            }
                        }
                        else if (mediaAsset != null && sItem.AssetType == AssetType.Image)
                        {
                            double fldoubleImgWidth = (double)(mediaAsset.Resolution.Width);
                            double fldoubleImgHeight = (double)(mediaAsset.Resolution.Height);
                            // The image's media ratio, taken from the movie ratio when that is not
                            // standard, later serves as both of its ratios in the overscan test.
                            if (!movieSetting.AspectRatio.IsStandard)
                                fldoubleMediaDAR = movieSetting.AspectRatio.DoubleValue;
                            else
                                fldoubleMediaDAR = (double)(mediaAsset.Resolution.Width) / (double)(mediaAsset.Resolution.Height);
                            double filldoubleMovieDar = 1.0f;
                            if (movieSetting.AspectRatio.IsStandard)
                                filldoubleMovieDar = movieSetting.AspectRatio.DoubleValue;
                            else
                                filldoubleMovieDar = (double)(movieSetting.Resolution.Width) / (double)(movieSetting.Resolution.Height);

                            int intMovieWidth = movieSetting.Resolution.Width;
                            int intMovieHeight = movieSetting.Resolution.Height;

                            int fullImgWidth = (int)(fldoubleImgHeight * filldoubleMovieDar);
                            if (fullImgWidth >= fldoubleMediaDAR * (double)(fldoubleImgHeight))
                            {
                                int intMoviePReImgWidth = (int)(intMovieHeight * filldoubleMovieDar);
                                fldoubleToScaleX = (100.0f * ((double)(fullImgWidth)) / (double)(intMoviePReImgWidth));
                            }
                            else
                            {
                                int intVideoPreWidth = (int)(fldoubleImgWidth / filldoubleMovieDar);
                                int intMoviePreWidth = (int)(intMovieWidth / filldoubleMovieDar);
                                fldoubleToScaleX = (100.0f * ((double)intVideoPreWidth) / (double)intMoviePreWidth);
                            }
                        }

                        double fldoubleMovieDisplayAspectRatio = VMDHelper.GetRealDisplayAspectRatio(movieSetting.Resolution, movieSetting.AspectRatio);
                        double fldoubleMediaSquarePixelDar;
                        double fldoubleMediaDisplayAspectRatio;
                        // An Image or Video item without a media asset leaves here with its scale
                        // untouched.
                        if (mediaAsset == null)
                            return;
                        // mediaAsset is non-null from here on.
                        if (mediaAsset.Type == AssetType.Image)
                        {
                            fldoubleMediaSquarePixelDar = fldoubleMediaDAR;
                            fldoubleMediaDisplayAspectRatio = fldoubleMediaDAR;
                        }
                        else
                        {
                            fldoubleMediaSquarePixelDar = mediaAsset.AspectRatio.DoubleValue;
                            fldoubleMediaDisplayAspectRatio = VMDHelper.GetRealDisplayAspectRatio(mediaAsset.Resolution, mediaAsset.AspectRatio);
                        }

                        // Same rule as in the other method: for a 720-wide movie with overscan,
                        // matching square-pixel ratios and different display ratios, the scale
                        // becomes 720 / 704 × 100 ≈ 102.27.
                        if (VMDHelper.HasOverScan(movieSetting.Resolution, movieSetting.AspectRatio)
                            && DoubleUtilities.AreClose(fldoubleMediaSquarePixelDar, movieSetting.AspectRatio.DoubleValue)
                            && !DoubleUtilities.AreClose(fldoubleMediaDisplayAspectRatio, fldoubleMovieDisplayAspectRatio))
                        {
                            sscale.Horizontal = (double)(movieSetting.Resolution.Width) / ((double)movieSetting.Resolution.Width - 16) * 100;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stretch item's duration
        /// </summary>
        /// <param name="sourceItem">The source item need to strecth</param>
        /// <param name="offset">The offset need to strecth</param>
        /// <param name="type">The type used to strecth</param>
        public static void StretchDuration(this SourceItem sourceItem, long offset, StretchType type)
        {
            // A null item is ignored; the offset goes straight to Trim in every mode, and its sign
            // decides whether Insert and Overwrite touch other items.
            if (sourceItem != null)
            {
                switch (type)
                {
                    case StretchType.Split:
                        {
                            // Split only trims the item and moves nothing else.
                            sourceItem.Trim(false, offset);
                        }
                        break;
                    case StretchType.Insert:
                        {
                            // Only a positive offset shifts neighbours; a shrink skips straight to
                            // the trim.
                            if (offset > 0 && sourceItem.Parent is Track)
                            {
                                VisualItem visualItem = (sourceItem.Parent as Track).GetNextItem(sourceItem);
                                // The shift starts at the next item's start time, so the stretched
                                // item itself, which starts earlier, is not moved by it.
                                if (visualItem != null)
                                {
                                    ((visualItem.Parent as Track)).Shift(visualItem.StartTime, offset);
                                    // Walks forward from the next item to the first source item
                                    // with a linked item on a track, shifts that linked item's
                                    // track from the linked item's start, then stops, so at most
                                    // one linked track is shifted.
                                    while (visualItem != null)
                                    {
                                        if (visualItem is SourceItem)
                                        {
                                            SourceItem nextVisualItem = (visualItem as SourceItem).LinkedItem;
                                        
                                            if (nextVisualItem != null && nextVisualItem.Parent is Track)
                                            {
                                                (nextVisualItem.Parent as Track).Shift(nextVisualItem.StartTime, offset);
                                                break;
                                            }
                                           
                                        }

                                        visualItem = (sourceItem.Parent as Track).GetNextItem(visualItem);
                                    }
                                }
                            }
                            // The trim comes after the shifts, so the item grows into space the
                            // shift has already opened.
                            sourceItem.Trim(false, offset);
                        }
                        break;
                    case StretchType.Overwrite:
                        {
                            // Overwrite trims first and then calls Move on the item's own track in
                            // Overwrite mode, only when the item grew.
                            sourceItem.Trim(false, offset);
                            if (offset > 0 && sourceItem.Parent is Track)
                            {
                                (sourceItem.Parent as Track).Move((sourceItem.Parent as Track), sourceItem, 0, TrackOperateMode.Overwrite);
                            }
                        }
                        break;
                }
            }
        }

        public static void CopyTextItemProperties(this TextItem targetText, TextItem sourceText)
        {
        }

        /// <summary>
        ///  Check asset id of audio/video item
        /// </summary>
        /// <param name="avItem">Item to check</param>
        /// <param name="timeline">Timeline that include item</param>
        public static bool CheckItemAssetID(this AVFileItem avItem, Timeline timeline)
        {
            // Removal uses GapTime in advanced mode and RedistributeTimeAfterRemove in any other
            // mode.
            TrackOperateMode trackMode = (timeline.MovieMode == MovieMode.AdvancedMode) ? TrackOperateMode.GapTime : TrackOperateMode.RedistributeTimeAfterRemove;
            Track itemParent = avItem.Parent as Track;
            AVFileItem avfileItem = avItem;
            // An existing AssetID is looked up first; only items without one are resolved through
            // their FullName.
            AssetId newID = (avfileItem.AssetID != null) ? timeline.MyLibrary.GetSameMediaAsset(avfileItem.AssetID) : timeline.MyLibrary.GetMediaAsset(avfileItem.FullName);
            if (newID != null)
            {
                //convert low proxy
                if (string.Compare(newID.MediaAsset.FullName, avfileItem.FullName, true) != 0)
                {
                    // The names are compared ignoring case, so a resolved file differing only in
                    // letter case does not mark the timeline modified.
                    timeline.IsModified = true;
                }
                    
                // The item is rebound to the returned AssetId whether or not the file name
                // changed.
                avfileItem.ResetAssetID(newID);

                return true;
            }
            else
            {
                // On a failed lookup the item leaves its parent track, when it has one, and false
                // tells index-based callers such as UpdateItemsAssetID that the track's list
                // shrank.
                if (itemParent != null)
                    itemParent.Remove(avItem, trackMode);
                SelleVan.Common.NVTrace.TraceOutput("Load Audio/Video file {0} failed!", avfileItem.FullName);
                return false;
            }
        }

        /// <summary>
        ///  Check asset id of image item
        /// </summary>
        /// <param name="imageItem">Item to check</param>
        /// <param name="timeline">Timeline that include item</param>
        public static bool CheckItemAssetID(this ImageItem imageItem, Timeline timeline)
        {
            TrackOperateMode trackMode = (timeline.MovieMode == MovieMode.AdvancedMode) ? TrackOperateMode.GapTime : TrackOperateMode.RedistributeTimeAfterRemove;
            Track itemParent = imageItem.Parent as Track;
            // Same lookup order as the audio/video overload: AssetID first, otherwise FullName.
            AssetId newID = (imageItem.AssetID != null) ? timeline.MyLibrary.GetSameMediaAsset(imageItem.AssetID) : timeline.MyLibrary.GetMediaAsset(imageItem.FullName);
            if (newID != null)
            {
                //convert low proxy
                if (string.Compare(newID.MediaAsset.FullName, imageItem.FullName, true) != 0)
                {
                    timeline.IsModified = true;
                }

                imageItem.ResetAssetID(newID);
                return true;
            }
            else
            {
                if (itemParent != null)
                    itemParent.Remove(imageItem, trackMode);
                SelleVan.Common.NVTrace.TraceOutput("Load image file {0} failed!", imageItem.FullName);
                return false;
            }       
        }

        /// <summary>
        /// Check asset id of composite item
        /// </summary>
        /// <param name="compositeItem">Item to check</param>
        /// <param name="timeline">Timeline that include item</param>
        public static bool CheckItemAssetID(this CompositeItem compositeItem, Timeline timeline)
        {
            TrackOperateMode trackMode = (timeline.MovieMode == MovieMode.AdvancedMode) ? TrackOperateMode.GapTime : TrackOperateMode.RedistributeTimeAfterRemove;
            Track itemParent = compositeItem.Parent as Track;
            List<VisualItem> failedItems = new List<VisualItem>();
            // Each nested item is dispatched to the overload for its type, so nested composites
            // and placeholders are checked recursively.
            foreach (VisualItem item in compositeItem.NestedItems)
            {
                if (item is AVFileItem)
                {
                    if (!(item as AVFileItem).CheckItemAssetID(timeline))
                    {
                        failedItems.Add(item);
                    }
                }
                else if (item is ImageItem)
                {
                    if (!(item as ImageItem).CheckItemAssetID(timeline))
                    {
                        failedItems.Add(item);
                    }
                }
                else if (item is CompositeItem)
                {
                    if (!(item as CompositeItem).CheckItemAssetID(timeline))
                    {
                        failedItems.Add(item);
                    }
                }
                else if(item is PlaceholderItem && !(item as PlaceholderItem).CheckItemAssetID(timeline))
                {
                    failedItems.Add(item);
                }
            }

            // Failures are removed only after the loop, so the collection being enumerated is not
            // changed during it.
            foreach (VisualItem item in failedItems)
            {
                compositeItem.Remove(item);
            }

            // Always true, even when children were dropped, so callers never remove the composite
            // itself because of them.
            return true;
        }

        /// <summary>
        /// Check asset id of placeholder item
        /// </summary>
        /// <param name="placeholderItem">Item to check</param>
        /// <param name="timeline">Timeline that include item</param>
        public static bool CheckItemAssetID(this PlaceholderItem placeholderItem, Timeline timeline)
        {
            TrackOperateMode trackMode = (timeline.MovieMode == MovieMode.AdvancedMode) ? TrackOperateMode.GapTime : TrackOperateMode.RedistributeTimeAfterRemove;
            Track itemParent = placeholderItem.Parent as Track;
            AssetId newID = null;
            // Placeholders resolve by AssetID when they have one and otherwise by FullName, like
            // the other overloads.
            if (placeholderItem.AssetID != null)
            {
                newID = timeline.MyLibrary.GetSameMediaAsset(placeholderItem.AssetID);
            }
            else
            {
                newID = timeline.MyLibrary.GetMediaAsset(placeholderItem.FullName);
            }

            if (newID != null)
            {
                //convert low proxy
                if (string.Compare(newID.MediaAsset.FullName, placeholderItem.FullName, true) != 0)
                {
                    timeline.IsModified = true;
                }

                placeholderItem.ResetAssetID(newID);
                return true;
            }
            else
            {
                // When the placeholder's own asset is missing but its proxy is a CompositeItem,
                // the proxy's children are checked instead, and since that overload returns true
                // the placeholder stays.
                if (placeholderItem.ProxyItem != null && placeholderItem.ProxyItem is CompositeItem)
                {
                    return (placeholderItem.ProxyItem as CompositeItem).CheckItemAssetID(timeline);
                }

                if (itemParent != null)
                    itemParent.Remove(placeholderItem, trackMode);
                SelleVan.Common.NVTrace.TraceOutput("Load placeholder file {0} failed!", placeholderItem.FullName);
                return false;
            }       
        }
    }
}
