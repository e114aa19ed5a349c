/*
 * Records edits to motion-tracking keyframe data so they can be undone and redone. Static helpers
 * add one unit per edit to the target's open undo command. An edit is a new tracking run, removal,
 * addition or move of a keyframe segment between a start and end position, or a change to one
 * keyframe's rectangle. Undo and Redo both go through RedoOrUndo, which chooses the reverse or
 * forward operation for the change type. Segment kinds exchange data between the tracker's
 * keyframe box and the stored segment; Modify writes the old or new rectangle into the stored
 * list. Units without a source tracker do nothing.
 */
using System;
using System.Windows;
using System.Collections.Generic;

namespace SelleVan.Utilities.UndoRedo
{
    /// <summary>
    /// TrackedDataUndoUnit
    /// </summary>
    public class TrackedDataUndoUnit : IUndoUnit
    {
        private IUndoableObject _target = null;

        private NEEPro.IMotionTracker _motionTracker = null;
        private NEEPro.IMotionTracker _targetMotionTracker = null;//only for move, the target motion tracker to be moved to
        /// <summary>
        /// Set only by the constructors; Invalid matches no case in RedoOrUndo.
        /// </summary>
        private UndoTrackedDataChangeType _changeType = UndoTrackedDataChangeType.Invalid;

        //Remove&Move
        private double _startPos = 0;
        /// <summary>
        /// Range passed to RemoveSegment for the Remove, Add and Move kinds; Modify and NewTracking
        /// leave it at 0.
        /// </summary>
        private double _endPos = 0;

        //Add if successfully done, this var won't be null
        //Remove if success, then this var will not be null, originally it's null.
        //Move if success, then this var will not be null, originally it's null.
        private NEEPro.IKeyframeList _modifiedKeyframeList = null;//affect range of remove / add /move operation

        //Modify
        //pos(added/modified/movedin/deleted key position)
        //oldValue(deleted,movedout key value) 
        //newValue(added,modified, movedin key value)
        private NEEPro.TLRect _oldValue;
        /// <summary>
        /// Modify writes _oldValue on Undo and _newValue on Redo at _modifiedPos.
        /// </summary>
        private NEEPro.TLRect _newValue;
        private double _modifiedPos; //only for modify operation, record the modified position for undo\redo

        //NewTracking
        //supportedchangetypes: newtracking
        private TrackedDataUndoUnit(UndoTrackedDataChangeType type, IUndoableObject target, NEEPro.IMotionTracker motionTracker)
        {
            _changeType = type;
            _target = target;
            _motionTracker = motionTracker;
        }

        /// <summary>
        /// note:
        /// MoveData Caller: [Start][RemoveSegment] [targetmotiontracker][AddSegment(removedKeyList)][Commit]
        /// MoveData Undo  : [Motiontracker][AddSegment(removedKeyList)][Start][RemoveSegment] [targetmotiontracker][Commit]
        /// MoveData Redo  : [Start][RemoveSegment] [targetmotiontracker][AddSegment(removedKeyList)][Commit]
        /// AddData Undo   : [Start][RemoveSegment][Commit]
        /// AddData Redo   ：[Start][AddSegment]   [Commit]
        /// Modify   Undo  : [Start][modify old]   [Commit] , pos/oldValue/newValue
        /// Modify   Redo  : [Start][modify new]   [Commit]
        /// RemoveData Undo: [Start][AddSegment][Commit]
        /// RemoveData Redo: [Start][RemoveSegment][Commit]
        /// </summary>
        private TrackedDataUndoUnit(UndoTrackedDataChangeType type, IUndoableObject target, NEEPro.IMotionTracker motionTracker, double modifiedPos, NEEPro.TLRect oldValue, NEEPro.TLRect newValue, NEEPro.IKeyframeList modifiedKeyframeList)
        {
            // Used only by ModifyData; the segment range stays 0.
            _changeType = type;
            _target = target;
            _modifiedPos = modifiedPos;
            _oldValue = oldValue;
            _newValue = newValue;
            _modifiedKeyframeList = modifiedKeyframeList;
            _motionTracker = motionTracker;
        }

