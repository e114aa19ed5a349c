/*
 * Base for commands that ControllerCommandQueue runs against a controller. Each instance gets a
 * sequential id for ToString and a stopwatch for Age, and the virtual flags, false here, let
 * subclasses opt into the queue's removal and stop rules.
 */
using System;
using System.Diagnostics;
using Ellemex.Framework.SmmBasics.Helper;

namespace Elnolin.Sdk.Helper
{
    public abstract class ControllerCommand<TController> : IControllerCommand<TController>
    {
        private Stopwatch timeSinceCreation;
        /// <summary>
        /// Numbered from a static counter shared by all instances of the same closed generic type.
        /// </summary>
        private int myId = ++id;
        static int id = 0;

        protected ControllerCommand()
        {
            timeSinceCreation = Stopwatch.StartNew();
        }

        public override string ToString()
        {
            return DebugHelper.DebugString(GetType().Name) + "(" + DebugHelper.DebugString(myId) + ")";
        }

        #region IControllerCommand Members

        public virtual bool IsRemoveAll
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsNeverRemove
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsStopCurrentOfSameType
        {
            get { return false; }
        }

        /// <summary>
        /// Only sets IsStopped; a running Execute has to check the flag itself.
        /// </summary>
        public virtual void Stop()
        {
            IsStopped = true;
        }

        public virtual bool IsStopped
        {
            get;
            protected set;
        }

        public virtual bool IsEqual(IControllerCommand<TController> other)
        {
            return false;
        }

        public TimeSpan Age
        {
            get { return timeSinceCreation.Elapsed; }
        }

        /// <summary>
        /// Restarting the stopwatch makes this command count as the newest in
        /// TryGetLastCommandOfType.
        /// </summary>
        public void ResetTime()
        {
            timeSinceCreation = Stopwatch.StartNew();
        }

        #endregion

        #region IControllerCommand<TController> Members

        public abstract void Execute(TController controller);

        #endregion
    }
}
