/*
 * Event carrying whether an undo or redo step involves black-edge removal, plus a derived flag for
 * when black bars must be recalculated.
 */
using System;
using SelleVan.Common;


namespace SelleVan.Utilities.UndoRedo
{
    public class UndoRedoRidBlackEdgeEvent : CompositeWpfEvent<UndoRedoRidBlackEdgeEventArgs>
    {
    }

    public class UndoRedoRidBlackEdgeEventArgs : EventArgs
    {
        private bool mIsUndo;
        private bool mIsRidBlackEdge;

        public bool IsUndo
        {
            get
            {
                return mIsUndo;
            }
        }

        public bool IsRidBlackEdge
        {
            get
            {
                return mIsRidBlackEdge;
            }
        }

        /// <summary>
        /// True when exactly one of IsUndo and IsRidBlackEdge is true, e.g. undoing with
        /// IsRidBlackEdge false or redoing with it true; both true or both false give false.
        /// </summary>
        public bool IsNeedCalculateBlackBars
        {
            get
            {
                return (IsUndo == true && IsRidBlackEdge == false)
                    || (IsUndo == false && IsRidBlackEdge == true);
            }
        }

        public UndoRedoRidBlackEdgeEventArgs(bool isUndo, bool isRidBlackEdge)
        {
            mIsUndo = isUndo;
            mIsRidBlackEdge = isRidBlackEdge;
        }
    }
}
