/*
 * Checks one track editing rule per test. NewTrack builds an effect track from start/duration
 * pairs in frames, and every clip shares the class's undo history. After one edit, Spans flattens
 * the track into a list that is compared whole with the expected one. Two tests use other pieces:
 * an audio track that is hidden, and an item put back through the undo list.
 */
using System;
using System.Linq;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Utilities.UndoRedo;
using Xunit;

namespace Editing.Tests
{
    /// <summary>
    /// The timeline's track rules (positions, lengths, trims, cuts, undo) on an effect track with
    /// effect clips, measured in frames.
    /// </summary>
    public class TrackRulesTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test starts with its own empty
        /// history.
        /// </summary>
        private readonly History _history = new History("test");

        /// <summary>
        /// Reads the arguments two at a time, so it expects an even count. An odd count throws when
        /// it reads i + 1.
        /// </summary>
        private EffectTrack NewTrack(params long[] startAndDuration)
        {
            EffectTrack track = new EffectTrack("Effects", MediaTypes.VideoEffect);
            track.UndoHistory = _history;
            for (int i = 0; i < startAndDuration.Length; i += 2)
            {
                // Under InsertWithoutOverlap a clip that would run into a later one is shortened,
                // so overlapping pairs here would not come back unchanged.
                track.Insert(Effect(startAndDuration[i], startAndDuration[i + 1]), TrackOperateMode.InsertWithoutOverlap);
            }
            return track;
        }

        /// <summary>
        /// Each call makes a new effect asset with the same name and GUID.
        /// </summary>
        private static EffectItem Effect(long start, long duration)
        {
            AssetId asset = LibraryHelper.CreateEffectAsset("Blur", AssetType.VideoEffect, new Guid("11111111-2222-3333-4444-555555555555"));
            return new EffectItem(asset, asset.EffectAsset.NeeGuid, start, duration, 30);
        }

        private static long[] Spans(Track track)
        {
            // Gives start, duration, start, duration in Items order. For example, clips (0, 50)
            // and (100, 50) give {0, 50, 100, 50}.
            return track.Items.SelectMany(i => new[] { i.StartTime, i.Duration }).ToArray();
        }

        [Fact]
        public void InsertWithoutOverlapShortensTheNewItem()
        {
            EffectTrack track = NewTrack(100, 50);
            // The new clip would cover 40 to 140 and run into the clip at 100. It is cut to 60
            // frames so it ends at 100, and the existing clip keeps 100, 50.
            track.Insert(Effect(40, 100), TrackOperateMode.InsertWithoutOverlap);

            Assert.Equal(new long[] { 40, 60, 100, 50 }, Spans(track));
        }

        [Fact]
        public void InsertWithShiftPushesLaterItemsByTheNewLength()
        {
            EffectTrack track = NewTrack(0, 50, 100, 50);
            // The new clip fills 60 to 80. The clip at 100 moves by its 20 frames to 120, and the
            // clip at 0 stays where it is.
            track.Insert(Effect(60, 20), TrackOperateMode.InsertWithShift);

            Assert.Equal(new long[] { 0, 50, 60, 20, 120, 50 }, Spans(track));
        }

        [Fact]
        public void ShiftRemoveCutsTheRangeOutAndClosesTheGap()
        {
            // The example of Track.ShiftRemove: range 100 to 150.
            EffectTrack track = NewTrack(80, 40, 200, 50);
            // Removes 100 to 150. The clip at 80 to 120 loses its 20 frames after 100 and keeps
            // 80, 20. The clip at 200 moves back 50 frames to 150.
            track.ShiftRemove(100, 50);

            Assert.Equal(new long[] { 80, 20, 150, 50 }, Spans(track));
        }

        [Fact]
        public void CutSplitsAnItemIntoTwoTouchingItems()
        {
            EffectTrack track = NewTrack(10, 90);
            // The cut point 40 is a track time, not an offset into the clip. The result is 10 to
            // 40 (30 frames) and 40 to 100 (60 frames).
            track.Cut(track.Items[0], 40);

            Assert.Equal(new long[] { 10, 30, 40, 60 }, Spans(track));
        }

        [Fact]
        public void LeftTrimMovesTheStartAndShortensTheItem()
        {
            EffectTrack track = NewTrack(10, 90);
            VisualItem item = track.Items[0];
            // true trims the left edge. Start becomes 10 + 15 = 25 and duration becomes 90 - 15 =
            // 75, and LeftOffset records the 15 frames cut off.
            item.Trim(true, 15);

            Assert.Equal(25, item.StartTime);
            Assert.Equal(75, item.Duration);
            Assert.Equal(15, item.LeftOffset);
        }

        [Fact]
        public void ItemPutBackByUndoIsWiredToItsTrackAgain()
        {
            // Undo of a removal puts the item back through the track's undo list.
            EffectTrack track = NewTrack(0, 50, 100, 50);
            VisualItem removed = track.Items[0];
            track.Remove(removed, TrackOperateMode.None);
            Assert.Null(removed.Parent);

            ((IUndoableList<VisualItem>)track).Insert(0, removed);
            int durationChanges = 0;
            // The handler is added after the item is put back, so only the trim below is counted.
            track.DurationChanged += (sender, e) => durationChanges++;
            // false trims the right edge. -10 takes the duration from 50 to 40, and the start
            // stays at 0.
            removed.Trim(false, -10);

            Assert.Same(track, removed.Parent);
            Assert.Equal(new long[] { 0, 40, 100, 50 }, Spans(track));
            Assert.True(durationChanges > 0);
        }

        [Fact]
        public void HidingATrackClearsItsClips()
        {
            AudioTrack track = new AudioTrack("Audio");
            track.UndoHistory = _history;
            track.Insert(new AudioItem(null, 0, 30, 0, 0), TrackOperateMode.InsertWithoutOverlap);

            // The test expects hiding the track to empty its item list as well.
            track.IsVisible = false;

            Assert.False(track.IsVisible);
            Assert.Empty(track.Items);
        }

        [Fact]
        public void ShiftMoveWithCopyPlacesACopyOfAnEffectClip()
        {
            // A copy-drag of an effect clip to a later time on its own track.
            EffectTrack track = NewTrack(0, 50);
            // With the last argument true, the original stays at 0, 50 and a copy of the same
            // length appears at 100.
            track.ShiftMove(track, new[] { track.Items[0] }, 100, 0, 0, new VisualItem[0], true);

            Assert.Equal(new long[] { 0, 50, 100, 50 }, Spans(track));
        }
    }
}
