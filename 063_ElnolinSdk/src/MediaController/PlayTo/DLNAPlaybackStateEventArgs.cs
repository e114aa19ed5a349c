/*
 * Event data for a playback state report: it holds a non-null device state and the local time at
 * which the event object was made. The position, duration and play, pause and stop flags are read
 * from State on each access, not copied when the event is created.
 */
using System;
using Ellemex.Framework.SmmBasics.Helper;

namespace MediaController.PlayTo
{
    public class DLNAPlaybackStateEventArgs : EventArgs
    {
        #region Constructors and destructor

        public DLNAPlaybackStateEventArgs(IPlayToDeviceState state)
        {
            // Rejecting null here lets the forwarding properties use State without checks.
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            State = state;

            TimeOfEvent = DateTime.Now;
        }

        #endregion

        #region Public properties

        public TimeSpan Position
        {
            get
            {
                return State.CurrentPosition;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return State.Duration;
            }
        }

        public bool IsPlaying
        {
            get
            {
                return State.IsPlaying;
            }
        }

        public bool IsPaused
        {
            get
            {
                return State.IsPaused;
            }
        }

        public bool IsStopped
        {
            get
            {
                return State.IsStopped;
            }
        }

        #endregion

        #region Public properties

        public IPlayToDeviceState State
        {
            get;
            private set;
        } 

        public DateTime TimeOfEvent
        {
            get;
            private set;
        }

        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            // Shows only the position; for example, 1 minute 30 seconds gives "Position00:01:30 ".
            return "Position" + Position.ToString() + " ";
        }

        #endregion
    }
}
