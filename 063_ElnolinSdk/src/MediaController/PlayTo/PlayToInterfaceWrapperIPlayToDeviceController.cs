/*
 * Wraps one `IPlayToDeviceController` and forwards every event, property and command to it under
 * one lock, for as long as the wrapped object is attached. `DisconnectAndDisposeInnerObject`
 * detaches it by setting the field to null. After that, queries return fixed defaults (false, 0, a
 * zero `TimeSpan`, a speed list of just 1), commands are ignored, and event subscriptions are
 * dropped. The detached object is disconnected and disposed on a pool thread, outside the lock.
 * Each instance registers with a static `LifetimeSurveyor` on construction; the surveyor labels it
 * by display name and checks whether it is detached.
 */
using System;
using System.Collections.Generic;
using MediaController.GuideData;
using Ellemex.Library;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace MediaController.PlayTo
{
    public class PlayToInterfaceWrapperIPlayToDeviceController : IPlayToDeviceController, IPlayToDeviceState, IPlayToClientDeviceCapabilities, IPlayToInterfaceWrapper
    {
        /// <summary>
        /// The wrapped controller. It is null once detached, and it is read or written only inside
        /// `m_lockObject`, except in `ToString`.
        /// </summary>
        private IPlayToDeviceController m_innerObject;
        /// <summary>
        /// Cached on first successful read through `DeviceId`, so the value stays available after
        /// the wrapped object is detached.
        /// </summary>
        private string m_deviceId;
        /// <summary>
        /// Cached on first successful read through `DisplayName`, with the same survival past
        /// detach as `m_deviceId`.
        /// </summary>
        private string m_displayName;
        /// <summary>
        /// Guards `m_innerObject` and is held for the whole of each forwarded call, so calls
        /// through one wrapper run one at a time.
        /// </summary>
        private object m_lockObject = new object();
        private static int id;
        /// <summary>
        /// Each construction increments the shared counter and keeps the result; the first wrapper
        /// created gets 1, the next 2.
        /// </summary>
        private int myId = ++id;

        public PlayToInterfaceWrapperIPlayToDeviceController(IPlayToDeviceController innerObject)
        {
            m_innerObject = innerObject;
            // `lifetimeSurveyor` is a static field, so it is initialised before any constructor
            // runs, even though it is declared at the bottom of the class.
            lifetimeSurveyor.AddCreated(this);
        }

        public void DisconnectAndDisposeInnerObject()
        {
            IPlayToDeviceController innerObject;
            // The swap happens under the lock. A forwarded call already in progress finishes
            // first, and every later member sees null.
            lock (m_lockObject)
            {
                innerObject = m_innerObject;
                m_innerObject = null;
            }
            // A second call captures null, and the static overload then does nothing because both
            // of its casts are null-conditional.
            SimpleTaskThreadPool.QueueUserWorkItem("DLNA PlayToInterfaceWrapperIPlayToDeviceController.DisconnectAndDispose", () => DisconnectAndDisposeInnerObject(innerObject), true);
        }

        /// <summary>
        /// When the wrapped object is itself a wrapper, its own detach runs first, so nested
        /// wrappers are torn down in a chain. After that, the object is disposed if it implements
        /// `IDisposable`.
        /// </summary>
        private static void DisconnectAndDisposeInnerObject(IPlayToDeviceController innerObject)
        {
            (innerObject as IPlayToInterfaceWrapper)?.DisconnectAndDisposeInnerObject();
            (innerObject as IDisposable)?.Dispose();
        }

        public override string ToString()
        {
            // Reads `m_innerObject` without the lock, so the text may show a controller that is
            // being detached at that moment.
            return GetType().Name + " " + Ellemex.Framework.SmmBasics.Helper.DebugHelper.DebugString(m_innerObject);
        }

        /// <summary>
        /// Handlers are attached to the wrapped controller itself, not stored here. Adding after
        /// detach is silently dropped. Removing after detach does nothing, so handlers added
        /// earlier stay on the detached object.
        /// </summary>
        public event EventHandler<DLNAPlaybackStateEventArgs> PlaybackStateChanged
        {
            add
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.PlaybackStateChanged += value;
                    }
                }
            }
            remove
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.PlaybackStateChanged -= value;
                    }
                }
            }
        }

        /// <summary>
        /// Same forwarding rules as `PlaybackStateChanged`: subscriptions live on the wrapped
        /// controller and are ignored once it is detached.
        /// </summary>
        public event EventHandler<DLNACurrentUriChangedEventArgs> CurrentUriChanged
        {
            add
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.CurrentUriChanged += value;
                    }
                }
            }
            remove
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.CurrentUriChanged -= value;
                    }
                }
            }
        }

        /// <summary>
        /// Error handlers follow the same rule; a handler added after detach never receives
        /// anything.
        /// </summary>
        public event EventHandler<DLNAPlayToErrorEventArgs> ErrorHappened
        {
            add
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.ErrorHappened += value;
                    }
                }
            }
            remove
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.ErrorHappened -= value;
                    }
                }
            }
        }

        /// <summary>
        /// Forwarded like the other events, with the same empty-`EventArgs` type the wrapped
        /// controller exposes.
        /// </summary>
        public event EventHandler<EventArgs> AutoDetectPlayedAgain
        {
            add
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.AutoDetectPlayedAgain += value;
                    }
                }
            }
            remove
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.AutoDetectPlayedAgain -= value;
                    }
                }
            }
        }

        /// <summary>
        /// Every `Can*` capability answers false once detached, so callers treat a detached device
        /// as supporting no actions.
        /// </summary>
        public bool CanPlay
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.CanPlay;
                }
            }
        }

        public bool CanPause
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.CanPause;
                }
            }
        }

        public bool CanNext
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.CanNext;
                }
            }
        }

        public bool CanPrevious
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.CanPrevious;
                }
            }
        }

        public bool CanStop
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.CanStop;
                }
            }
        }

        public bool CanSeek
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.CanSeek;
                }
            }
        }

        public bool CanSetSpeed
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.CanSetSpeed;
                }
            }
        }

        public bool CanSetVolume
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.CanSetVolume;
                }
            }
        }

        public bool CanMute
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.CanMute;
                }
            }
        }

        /// <summary>
        /// When detached, this returns a one-element sequence holding 1. Otherwise it returns the
        /// wrapped controller's sequence itself, which the caller enumerates after the lock is
        /// released.
        /// </summary>
        public IEnumerable<double> SupportedSpeeds
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return new[] { 1d };
                    }
                    return m_innerObject.SupportedSpeeds;
                }
            }
        }

        /// <summary>
        /// Unlike the cached identity properties, this is asked again on every call and answers
        /// false once detached, for every capability value.
        /// </summary>
        public bool HasClientDeviceCapability(ClientDeviceCapability capability)
        {
            lock (m_lockObject)
            {
                if (m_innerObject == null)
                {
                    return false;
                }
                return m_innerObject.HasClientDeviceCapability(capability);
            }
        }

        /// <summary>
        /// Each `Has*` flag is forwarded while attached and is false once detached.
        /// </summary>
        public bool HasIsPlaying
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.HasIsPlaying;
                }
            }
        }

        public bool HasIsPaused
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.HasIsPaused;
                }
            }
        }

        public bool HasIsStopped
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.HasIsStopped;
                }
            }
        }

        public bool HasCurrentSpeed
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.HasCurrentSpeed;
                }
            }
        }

        public bool HasCurrentPosition
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.HasCurrentPosition;
                }
            }
        }

        public bool HasDuration
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.HasDuration;
                }
            }
        }

        public bool HasVolume
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.HasVolume;
                }
            }
        }

        public bool HasIsMuted
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.HasIsMuted;
                }
            }
        }

        /// <summary>
        /// The playing, paused and stopped flags are all false when detached, so none of the three
        /// states is reported.
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.IsPlaying;
                }
            }
        }

        public bool IsPaused
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.IsPaused;
                }
            }
        }

        public bool IsStopped
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.IsStopped;
                }
            }
        }

        /// <summary>
        /// When detached this returns 0, while `SupportedSpeeds` still lists 1; callers comparing
        /// the two will find no match.
        /// </summary>
        public double CurrentSpeed
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return 0;
                    }
                    return m_innerObject.CurrentSpeed;
                }
            }
        }

        /// <summary>
        /// A zero `TimeSpan` stands in for position when detached, which is the same value
        /// `Duration` returns.
        /// </summary>
        public TimeSpan CurrentPosition
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return TimeSpan.FromMilliseconds(0);
                    }
                    return m_innerObject.CurrentPosition;
                }
            }
        }

        public TimeSpan Duration
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return TimeSpan.FromMilliseconds(0);
                    }
                    return m_innerObject.Duration;
                }
            }
        }

        /// <summary>
        /// Returns 0 when detached, which matches the value a muted-to-silent device might also
        /// report, so `HasVolume` is the way to tell them apart.
        /// </summary>
        public double Volume
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return 0;
                    }
                    return m_innerObject.Volume;
                }
            }
        }

        public bool IsMuted
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.IsMuted;
                }
            }
        }

        /// <summary>
        /// `numberOfAttempts` is passed through unchanged. When detached, nothing is attempted and
        /// the result is false.
        /// </summary>
        public bool SetPlaylist(IEnumerable<Uri> localFileUris, int numberOfAttempts)
        {
            var ret = false;
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    ret = m_innerObject.SetPlaylist(localFileUris, numberOfAttempts);
                }
            }
            return ret;
        }

        /// <summary>
        /// Same pattern as `SetPlaylist`: the result stays false unless the wrapped controller was
        /// present and returned true itself.
        /// </summary>
        public bool SetFileUri(Uri localFileUri, int numberOfAttempts)
        {
            var ret = false;
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    ret = m_innerObject.SetFileUri(localFileUri, numberOfAttempts);
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Returning from inside the `lock` block still releases the lock; false is reached only
        /// when detached.
        /// </summary>
        public bool SetTimeline(object timeline, string name)
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    return m_innerObject.SetTimeline(timeline, name);
                }
            }
            return false;
        }

        /// <summary>
        /// Void commands from here down are silently skipped when detached; the caller gets no
        /// signal that nothing happened.
        /// </summary>
        public void CreatePlaylistFile(IEnumerable<IUIMediaItem> mediaItems, int currentIndex)
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.CreatePlaylistFile(mediaItems, currentIndex);
                }
            }
        }

        /// <summary>
        /// The command is handed to the wrapped controller's `Execute`, not applied to this
        /// wrapper, and it runs while the lock is held.
        /// </summary>
        public void Execute(IControllerCommand<IPlayToDeviceController> command)
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.Execute(command);
                }
            }
        }

        /// <summary>
        /// The lock is held for the whole wrapped call, so `DisconnectAndDisposeInnerObject` waits
        /// until a slow device call returns.
        /// </summary>
        public void Play()
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.Play();
                }
            }
        }

        /// <summary>
        /// `index` is forwarded without any range check here.
        /// </summary>
        public void PlayPlaylistItem(int index)
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.PlayPlaylistItem(index);
                }
            }
        }

        public void Stop()
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.Stop();
                }
            }
        }
        
        public void Exit()
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.Exit();
                }
            }
        }

        public void Pause()
        {            
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {                    
                    m_innerObject.Pause();
                }
            }
        }

        /// <summary>
        /// `newPosition` is forwarded as given; no comparison with `Duration` happens at this
        /// level.
        /// </summary>
        public void Seek(TimeSpan newPosition)
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.Seek(newPosition);
                }
            }
        }

        public void SetSpeed(double speed)
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.SetSpeed(speed);
                }
            }
        }

        public void SetVolume(double volume)
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.SetVolume(volume);
                }
            }
        }

        public void SetMute(bool mute)
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.SetMute(mute);
                }
            }
        }

        // Previous button is pressed
        public void Previous()
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.Previous();
                }
            }
        }

        // Next button is pressed
        public void Next()
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.Next();
                }
            }
        }

        /// <summary>
        /// `playMode` is passed through as given, with no check here on its value.
        /// </summary>
        public void SetPlayMode(string playMode)
        {
            lock (m_lockObject)
            {
                if (m_innerObject != null)
                {
                    m_innerObject.SetPlayMode(playMode);
                }
            }
        }

        /// <summary>
        /// The null test happens outside the lock, so once a name is cached no lock is taken. If
        /// the wrapped controller returns null, nothing is cached and the next read asks again.
        /// After detach, this returns the cached name, or null if none was ever read.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (m_displayName == null)
                {
                    lock (m_lockObject)
                    {
                        if (m_innerObject == null)
                        {
                            return null;
                        }
                        m_displayName = m_innerObject.DisplayName;
                    }
                }
                return m_displayName;
            }
        }

        /// <summary>
        /// Follows the same caching rule as `DisplayName`: first non-null value kept, null returned
        /// if detached before any read.
        /// </summary>
        public string DeviceId
        {
            get
            {
                if (m_deviceId == null)
                {
                    lock (m_lockObject)
                    {
                        if (m_innerObject == null)
                        {
                            return null;
                        }
                        m_deviceId = m_innerObject.DeviceId;
                    }
                }
                return m_deviceId;
            }
        }
        
        /// <summary>
        /// If licensing limited user on DLNA device, disables control of the device.
        /// Terminate current playback.
        /// </summary>
        public bool IsTerminate
        {
            // Reads false when detached.
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        return m_innerObject.IsTerminate;
                    }

                    return false;
                }
            }

            // Writes after detach are dropped, so a later read returns false, not the value just
            // written.
            set
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.IsTerminate = value;
                    }
                }
            }
        }

        /// <summary>
        /// If licensing limited user on DLNA device, disables control of the device.
        /// Restrict playback.
        /// </summary>
        public bool IsLimited
        {
            // Forwarded in the same way as `IsTerminate`: false when detached, and writes after
            // detach are discarded.
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        return m_innerObject.IsLimited;
                    }

                    return false;
                }
            }

            set
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.IsLimited = value;
                    }
                }
            }
        }

        /// <summary>
        /// If licensing tries to check limited status, disables control of the device.
        /// Allow license check to succeed.
        /// </summary>
        public bool IsLicenseChecking
        {
            // Forwarded like the other two licensing flags, with false as the detached value and
            // writes ignored.
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        return m_innerObject.IsLicenseChecking;
                    }

                    return false;
                }
            }

            set
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.IsLicenseChecking = value;
                    }
                }
            }
        }

        /// <summary>
        /// The first delegate labels an instance by `DisplayName`, or "(null)" when it has none.
        /// Reading `DisplayName` may take the instance lock if no name is cached yet. The second
        /// delegate reports whether the instance has been detached.
        /// </summary>
        private static readonly LifetimeSurveyor<PlayToInterfaceWrapperIPlayToDeviceController> lifetimeSurveyor =
                new LifetimeSurveyor<PlayToInterfaceWrapperIPlayToDeviceController>(o => o?.DisplayName ?? "(null)", o => o?.m_innerObject == null, false, true);
    }
    
}
