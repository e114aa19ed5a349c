/*
 * Exposes a playback controller's volume and mute as a volume control with values from 0 to 1,
 * keeping its own cached copies of both under one lock. When the controller reports a change, a
 * one-shot timer is scheduled; when it fires, the timer callback copies the controller's current
 * values into the cache and raises PropertyChanged. The setters push new values to the controller
 * and delay that timer by five seconds, so a stale report from the device cannot overwrite a value
 * the user just set. Un-muting also un-mutes this process's audio session on the system mixer. The
 * constructor first copies any volume and mute values found in an ini file into the application
 * settings.
 */
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Features.Playback.MixerLibrary.CoreAudio;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.ViewModels;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Elnolin.Features.Playback
{
    internal sealed class PlaybackVolumeControl : IVolumeControl, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Capacity of the buffers passed to GetPrivateProfileString, matching the classic Windows
        /// path length limit.
        /// </summary>
        private const int MAX_PATH = 260;

        private PlaybackController m_playbackController;
        private Timer m_updateVolumeTimer;
        /// <summary>
        /// Set when the controller reports a change or is replaced, and cleared by the timer
        /// callback or by a setter. While set, the next timer tick reloads the value from the
        /// controller.
        /// </summary>
        private bool m_isUpdateVolumePending;
        private bool m_isUpdateMutePending;
        private bool m_lastIsMute;
        /// <summary>
        /// Created lazily by SetMixerMute on Windows 6 and later, then reused for every later call
        /// and released in Dispose.
        /// </summary>
        private MixerLibrary.CoreAudio.ISimpleAudioVolume simpleAudioVolume;
        /// <summary>
        /// Resolved lazily from the composition container. It is only used on Windows versions
        /// before 6.
        /// </summary>
        private WaveLibVolumeControlViewModel waveVolumeControl;
        public PlaybackVolumeControl(PlaybackController playbackController)
        {
            m_playbackController = playbackController;
            if (m_playbackController != null)
            {
                m_playbackController.PropertyChanged += playbackController_PropertyChanged;
            }

            // The timer is created without a due time, so it stays idle until a Change call arms
            // it. Each arming fires only once, because the period is always infinite.
            m_updateVolumeTimer = new Timer((o) => { ProcessTimerEvent(); });

            string path = Ellemex.Framework.SmmBasics.DefaultSettings.BaseDirectoryForAppData;
            path += @"\QuickViewSetting.ini";
            StringBuilder sb = new StringBuilder(MAX_PATH);
            // The "1" default is returned when the key is missing. A present but empty value
            // returns zero characters and leaves the setting untouched.
            if (NativeMethods.GetPrivateProfileString("AudioSetting", "Volume", "1", sb, MAX_PATH, path) > 0)
            {
                double tempVolume = 0;
                // The value is parsed with the current culture. Text that is not a number is
                // ignored, and the setting is only written when it differs.
                if (double.TryParse(sb.ToString(), out tempVolume))
                {
                    if (tempVolume != Elnolin.Properties.Settings.Default.Volume)
                    {
                        Elnolin.Properties.Settings.Default.Volume = tempVolume;
                    }
                }
            }
            StringBuilder muteValue = new StringBuilder(MAX_PATH);
            if (NativeMethods.GetPrivateProfileString("AudioSetting", "Mute", "False", muteValue, MAX_PATH, path) > 0)
            {
                // Only the exact text "True" counts as muted, so "true" or any other value reads
                // as not muted.
                bool tempMute = muteValue.ToString() == "True";
                if (tempMute != Elnolin.Properties.Settings.Default.Mute)
                {
                    Elnolin.Properties.Settings.Default.Mute = tempMute;
                }
            }
        }

        ~PlaybackVolumeControl()
        {
            // The finalizer path passes false, so no managed object or COM reference is touched
            // from the finalizer thread.
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Taking m_lock waits for a timer callback that is already inside
                // ProcessTimerEvent, then stops any further firing.
                lock (m_lock)
                {
                    if (m_playbackController != null)
                    {
                        m_playbackController.PropertyChanged -= playbackController_PropertyChanged;
                    }

                    m_updateVolumeTimer.Change(TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite),
                                                TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite));
                }
                ManualResetEvent ev = new ManualResetEvent(false);
                // Dispose(WaitHandle) signals the event only after every queued callback has
                // finished. Waiting on it means no callback runs after Dispose returns.
                m_updateVolumeTimer.Dispose(ev);
                m_updateVolumeTimer = null;
                ev.WaitOne();
                ev.Dispose();

                if (simpleAudioVolume != null)
                {
                    Marshal.ReleaseComObject(simpleAudioVolume);
                }
            }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription to the new controller under the lock, then arms
        /// the timer for 1 ms with both pending flags set. This reloads volume and mute from the
        /// new controller on a pool thread; a null controller keeps the old cached values.
        /// </summary>
        public void SetPlaybackController(PlaybackController playbackController)
        {
            lock (m_lock)
            {
                if (m_playbackController != null)
                {
                    m_playbackController.PropertyChanged -= playbackController_PropertyChanged;
                }

                m_playbackController = playbackController;
                if (m_playbackController != null)
                {
                    m_playbackController.PropertyChanged += playbackController_PropertyChanged;
                }
            }

            m_isUpdateVolumePending = true;
            m_isUpdateMutePending = true;

            m_updateVolumeTimer.Change(TimeSpan.FromMilliseconds(1), TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite));

            // IsAvailable depends on the controller, so it is re-announced on every swap.
            OnPropertyChanged("IsAvailable");
        }

        #region IVolumeControl Implementation

        public bool ControlsSystemMixer
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Runs on a timer thread. PropertyChanged handlers are invoked while m_lock is held, so a
        /// handler that blocks waiting for another thread that needs the lock would deadlock.
        /// </summary>
        private void ProcessTimerEvent()
        {
            lock (m_lock)
            {
                if (m_isUpdateVolumePending)
                {
                    if (m_playbackController != null)
                    {
                        m_lastVolume = m_playbackController.Volume;
                    }

                    m_isUpdateVolumePending = false;
                    OnPropertyChanged("Volume");
                }
                if (m_isUpdateMutePending)
                {
                    if (m_playbackController != null)
                    {
                        m_lastIsMute = m_playbackController.Mute;
                    }

                    m_isUpdateMutePending = false;
                    OnPropertyChanged("Mute");

                    // Only an un-mute reported by the controller is passed on to the mixer
                    // session. A reported mute leaves the mixer as it is.
                    if (!m_lastIsMute)
                    {
                        SetMixerMute(false);
                    }
                }
            }
        }

        public bool Mute
        {
            get
            {
                lock (m_lock)
                {
                    return m_lastIsMute;
                }
            }

            set
            {
                lock (m_lock)
                {
                    // Setting the current value does nothing: no controller call and no
                    // notification.
                    if (value != m_lastIsMute)
                    {
                        if (m_playbackController != null)
                        {
                            m_playbackController.SetMute(value);
                            // Clearing the flag stops an earlier queued refresh from restoring the
                            // controller's old value when the timer fires.
                            m_isUpdateMutePending = false;
                        }

                        // playbackController_PropertyChanged reads this time stamp to hold back
                        // controller reports until five seconds after the last user change.
                        m_dtLastSetVolumeTime = DateTime.UtcNow;
                        m_updateVolumeTimer.Change(m_pessimisticSetUpdateTurnaroundTime,
                                                    TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite));

                        m_lastIsMute = value;
                        OnPropertyChanged("Mute");
                        if (!value)
                        {
                            SetMixerMute(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Major version 6 is where the Core Audio session API became available; older systems fall
        /// back to the wave mixer view model.
        /// </summary>
        public void SetMixerMute(bool isMute)
        {
            if (Environment.OSVersion.Version.Major < 6)
            {
                if (waveVolumeControl == null)
                {
                    waveVolumeControl = CompositionHelper.Default.Container.GetExportedValue<WaveLibVolumeControlViewModel>();
                }
                if (waveVolumeControl != null)
                {
                    waveVolumeControl.Mute = isMute;
                }
            }
            else
            {
                try
                {
                    if (simpleAudioVolume == null)
                    {
                        // Gets the default multimedia render endpoint, then activates its session
                        // manager using the IID read from the interface's GuidAttribute. From that
                        // it takes the simple volume of the default session; the null session GUID
                        // and zero flags select it.
                        MixerLibrary.CoreAudio.MMDeviceEnumeratorClass deviceEnumerator = new MixerLibrary.CoreAudio.MMDeviceEnumeratorClass();
                        MixerLibrary.CoreAudio.IMMDevice speakers = (MixerLibrary.CoreAudio.IMMDevice)deviceEnumerator.GetDefaultAudioEndpoint(MixerLibrary.CoreAudio.Dataflow.Render, MixerLibrary.CoreAudio.Role.Multimedia);

                        Attribute attribute = Attribute.GetCustomAttribute(typeof(MixerLibrary.CoreAudio.IAudioSessionManager), typeof(GuidAttribute));
                        Guid guidSessionManager = new Guid(((GuidAttribute)attribute).Value);
                        MixerLibrary.CoreAudio.IAudioSessionManager sessionManager = (MixerLibrary.CoreAudio.IAudioSessionManager)speakers.Activate(ref guidSessionManager, MixerLibrary.CoreAudio.CLSCTX.CLSCTX_INPROC_SERVER, IntPtr.Zero);
                        simpleAudioVolume = (MixerLibrary.CoreAudio.ISimpleAudioVolume)sessionManager.GetSimpleAudioVolume(null, 0);

                        // Only the session volume object is kept. The enumerator, device and
                        // session manager are released once it exists.
                        if (deviceEnumerator != null)
                        {
                            Marshal.ReleaseComObject(deviceEnumerator);
                        }
                        if (speakers != null)
                        {
                            Marshal.ReleaseComObject(speakers);
                        }
                        if (sessionManager != null)
                        {
                            Marshal.ReleaseComObject(sessionManager);
                        }
                    }

                    if (simpleAudioVolume != null)
                    {
                        simpleAudioVolume.SetMute(isMute, null);
                    }
                }
                catch (Exception ex)
                {
                    // Any COM or activation failure is traced and swallowed, leaving the mixer
                    // mute unchanged.
                    MHStackTrace.Instance.Trace(ex);
                }
            }
        }



        public double Volume
        {
            get
            {
                lock (m_lock)
                {
                    return m_lastVolume;
                }
            }

            // Works like the Mute setter: no-op on an equal value, push to the controller, clear
            // the pending flag, push back the timer, then update the cache and notify. Values are
            // not clamped to MinVolume or MaxVolume.
            set
            {
                lock (m_lock)
                {
                    if (value != m_lastVolume)
                    {
                        if (m_playbackController != null)
                        {
                            m_playbackController.SetVolume(value);
                            m_isUpdateVolumePending = false;
                        }

                        m_dtLastSetVolumeTime = DateTime.UtcNow;
                        m_updateVolumeTimer.Change(m_pessimisticSetUpdateTurnaroundTime,
                                                    TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite));

                        m_lastVolume = value;
                        OnPropertyChanged("Volume");
                    }
                }
            }
        }

        public double MinVolume
        {
            get
            {
                return 0.0;
            }
        }

        public double MaxVolume
        {
            get
            {
                return 1.0;
            }
        }

        public double SmallChange
        {
            get
            {
                return 0.001;
            }
        }

        public double LargeChange
        {
            get
            {
                return 0.1;
            }
        }

        public double VolumePercentage
        {
            get
            {
                // Scales the 0–1 volume to a percentage, for example 0.35 gives 35.
                return Volume * 100.0;
            }
        }

        public void ReinitializeMixers(string deviceName)
        {
            return;
        }

        public string AssociatedDeviceName
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Guards the controller reference, the pending flags, the cached values and the timer's
        /// schedule.
        /// </summary>
        private object m_lock = new object();
        private double m_lastVolume;
        /// <summary>
        /// Five-second window after a set during which controller reports are deferred rather than
        /// applied.
        /// </summary>
        private TimeSpan m_pessimisticSetUpdateTurnaroundTime = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Starts at construction time, so a controller report in the first five seconds is also
        /// deferred to the end of that window.
        /// </summary>
        private DateTime m_dtLastSetVolumeTime = DateTime.UtcNow;

        #endregion

        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// Needs every volume and mute capability on the controller; if any one is missing, the
        /// whole control reports unavailable.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return m_playbackController != null && m_playbackController.CanSetVolume && m_playbackController.HasVolume &&
                        m_playbackController.CanMute && m_playbackController.HasIsMuted;
            }
        }

        private void playbackController_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Remaining time of the five-second window, clamped to zero. Example: set at T and
            // report at T+2s gives a 3 s delay, so the refresh happens at T+5s. A report at T+7s
            // gives a negative value, clamped to 0, so it fires at once.
            TimeSpan now = m_dtLastSetVolumeTime + m_pessimisticSetUpdateTurnaroundTime - DateTime.UtcNow;
            if (now < TimeSpan.FromMilliseconds(0))
            {
                now = TimeSpan.FromMilliseconds(0);
            }

            // Other property names are ignored. Each matching report re-arms the same single
            // timer, so several reports close together produce one refresh.
            if (args.PropertyName == "Volume")
            {
                lock (m_lock)
                {
                    m_isUpdateVolumePending = true;
                    m_updateVolumeTimer.Change(now, TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite));
                }
            }
            else if (args.PropertyName == "Mute")
            {
                lock (m_lock)
                {
                    m_isUpdateMutePending = true;
                    m_updateVolumeTimer.Change(now, TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
