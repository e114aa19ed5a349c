/*
 * Records reorderings of effect tracks inside an effect set so they can be undone and redone.
 * Three static helpers add a unit to the target's open undo command. MoveToIndex stores the old
 * and new index; the two AllAttached helpers store the moved track, its neighbour beforehand and
 * the destination track. Redo reapplies the move toward the new index or the destination. Undo
 * goes back to the old index, or uses the opposite tracker move against the stored neighbour. As
 * with the other unit helpers, nothing is recorded when no command is open or the command is
 * replaying.
 */
using System;
using System.Windows;
using System.Linq;

namespace SelleVan.Utilities.UndoRedo
{
    public class NeTrackIndexUndoUnit : IUndoUnit
    {
        private IUndoableObject _target = null;

        private NEEPro.ITimelineEffectSet _neEffectSet = null;
        private NEEPro.ITimelineEffectTrack _neEffectTrack = null;
        /// <summary>
        /// Neighbour recorded before an attached move; Undo positions the track relative to it.
        /// </summary>
        private NEEPro.ITimelineEffectTrack _nextEffectTrack = null;
        /// <summary>
        /// Destination track that Redo uses for the attached move kinds.
        /// </summary>
        private NEEPro.ITimelineEffectTrack _targetEffectTrack = null;

        private int _newIndex;
        private int _oldIndex;
        /// <summary>
        /// Constructors always set it from the helpers; an Invalid value matches no case, so Undo
        /// and Redo would do nothing.
        /// </summary>
        private UndoNeTrackIndexChangeType _changeType = UndoNeTrackIndexChangeType.Invalid;

        /// <summary>
        /// Used by Move; the neighbour and destination fields stay null.
        /// </summary>
        private NeTrackIndexUndoUnit(UndoNeTrackIndexChangeType type, IUndoableObject target, NEEPro.ITimelineEffectSet neEffectSet, NEEPro.ITimelineEffectTrack neEffectTrack, int newIndex, int oldIndex)
        {
            _changeType = type;
            _target = target;
            _newIndex = newIndex;
            _oldIndex = oldIndex;
            _neEffectSet = neEffectSet;
            _neEffectTrack = neEffectTrack;
        }

        /// <summary>
        /// Used by the AllAttached kinds; both indices stay 0.
        /// </summary>
        private NeTrackIndexUndoUnit(UndoNeTrackIndexChangeType type, IUndoableObject target, NEEPro.ITimelineEffectSet neEffectSet, NEEPro.ITimelineEffectTrack neEffectTrack, NEEPro.ITimelineEffectTrack nextEffectTrack, NEEPro.ITimelineEffectTrack targetEffectTrack)
        {
            _changeType = type;
            _target = target;
            _neEffectSet = neEffectSet;
            _neEffectTrack = neEffectTrack;
            _nextEffectTrack = nextEffectTrack;
            _targetEffectTrack = targetEffectTrack;
        }

        public static void MoveToIndex(IUndoableObject target, NEEPro.ITimelineEffectSet neEffectSet, NEEPro.ITimelineEffectTrack neEffectTrack, int newIndex, int oldIndex)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }

            if (target.UndoHistory == null || !target.UndoHistory.IsStarted)
            {
                return;
            }

