/*
 * Mutes and unmutes the wave-out volume through winmm, remembering the volume read at mute time
 * and writing it back on unmute.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The wave-out mixer of Windows versions before Vista, which have no per-application audio
    /// session (PlaybackVolumeControl uses it there to unmute): muting sets the wave-out volume to 0
    /// and unmuting restores the volume it had.
    /// </summary>
    [Export]
    public class WaveLibVolumeControlViewModel : ViewModelBase
    {
        private bool mute;
        /// <summary>
        /// uint.MaxValue is full volume on both channels in waveOutSetVolume's format, with the
        /// left level in the low word and the right in the high word; unmute writes it if no volume
        /// was ever read.
        /// </summary>
        private uint volumeBeforeMute = uint.MaxValue;

        public bool Mute
        {
            get
            {
                return this.mute;
            }
            set
            {
                if (this.mute == value)
                {
                    return;
                }

                try
                {
                    if (value)
                    {
                        uint current;
                        // Zero is winmm's success code; a failed read keeps the volume remembered
                        // before.
                        if (NativeMethods.waveOutGetVolume(IntPtr.Zero, out current) == 0)
                        {
                            this.volumeBeforeMute = current;
                        }

                        NativeMethods.waveOutSetVolume(IntPtr.Zero, 0);
                    }
                    else
                    {
                        NativeMethods.waveOutSetVolume(IntPtr.Zero, this.volumeBeforeMute);
                    }

                    // Reached only when no call threw; after an exception the state and
                    // notification are skipped and the exception is traced.
                    this.mute = value;
                    this.ReportPropertyChanged(nameof(Mute));
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
        }

        private static class NativeMethods
        {
            [DllImport("winmm.dll")]
            internal static extern int waveOutGetVolume(IntPtr waveOut, out uint volume);

            [DllImport("winmm.dll")]
            internal static extern int waveOutSetVolume(IntPtr waveOut, uint volume);
        }
    }
}
