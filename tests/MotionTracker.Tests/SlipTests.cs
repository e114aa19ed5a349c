/*
 * Builds a one-item effect track with an undo history and trims both ends of its item. It then
 * slips the item and checks that the left and right offsets shift against each other and stop at
 * zero, while start time and duration stay fixed.
 */
using System;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Utilities.UndoRedo;
using Xunit;

namespace MotionTracker.Tests
{
    /// <summary>
    /// The slip edit the Motion Tracker's timeline makes (VisualItemViewModel.Slip hands it to the
    /// item): the shown part of the media moves, the item keeps its place and length.
    /// </summary>
    public class SlipTests
    {
        private static VisualItem TrimmedItem(History history)
        {
            EffectTrack track = new EffectTrack("Effects", MediaTypes.VideoEffect);
            track.UndoHistory = history;
            AssetId asset = LibraryHelper.CreateEffectAsset("Blur", AssetType.VideoEffect, new Guid("11111111-2222-3333-4444-555555555555"));
            track.Insert(new EffectItem(asset, asset.EffectAsset.NeeGuid, 10, 90, 30), TrackOperateMode.InsertWithoutOverlap);
            VisualItem item = track.Items[0];
            // Going by the first slip's expected result, the offsets after these trims are 20 on
            // the left and 30 on the right.
            item.Trim(true, 20);
            item.Trim(false, -30);
            return item;
        }

        [Fact]
        public void SlipMovesTheMediaUnderTheItemAndStopsAtItsEnds()
        {
            VisualItem item = TrimmedItem(new History("test"));
            long start = item.StartTime;
            long duration = item.Duration;

            // Slip(5) takes 5 from the left offset and adds it to the right, so (20, 30) becomes
            // (15, 35).
            item.Slip(5);
            Assert.Equal(new long[] { 15, 35 }, new[] { item.LeftOffset, item.RightOffset });

            // Slip(-100) moves the other way but stops when the right offset reaches 0, leaving
            // the whole 50 on the left.
            item.Slip(-100);
            Assert.Equal(new long[] { 50, 0 }, new[] { item.LeftOffset, item.RightOffset });
            // Start and duration are only compared after both slips.
            Assert.Equal(new[] { start, duration }, new[] { item.StartTime, item.Duration });
        }
    }
}