        /// <summary>
        /// Used only by MoveData. Here the stored list only has to be non-null for replay to act,
        /// because the moved segment is taken afresh from the source or destination box each time.
        /// </summary>
        private TrackedDataUndoUnit(UndoTrackedDataChangeType type, IUndoableObject target, NEEPro.IMotionTracker motionTracker, NEEPro.IMotionTracker targetMotionTracker, double startPos, double endPos, NEEPro.IKeyframeList modifiedKeyframeList)
        {
            _changeType = type;
            _target = target;
            _motionTracker = motionTracker;
            _targetMotionTracker = targetMotionTracker;
            _startPos = startPos;
            _endPos = endPos;
            _modifiedKeyframeList = modifiedKeyframeList;
        }

        /// <summary>
        /// Used by RemoveData and AddData, where the list is the removed or added segment.
        /// </summary>
        private TrackedDataUndoUnit(UndoTrackedDataChangeType type, IUndoableObject target, NEEPro.IMotionTracker motionTracker, double startPos, double endPos, NEEPro.IKeyframeList modifiedKeyframeList)
        {
            _changeType = type;
            _target = target;
            _motionTracker = motionTracker;
            _startPos = startPos;
            _endPos = endPos;
            _modifiedKeyframeList = modifiedKeyframeList;
        }

