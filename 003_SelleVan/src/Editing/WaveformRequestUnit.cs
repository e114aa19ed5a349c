using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using SelleVan.AssetsManager;
using SelleVan.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace SelleVan.Editing
{
    /// <summary>
    /// Wave ranges
    /// </summary>
    public struct WaveRange
    {
        /// <summary>
        /// Max wave sample value
        /// </summary>
        private short _maxValue;
        /// <summary>
        ///  Min wave sample value
        /// </summary>
        private short _minValue;

        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        /// <value>The max value.</value>
        public short MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        /// <summary>
        /// Gets or sets the min value.
        /// </summary>
        /// <value>The min value.</value>
        public short MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }
    }
    /// <summary>
    /// Request info of a wave request
    /// </summary>
    public sealed class WaveformRequestUnit
    {
        #region variables
        /// <summary>
        /// Gets the unique id of this request.
        /// </summary>
        /// <value>The id.</value>

        public String ID
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the file full path name.
        /// </summary>
        /// <value>The name of the file.</value>
        public String FileName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the audio stream index.
        /// </summary>
        /// <value>The index of the audio stream.</value>
        public Int32 AudioStreamIndex
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public Int64 StartTime
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        /// <value>The duration.</value>
        public Int64 Duration
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the total samples required.
        /// </summary>
        /// <value>The total samples required.</value>
        public Double TotalSamplesRequired
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the zoom ratio.
        /// </summary>
        /// <value>The zoom ratio.</value>
        public Double ZoomRatio
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the duration that would be set to outputSet
        /// </summary>
        public long MediaSetDuration
        {
            get;
            internal set;
        }
        #endregion

        //============public function============//
        /// <summary>
        /// Initializes a new instance of the <see cref="WaveformRequestUnit"/> class.
        /// </summary>
        public WaveformRequestUnit(String id, String fileName, Int32 audioStreamIndex, Int64 startTime, Int64 duration, Double totalSamplesRequired,Int64 mediaSetDuration)
        {
            ID = id;
            FileName = fileName;
            StartTime = startTime;
            Duration = duration;
            AudioStreamIndex = audioStreamIndex;
            TotalSamplesRequired = totalSamplesRequired;
            MediaSetDuration = mediaSetDuration;
        }
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is WaveformRequestUnit))
            {
                return false;
            }
            WaveformRequestUnit another = obj as WaveformRequestUnit;
            if (String.Compare(another.FileName, FileName, StringComparison.OrdinalIgnoreCase) == 0
                && another.AudioStreamIndex == AudioStreamIndex
                && another.StartTime == StartTime
                && another.ID == ID
                && another.Duration == Duration
                && another.TotalSamplesRequired == TotalSamplesRequired
                )
                return true;
            return false;
        }
        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the object reference, so two equal requests can hash
            // differently. This matters when they are used as keys in a hashed collection.
            return base.GetHashCode();
        }
    }//end of "WaveformRequestUnit"

    /// <summary>
    /// Wave sample values
    /// </summary>
    public class AudioWaveFetcher : BackgroundWorker
    {
        #region internal variable define
        //frames info

        /// <summary>
        /// 44.1k sampling rah audio.
        /// maybe this could movovr to AudioWaveProducerAttr.
        /// </summary>
        private const UInt32 AudioSamplingRate = 44100;

        /// <summary>
        /// Compute per 20 seconds.
        /// </summary>
        private const UInt32 SecondsPerGrabbing = 20;
        private const UInt32 SamplesPerFrameMax = 12;

        /// <summary>
        /// 30 Fps.
        /// </summary>
        private const UInt32 FrameRateMax       = 30;
        /// <summary>
        /// Double Channel type.
        /// </summary>
        private const NMDChannels AudioChannels = NMDChannels.NMD_AUDIO_CHANNELS_2; 

        //Worker.
        private State _workState;
        /// <summary>
        /// file name.
        /// </summary>
        private string _fileName;

        /// <summary>
        /// Duration time -ns.
        /// aplayer set old player duration with this.
        /// </summary>
        private Int64 _mediaSetDuration      = 0;
        private Int32 _audioStreamId         = -1;
        /// <summary>
        /// SamplesPerSecondRequired.
        /// minimum pixels per second.
        /// </summary>
        private double _samplesPerSecondRequired; 

        private Int64 _startTime             = 0;

        private Int64 _duration              = 0;

        private Double _totalSamplesRequired = 0;

        /// <summary>
        /// Request how many times, why twice ?
        /// </summary>
        private int _requireWorkCount        = 0;

        #endregion

        #region properties set
        /// <summary>
        /// Gets file name.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
        }

        //=============internal used============//
        private double _samplePickStep = 1.0;

        /// <summary>
        /// The wave fetch current task id;
        /// </summary>
        private String mCurrentTaskID = String.Empty;



        #endregion

        #region constructors
    
        /// <summary>
        /// Initializes a new instance of the <see cref="AudioWaveFetcher"/> class.
        /// </summary>
        public AudioWaveFetcher(String fileName, Int32 audioStreamId,Int64 setDuration = 0)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");

            if (!File.Exists(fileName))
                throw new ArgumentException("File not exists.", "fileName");

            _fileName = fileName;
            _audioStreamId = audioStreamId;
            _mediaSetDuration = setDuration;

            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AudioWaveFetcher"/> class.
        /// </summary>
        public AudioWaveFetcher()
        {
            
            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;
        }
        #endregion

        /// <summary>
        /// woker's job are from Producer.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // A cancel requested before the run starts ends it with no state change.
            if (CancellationPending)
            {
                e.Cancel = true;
                System.Threading.Thread.Sleep(500);
                return;
            }

            WaveformRequestUnit waveformRequestUnit = e.Argument as WaveformRequestUnit;
            if (waveformRequestUnit != null)
            {
                _fileName = waveformRequestUnit.FileName;
                _audioStreamId = waveformRequestUnit.AudioStreamIndex;
                _duration = waveformRequestUnit.Duration;
                _startTime = waveformRequestUnit.StartTime;
                _totalSamplesRequired = waveformRequestUnit.TotalSamplesRequired;
                _mediaSetDuration = waveformRequestUnit.MediaSetDuration;

                // A set duration makes the worker read from time zero, into a cache keyed by that
                // duration.
                if (_mediaSetDuration > 0)
                    _startTime = 0;
                double samplesPerLoop = _duration / _totalSamplesRequired;
                // This is the number of samples per column, measured in units of 360 samples per
                // second. For example, 20 s (200,000,000 ticks) over 1000 columns gives
                // 360*200000000/1000/1e7 = 7.2.
                _samplePickStep = 360 * _duration / _totalSamplesRequired / 10000000;

            }

            // A duration of zero means nothing to fetch. It also prevents a division by zero
            // further down.
            if (_duration == 0)
                return;
            IStream pWaveProcUser = null;

            UInt32 samplesPerFrame = 360;
            if (samplesPerFrame == 0)
                return;
            
            // The time range is rounded out to whole 20 s blocks (200,000,000 ticks of 100 ns),
            // because the cache stores one block per 20 s. For example, a start at 25 s begins the
            // fetch at 20 s.
            Int64 mediaDuriationSafeStep = 200000000;
            Int64 realBeginGrabbingStartTime = _startTime - _startTime % mediaDuriationSafeStep;
            Int64 realEndTime = _startTime + _duration;
            Int64 realGrabbingEndTime = _startTime + _duration - realEndTime % mediaDuriationSafeStep;
            if (realEndTime % mediaDuriationSafeStep != 0)
            {
                realGrabbingEndTime += mediaDuriationSafeStep;
            }

            // This is how many columns lie between the block start and the requested start, so
            // drawing begins at the right column.
            UInt32 waveRangesCompleteIndex = (uint)(_totalSamplesRequired * (_startTime - realBeginGrabbingStartTime) / _duration - 0.5);
            // Each cached block holds 360*20 = 7200 min and max pairs.
            Int64 maxAudioSamplesPerFrame = samplesPerFrame * SecondsPerGrabbing;
            UInt32 millWorkedSampleCountIndex = 0;
            //the wave ranges array
            WaveRange[] waveRanges = new WaveRange[(Int64)_totalSamplesRequired];
            try
            {
                WaveformCache cachedValues = null;
                if (_mediaSetDuration > 0)
                    cachedValues = WaveformCacheManager.Instance[_fileName + "_" + _mediaSetDuration.ToString(), true];
                else
                    cachedValues = WaveformCacheManager.Instance[_fileName, false];
                //true, Read complete File Header, false, cache file does not exist or header of cache file is error.
                WaveformCacheHeader waveFormCacheHeader = default(WaveformCacheHeader);
                // A missing or mismatched cache header means the cache was built for another audio
                // stream or with other block settings. The header is rewritten for the current ones.
                if (!cachedValues.ReadFileHeaderInfo(ref waveFormCacheHeader)
                    || (waveFormCacheHeader.AudioStreamId != (byte)_audioStreamId
                        || waveFormCacheHeader.SecondsPerGrabbing != SecondsPerGrabbing
                        || waveFormCacheHeader.SamplesPerFrameMax != SamplesPerFrameMax
                        || waveFormCacheHeader.FrameRateMax != FrameRateMax))
                {
                    waveFormCacheHeader = new WaveformCacheHeader((byte)_audioStreamId, SecondsPerGrabbing,
                        SamplesPerFrameMax, FrameRateMax);
                    cachedValues.WriteHeaderInfo(ref waveFormCacheHeader);
                }

                _workState = State.Running;
                // This is the position in the block samples where the first requested column
                // begins.
                double accessedPercentage = waveRangesCompleteIndex * _samplePickStep;
                Int64 completedSampleNo = 0;
                for (Int64 back = realBeginGrabbingStartTime; back < realGrabbingEndTime; back += mediaDuriationSafeStep)
                {
                    if (CancellationPending)
                    {
                        e.Cancel = true;
                        System.Threading.Thread.Sleep(500);
                        break;
                    }

                    byte[] currentSamples = null;
                    // A block found in the cache is reused. A block not found is read from the
                    // stream, reduced, and written back to the cache.
                    if ((currentSamples = cachedValues.ReadSampleBlock(back)) == null)
                    {
                        pWaveProcUser.Stat(out var statstg, 0);
                        byte[] pbBuffer = new byte[statstg.cbSize];//PAY ATTENTION TO ARRAY
                        pWaveProcUser.Read(pbBuffer, (Int32)statstg.cbSize, new IntPtr(0));
                        // The first 18 bytes of the stream buffer are skipped. The rest is 16-bit
                        // samples, halved to give the sample count.
                        currentSamples = GetSampleBlockArray(pbBuffer, 18/*skip head 18bytes */,
                            ((statstg.cbSize - 18) / 2), maxAudioSamplesPerFrame, (uint)AudioChannels);
                        if (currentSamples != null)
                        {
                            cachedValues.WriteSampleBlock(back, currentSamples);
                        }
                    }

                    completedSampleNo += maxAudioSamplesPerFrame;

                    double minWaveRangeIndex = (uint)(accessedPercentage % maxAudioSamplesPerFrame);
                    //=====>>Key code, check if we get enough wave data.
                    if (CancellationPending)
                    {
                        e.Cancel = true;
                        System.Threading.Thread.Sleep(500);
                        break;
                    }
                    // This fills columns until the block's samples run out or every column is
                    // done.
                    while (accessedPercentage < completedSampleNo
                           && millWorkedSampleCountIndex < (uint)_totalSamplesRequired)
                    {
                        double maxWaveRangeIndex = (uint)(minWaveRangeIndex + _samplePickStep);
                        if (maxWaveRangeIndex > maxAudioSamplesPerFrame)
                            maxWaveRangeIndex = (uint)maxAudioSamplesPerFrame;

                        KeyValuePair<short, short> maxminValues = PickMaxMinValue(currentSamples, (uint)minWaveRangeIndex, (uint)maxWaveRangeIndex);
                        // Entries past the array end are not written, though the counter still
                        // advances.
                        if ((ulong)millWorkedSampleCountIndex < (ulong)waveRanges.LongLength)
                        {
                            waveRanges[millWorkedSampleCountIndex].MaxValue = maxminValues.Key;
                            waveRanges[millWorkedSampleCountIndex].MinValue = maxminValues.Value;
                        }

                        millWorkedSampleCountIndex += 1;
                        minWaveRangeIndex += _samplePickStep;

                        accessedPercentage += _samplePickStep;

                    }

                    // The progress value is the number of columns done, not a percentage. The
                    // partial array is passed as user state.
                    ReportProgress((int)millWorkedSampleCountIndex, waveRanges);
                }

                double waveValueTotal = millWorkedSampleCountIndex;
                double reqisterWaveValueTotal = _totalSamplesRequired;

                if (_workState != State.Compeleted)
                {
                    _workState = State.Compeleted;
                }

                return;
            }
            catch (COMException expt)
            {
                NVTrace.ExceptionOutput(expt);
                _workState = State.Failed;
                return;
            }
            catch (ArgumentException expt)
            {
                NVTrace.ExceptionOutput(expt);
                _workState = State.Failed;
                return;
            }
            catch (IOException expt)
            {
                NVTrace.ExceptionOutput(expt);
                _workState = State.Failed;
                return;
            }
            finally
            {
                if (CancellationPending)
                {
                    e.Cancel = true;
                }
            }

        }//end of "OnDowork"

        /// <summary>
        /// <see cref="BackgroundWorker.OnProgressChanged"/>.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnProgressChanged(ProgressChangedEventArgs e)
        {
            base.OnProgressChanged(e);
        }
        /// <summary>
        /// <see cref="BackgroundWorker.OnRunWorkerCompleted"/>.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            base.OnRunWorkerCompleted(e);
        }


        /// <summary>
        /// Run the woker
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="duration"></param>
        /// <param name="totalSamplesRequired"></param>
        /// <returns></returns>
        public bool GetWaveformAsync(Int64 startTime, Int64 duration, Double totalSamplesRequired)
        {
            // A missing file name, a negative start, a duration that is not positive, or zero
            // columns rejects the request.
            if (_fileName == null || startTime < 0 || duration <= 0 || totalSamplesRequired == 0)
            {
                return false;
            }

            _startTime = startTime;
            _duration = duration;
            _totalSamplesRequired = totalSamplesRequired;
            double samplesPerSecondRequired = _duration / totalSamplesRequired;

            // The step is recomputed only when the density changes by more than 200. A smaller
            // change keeps the old step.
            if (Math.Abs(samplesPerSecondRequired - _samplesPerSecondRequired) > 200)
            {
                _samplesPerSecondRequired = samplesPerSecondRequired;
                _samplePickStep = 360 * duration / totalSamplesRequired / 10000000;
            }
            if (IsBusy) //already busy
            {
                // While the worker is busy, only one restart is queued. Further calls return true
                // but do nothing.
                if (_requireWorkCount < 1)
                {
                    _requireWorkCount += 1;

                    CancelAsync();//cancling
                    this.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AudioWaveFetcher_RestartWorker);
                }

            }
            else//do not busy
            {
                base.RunWorkerAsync();
            }

            return true;
        }

        //=========================new interface for new design============================//
        /// <summary>
        /// Gets the waveform async.
        /// </summary>
        /// <param name="waveformRequestUnit">The waveform request unit.</param>
        /// <returns></returns>
        public bool GetWaveformAsync(WaveformRequestUnit waveformRequestUnit)
        {
            if (waveformRequestUnit == null
                || !File.Exists(waveformRequestUnit.FileName)
                || waveformRequestUnit.StartTime < 0
                || waveformRequestUnit.Duration <= 0
                || waveformRequestUnit.TotalSamplesRequired <= 0
                || waveformRequestUnit.AudioStreamIndex < 0)
            {
                return false;
            }
            // The request-based overload never queues. It refuses while a run is in progress.
            if (IsBusy == true)
            {
                return false;
            }
            mCurrentTaskID = waveformRequestUnit.ID;
            base.RunWorkerAsync(waveformRequestUnit);
            return true;
        }

        public String GetCurrentTaskID()
        {
            return mCurrentTaskID;
        }
        /// <summary>
        /// Async workthread finished and restart the async asign
        /// </summary>
        private void AudioWaveFetcher_RestartWorker(Object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs only once: the handler detaches itself before restarting the worker with
            // the stored fields.
            this.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(AudioWaveFetcher_RestartWorker);
            if (!IsBusy)
            {
                base.RunWorkerAsync();
            }
            else
            {
                NVTrace.ErrorOutput("The AudioWaveFetcher encount a unrecorverable error.");
            }

            _requireWorkCount -= 1;
        }



        //shield oldfuncation.
        public new void RunWorkerAsync()
        {
            _workState = State.Failed;
            throw new InvalidOperationException("You should nerver call this function for waveform fetcher, please use GetWaveformAsync instead.");
        }

        /// <summary>
        /// Cancel operation
        /// </summary>
        public void CancelOperation()
        {
            CancelAsync();
        }

        private static unsafe byte[] GetSampleBlockArray(byte[] originalAudioSamples, UInt32 offset, Int64 totalSamples, Int64 requiredWaveRangs, uint audioChannels)
        {
            // Each output pair covers totalSamples/requiredWaveRangs input samples, with integer
            // division. The layout is max then min, two Int16 values, four bytes per pair.
            UInt32 samplesPerRange = (uint)(totalSamples / requiredWaveRangs);
            UInt32 outputCount = ((uint)requiredWaveRangs * (2));
            byte[] bytes = new byte[outputCount * 2];
            fixed (byte* bytePtr = bytes, ptr = originalAudioSamples)
            {
                Int16* outputPtr = (Int16*)bytePtr;
                Int16* samplePtr = (Int16*)(ptr + offset);
                UInt32 index = 0;
                UInt32 outputIndex = 0;
                while ((((index < totalSamples) && (outputIndex < outputCount))))
                {
                    Int16* minPtr = outputPtr + outputIndex;
                    minPtr++;
                    *(((UInt16*)(outputPtr + outputIndex))) = *(((UInt16*)(samplePtr + index)));
                    *(((UInt16*)minPtr)) = *(((UInt16*)(samplePtr + index)));
                    UInt32 groupEnd = index + samplesPerRange;
                    // This steps by the channel count, so only the first channel after each group
                    // start is examined.
                    for (uint i = index + audioChannels; i < groupEnd; i += audioChannels)
                    {
                        if (samplePtr[i] > (outputPtr[outputIndex]))
                        {
                            outputPtr[outputIndex] = samplePtr[i];
                            // A sample that sets a new maximum is not checked against the minimum.
                            continue;
                        }
                        if ((samplePtr[i] < (minPtr[0])))
                        {
                            minPtr[0] = samplePtr[i];
                        }
                    }
                    index += samplesPerRange;
                    outputIndex += 2;
                }
            }
            return bytes;
        }

        /// <summary>
        /// Selecte max and min values of Sample Block Cached Samples 
        /// </summary>
        /// <param name="cachedSamples">cached samples, array of encoded by short</param>
        /// <param name="startMaxminIndex">start max array min array position.</param>
        /// <param name="endMaxminIndex">end max array min array position.</param>
        /// <returns></returns>
        private static unsafe KeyValuePair<Int16, Int16> PickMaxMinValue(byte[] cachedSamples, UInt32 startMaxminIndex, UInt32 endMaxminIndex)
        {
            Int16 maxValue = 0;
            Int16 minValue = 0;
            // Pair indices are doubled to Int16 offsets, because each pair is max then min. The
            // first pair seeds both results.
            uint index = startMaxminIndex * 2;
            uint endindex = endMaxminIndex * 2;
            fixed (byte* bytePtr = cachedSamples)
            {
                Int16* frames = (Int16*)bytePtr;
                frames = frames + index;
                maxValue = *frames;
                minValue = *(++frames);
                index += 2;
                while (index < endindex)
                {
                    // This alternates max and min slots. It assumes endMaxminIndex does not pass
                    // the end of the buffer.
                    if (*(++frames) > maxValue)
                        maxValue = *frames;
                    if (*(++frames) < minValue)
                        minValue = *frames;
                    index += 2;
                }

            }
            return new KeyValuePair<short, short>(maxValue, minValue);
        }

    }
}