            if (!target.UndoHistory.CurrentCommand.IsInUndoRedo)
            {
                target.UndoHistory.CurrentCommand.Add(new NeTrackIndexUndoUnit(UndoNeTrackIndexChangeType.Move, target, neEffectSet, neEffectTrack, newIndex, oldIndex));
            }
        }

        // 简要说明:
        //    设置被指定ITimelineEffect在其当前所在ITimelineEffectSet中的索引位置。
        //
        // 参数:
        //   index:
        //     ITimelineEffect的新索引位置，有效值为0到TrackSize-1。
        private void DoSetIndex(int index)
        {
            // Does nothing when the set or the track is missing, or when the set has no tracks.
            if (_neEffectSet == null || _neEffectTrack == null)
            {
                return;
            }

            uint trackSize = _neEffectSet.TrackSize;
            if (trackSize == 0)
            {
                return;
            }

            //先查找是否有这个index，如果有，则先把这个index上的移开或先移到其他位置
            NEEPro.ITimelineEffectTrack effectTrack = null;
            // Scans positions 0 to TrackSize-1 for the track whose Index equals the requested one;
            // null entries are skipped and the first match wins.
            for (uint i = 0; i < trackSize; i++)
            {
                NEEPro.ITimelineEffectTrack neEffectTrack = _neEffectSet.GetEffectTrack(i);
                if(neEffectTrack != null)
                {
                    if(neEffectTrack.Index == index)
                    {
                        effectTrack = neEffectTrack;
                        break;
                    }
                }
            }

            try
            {
                // If no track holds the requested index, nothing moves. Otherwise MoveUpper is
                // used when the moved track's Index is lower than the requested one, and MoveBelow
                // when it is equal or higher. For example, going from 1 to 4 calls MoveUpper
                // against the track at 4.
                if (effectTrack != null)
                {
                    if (_neEffectTrack.Index < index)
                    {
                        Common.NVTrace.TraceOutput("Move upper, src: {0}, target: {1}", _neEffectTrack.Name, effectTrack.Name);
                        _neEffectSet.MoveUpper(_neEffectTrack, effectTrack);
                    }
                    else
                    {
                        Common.NVTrace.TraceOutput("Move below, src: {0}, target: {1}", _neEffectTrack.Name, effectTrack.Name);
                        _neEffectSet.MoveBelow(_neEffectTrack, effectTrack);
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures of the set's move calls are logged and swallowed instead of propagating
                // out of the replay.
                Common.NVTrace.ErrorOutput("Exception when move upper or below in UndoRedo");
                Common.NVTrace.ExceptionOutput(ex);
            }
        }

        public void PrintEffectSet()
        {
            uint trackSize = _neEffectSet.TrackSize;
            if (trackSize == 0)
            {
                return;
            }

            for (uint i = 0; i < trackSize; i++)
            {
                NEEPro.ITimelineEffectTrack neEffectTrack = _neEffectSet.GetEffectTrack(i);
            }
        }

        /// <summary>
        /// Move reapplies the new index; the attached kinds move the track relative to the
        /// destination track.
        /// </summary>
        public void Redo()
        {
            switch(_changeType)
            {
                case UndoNeTrackIndexChangeType.Move:
                    this.DoSetIndex(_newIndex);
                    break;

                case UndoNeTrackIndexChangeType.MoveUpAllAttached:
                    _neEffectSet.MoveTrackerUpper(_neEffectTrack, _targetEffectTrack);
                    break;

                case UndoNeTrackIndexChangeType.MoveDownAllAttached:
                    _neEffectSet.MoveTrackerBelow(_neEffectTrack, _targetEffectTrack);
                    break;
            }
        }

        /// <summary>
        /// nextEffectTrack is the neighbour the track is moved back below on Undo.
        /// </summary>
        public static void MoveUpAllAttachedToIndex(IUndoableObject target, NEEPro.ITimelineEffectSet neEffectSet, NEEPro.ITimelineEffectTrack neEffectTrack, NEEPro.ITimelineEffectTrack nextEffectTrack, NEEPro.ITimelineEffectTrack targetEffectTrack)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }

            if (target.UndoHistory == null || !target.UndoHistory.IsStarted)
            {
                return;
            }

            if (!target.UndoHistory.CurrentCommand.IsInUndoRedo)
            {
                target.UndoHistory.CurrentCommand.Add(new NeTrackIndexUndoUnit(UndoNeTrackIndexChangeType.MoveUpAllAttached, target, neEffectSet, neEffectTrack, nextEffectTrack, targetEffectTrack));
            }
        }

        /// <summary>
        /// Mirror of the up variant: Undo moves the track back above nextEffectTrack.
        /// </summary>
        public static void MoveDownAllAttachedToIndex(IUndoableObject target, NEEPro.ITimelineEffectSet neEffectSet, NEEPro.ITimelineEffectTrack neEffectTrack, NEEPro.ITimelineEffectTrack nextEffectTrack, NEEPro.ITimelineEffectTrack targetEffectTrack)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }

            if (target.UndoHistory == null || !target.UndoHistory.IsStarted)
            {
                return;
            }

            if (!target.UndoHistory.CurrentCommand.IsInUndoRedo)
            {
                target.UndoHistory.CurrentCommand.Add(new NeTrackIndexUndoUnit(UndoNeTrackIndexChangeType.MoveDownAllAttached, target, neEffectSet, neEffectTrack, nextEffectTrack, targetEffectTrack));
            }
        }

        /// <summary>
        /// Move returns to the old index through DoSetIndex. The attached kinds use the opposite
        /// tracker move against the stored neighbour rather than the destination.
        /// </summary>
        public void Undo()
        {
            switch (_changeType)
            {
                case UndoNeTrackIndexChangeType.Move:
                    this.DoSetIndex(_oldIndex);
                    break;

                case UndoNeTrackIndexChangeType.MoveUpAllAttached:
                    _neEffectSet.MoveTrackerBelow(_neEffectTrack, _nextEffectTrack);
                    break;

                case UndoNeTrackIndexChangeType.MoveDownAllAttached:
                    _neEffectSet.MoveTrackerUpper(_neEffectTrack, _nextEffectTrack);
                    break;
            }
        }
    }
}
