/*
 * Holds a fixed snapshot of a playback device's capabilities (the Can and Has flags) and its
 * reported status (play, pause, stop, mute, volume, speed, position, duration). Every property has
 * a private setter, so values cannot change after a constructor returns. The parameterless
 * constructor and a null source both produce an empty state through InitializeEmpty. The copying
 * constructor takes each value from another IPlayToDeviceState, which lets the player keep its own
 * copy of a device report.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MediaController.PlayTo;

namespace Elnolin.Features.Playback
{
    /// <summary>
    /// Implements the state of a back-end device.
    /// </summary>
    internal class DeviceState : IPlayToDeviceState
    {
        #region Construction

        public DeviceState()
        {
            InitializeEmpty();
        }

        /// <summary>
        /// Copies every member of other. A null source gives the same empty state as the
        /// parameterless constructor, so callers may pass an unset state.
        /// </summary>
        public DeviceState(IPlayToDeviceState other)
        {
            if (other == null)
            {
                InitializeEmpty();
                // Returning here skips the copying block, which would otherwise read members of
                // null.
                return;
            }

            this.CanPlay = other.CanPlay;
            this.CanPause = other.CanPause;
            this.CanNext = other.CanNext;
            this.CanPrevious = other.CanPrevious;
            this.CanStop = other.CanStop;
            this.CanSeek = other.CanSeek;
            this.CanSetSpeed = other.CanSetSpeed;
            this.CanMute = other.CanMute;
            this.CanSetVolume = other.CanSetVolume;
            // ToList builds a new list, so the snapshot does not follow later changes to the
            // source sequence. A null sequence on the source makes ToList throw
            // ArgumentNullException.
            this.SupportedSpeeds = other.SupportedSpeeds.ToList();
            this.HasIsPlaying = other.HasIsPlaying;
            this.HasIsPaused = other.HasIsPaused;
            this.HasIsStopped = other.HasIsStopped;
            this.HasIsMuted = other.HasIsMuted;
            this.HasVolume = other.HasVolume;
            this.HasCurrentSpeed = other.HasCurrentSpeed;
            this.HasCurrentPosition = other.HasCurrentPosition;
            this.HasDuration = other.HasDuration;

            this.IsPlaying = other.IsPlaying;
            this.IsPaused = other.IsPaused;
            this.IsStopped = other.IsStopped;
            this.IsMuted = other.IsMuted;
            this.Volume = other.Volume;
            this.CurrentSpeed = other.CurrentSpeed;
            this.CurrentPosition = other.CurrentPosition;
            this.Duration = other.Duration;
        }

        /// <summary>
        /// Sets only the members whose default value would be a problem. SupportedSpeeds becomes
        /// the single speed 1 and Duration becomes one second, while every bool stays false and
        /// Volume and CurrentSpeed stay 0.
        /// </summary>
        private void InitializeEmpty()
        {
            this.SupportedSpeeds = new double[]
            { 
                1, // Just to avoid divide by zero.
            };
            this.CurrentPosition = TimeSpan.Zero;
            this.Duration = TimeSpan.FromSeconds(1); // Just to avoid divide by zero.
        }

        #endregion

        #region IPlayToDeviceState Members

        public bool CanPlay
        {
            get;
            private set;
        }

        public bool CanPause
        {
            get;
            private set;
        }

        public bool CanNext
        {
            get;
            private set;
        }

        public bool CanPrevious
        {
            get;
            private set;
        }

        public bool CanStop
        {
            get;
            private set;
        }

        public bool CanSeek
        {
            get;
            private set;
        }

        public bool CanSetSpeed
        {
            get;
            private set;
        }

        public bool CanMute
        {
            get;
            private set;
        }

        public bool CanSetVolume
        {
            get;
            private set;
        }

        /// <summary>
        /// An empty state holds exactly one speed, 1. A copied state holds whatever the source
        /// reported, which may be an empty list.
        /// </summary>
        public IEnumerable<double> SupportedSpeeds
        {
            get;
            private set;
        }

        public bool HasIsPlaying
        {
            get;
            private set;
        }

        public bool HasIsPaused
        {
            get;
            private set;
        }

        public bool HasIsStopped
        {
            get;
            private set;
        }

        public bool HasIsMuted
        {
            get;
            private set;
        }

        public bool HasVolume
        {
            get;
            private set;
        }

        public bool HasCurrentSpeed
        {
            get;
            private set;
        }

        public bool HasCurrentPosition
        {
            get;
            private set;
        }

        public bool HasDuration
        {
            get;
            private set;
        }

        public bool IsPlaying
        {
            get;
            private set;
        }

        public bool IsPaused
        {
            get;
            private set;
        }

        public bool IsStopped
        {
            get;
            private set;
        }

        public bool IsMuted
        {
            get;
            private set;
        }

        public double Volume
        {
            get;
            private set;
        }

        /// <summary>
        /// CurrentSpeed is meaningful only when HasCurrentSpeed is true. An empty state leaves it
        /// at 0 with that flag false.
        /// </summary>
        public double CurrentSpeed
        {
            get;
            private set;
        }

        public TimeSpan CurrentPosition
        {
            get;
            private set;
        }

        public TimeSpan Duration
        {
            get;
            private set;
        }

        #endregion
    }
}
