/*
 * Records segment-data removals in an undo history. RemoveData adds a unit to the current command,
 * but only while history is started and not replaying. Undo re-adds the data at the stored frame
 * position through the tracker, and Redo removes it again.
 */
using SelleVan.Utilities.UndoRedo;
using System;

namespace SelleVan.Editing.UndoRedo
{
    public class SegmentDataUndoUnit : IUndoUnit
    {
        IUndoableObject _target;
        UndoSegmentChangeType _changeType;
        NEEPro.IVOSTracker _vosTracker;
        UInt32 _framePos;
        /// <summary>
        /// Built only through RemoveData, so each unit is added to history at creation.
        /// </summary>
        private SegmentDataUndoUnit(UndoSegmentChangeType changeType, IUndoableObject target, NEEPro.IVOSTracker vosTracker, uint framePos)
        {
            this._changeType = changeType;
            this._vosTracker = vosTracker;
            this._framePos = framePos;
            this._target = target;
        }

        /// <summary>
        /// track undo unit for removing segment data.
        /// </summary>
        public static void RemoveData(IUndoableObject target, NEEPro.IVOSTracker vosTracker, uint framePos)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            // Nothing is recorded when there is no history or it has not started.
            if (target.UndoHistory == null || target.UndoHistory.IsStarted == false)
                return;

            // Units are not recorded while undo or redo is running, so replay adds no new units.
            if ((target.UndoHistory.CurrentCommand.IsInUndoRedo) == false)
                target.UndoHistory.CurrentCommand.Add(new SegmentDataUndoUnit(UndoSegmentChangeType.RemoveData, target, vosTracker, framePos));
        }
        #region IUndoUnit Members

        void IUndoUnit.Redo()
        {
            // A null tracker makes both Undo and Redo do nothing.
            if (this._vosTracker == null)
                return;
            switch (this._changeType)
            {
                case UndoSegmentChangeType.RemoveData:
                        this._vosTracker.RemoveData(this._framePos);
                    break;
                        
            }
        }

        void IUndoUnit.Undo()
        {
            if (this._vosTracker == null)
                return;
            switch (this._changeType)
            {
                case UndoSegmentChangeType.RemoveData:
                    // Undo reverses RemoveData by adding data back at the same frame.
                    this._vosTracker.AddData(this._framePos);
                    break;
            }
        }

        #endregion
    }
}