        /// <summary>
        /// Records a whole tracking run; replay hands off to the tracker's own Undo and Redo.
        /// </summary>
        public static void NewTracking(IUndoableObject target, NEEPro.IMotionTracker motionTracker)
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
                target.UndoHistory.CurrentCommand.Add(new TrackedDataUndoUnit(UndoTrackedDataChangeType.NewTracking,
                                                                              target, 
                                                                              motionTracker));
            }
        }

        /// <summary>
        /// removedKeyframeList must be the segment that was cut out, since Undo adds it back as
        /// given; a null list makes the unit do nothing.
        /// </summary>
        public static void RemoveData(IUndoableObject target, NEEPro.IMotionTracker motionTracker,double startPos, double endPos, NEEPro.IKeyframeList removedKeyframeList)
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
                target.UndoHistory.CurrentCommand.Add(new TrackedDataUndoUnit(UndoTrackedDataChangeType.Remove, 
                                                                              target, 
                                                                              motionTracker, 
                                                                              startPos, 
                                                                              endPos, 
                                                                              removedKeyframeList));
            }
        }

        /// <summary>
        /// pos selects the keyframe inside modifiedKeyframeList that SetKeyFrame rewrites.
        /// </summary>
        public static void ModifyData(IUndoableObject target, NEEPro.IMotionTracker motionTracker, double pos, NEEPro.TLRect oldValue, NEEPro.TLRect newValue, NEEPro.IKeyframeList modifiedKeyframeList)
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
                target.UndoHistory.CurrentCommand.Add(new TrackedDataUndoUnit(UndoTrackedDataChangeType.Modify,
                                                                              target,
                                                                              motionTracker, 
                                                                              pos, 
                                                                              oldValue, 
                                                                              newValue, 
                                                                              modifiedKeyframeList));
            }
        }

        /// <summary>
        /// Undo cuts startPos to endPos out again and keeps the result for the next Redo.
        /// </summary>
        public static void AddData(IUndoableObject target, NEEPro.IMotionTracker motionTracker, double startPos, double endPos, NEEPro.IKeyframeList addedKeyframeList)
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
                target.UndoHistory.CurrentCommand.Add(new TrackedDataUndoUnit(UndoTrackedDataChangeType.Add, target,motionTracker, startPos, endPos, addedKeyframeList));
            }
        }

        /// <summary>
        /// addedKeyframeList only has to be non-null for replay to act; the data itself is moved
        /// between the two trackers' boxes.
        /// </summary>
        public static void MoveData(IUndoableObject target, NEEPro.IMotionTracker motionTracker, NEEPro.IMotionTracker targetMotionTracker, double startPos, double endPos, NEEPro.IKeyframeList addedKeyframeList)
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
                target.UndoHistory.CurrentCommand.Add(new TrackedDataUndoUnit(UndoTrackedDataChangeType.Move,target,motionTracker,targetMotionTracker, startPos, endPos, addedKeyframeList));
            }
        }
        
        /// <summary>
        /// Explicit interface implementation, so it is reachable only through IUndoUnit.
        /// </summary>
        void IUndoUnit.Redo()
        {
            if (_motionTracker == null)
                return;

            this.RedoOrUndo(false);
        }

        void IUndoUnit.Undo()
        {
            if (_motionTracker == null)
                return;

            this.RedoOrUndo(true);
        }

        private void RedoOrUndo(bool bUndo)
        {
            switch (_changeType)
            {
                case UndoTrackedDataChangeType.NewTracking:
                    if (bUndo)
                    {
                        _motionTracker.Undo();
                    }
                    else
                    {
                        _motionTracker.Redo();
                    }
                    break;

                // Redo removes the range again and keeps the returned segment. A later Undo
                // therefore adds back what the latest removal returned, not the list first
                // recorded.
                case UndoTrackedDataChangeType.Remove:
                    NEEPro.IKeyframeList keyframeList = _motionTracker.GetTrackedBox();
                    if (keyframeList != null && _modifiedKeyframeList != null)
                    {
                        if (bUndo)
                        {
                            keyframeList.AddSegment(_modifiedKeyframeList);
                        }
                        else
                        {
                            _modifiedKeyframeList = keyframeList.RemoveSegment(_startPos,_endPos);
                        }
                    }
                    break;

                case UndoTrackedDataChangeType.Move:
                    // Undo takes the range out of the destination box and adds it to the source;
                    // Redo does the reverse. Both use the same startPos to endPos range.
                    NEEPro.IKeyframeList keyframeListTarget = _targetMotionTracker.GetTrackedBox();
                    NEEPro.IKeyframeList keyframeListSrc = _motionTracker.GetTrackedBox();
                    if (keyframeListTarget != null && _modifiedKeyframeList != null && keyframeListSrc != null)
                    {
                        if (bUndo)
                        {
                            NEEPro.IKeyframeList keyframeListRtm = keyframeListTarget.RemoveSegment(_startPos, _endPos);
                            keyframeListSrc.AddSegment(keyframeListRtm);
                        }
                        else
                        {
                            NEEPro.IKeyframeList keyframeListRtm = keyframeListSrc.RemoveSegment(_startPos, _endPos);
                            keyframeListTarget.AddSegment(keyframeListRtm);
                        }
                    }
                    break;

                // Undo keeps the removed segment in _modifiedKeyframeList so that Redo adds back
                // exactly that data.
                case UndoTrackedDataChangeType.Add:
                    NEEPro.IKeyframeList keyframeListAdd = _motionTracker.GetTrackedBox();
                    if (keyframeListAdd != null && _modifiedKeyframeList != null)
                    {
                        if (bUndo)
                        {
                            _modifiedKeyframeList = keyframeListAdd.RemoveSegment(_startPos, _endPos);
                        }
                        else
                        {
                            keyframeListAdd.AddSegment(_modifiedKeyframeList);
                        }
                    }
                    break;

                case UndoTrackedDataChangeType.Modify:
                    if (bUndo)
                    {
                        this.SetKeyFrame(_modifiedPos, _oldValue);
                    }
                    else
                    {
                        this.SetKeyFrame(_modifiedPos, _newValue);
                    }
                    break;
            }
        }

        /// <summary>
        /// 对于keyframelist，期中可以通过add,delete,modify操作帧，或者某一帧上的数据，但是不能直接修改_value，因为会修改
        /// 这时需要使用setvalue()来修改数据，参数传入tlrect
        /// </summary>
        private void SetKeyFrame(double pos, NEEPro.TLRect newRect)
        {
            // Nothing happens without a stored list or when that list is empty.
            if (_modifiedKeyframeList == null)
                return;

            if (_modifiedKeyframeList.IsEmpty())
                return;

            //根据当前时间获取motiontracker对应的keyframelist中的那一帧
            NEEPro.IKeyframe keyFrame = _modifiedKeyframeList.Find(pos);

            if (keyFrame != null)
            {
                // The rectangle is overwritten only when the keyframe's current rectangle has
                // positive width and height; a zero-size frame is left unchanged.
                NEEPro.TLRect currentRect = keyFrame.Value.ToRect();
                if (currentRect.width > 0.0 && currentRect.height > 0.0)
                {
                    keyFrame.Value.FromRect(newRect);
                }
            }
            else
            {
                // With no keyframe at pos, the rectangle is applied to the tracker's ROI instead.
                _motionTracker.ROI = newRect;
            }
        }
    }
}
