/*
 * Acts as the shared view model for one recode job built from a media source: it wraps a
 * RecodeJob, exposes its profile, encoder, target path and subtitle settings for binding, and
 * checks the job before it may start. Added subtitles live in two lists kept in step by position,
 * the view-model list _subtitleItems and Job.JobSubtitles, so every add, remove, move and swap
 * edits both at the same indices and then renumbers. The forced-subtitle page keeps at most one
 * subtitle (position 0), while the embedded page keeps any number, each with a combine index used
 * when jobs are merged. A profile change flows through OnCurrentProfileHasChanged into
 * UpdateEncoder, which rebuilds or reconfigures the EncoderContainer and then derives the
 * container's embedded and external subtitle support, which in turn can switch stream output modes
 * and the subtitle page. CanStart runs the base checks, then IsSelectionOK (stream presence and
 * stream limits, with an offer to trim), then encoder and MP3 length checks.
 */
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Resolution = Ellemex.Recode.CommonContracts.Resolution;
using Ellemex.Recode.Dialogs;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Encoding.PTT;
using Ellemex.Recode.Encoding.PTT.Helpers;
using Ellemex.Recode.Encoding.PTT.MediaSource;
using Ellemex.Recode.Encoding.PTT.MediaSource.DVD;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.Serializer;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.MediaInfo;
using Ellemex.Recode.Resources;
using NeGuide;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Ellemex.License;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// Abstract base for job view models; derived classes must supply PlaybackVM. IDataErrorInfo is
    /// met by an indexer that reports no error unless overridden, and INestedUpdate by
    /// UpdateReferenceCounter, which runs UpdateState whenever it reaches zero.
    /// </summary>
    public abstract class MediaContentJobVM : JobVMBase, System.ComponentModel.IDataErrorInfo, INestedUpdate
    {

        /// <summary>
        /// When true, moving or swapping subtitles also trades their combine indices, and
        /// UpdateSubtitlesIndexSelection works across every active job instead of this one alone.
        /// </summary>
        private bool _isMerged = false;
        /// <summary>
        /// Stays null until RefreshTargetAudioAttributes or the setter stores a value; until then
        /// the getter builds a fresh object on every read.
        /// </summary>
        private Encoding.PTT.MediaSource.TargetAudioAttributes _targetAudioAttributes;

        private readonly object _syncObject = new object();
        /// <summary>
        /// Filled once, when Encoder is first set to a non-null value, with the embedded (0) and
        /// forced (1) entries.
        /// </summary>
        private ObservableCollection<SubType> _addsubtitleType = new ObservableCollection<SubType>();
        /// <summary>
        /// Position i here always belongs with Job.JobSubtitles[i]; the subtitle methods below
        /// index both lists with the same i and depend on that pairing.
        /// </summary>
        private ObservableCollection<ItemSubtitleViewModel> _subtitleItems;
        /// <summary>
        /// When true, the confirmation dialog in the IsForcedSubtitlePage setter is skipped; each
        /// switch to the forced page sets it back to false, so one confirmation covers one switch
        /// only.
        /// </summary>
        private bool _switchEncoderConfirmed = false;
        private bool _isForcedSubtitlePage = false;
        private bool _isEmbededSubtitleSuported = true;
        private bool _isExternalSubtitleExportSupported = true;
        private int _sourceFramerateIndex = 0;
        private bool _isSourceInfoExpanded = false;
        private bool _isManualSetQuality = false;
        /// <summary>
        /// Changing it asks the encoder container to prepare an encoder for the new item.
        /// </summary>
        private IItem _selectedItem;
        private EncoderContainer _encoder;
        private IMediaSource _mediaSource;

        /// <summary>
        /// PreviewOrEditVideo returns without doing anything when this is null.
        /// </summary>
        public abstract MasterPlaybackVM PlaybackVM { get; }

        /// <summary>
        /// Resolves the master profile, flags whether the job's base profile still exists among the
        /// job manager's base profiles, and rebuilds one subtitle view model per saved job
        /// subtitle.
        /// </summary>
        public MediaContentJobVM(RecodeJob job)
            : base(job)
        {
            CurrentMasterProfileInfo = RecodeJobManager.GetMasterProfile(Job.BaseProfile);
            string curProfGUID = Job.BaseProfile.GUID;
            // Cleared first so it stays false unless a GUID matches; the comparison ignores case
            // and the loop stops at the first match.
            Job.BaseProfile.IsAvailable = false;
            foreach (RecodeBaseProfile pro in JobStack.JobManager.AllBaseProfiles)
            {
                if (pro.GUID.Equals(curProfGUID, StringComparison.InvariantCultureIgnoreCase))
                {
                    Job.BaseProfile.IsAvailable = true;
                    break;
                }
            }

            // Created even when the job has no subtitles, so every later Count and index access
            // has a list to work on.
            _subtitleItems = new ObservableCollection<ItemSubtitleViewModel>();
            if (Job.JobSubtitles != null && Job.JobSubtitles.Count > 0)
            {
                // Largest combine index among the saved subtitles, handed to every item so each
                // can build its selection range; for combine indices 0, 2, 1 it becomes 2, and it
                // never goes below 0.
                int maxCombineIndex = 0;
                foreach (var jsa in Job.JobSubtitles)
                {
                    if (jsa.CombineIndex > maxCombineIndex)
                        maxCombineIndex = jsa.CombineIndex;
                }
                foreach (var jsa in Job.JobSubtitles)
                {
                    // Assigned through the property, so the setter's page-switch logic runs
                    // against the items added so far; the flag of the last saved subtitle is the
                    // one that remains.
                    IsForcedSubtitlePage = jsa.IsForceSubtitle;
                    _subtitleItems.Add(new ItemSubtitleViewModel(jsa, jsa.Path, jsa.SourceFramerate,
                        jsa.Index, this, maxCombineIndex));
                }
            }
        }

        /// <summary>
        /// Lazy iterator, so nothing is evaluated until a caller enumerates it, and a null Encoder
        /// gives an empty sequence. For every title whose PttEncoder has a profile it yields one
        /// video limitation when a video encoder exists, then one audio limitation for each enabled
        /// audio stream that has an audio encoder at the same position.
        /// </summary>
        public IEnumerable<LicenseLimitationId> GetCodecLimitations()
        {
            if (Encoder != null)
            {
                foreach (PttItem mediaItem in MediaSource.MediaTitles(true))
                {
                    PttEncoder encContainer = Encoder[mediaItem] as PttEncoder;
                    if (encContainer != null && encContainer.Profile != null)
                    {
                        if (encContainer.Video != null)
                        {
                            yield return EncoderLicenseHandling.GetVideoCodecLimitationID(encContainer.Video.Encoding.Value);
                        }

                        // Enabled audio streams are ordered by Index so the n-th one lines up with
                        // encContainer.Audio(n); with enabled streams of Index 3 and 1, Audio(0)
                        // is checked first and Audio(1) second. The streams themselves serve only
                        // as a count.
                        var audioStreams = (from a in mediaItem.Descendants()
                                            where a is IAudioStream && a.Enabled
                                            orderby a.Index
                                            select a as IAudioStream);
                        int i = 0;
                        foreach(IAudioStream audio in audioStreams)
                        {
                            // The counter advances even when no encoder exists at that position,
                            // so later streams keep their matching encoder slot.
                            IAudioEncoder aEnc = encContainer.Audio(i++);
                            if (aEnc != null)
                            {
                                yield return EncoderLicenseHandling.GetAudioCodecLimitationID(aEnc.Encoding.Value,
                                    (int)aEnc.Channels.Value);
                            }

                        }
                    }
                }
            }
        }
        public bool IsMerged
        {
            get { return _isMerged; }
            // Acts only on a real change; the combine indices are recalculated before listeners
            // are told, so they read the new numbering.
            set
            {
                if (value != _isMerged)
                {
                    _isMerged = value;
                    UpdateSubtitlesIndexSelection();
                    ReportPropertyChanged("IsMerged");
                }
            }
        }

        public Encoding.PTT.MediaSource.TargetAudioAttributes TargetAudioAttributes
        {
            // A fallback built from the current MediaSource is returned but not stored, so two
            // reads can give different instances.
            get { return _targetAudioAttributes ?? new Encoding.PTT.MediaSource.TargetAudioAttributes(MediaSource); }
            set
            {
                // Listeners are told only when the new value differs under the type's != operator.
                if (value != _targetAudioAttributes)
                {
                    _targetAudioAttributes = value;
                    ReportPropertyChanged(nameof(TargetAudioAttributes));
                }
            }
        }

        public ObservableCollection<ItemSubtitleViewModel> SubtitlesItems
        {
            get
            {
                return _subtitleItems;
            }
        }

        /// <summary>
        /// Raises no change notice; callers set it ahead of a switch to skip the confirmation
        /// dialog.
        /// </summary>
        public bool SwitchEncoderConfirmed
        {
            get
            {
                return _switchEncoderConfirmed;
            }
            set
            {
                _switchEncoderConfirmed = value;
            }
        }

        /// <summary>
        /// Switching to false clears the forced flag on every subtitle and returns early; switching
        /// to true keeps only the first subtitle, marks it forced, and afterwards disables every
        /// subtitle stream of the main source title.
        /// </summary>
        public bool IsForcedSubtitlePage
        {
            get 
            {
                return _isForcedSubtitlePage;
            }
            set
            {
                int i;
                if (value == false) // to non-forced subtitle page
                {
                    // Walks the view-model count while indexing Job.JobSubtitles with the same i,
                    // which relies on both lists having the same length.
                    for(i = _subtitleItems.Count-1; i>=0; --i)
                    {
                        Job.JobSubtitles[i].IsForceSubtitle = false;
                        _subtitleItems[i].UpateEmbededPage();
                    }

                    _isForcedSubtitlePage = value;
                    UpdateForcedPage();
                    ReportPropertyChanged("IsForcedSubtitlePage");
                    return;
                }

                // With zero or one subtitle nothing has to be removed, so no confirmation is asked
                // for.
                int count = _subtitleItems.Count;
                if (count <= 1)
                {
                    for (i = count - 1; i >= 0; --i)
                    {
                        Job.JobSubtitles[i].IsForceSubtitle = true;
                    }

                    _isForcedSubtitlePage = value;
                    _switchEncoderConfirmed = false; // to avoid un-confirmed modification
                    UpdateForcedPage();
                    ReportPropertyChanged("IsForcedSubtitlePage");
                }
                else
                {
                    // The dialog defaults to No; declining leaves the page, both lists and the
                    // source streams untouched.
                    if (!_switchEncoderConfirmed && !RecodeMessageBox.ShowYesNo(StringLoader.Load("idsSwitchSubtitleConfirm"), "Ellemex Recode", Ellemex.Framework.UXLibrary.Controls.PredefinedButtonId.No))
                        return;

                    _switchEncoderConfirmed = false; // restore it
                    // Walks from the end so RemoveAt never shifts an index still to be visited;
                    // with three subtitles, positions 2 and 1 are removed from both lists and
                    // position 0 is kept and marked forced.
                    for (i = count - 1; i >= 0; --i)
                    {
                        if (i == 0)
                        {
                            Job.JobSubtitles[i].IsForceSubtitle = true;
                            continue;
                        }
                        SubtitlesItems.RemoveAt(i);
                        Job.JobSubtitles.RemoveAt(i);
                    }
                    _isForcedSubtitlePage = value;
                    UpdateForcedPage();
                    ReportPropertyChanged("IsForcedSubtitlePage");
                }

                // make all source subtitle deselected.
                try
                {
                    // Any exception here, including one from a cast when the source is not a file
                    // source or its main title is not a stream container, is swallowed; the page
                    // switch above has already been applied by then.
                    PttFileStreamContainer stream = (PttFileStreamContainer)((PttFileMediaSource)this.MediaSource).MainTitle;
                    foreach(var sub in stream.SubtitleStreams)
                    {
                        sub.Enabled = false;
                    }
                }
                catch{  }
            }
        }

        /// <summary>
        /// Raises change notices for every Forced* property and SubtitleCount, since all of them
        /// read item 0 and change together whenever the forced subtitle or page changes.
        /// </summary>
        private void UpdateForcedPage()
        {
            ReportPropertyChanged("ForcedSubtitlePath");
            ReportPropertyChanged("ForcedIsChangeFramerateEnabled");
            ReportPropertyChanged("ForcedIsSubtitleDelayEnabled");
            ReportPropertyChanged("ForcedSubtitleDelay");
            ReportPropertyChanged("ForcedSubtitleFromFrameRateIndex");
            ReportPropertyChanged("ForcedSubtitleFromFramerate");
            ReportPropertyChanged("ForcedSubtitleToFramerate");
            ReportPropertyChanged("ForcedSubtitleToFrameRateIndex");
            ReportPropertyChanged("SubtitleCount");
        }

        /// <summary>
        /// The forced page shows only item 0; with no items an empty path is returned.
        /// </summary>
        public string ForcedSubtitlePath
        {
            get
            {
                if (_subtitleItems.Count > 0)
                    return _subtitleItems[0].SelectSubtitlePath;
                return "";
            }
        }

        /// <summary>
        /// Reads false when there are no items; the setter indexes item 0 directly, so it must only
        /// be used while at least one subtitle exists.
        /// </summary>
        public bool ForcedIsChangeFramerateEnabled
        {
            get
            {
                return (_subtitleItems.Count > 0 && _subtitleItems[0].IsChangeFramerateEnabled);
            }
            set
            {
                if (value != _subtitleItems[0].IsChangeFramerateEnabled)
                {
                    _subtitleItems[0].IsChangeFramerateEnabled = value;
                    ReportPropertyChanged("ForcedIsChangeFramerateEnabled");
                }
            }
        }

        /// <summary>
        /// Same pattern as ForcedIsChangeFramerateEnabled: false when empty, and the setter needs
        /// item 0 to exist.
        /// </summary>
        public bool ForcedIsSubtitleDelayEnabled
        {
            get
            {
                return (_subtitleItems.Count > 0 && _subtitleItems[0].IsSubtitleDelayEnabled);
            }
            set
            {
                if (value != _subtitleItems[0].IsSubtitleDelayEnabled)
                {
                    _subtitleItems[0].IsSubtitleDelayEnabled = value;
                    ReportPropertyChanged("ForcedIsSubtitleDelayEnabled"); 
                }
            }
        }

        /// <summary>
        /// Returns 0 when empty; the setter writes item 0 directly and needs at least one subtitle.
        /// </summary>
        public int ForcedSubtitleDelay
        {
            get
            {
                if (_subtitleItems.Count > 0)
                    return _subtitleItems[0].SubtitleDelay;
                return 0;
            }
            set
            {
                if (value != _subtitleItems[0].SubtitleDelay)
                {
                    _subtitleItems[0].SubtitleDelay = value;
                    ReportPropertyChanged("ForcedSubtitleDelay");
                }
            }
        }

        /// <summary>
        /// Unlike the neighbouring setters this one checks for an empty list and then does nothing.
        /// </summary>
        public int ForcedSubtitleFromFrameRateIndex
        {
            get
            {
                if (_subtitleItems.Count > 0)
                    return _subtitleItems[0].OriSubtitleFrameRateIndex;
                return 0;
            }
            set
            {
                if (_subtitleItems.Count > 0 && value != _subtitleItems[0].OriSubtitleFrameRateIndex)
                {
                    _subtitleItems[0].OriSubtitleFrameRateIndex = value;
                    ReportPropertyChanged("ForcedSubtitleFromFrameRateIndex");
                }
            }
        }

        /// <summary>
        /// Returns null when no subtitle exists, so bindings must accept a null list.
        /// </summary>
        public ObservableCollection<ItemSubtitleViewModel.FramerateType> ForcedSubtitleFromFramerate
        {
            get
            {
                if (_subtitleItems.Count > 0)
                    return _subtitleItems[0].OriSubtitleFramerate;
                return null;
            }
        }

        public int ForcedSubtitleToFrameRateIndex
        {
            get
            {
                return _sourceFramerateIndex;
            }
            // Only re-raises the change notice so bindings read the getter again.
            set
            {
                ReportPropertyChanged("ForcedSubtitleToFrameRateIndex");
            }
        }

        /// <summary>
        /// With no items a one-entry list is built from the source frame rate formatted to three
        /// decimals, e.g. 23.976 gives "23.976", or "30.000" when MediaInfo is not a MediaInfoFile;
        /// the "f3" format follows the current culture's decimal separator.
        /// </summary>
        public ObservableCollection<string> ForcedSubtitleToFramerate
        {
            get
            {
                if (_subtitleItems.Count > 0)
                    return _subtitleItems[0].DstSubtitleFramerate;

                ObservableCollection<string> test = new ObservableCollection<string>();
                string str = "30.000";

                MediaInfoFile mediaInfo = MediaInfo as MediaInfoFile;
                if(mediaInfo != null)
                    str = mediaInfo.FrameRate.ToString("f3");
                test.Add(str);
                return test;
            }
        }

        /// <summary>
        /// The setter only re-raises the notice; the collection itself is filled in the Encoder
        /// setter.
        /// </summary>
        public ObservableCollection<SubType> AddSubtitleType
        {
            get
            {
                return _addsubtitleType;
            }
            set
            {
                ReportPropertyChanged("AddSubtitleType");
            }
        }

        /// <summary>
        /// Fixed row height of 60 for the subtitle list.
        /// </summary>
        public double SubtitleHeight
        {
            get
            {
                return 60.0f;
            }
        }

        

        public int SubtitleCount
        {
            get
            {
                return SubtitlesItems.Count;
            }
        }

        

        #region Subtitle
        /// <summary>
        /// Renumbers items from index to the end so each SubtitleIndex equals its list position;
        /// items before index keep their numbers. Then Job.JobSubtitles is sorted by each entry's
        /// Index with a comparison delegate.
        /// </summary>
        private void ReconfigSubtitleIndex(int index = 0)
        {
            int count = _subtitleItems.Count;
            for (int i = index; i < count; i++)
            {
                _subtitleItems[i].SubtitleIndex = i;
            }

            Job.JobSubtitles.Sort((ProfileSubtitleAttributes first, ProfileSubtitleAttributes next) 
                => { return first.Index.CompareTo(next.Index);});
        }

        /// <summary>
        /// Moves the item at index one place up; index 0 changes nothing but still raises the
        /// notices. With index 2, the item at 2 goes to 1, the old item at 1 goes to 2, and
        /// renumbering starts at 1.
        /// </summary>
        public void MoveSubtitleUp(int index = 0)
        {
            int count = _subtitleItems.Count;
            if (index > 0)
            {
                ItemSubtitleViewModel src = _subtitleItems.ElementAt(index);
                ItemSubtitleViewModel dest = _subtitleItems.ElementAt(index - 1);

                _subtitleItems.RemoveAt(index);
                _subtitleItems.Insert(index - 1, src);

                // In merged mode the two items trade combine indices, so the combine order follows
                // the new list order; SetCombineIndexWithoutCheck is used because each new value
                // is already held by the other item.
                if (IsMerged)
                {
                    int srcCombinedIndex = src.CombineIndex;
                    int destCombinedIndex = dest.CombineIndex;
                    src.SetCombineIndexWithoutCheck(destCombinedIndex);
                    dest.SetCombineIndexWithoutCheck(srcCombinedIndex);
                }

                ReconfigSubtitleIndex(index - 1);
            }
            ReportPropertyChanged("SubtitlesItems");
            ReportPropertyChanged("SubtitleCount");
        }

        /// <summary>
        /// Moves the item at index one place down by taking out the item below it and reinserting
        /// that one at index; the last position changes nothing.
        /// </summary>
        public void MoveSubtitleDown(int index = 0)
        {
            int count = _subtitleItems.Count;
            if (index < count-1)
            {
                ItemSubtitleViewModel src = _subtitleItems.ElementAt(index);
                ItemSubtitleViewModel dest = _subtitleItems.ElementAt(index + 1);
                
                _subtitleItems.RemoveAt(index+1);
                _subtitleItems.Insert(index, dest);

                if (IsMerged)
                {
                    int srcCombinedIndex = src.CombineIndex;
                    int destCombinedIndex = dest.CombineIndex;
                    src.SetCombineIndexWithoutCheck(destCombinedIndex);
                    dest.SetCombineIndexWithoutCheck(srcCombinedIndex);
                }

                // Renumbering from index covers both moved positions, index and index + 1.
                ReconfigSubtitleIndex(index);
            }
            ReportPropertyChanged("SubtitlesItems");
            ReportPropertyChanged("SubtitleCount");
        }

        /// <summary>
        /// Removes position index from both lists and renumbers only the items after it; an index
        /// outside the list makes ObservableCollection.RemoveAt throw before the job list is
        /// touched.
        /// </summary>
        public void RemoveSubtitle(int index = 0)
        {
            _subtitleItems.RemoveAt(index);
            Job.JobSubtitles.RemoveAt(index);
            int count = _subtitleItems.Count; 

            for (int i = index; i < count; i++)
            {
                _subtitleItems[i].SubtitleIndex = i;
            }

            ReportPropertyChanged("SubtitlesItems");
            ReportPropertyChanged("SubtitleCount");
        }

        /// <summary>
        /// Moves the subtitle at curPos so it lands before the trailing run of items whose combine
        /// index is at least combineIdx, then renumbers everything and copies each item's combine
        /// index into the job list. The subtitle's own combine index is not changed here.
        /// </summary>
        public void InsertCombinePos(int combineIdx, int curPos)
        {
            ItemSubtitleViewModel subItem = _subtitleItems.ElementAt(curPos);
            _subtitleItems.RemoveAt(curPos);

            ProfileSubtitleAttributes pSubItem = Job.JobSubtitles.ElementAt(curPos);
            Job.JobSubtitles.RemoveAt(curPos);

            int i, count;
            // Scans from the end; count ends at the first position of the trailing run with
            // CombineIndex >= combineIdx. For remaining combine indices [0, 1, 3, 4] and
            // combineIdx 2: i=3 gives count 3, i=2 gives count 2, i=1 stops the scan, so the item
            // is inserted at 2, giving [0, 1, moved, 3, 4].
            for (i = count = SubtitleCount; i-- > 0; )
            {
                if (_subtitleItems[i].CombineIndex < combineIdx)
                    break;
                count = i;
            }
            _subtitleItems.Insert(count, subItem);
            Job.JobSubtitles.Insert(count, pSubItem);
            
            // Runs over the full list after the insert, so every SubtitleIndex and every job-side
            // CombineIndex matches the final order.
            for (i = count = _subtitleItems.Count; i-- > 0; )
            {
                _subtitleItems[i].SubtitleIndex = i;
                Job.JobSubtitles[i].CombineIndex = _subtitleItems[i].CombineIndex;
            }

            ReportPropertyChanged("SubtitlesItems");
            ReportPropertyChanged("SubtitleCount");
        }

        /// <summary>
        /// Returns the list position of the first other subtitle (by SubtitleIndex, not by
        /// position) that already uses combineIdx, or -1 when none does.
        /// </summary>
        public int HasSameCombineIndex(int combineIdx, int subIdx)
        {
            for (int i = 0, count = SubtitleCount; i < count; i++)
            {
                if (_subtitleItems[i].SubtitleIndex != subIdx && _subtitleItems[i].CombineIndex == combineIdx)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Exchanges the subtitles at idxOld and idxNew in both lists. In merged mode the combine
        /// indices change first: the item at idxOld takes idxNew's value and the item at idxNew
        /// takes oldIndex, which the caller supplies as the first item's earlier combine index.
        /// </summary>
        public void SwapSubtitle(int idxOld, int idxNew, int oldIndex = 0)
        {
            if (IsMerged)
            {
                int destIndex = _subtitleItems.ElementAt(idxNew).CombineIndex;
                _subtitleItems.ElementAt(idxOld).SetCombineIndexWithoutCheck(destIndex);
                _subtitleItems.ElementAt(idxNew).SetCombineIndexWithoutCheck(oldIndex);

                Job.JobSubtitles.ElementAt(idxOld).CombineIndex = destIndex;
                Job.JobSubtitles.ElementAt(idxNew).CombineIndex = oldIndex;
            }

            // The positions are ordered so idxOld is the larger, which lets the remove and insert
            // steps below act on the later position before the earlier one shifts.
            if (idxOld < idxNew) // swap idxOld idxNew
            {
                int tmpIndex = idxOld;
                idxOld = idxNew;
                idxNew = tmpIndex;
            }

            // Trace with A,B,C,D and positions 3 and 1: remove D gives A,B,C; insert B at 3 gives
            // A,B,C,B; remove at 1 gives A,C,B; insert D at 1 gives A,D,C,B, so B and D have
            // swapped.
            ItemSubtitleViewModel oldItem = _subtitleItems.ElementAt(idxOld);
            _subtitleItems.RemoveAt(idxOld);
            _subtitleItems.Insert(idxOld, _subtitleItems.ElementAt(idxNew));
            _subtitleItems.RemoveAt(idxNew);
            _subtitleItems.Insert(idxNew, oldItem);

            // The same four steps run on Job.JobSubtitles so it keeps the same order as the
            // view-model list.
            ProfileSubtitleAttributes oldProfItem = Job.JobSubtitles.ElementAt(idxOld);
            Job.JobSubtitles.RemoveAt(idxOld);
            Job.JobSubtitles.Insert(idxOld, Job.JobSubtitles.ElementAt(idxNew));

            Job.JobSubtitles.RemoveAt(idxNew);
            Job.JobSubtitles.Insert(idxNew, oldProfItem);
            int count;
            // Renumbers every item and copies combine indices into the job list, including the
            // values set above in merged mode.
            for (int i = count = _subtitleItems.Count; i-- > 0; )
            {
                _subtitleItems[i].SubtitleIndex = i;
                Job.JobSubtitles[i].CombineIndex = _subtitleItems[i].CombineIndex;
            }
            ReportPropertyChanged("SubtitlesItems");
            ReportPropertyChanged("SubtitleCount");
        }

        /// <summary>
        /// Drops the subtitle at position 0 from both lists when one exists; with an empty list
        /// nothing happens and no notice is raised.
        /// </summary>
        public void RemoveForcedSubtitle()
        {
            if (_subtitleItems.Count > 0)
            {
                _subtitleItems.RemoveAt(0);
                Job.JobSubtitles.RemoveAt(0);
                UpdateForcedPage();
            }
        }

        /// <summary>
        /// Adds delta to the first job subtitle's delay; at least one subtitle must exist. The
        /// notice makes bindings re-read ForcedSubtitleDelay from item 0.
        /// </summary>
        public void UpdateForcedSubtitle(int delta = 0)
        {
            Job.JobSubtitles[0].Delay += delta;
            ReportPropertyChanged("ForcedSubtitleDelay");
        }

        /// <summary>
        /// Returns null for any index at or past the end of the job list instead of throwing.
        /// </summary>
        public ProfileSubtitleAttributes GetSubtitleAttributes(int index)
        {
            if (index >= Job.JobSubtitles.Count)
            {
                return null;
            }
            return Job.JobSubtitles[index];
        }

        /// <summary>
        /// On the forced page the existing subtitle is removed first, so the page still holds
        /// exactly one afterwards.
        /// </summary>
        public void AddSubtitle(string subtitlePath)
        {
            if (IsForcedSubtitlePage)
                RemoveForcedSubtitle();

            int index = _subtitleItems.Count;
            // A placeholder entry is added to the job list first, so the view model built below
            // wraps the same object the job stores.
            Job.JobSubtitles.Add(new ProfileSubtitleAttributes(0, "", 0));
            Job.JobSubtitles[index].IsForceSubtitle = _isForcedSubtitlePage;
            
            // Defaults to 30 when no MediaInfoFile is known; formatting to three decimals and
            // parsing back rounds the rate, e.g. 29.97002997 becomes 29.970, and both steps use
            // the current culture so the round trip holds.
            double frameRate = 30.00;
            MediaInfoFile mediaInfo = MediaInfo as MediaInfoFile;
            if(mediaInfo != null)
                frameRate = double.Parse(mediaInfo.FrameRate.ToString("f3"));

            _subtitleItems.Add(new ItemSubtitleViewModel(Job.JobSubtitles[index], subtitlePath, frameRate, index, this, 0));
            // The combine index chosen by the new item is copied back into the job entry so both
            // sides agree.
            Job.JobSubtitles[index].CombineIndex = _subtitleItems[index].CombineIndex;
            if (IsForcedSubtitlePage)
                UpdateForcedPage();
            else
            {
                ReportPropertyChanged("SubtitlesItems");
                ReportPropertyChanged("SubtitleCount");
            }
        }

        /// <summary>
        /// One entry of the add-subtitle type list; subType 0 and 1 get a localized title, and any
        /// other value leaves the title null.
        /// </summary>
        public class SubType : System.ComponentModel.INotifyPropertyChanged
        {
            private int _id;
            private string _title;
            /// <summary>
            /// Raises PropertyChanged on every set, even when the value is unchanged.
            /// </summary>
            public int id
            {
                get
                {
                    return _id;
                }
                set
                {
                    _id = value;
                    if(PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("id"));
                }
            }
            public string title
            {
                get
                {
                    return _title;
                }
                set
                {
                    _title = value;
                    if(PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("title"));
                }
            }

            /// <summary>
            /// Public field; the constructor always overwrites the -1 default.
            /// </summary>
            public int internalSubType = -1;

            public SubType(int id, int subType)
            {
                _id = id;
                internalSubType = subType;
                if (subType == 0)
                    _title = StringLoader.Load("idsEmbededSubtitle");
                else if(subType == 1)
                    _title = StringLoader.Load("idsForcedSubtitle");
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        }
        #endregion

        public bool IsSourceInfoExpanded
        {
            get { return _isSourceInfoExpanded; }
            set
            {
                if (_isSourceInfoExpanded != value)
                {
                    _isSourceInfoExpanded = value;
                    ReportPropertyChanged("IsSourceInfoExpanded");
                }
            }
        }

        /// <summary>
        /// Returns "ListItem" followed by the job GUID, or the base text when no job is attached.
        /// </summary>
        public override string ToString()
        {
            if (Job == null)
                return base.ToString();
            return "ListItem" + Job.GUID;
        }

        /// <summary>
        /// Notifies on every set, with no check for an unchanged value; IsFitToTarget below behaves
        /// the same way.
        /// </summary>
        public bool IsManualSetQuality
        {
            get { return _isManualSetQuality; }
            set
            {
                _isManualSetQuality = value;
                ReportPropertyChanged("IsManualSetQuality");
            }
        }

        private bool _isFitToTarget = false;
        public bool IsFitToTarget
        {
            get { return _isFitToTarget; }
            set
            {
                _isFitToTarget = value;
                ReportPropertyChanged("IsFitToTarget");
            }
        }

        public IItem SelectedItem
        {
            get { return _selectedItem; }
            // Acts only when the selection actually changes; the encoder is prepared for the new
            // item before listeners are told.
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    if (Encoder != null) Encoder.InitEncoderForItem(value);
                    ReportPropertyChanged("SelectedItem");
                }
            }
        }

        private IMediaInfo _mediaInfo;
        /// <summary>
        /// Frame-rate fallbacks use it only when it is a MediaInfoFile; CodecsAcceptedByLicense
        /// also reads its audio channel count.
        /// </summary>
        public IMediaInfo MediaInfo
        {
            get { return _mediaInfo; }
            set
            {
                _mediaInfo = value;
                ReportPropertyChanged("MediaInfo");
            }
        }

        /// <summary>
        /// Reports 0 while the forced page is shown, since that page holds no embedded subtitles.
        /// </summary>
        public int EmbededSubtitlesCount
        {
            get
            {
                if (!_isForcedSubtitlePage)
                    return _subtitleItems.Count;
                return 0;
            }
        }

        private bool _isMediaImported;
        public bool IsMediaImported
        {
            get { return _isMediaImported; }
            set
            {
                _isMediaImported = value;
                ReportPropertyChanged("IsMediaImported");
            }
        }

        public bool IsEmbededSubtitleSuported
        {
            get
            {
                return _isEmbededSubtitleSuported;
            }
            set
            {
                // On a change the new flag is announced first and then the stream output modes are
                // re-synced against both flags.
                if (value != _isEmbededSubtitleSuported)
                {
                    _isEmbededSubtitleSuported = value;
                    ReportPropertyChanged("IsEmbededSubtitleSuported");
                    SyncSubtitleOutputModesToContainerSupport();
                }
            }
        }

        public bool IsExternalSubtitleExportSupported
        {
            get
            {
                return _isExternalSubtitleExportSupported;
            }
            set
            {
                // Same order as the embedded flag: store, notify, then re-sync output modes.
                if (value != _isExternalSubtitleExportSupported)
                {
                    _isExternalSubtitleExportSupported = value;
                    ReportPropertyChanged("IsExternalSubtitleExportSupported");
                    SyncSubtitleOutputModesToContainerSupport();
                }
            }
        }

        /// <summary>
        /// Reconciles the subtitle output modes with the container's embedded and
        /// external subtitle support.
        /// </summary>
        /// <remarks>
        /// <list type="bullet">
        ///   <item>
        ///     If embedded output is not supported but external export is, every
        ///     subtitle stream that supports a selectable output mode is switched
        ///     to external output mode (persisted in the job as well).
        ///   </item>
        ///   <item>
        ///     If external export is not supported, every subtitle stream and job
        ///     item is restored to the automatic output mode.
        ///   </item>
        /// </list>
        /// </remarks>
        public void SyncSubtitleOutputModesToContainerSupport()
        {
            // Reads the properties, so it sees values already stored by
            // ApplyContainerSubtitleSupport; when both kinds of support are present, neither
            // branch runs and every stream keeps its current mode.
            if (!IsEmbededSubtitleSuported && IsExternalSubtitleExportSupported)
            {
                ForceExternalSubtitleOutputModes();
            }
            else if (!IsExternalSubtitleExportSupported)
            {
                ResetExternalSubtitleOutputModes();
            }
        }

        /// <summary>
        /// Switches every subtitle stream that supports a selectable output mode
        /// over to external output mode.
        /// </summary>
        private void ForceExternalSubtitleOutputModes()
        {
            // Nothing is changed without a media source, and job items are then left as they are.
            if (MediaSource == null) return;

            foreach (PttItem mediaItem in MediaSource.MediaTitles(true))
            {
                var container = mediaItem as IStreamContainer;
                // Titles that are not stream containers have no subtitle streams to switch and are
                // skipped.
                if (container == null) continue;

                foreach (var subtitle in container.SubtitleStreams)
                {
                    if (subtitle != null && subtitle.IsSubtitleOutputModeSupported)
                    {
                        subtitle.SubtitleOutputMode = SubtitleOutputMode.ExtractToExternalFileAndMultiplex;

                        // Persist the preference on the job as well.
                        if (Job != null)
                        {
                            // The job entry is looked up by the stream's UniqueId and written only
                            // when it exists and differs; streams without a job entry change on
                            // the stream only.
                            var jobItem = Job.GetJobMediaSourceItem(subtitle.UniqueId);
                            if (jobItem != null &&
                                jobItem.SubtitleOutputMode != SubtitleOutputMode.ExtractToExternalFileAndMultiplex)
                            {
                                jobItem.SubtitleOutputMode = SubtitleOutputMode.ExtractToExternalFileAndMultiplex;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores every subtitle stream and job item to the automatic output mode.
        /// </summary>
        private void ResetExternalSubtitleOutputModes()
        {
            // Without a media source the job items are not reset either, because this return comes
            // first.
            if (MediaSource == null) return;

            foreach (PttItem mediaItem in MediaSource.MediaTitles(true))
            {
                var container = mediaItem as IStreamContainer;
                if (container == null) continue;

                foreach (var subtitle in container.SubtitleStreams)
                {
                    // Only streams not already on Auto are written.
                    if (subtitle != null && subtitle.SubtitleOutputMode != SubtitleOutputMode.Auto)
                    {
                        subtitle.SubtitleOutputMode = SubtitleOutputMode.Auto;
                    }
                }
            }

            if (Job == null) return;

            // Covers every media source item stored in the job, not only those under the current
            // titles.
            foreach (var jobItem in Job.AllJobMediaSourceItems)
            {
                if (jobItem != null && jobItem.SubtitleOutputMode != SubtitleOutputMode.Auto)
                {
                    jobItem.SubtitleOutputMode = SubtitleOutputMode.Auto;
                }
            }
        }

        /// <summary>
        /// Applies the embedded and external subtitle support derived from the
        /// selected output container to a job.
        /// </summary>
        public static void UpdateContainerSubtitleSupport(MediaContentJobVM job, ContainerFormats container)
        {
            // Static entry point that works out both capabilities for a container and applies them
            // to the given job in one step, so output modes are synced once with both new values.
            bool embeddedSupported = DeviceHelper.SupportsMkvOrMp4SubtitleFeatures(container);
            bool externalSupported = DeviceHelper.SupportsExternalSubtitleExport(container);

            job.ApplyContainerSubtitleSupport(embeddedSupported, externalSupported);
        }

        private void ApplyContainerSubtitleSupport(bool embeddedSupported, bool externalSupported)
        {
            // Compares and writes the fields directly, not the properties, so the two setters'
            // separate re-syncs do not run; a single sync follows once both flags hold their new
            // values, instead of one run that sees the new embedded flag beside the old external
            // one.
            bool embeddedChanged = _isEmbededSubtitleSuported != embeddedSupported;
            bool externalChanged = _isExternalSubtitleExportSupported != externalSupported;

            // When neither flag changes, nothing is announced and stream modes are left alone.
            if (!embeddedChanged && !externalChanged)
                return;

            _isEmbededSubtitleSuported = embeddedSupported;
            _isExternalSubtitleExportSupported = externalSupported;
            ReportPropertyChanged("IsEmbededSubtitleSuported");
            ReportPropertyChanged("IsExternalSubtitleExportSupported");
            SyncSubtitleOutputModesToContainerSupport();
        }

        /// <summary>
        /// Determines whether an enabled subtitle stream counts against the
        /// container's subtitle stream limit: it either has no selectable output
        /// mode or uses the automatic one.
        /// </summary>
        private static bool CountsAsEmbeddedSubtitleStream(ISubtitleStream subtitle)
        {
            // Null and disabled streams never count; streams in any non-Auto mode are left out, so
            // streams switched to external output do not use up the container's limit in
            // IsSelectionOK.
            if (subtitle == null || !subtitle.Enabled)
                return false;

            if (!subtitle.IsSubtitleOutputModeSupported)
                return true;

            return subtitle.SubtitleOutputMode == SubtitleOutputMode.Auto;
        }

        public bool IsEncoderSupportEmbededSubtitle
        {
            get
            {
                // False when there is no encoder, and also when the container check throws, since
                // the exception is swallowed.
                bool res = false;
                
                try
                {
                    if (Encoder != null)
                    {
                        res = DeviceHelper.SupportsMkvOrMp4SubtitleFeatures(Encoder.ContainerID);
                    }
                }
                catch
                { 
                }

                return res;
            }
        }

        public virtual EncoderContainer Encoder
        {
            get { return _encoder; }
            set
            {
                // Order: store the encoder, create the two subtitle types once, derive both
                // subtitle flags from the container, then switch to the forced page when embedding
                // is unsupported. Setting null only raises the Encoder notice and leaves every
                // flag as it was.
                _encoder = value;
                if (Encoder != null)
                {
                    bool bEmbed = DeviceHelper.SupportsMkvOrMp4SubtitleFeatures(Encoder.ContainerID);
                    bool bForcedPage = IsForcedSubtitlePage;

                    if (_addsubtitleType.Count == 0)
                    {
                        _addsubtitleType.Add(new SubType(0, 0));
                        _addsubtitleType.Add(new SubType(1, 1));
                        ReportPropertyChanged("AddSubtitleType");
                    }

                    // derive both subtitle flags from the selected output container
                    UpdateContainerSubtitleSupport(this, Encoder.ContainerID);

                    // Goes through the IsForcedSubtitlePage setter, so with more than one subtitle
                    // the user is asked, and declining keeps the embedded page.
                    if (!bEmbed && !IsForcedSubtitlePage)
                        IsForcedSubtitlePage = true;
                }
                ReportPropertyChanged("Encoder");
            }
        }

        public long VideoBitRate
        {
            get
            {
                // Zero when there is no encoder, no default encoder, or the bitrate property is
                // not supported.
                return (Encoder != null && Encoder.Default != null && Encoder.Default.Video.Bitrate.IsSupported)
                    ? Encoder.Default.Video.Bitrate.Value
                    : 0;
            }
        }

        public IMediaSource MediaSource
        {
            get
            {
                return _mediaSource;
            }
            set
            {
                // The notice is raised before subtitle toggling is recomputed; a null source skips
                // that step, which walks the source's descendants.
                _mediaSource = value;
                ReportPropertyChanged("MediaSource");
                if (value != null)
                    EnableDisableSubtitles();
            }
        }

        protected bool IsSplittingEnabled
        {
            // True only when a split size above 0 is set, the container is MP4 and the video
            // format is one of the two listed encodings.
            get { return CurrentBaseProfileInfo != null &&
                CurrentBaseProfileInfo.OutputSplitSizeID.NumValue > 0 &&
                CurrentBaseProfileInfo.ContainerID.ID == ContainerFormats.MP4 && 
                (CurrentBaseProfileInfo.VideoFormatID.ID == VideoEncoding.XvidAVC ||
                CurrentBaseProfileInfo.VideoFormatID.ID == VideoEncoding.QuickTime); }
        }

        public Resolution DesiredResolution
        {
            get
            {
                // A same-as-source profile takes the default encoder's video size, so Encoder must
                // exist in that case.
                if (CurrentBaseProfileInfo.ResolutionID.ID == CommonContracts.Encoding.Resolution.SameAsSource)
                {
                    return new Resolution(Encoder.Default.Video.Width.Value, Encoder.Default.Video.Height.Value);
                }

                // Other resolutions pack width and height into one number as width * 10000 +
                // height; 19201080 gives 1920 and 1080.
                return new Resolution(CurrentBaseProfileInfo.ResolutionID.NumValue / 10000,
                    CurrentBaseProfileInfo.ResolutionID.NumValue % 10000);
            }
        }

        public string EstimatedResolution
        {
            get
            {
                // Stays the localized "not available" text unless both a profile and an encoder
                // exist.
                string ret = StringLoader.Load(StringLoader.Key.idsNotAvailable);
                if (CurrentBaseProfileInfo != null && Encoder != null)
                {
                    // When the profile's resolved size differs from the desired size, the
                    // corrected label shows the profile's X and Y, e.g. desired 1920 x 1080
                    // against a profile at 1280 x 720 shows the corrected text with 1280 x 720.
                    if (DesiredResolution.Horizontal != CurrentBaseProfileInfo.ResolutionX ||
                        DesiredResolution.Vertical != CurrentBaseProfileInfo.ResolutionY)
                    {
                        ret = string.Format("{0} {1} x {2}", StringLoader.Load(StringLoader.Key.idsCorrectedResolutionForCurrentMedia),
                            CurrentBaseProfileInfo.ResolutionX, CurrentBaseProfileInfo.ResolutionY);
                    }
                    else if (CurrentBaseProfileInfo.ResolutionID.ID == CommonContracts.Encoding.Resolution.SameAsSource
                        && CurrentBaseProfileInfo.ResolutionX == 0 && CurrentBaseProfileInfo.ResolutionY == 0)
                    {
                        ret = Extensions.GetLocalizedDescription(CommonContracts.Encoding.Resolution.SameAsSource);
                    }
                    else
                    {
                        ret = DesiredResolution.ToString();
                    }

                    // Chapter-split DVD titles never get the cropped tag; MediaSource must be set
                    // whenever an encoder exists, since it is read here without a check.
                    bool isDvdChapter = (MediaSource.MainTitle is PttDvdTitle && MediaSource.MainTitle.IsSpliteByChapter);

                    // When crop is defined, the resolution is reported after it's applied
                    if (MediaSource.MainTitle == null || MediaSource.MainTitle.Crop == null || MediaSource.MainTitle.Crop.IsEmpty || isDvdChapter)
                        return ret;
                    else
                        return string.Format("{0} [{1}]", ret, StringLoader.Load(StringLoader.Key.idsCropped));
                }
                return ret;
            }
        }

        public RecodeDevice CurrentDevice
        {
            // Reads and writes go straight through to the job.
            get { return Job.Device; }
            set
            {
                Job.Device = value;
                ReportPropertyChanged("CurrentDevice");
            }
        }

        public virtual RecodeBaseProfile CurrentBaseProfileInfo
        {
            get 
            {
                return Job.BaseProfile;
            }
            set
            {
                // sometimes we are called with null to simply refresh the profile and thus refresh the encoder
                if (value != null)
                {
                    // The new profile is copied into the job's existing profile object rather than
                    // replacing it, so the master profile is then looked up again from that copy
                    // and the profile-change handling runs before the notices below.
                    Job.BaseProfile.CopyFrom(value, true, true);
                    CurrentMasterProfileInfo = RecodeJobManager.GetMasterProfile(Job.BaseProfile);
                    OnCurrentProfileHasChanged();
                }
                ReportPropertyChanged("CurrentBaseProfileInfo");
                ReportPropertyChanged("CurrentBaseProfileName");
                ReportPropertyChanged("JobDescription");
                ReportPropertyChanged("OutputIsDVD");
                ReportPropertyChanged("JobExtension");
                ReportPropertyChanged("IsSupportSmartEncodingProfile");
                ReportPropertyChanged("CurrentProfileFramerate");
            }
        }

        public string CurrentBaseProfileName
        {
            get 
            {
                // IsAvailable is worked out in the constructor by looking the profile GUID up in
                // the job manager's list.
                if (!CurrentBaseProfileInfo.IsAvailable)
                    return StringLoader.Load(StringLoader.Key.idsUnavailable);
                return CurrentBaseProfileInfo.ProfileName;
            }
        }

        public string CurrentProfileFramerate
        {
            get 
            {
                double framerate = 30.0;
                string strFrameRate = "";
                // FrameRateID holds thousandths of a frame: 29970 * 0.001 gives 29.970, shown as
                // "29.970". When that is missing or 0, or the profile is unavailable, the source
                // rate or 30 is used.
                if (CurrentBaseProfileInfo.IsAvailable && CurrentBaseProfileInfo.FrameRateID.NumValue > 0)
                {
                    framerate = CurrentBaseProfileInfo.FrameRateID.NumValue * 0.001;
                    strFrameRate = framerate.ToString("f3");
                }

                if (strFrameRate.Length == 0)
                {
                    MediaInfoFile mediaInfo = MediaInfo as MediaInfoFile;
                    if(mediaInfo != null)
                        framerate = double.Parse(mediaInfo.FrameRate.ToString("f3"));
                    strFrameRate = framerate.ToString("f3");
                }

                // Every read also pushes the resulting string into each subtitle item, so bindings
                // that read this property keep the items' host rate current.
                foreach (var jsa in _subtitleItems)
                {
                    jsa.HostProfileFramerate = strFrameRate;
                }
                return strFrameRate; 
            }
        }

        private RecodeBaseProfile _currentMasterProfileInfo;
        /// <summary>
        /// Set in the constructor and whenever a new base profile is copied in; VideoBitRateModes
        /// reads it as the master side of its presenter.
        /// </summary>
        public virtual RecodeBaseProfile CurrentMasterProfileInfo
        {
            get
            {
                return _currentMasterProfileInfo;
            }
            protected set
            {
                _currentMasterProfileInfo = value;
                ReportPropertyChanged("CurrentMasterProfileInfo");
            }
        }

        public virtual bool HasCustomVideoQuality
        {
            get
            {
                if (CurrentBaseProfileInfo == null)
                    return false;
                return CurrentBaseProfileInfo.HasCustomVideoQuality;
            }
            set
            {
                // Acts only on a real change; either way the output size type is set to custom
                // compression quality, and then the current job list view model, if any, refreshes
                // its job view models.
                if (value != HasCustomVideoQuality)
                {
                    CurrentBaseProfileInfo.HasCustomVideoQuality = value;
                    CurrentBaseProfileInfo.OutputSizeTypeID.ID = OutputSizeTypes.CustomCompressionQuality;
                    ReportPropertyChanged("HasCustomVideoQuality");

                    // get all visible videojoblistviewmodels
                    JobListVMBase vm = Ellemex.Recode.Helper.Locator.Instance.MasterVM.CurrentViewModel as JobListVMBase;
                    if (vm != null)
                        vm.UpdateJobViewModels(true);
                }
            }
        }

        public bool IsSupportSmartEncodingProfile
        {
            get
            {
                // True only for profiles whose device GUID equals the selector's smart-encode
                // GUID.
                return CurrentBaseProfileInfo != null && CurrentBaseProfileInfo.DeviceGUID == RecodeDeviceSelector.SupportSmartEncodeGUID;
            }
        }

        public double CurrentVideoQuality
        {
            get 
            {
                if (CurrentBaseProfileInfo != null)
                    return CurrentBaseProfileInfo.VideoQuality;
                return 0;
            }
            // Needs a non-null profile; on a real change the notice is raised and then the
            // OnQualityChanged hook runs.
            set
            {
                if (CurrentBaseProfileInfo.VideoQuality != value)
                {
                    CurrentBaseProfileInfo.VideoQuality = value;
                    ReportPropertyChanged("CurrentVideoQuality");
                    OnQualityChanged();
                }
            }
        }

        public double CurrentVBRVideoQuality
        {
            get
            {
                if (CurrentBaseProfileInfo != null)
                    return CurrentBaseProfileInfo.VBRVideoQuality;
                return 0;
            }
            // Same pattern as CurrentVideoQuality, for the VBR quality value.
            set
            {
                if (CurrentBaseProfileInfo.VBRVideoQuality != value)
                {
                    CurrentBaseProfileInfo.VBRVideoQuality = value;
                    ReportPropertyChanged("CurrentVBRVideoQuality");
                    OnQualityChanged();
                }
            }
        }

        public bool IsAudioOnlyProfile
        {
            get
            {
                // A profile counts as audio-only when it has a GUID and its video format is
                // Undefined; a profile with an empty GUID never counts.
                return CurrentBaseProfileInfo != null &&
                    !string.IsNullOrEmpty(CurrentBaseProfileInfo.GUID) &&
                    CurrentBaseProfileInfo.VideoFormatID.ID == VideoEncoding.Undefined;
            }
        }

        public virtual bool IsEditAvailable
        {
            get
            {
                // Any license state other than Error, including Advertisement, allows editing,
                // unless the output is DVD.
                return !OutputIsDVD && RecodeLimitationState.Error != LicenseHelper.CheckLimitationState(
                    LicenseLimitationId.Recode_Difference_Denoise_Deinterlace, true);
            }
        }

        public bool IsEditAdvertised
        {
            get
            {
                return LicenseHelper.CheckLimitationState(
                    LicenseLimitationId.Recode_Difference_Denoise_Deinterlace, true) ==
                    RecodeLimitationState.Advertisement;
            }
        }

        public bool IsAIEnhanceAvailable
        {
            get
            {
                // Always false in this class.
                return false;
            }
        }

        protected override void OnCurrentProfileHasChanged()
        {
            // The cached bitrate-mode presenter is dropped so the next read builds it from the new
            // profile. Subtitle toggling is recomputed before the encoder, which is rebuilt only
            // when a media source exists.
            _videoBitRateModes = null;
            ReportPropertyChanged("VideoBitRateModes");
            ReportPropertyChanged("IsAudioOnlyProfile");
            ReportPropertyChanged("IsEditAvailable");
            EnableDisableSubtitles();
            if (MediaSource != null)
                UpdateEncoder(CurrentBaseProfileInfo);
            base.OnCurrentProfileHasChanged();
        }

        /// <summary>
        /// Empty hook called after either quality value changes.
        /// </summary>
        protected virtual void OnQualityChanged()
        {
        }

        public virtual void OnVideoEdited()
        {
            // Only re-estimates the output size; needs both a media source and an encoder.
            if (MediaSource != null && Encoder != null)
            {
                MediaSource.UpdateEstimatedSize();
            }
        }

        /// <summary>
        /// Built lazily on first read once an encoder exists; cleared whenever the profile or
        /// encoder changes.
        /// </summary>
        private ListPropertyPresenter<BitrateMode> _videoBitRateModes = null;
        public ListPropertyPresenter<BitrateMode> VideoBitRateModes
        {
            get
            {
                try
                {
                    if (_videoBitRateModes == null && Encoder != null)
                    {
                        // The change callback only opens and closes a NestedUpdater on this view
                        // model.
                        _videoBitRateModes = ListPropertyPresenter<BitrateMode>.Create(CurrentMasterProfileInfo.VideoBitRateModeID, CurrentBaseProfileInfo.VideoBitRateModeID, Encoder.Default.Video.BitrateMode, (p) =>
                        {
                            using (var upd = new NestedUpdater(this))
                            {
                            }
                        });

                    }
                    return _videoBitRateModes;
                }
                catch (Exception )
                {
                    // Any failure while building returns null and leaves the cache empty, so the
                    // next read tries again.
                    return null;
                }
            }
        }

        public bool IsPlaybackButtonShown
        {
            get
            {
                // The preview button shows unless the preview license state is Error.
                return RecodeLimitationState.Error !=
                      LicenseHelper.CheckLimitationState(
                     LicenseLimitationId.Recode_Part_JobPreview,true);
            }
        }

        public string JobDescription
        {
            get
            {
                // Uses the target file name, or the job title when the path has no file name, then
                // appends " - " and the profile name, e.g. "movie.mp4 - " followed by the name.
                string titleOrFile = System.IO.Path.GetFileName(Job.TargetPath);
                if (string.IsNullOrEmpty(titleOrFile))
                    titleOrFile = Job.Title;
                if(CurrentBaseProfileInfo != null)
                    return titleOrFile + " - " + CurrentBaseProfileName;
                return titleOrFile;
            }
        }

        public bool OutputIsDVD
        {
            get
            {
                return CurrentBaseProfileInfo != null && CurrentBaseProfileInfo.VideoFormatID.ID == VideoEncoding.DVD;
            }
        }

       

        /// <summary>
        /// The commands below end up here; this overload does nothing in this class, and the
        /// two-argument overload carries out the actual switch.
        /// </summary>
        protected virtual void PreviewOrEditVideo(bool edit)
        {
        }

        /// <summary>
        /// Sets the player's source, makes this the current job view model, selects the requested
        /// view and sets edit mode last; without a media source or player nothing happens.
        /// </summary>
        protected void PreviewOrEditVideo(string mode, bool edit)
        {
            MasterPlaybackVM player = PlaybackVM;
            if (MediaSource == null || player == null) 
                return;

            if (edit == true)
            {
                // In edit mode the guide steps back to a parent entry whose constant depends on
                // the root level and on whether the profile is audio-only; the four combinations
                // each pass a different constant.
                if (Recode.Helper.Locator.Instance.MasterVM.liveGuide.GetLevelValue(OperationLevel.OperationLevelRoot) == 3)
                {
                    if (IsAudioOnlyProfile == true)
                    {
                        Recode.Helper.Locator.Instance.MasterVM.liveGuide.SelectBack(OperationLevel.OperationLevelParent, 8);
                    }
                    else
                    {
                        Recode.Helper.Locator.Instance.MasterVM.liveGuide.SelectBack(OperationLevel.OperationLevelParent, 7);
                    }
                }
                else if (IsAudioOnlyProfile == true)
                {
                    Recode.Helper.Locator.Instance.MasterVM.liveGuide.SelectBack(OperationLevel.OperationLevelParent, 6);
                }
                else
                {
                    Recode.Helper.Locator.Instance.MasterVM.liveGuide.SelectBack(OperationLevel.OperationLevelParent, 5);
                }
            }

            player.MediaSource = MediaSource;
            Helper.Locator.Instance.MasterVM.CurrentJobViewModel = this;
            Helper.Locator.Instance.MasterVM.TrySelectView(mode);
            player.IsEditMode = edit;
        }
        private void StartPreviewOrEditVideo(bool edit)
        {
            // Since && binds tighter than ||, the test means: preview not allowed, or (edit
            // requested and editing not allowed); a refusal only logs a warning.
            if (EncoderLicenseHandling.CheckLimitationID(
                LicenseLimitationId.Recode_Part_JobPreview, true) != RecodeLimitationState.Allowed ||
                edit && EncoderLicenseHandling.CheckLimitationID(
                LicenseLimitationId.Recode_Difference_Denoise_Deinterlace, true) != RecodeLimitationState.Allowed)
            {
                Framework.Toolkit.Logger.Warn("Preview/Edit not allowed by license");
                return;
            }
            PreviewOrEditVideo(edit);
        }

        /// <summary>
        /// Created on first read and reused; both preview and edit go through the license check in
        /// StartPreviewOrEditVideo.
        /// </summary>
        protected RelayCommand _editVideoCommand;
        public ICommand EditVideoCommand
        {
            get
            {
                if (_editVideoCommand == null)
                    _editVideoCommand = new RelayCommand((a) =>
                    {
                        StartPreviewOrEditVideo(true);
                    });
                return _editVideoCommand;
            }
        }

        protected RelayCommand _previewVideoCommand;
        public ICommand PreviewVideoCommand
        {
            get
            {
                if (_previewVideoCommand == null)
                    _previewVideoCommand = new RelayCommand((a) =>
                    {
                        StartPreviewOrEditVideo(false);
                    });
                return _previewVideoCommand;
            }
        }

        /// <summary>
        /// Created on first read and reused; runs Remove.
        /// </summary>
        private RelayCommand _removeJobCommand;
        public ICommand RemoveJobCommand
        {
            get
            {
                if (_removeJobCommand == null)
                    _removeJobCommand = new RelayCommand((a) =>
                    {
                        Remove();
                    });
                return _removeJobCommand;
            }
        }

        private void Remove()
        {
            // Detaches this job from its parent's embedded jobs and sets the parent's list to null
            // once it becomes empty.
            if (this.ParentJob != null && this.ParentJob.EmbeddedJobs != null)
            {
                this.ParentJob.EmbeddedJobs.Remove(this);
                if (this.ParentJob.EmbeddedJobs.Any() == false)
                    this.ParentJob.EmbeddedJobs = null;
            }
            this.EmbeddedJobs = null;
            // After the stack deletion the current job list re-evaluates its start button and,
            // later on the dispatcher, its total sizes.
            JobStack.DeleteStackItem(this, false, true);
            JobListVMBase vm = Ellemex.Recode.Helper.Locator.Instance.MasterVM.CurrentViewModel as JobListVMBase;
            if (vm != null)
            {
                vm.ReportPropertyChanged("IsStartJobsButtonEnabled");
            }
            UpdateTotalSizesCore(vm);
        }

        /// <summary>
        /// Created on first read and reused; shows the settings prompt.
        /// </summary>
        private RelayCommand _aiResolutionGuideCommand;
        public ICommand AIResolutionGuideCommand
        {
            get
            {
                if (_aiResolutionGuideCommand == null)
                    _aiResolutionGuideCommand = new RelayCommand((obj) =>
                    {
                        GuideToAIResolution();
                    });
                return _aiResolutionGuideCommand;
            }
        }

        private void GuideToAIResolution()
        {
            // Two buttons, Cancel and OK; only OK leads on to the profile editor.
            IList<CommonDialogButtonStructure> buttons = new System.Collections.Generic.List<CommonDialogButtonStructure>()
            {
                new CommonDialogButtonStructure() { Type = CommonDialogButtonType.Cancel, Content = StringLoader.Load(StringLoader.Key.idsNotNow), Margin = "12,0"
                },
                new CommonDialogButtonStructure() { Type = CommonDialogButtonType.OK, Content = StringLoader.Load(StringLoader.Key.idsGoToSettings)
                }
            };
            CommonDlg dialog = new CommonDlg(new CommonDialogStructure()
            {
                MainInfo = string.Empty,
                Title = "Ellemex Recode",
                Buttons = buttons
            });
            dialog.ShowDialog();

            if (dialog.Result.PressedButton == CommonDialogButtonType.OK)
            {
                // The null-conditional calls do nothing when the video job list or its edit
                // command is missing.
                Recode.Helper.Locator.Instance.TranscodeVideoJobListVM?.EditProfileCommand?.Execute(null);
            }
        }

        private void UpdateTotalSizesCore(JobListVMBase jobListVM)
        {
            // Runs later on the dispatcher; the type of the passed list picks which list's totals
            // to refresh, and a null list refreshes none.
            this.Dispatcher.BeginInvokeAccessAction(() =>
            {
                if (jobListVM is TranscodeAudioJobListVM)
                {
                    Locator.Instance.TranscodeAudioJobListVM.UpdateTotalSizes();
                }
                else if (jobListVM is TranscodeVideoJobListVM)
                {
                    Locator.Instance.TranscodeVideoJobListVM.UpdateTotalSizes();
                }
            });
        }

        /// <summary>
        /// Returns false with a message when the profile needs audio but no audio stream is
        /// enabled, or needs video but no enabled video stream has an enabled parent. After that,
        /// for non-DVD output, each title is checked against its encoder's audio and subtitle
        /// stream limits.
        /// </summary>
        public bool IsSelectionOK()
        {
            if (IsAudioOnlyProfile)
            {
                if (!MediaSource.MediaTitles(true).SelectMany((mt) => mt.Descendants().Where((a) => a is IAudioStream && a.Enabled).Select((a) => new { title = mt, a = a })).Select((a) => a.a as IAudioStream).Any())
                {
                    RecodeMessageBox.Show(string.Format(StringLoader.Load(StringLoader.Key.idsMissingAudioTracks), this.Name),
                        StringLoader.Load(StringLoader.Key.idsAudioSettings));
                    return false;
                }
            }
            else
            {
                if (!MediaSource.MediaTitles(true).SelectMany((mt) => mt.Descendants().Where((a) => a is IVideoStream && a.Enabled && a.Parent.Enabled).Select((a) => new { title = mt, a = a })).Select((a) => a.a as IVideoStream).Any())
                {
                    RecodeMessageBox.Show(string.Format(StringLoader.Load(StringLoader.Key.idsMissingVideoTracks), this.Name),
                        StringLoader.Load(StringLoader.Key.idsVideoSettings));
                    return false;
                }
            }

            // Set once the user accepts the trim dialog, so later titles over their limits are
            // trimmed without asking again.
            bool bTooManyStreamsMsgRejected = false;

            if (!OutputIsDVD)
            {
                foreach(var title in MediaSource.MediaTitles(true))
                {
                    IEncoder encoder = Encoder[title];
                    if (encoder != null)
                    {
                        int maxSubtitleStreamCount = 0;
                        bool bTooManySubtitleStreams = false;
                        // Subtitle limits apply only to video profiles. The count adds source
                        // streams that count as embedded to the added subtitles, which count only
                        // on the embedded page; 2 source streams plus 3 added gives 5, over a
                        // limit of 4.
                        if (CurrentBaseProfileInfo.VideoFormatID.ID != VideoEncoding.Undefined)
                        {
                            IEnumerable<ISubtitleStream> subtitleStreams = title.Descendants().OfType<ISubtitleStream>()
                                .Where(CountsAsEmbeddedSubtitleStream);
                            int subCount = subtitleStreams.Count() + (IsForcedSubtitlePage ? 0 : _subtitleItems.Count);
                            maxSubtitleStreamCount = encoder.Video.MaxSubtitleStreamsSupported;
                            bTooManySubtitleStreams = subCount > maxSubtitleStreamCount;
                        }

                        // One specific device GUID caps audio streams at 1; every other profile
                        // uses the encoder's limit.
                        int maxAudioStreamCount = CurrentBaseProfileInfo.DeviceGUID == "E570881B-DDF2-421F-A546-2D6BEFB9489E" ? 1 : encoder.MaxAudioStreamsSupported;
                        bool bTooManyAudioStreams = title.SelectedAudioTracks() > maxAudioStreamCount;

                        if (bTooManyAudioStreams || bTooManySubtitleStreams)
                        {
                            string strStreamsMsg = string.Empty;
                            string strMessageBoxCaption = string.Empty;

                            if (bTooManyAudioStreams && bTooManySubtitleStreams)
                            {
                                // When the container allows no subtitle streams at all, the
                                // message variant without a subtitle count is used.
                                strStreamsMsg = maxSubtitleStreamCount > 0 
                                    ? string.Format(StringLoader.Load(StringLoader.Key.idsDlgMessageTooManyAudioSubStreams), maxAudioStreamCount, maxSubtitleStreamCount)
                                    : string.Format(StringLoader.Load(StringLoader.Key.idsDlgMessageTooManyAudioStreamsNoSubtitles), maxAudioStreamCount);
                                strMessageBoxCaption = StringLoader.Load(StringLoader.Key.idsDlgCaptionTooManyAudioSubStreams);
                            }
                            else if (bTooManyAudioStreams)
                            {
                                strStreamsMsg = string.Format(StringLoader.Load(StringLoader.Key.idsDlgMessageTooManyAudioStreams), maxAudioStreamCount);
                                strMessageBoxCaption = string.Format(StringLoader.Load(StringLoader.Key.idsDlgCaptionTooManyAudioStreams), maxAudioStreamCount);
                            }
                            else
                            {
                                strStreamsMsg = string.Format(StringLoader.Load(StringLoader.Key.idsDlgMessageTooManySubStreams), maxSubtitleStreamCount);
                                strMessageBoxCaption = string.Format(StringLoader.Load(StringLoader.Key.idsDlgCaptionTooManySubStreams), maxSubtitleStreamCount);
                            }

                            string strMessageBoxText = Name + ":" + "\n\n" + strStreamsMsg;
                            strMessageBoxText += "\n\n" + StringLoader.Load(StringLoader.Key.idsDlgMessageTooManyStreamsAutocorrect);

                            // The checkbox state is written back into the quiet-remove option
                            // through ref; a cancel makes the whole check fail.
                            if (bTooManyStreamsMsgRejected || RecodeMessageBox.ShowOkCancelWithCheckbox(strMessageBoxText, strMessageBoxCaption, ref Recode.Helper.Locator.Options.Warnings.QuietRemoveExtraStreams))
                            {
                                bTooManyStreamsMsgRejected = true;
                                if (bTooManyAudioStreams)
                                {
                                    // Trims the title's audio streams down to the allowed number.
                                    DvdHelper.RemoveAudiostreamsAutomatically(title, maxAudioStreamCount);

                                }

                                // remove subtitles 
                                if (bTooManySubtitleStreams)
                                {
                                    int subCount = _subtitleItems.Count;
                                    
                                    bool bRemovableSubCorrection = DeviceHelper.SupportsMkvOrMp4SubtitleFeatures(Encoder.ContainerID);
                                    
                                    // Source subtitle streams are cut to what the limit leaves
                                    // after the added subtitles, never below 0: a limit of 4 with
                                    // 3 added keeps 1, with 6 added keeps 0.
                                    DvdHelper.RemoveSubtitlesAutomatically(title, Math.Max(0, maxSubtitleStreamCount - subCount), bRemovableSubCorrection);
                                    
                                    // More than 8 added subtitles still fails the check after
                                    // trimming.
                                    if (subCount > 8)
                                    {
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        public bool ExceedsTargetSize
        {
            get
            {
                // Audio-only profiles never exceed, and the check applies only in smart
                // fit-to-target mode.
                if (IsAudioOnlyProfile)
                    return false;
                if (CurrentBaseProfileInfo != null && CurrentBaseProfileInfo.OutputSizeTypeID.ID == OutputSizeTypes.SmartFitToTargetSize)
                {
                    // The target is in megabytes; tolerance is the larger of 1 MiB and 5 %. For
                    // 700: 734003200 bytes plus 36700160 tolerance, so an estimate above 770703360
                    // exceeds.
                    long targetSize = CurrentBaseProfileInfo.OutputFitToTargetSizeID.NumValue * 1024 * 1024;
                    long estimatedSize = MediaSource.CompressedSize;
                    int tolerance = (int)Math.Max(1048576, targetSize * 5L / 100);
                    return estimatedSize > targetSize + tolerance;
                }
                return false;
            }
        }

        public RecodeCanStart CheckTargetSize()
        {
            // Custom compression quality skips the size check; otherwise an oversized estimate
            // shows a message and cancels.
            if (CurrentBaseProfileInfo.OutputSizeTypeID.ID != OutputSizeTypes.CustomCompressionQuality && ExceedsTargetSize)
            {
                RecodeMessageBox.Show(
                    StringLoader.Load(StringLoader.Key.idsDlgMessageTargetSizeExceeded1) +
                    "\n" +
                    StringLoader.Load(StringLoader.Key.idsDlgMessageTargetSizeExceeded2),
                    StringLoader.Load(StringLoader.Key.idsDlgCaptionTargetSizeExceeded));
                return RecodeCanStart.Cancel;
            }

            return RecodeCanStart.Yes;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: base checks, stream selection (which
        /// can trim streams), encoder presence, then MP3 length.
        /// </summary>
        public override RecodeCanStart CanStart()
        {
            RecodeCanStart ret = base.CanStart();
            if (ret != RecodeCanStart.Yes)
                return ret;

            if (!IsSelectionOK())
                return RecodeCanStart.Cancel;

            if (Encoder == null)
            {
                RecodeMessageBox.Show("Encoder object was not created!", "Error");
                return RecodeCanStart.Cancel;
            }

            if (CurrentBaseProfileInfo.Audio.AudioFormatID.ID == AudioEncoding.Mp3)
            {
                // MP3 output is refused when any enabled audio stream lasts longer than 2700000 ms
                // (45 minutes) after its parent item's trim is applied.
                if (MediaSource.Descendants().Where((i) => i is IAudioStream && i.Enabled).Select((i) => new { i = i, audio = i as IAudioStream })
                    .Select((a) => new { audio = a, duration = ((IMediaItem)a.i.Parent).Trim.GetTrimmedDuration(a.audio.Duration) })
                    .Any((p) => p.duration.TotalMilliseconds > 2700000))
                {
                    RecodeMessageBox.ShowLocalized(StringLoader.Key.idsDlgMessageMp3HdFileLimit, StringLoader.Key.idsDlgCaptionMp3HdFileLimit);
                    return RecodeCanStart.Cancel;
                }
            }
            return RecodeCanStart.Yes;
        }

        public virtual string CurrentTargetPath
        {
            get
            {
                // The stored path is made valid on every read; the raw job value is left as it
                // was.
                return DefaultPaths.MakePathValid(Job.TargetPath);
            }
            set
            {
                // A value without a file name (an empty string or one ending in a separator) gets
                // the current output file name appended, or the title when that is empty;
                // "C:\out\" with name "movie.mp4" becomes "C:\out\movie.mp4".
                if (string.IsNullOrEmpty(System.IO.Path.GetFileName(value)))
                {
                    value = System.IO.Path.Combine(value, string.IsNullOrEmpty(OutputFileName) ? Title : OutputFileName);
                }
                Job.TargetPath = value;
                ReportPropertyChanged("OutputFileName");
                ReportPropertyChanged("CurrentTargetPath");
                ReportPropertyChanged("JobDescription");
            }
        }

        public string OutputFileName
        {
            get
            {
                return System.IO.Path.GetFileName(CurrentTargetPath);
            }
            set
            {
                // Keeps the current directory and swaps in the new name through CurrentTargetPath,
                // so the same notices and empty-name fallback apply.
                string str = DefaultPaths.AddTrailingSlash(System.IO.Path.GetDirectoryName(CurrentTargetPath));
                CurrentTargetPath = System.IO.Path.Combine(str, value);
            }
        }

        /// <summary>
        /// Hook run after a cache restore and whenever UpdateReferenceCounter drops to zero.
        /// </summary>
        public virtual void UpdateState()
        {
            
        }

        protected virtual void LoadMediaSourceSelectionFromJob()
        {
            // Reads the stored stream selections from the job back into MediaSource;
            // SaveMediaSourceSelectionToJob writes them the other way.
            MediaSourceItemSerializer.Read(MediaSource, Job);
        }

        public virtual void SaveMediaSourceSelectionToJob()
        {
            MediaSourceItemSerializer.Write(MediaSource, Job);
        }

        public override void RestoreFromCache(bool reportPropertiesChange)
        {
            // The base restore runs first, then the source selections are reloaded, and only then
            // is state refreshed.
            base.RestoreFromCache(reportPropertiesChange);
            LoadMediaSourceSelectionFromJob();
            UpdateState();
        }

        /// <summary>
        /// Reapplies default audio attributes from the current profile to the given source and,
        /// when an encoder exists, pushes its profile to it; no encoder is created here.
        /// </summary>
        public void UpdateEncoder(IMediaSource mediaSource)
        {
            var curBaseProf = CurrentBaseProfileInfo;
            mediaSource.SetDefaultAudioAttributes(curBaseProf);
            if (Encoder != null)
                mediaSource.SetEncoderProfile(Encoder);
        }

        public virtual void UpdateEncoder(RecodeBaseProfile baseProfile)  // Mt#786997: Added virtual
        {
            // Synchronous dispatcher call, so the busy state is set on the UI thread before the
            // update work continues.
            Dispatcher.Invoke(() =>
            {
                UIHelper.Utils.SetBusyState();
            });
            if (baseProfile != null)
            {
                // Guide selection matches device and profile names as literal strings, ignoring
                // case; each number triple is passed to the guide as given. Names that match no
                // branch select nothing.
                if (Job != null && Recode.Helper.Locator.Instance.MasterVM.liveGuide != null)
                {
                    string profileName = Job.BaseProfile.ProfileName;
                    string deviceName = Job.Device.Name;
                    int lineIndex = 0;
                    string empty = String.Empty;
                    if (Job.MediaType == MediaSourceType.MusicCd)
                    {
                        if (String.Compare(deviceName, "Video for PC", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                //3_4_6
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 4, 6,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                            else
                            {
                                //3_3_1
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 3, 1,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                        }
                        if (String.Compare(deviceName, "Audio for PC", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            //3_4_0
                            Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 4, lineIndex,
                                lineIndex, 1, 1, profileName, empty);
                        }
                        if (String.Compare(deviceName, "Tablet", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                //3_4_7
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 4, 7,
                                    lineIndex, 1, 0, empty, empty);
                            }
                            else
                            {
                                //3_3_2
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 3, 2,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                        }
                        if (String.Compare(deviceName, "SmartPhone", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                //3_4_8
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 4, 8,
                                    lineIndex, 1, 0, empty, empty);
                            }
                            else
                            {
                                //3_3_3
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 3, 3,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                        }
                        if (String.Compare(deviceName, "Game console", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                //3_4_10
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 4, 10,
                                    lineIndex, 1, 0, empty, empty);
                            }
                            else
                            {
                                //3_3_4
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 3, 4,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                        }
                        if (String.Compare(deviceName, "Audio player", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                //3_4_9
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 4, 9,
                                    lineIndex, 1, 0, empty, empty);
                            }
                            else
                            {
                                //3_3_5
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 3, 5,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                        }
                    }
                    if (Job.MediaType == MediaSourceType.MusicCdTrack)
                    {
                        if (String.Compare(deviceName, "Audio for PC", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            //3_5_6
                            Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 5, 6,
                                lineIndex, 1, 0, profileName, empty);
                        }
                        if (String.Compare(deviceName, "Tablet", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            //3_5_7
                            Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 5, 7,
                                lineIndex, 1, 0, empty, empty);
                        }
                        if (String.Compare(deviceName, "SmartPhone", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            //3_5_8
                            Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 5, 8,
                                lineIndex, 1, 0, empty, empty);
                        }
                        if (String.Compare(deviceName, "Game console", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            //3_5_10
                            Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 5, 10,
                                lineIndex, 1, 0, empty, empty);
                        }
                        if (String.Compare(deviceName, "Audio player", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            //3_5_9
                            Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(3, 5, 9,
                                lineIndex, 1, 0, empty, empty);
                        }
                    }
                    // Video, picture and audio files share one set of device branches; because the
                    // checks are separate ifs on one device name, at most one device branch runs.
                    if (Job.MediaType == MediaSourceType.VideoFile || Job.MediaType == MediaSourceType.MultipleBitmapFiles
                        || Job.MediaType == MediaSourceType.BitmapFile || Job.MediaType == MediaSourceType.AudioFile)
                    {
                        if (String.Compare(deviceName, "Audio for PC", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                //2_7_0
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 7, lineIndex,
                                    lineIndex, 1, 0, empty, empty);
                            }
                            else
                            {
                                //2_7_0
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 7, lineIndex,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                        }
                        if (String.Compare(deviceName, "Video for PC", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                //2_7_4
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 7, 4,
                                    lineIndex, 1, 0, empty, empty);
                            }
                            else
                            {
                                //2_2_4
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 2, 4,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                        }
                        if (String.Compare(deviceName, "Tablet", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                //2_7_5
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 7, 5,
                                    lineIndex, 1, 0, empty, empty);
                            }
                            else
                            {
                                //2_2_5
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 2, 5,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                        }
                        if (String.Compare(deviceName, "SmartPhone", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                //2_7_6
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 7, 6,
                                    lineIndex, 1, 0, empty, empty);
                            }
                            else
                            {
                                //2_2_6
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 2, 6,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                        }
                        if (String.Compare(deviceName, "Game console", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                //2_7_7
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 7, 7,
                                    lineIndex, 1, 0, empty, empty);
                            }
                            else
                            {
                                //2_2_7
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 2, 7,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                        }
                        if (String.Compare(deviceName, "Audio player", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                //2_7_8
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 7, 8,
                                    lineIndex, 1, 0, empty, empty);
                            }
                            else
                            {
                                //2_2_8
                                Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 2, 8,
                                    lineIndex, 1, 0, profileName, empty);
                            }
                        }
                    }

                    // A video file with a profile named DVD selects by the profile's DVD target
                    // type; other target types select nothing.
                    if (Job.MediaType == MediaSourceType.VideoFile && String.Compare(profileName, "DVD", StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        TargetType target = Job.BaseProfile.TargetTypeID.ID;
                        if (target == TargetType.DvdVr)
                        {
                            //2_3_9
                            Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 3, 9,
                                    lineIndex, 1, 0, empty, empty);
                        }
                        else if (target == TargetType.DvdVideo)
                        {
                            //2_3_11
                            Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 3, 11,
                                    lineIndex, 1, 0, empty, empty);
                        }
                        else if (target == TargetType.DvdVideo_8cm)
                        {
                            //2_3_10
                            Recode.Helper.Locator.Instance.MasterVM.liveGuide.Select(2, 3, 10,
                                    lineIndex, 1, 0, empty, empty);
                        }
                    }
                }
                if (Encoder == null ||                                // Encoder has never been created
                    Encoder.ProfileGUID != baseProfile.GUID ||      // Encoder was created with different base profile
                    Encoder.ContainerID != baseProfile.ContainerID) // Encoder container has changed ***Update it***
                {
                    // new encoder
                    MediaSource.SetDefaultAudioAttributes(baseProfile, Encoder != null);
                    // Assigned through the property, so the setter also fills the subtitle types,
                    // updates both container flags and may switch to the forced page.
                    Encoder = EncoderContainer.CreateEncoderContainer(baseProfile, MediaSource);

                    // fix media source accordingly
                    if (Encoder != null)
                        MediaSource.SetEncoderProfile(Encoder);
                }

                // set encoder properties for all media titles
                if (Encoder != null)
                {
                    // Even if its an audio-onlyprofile we still call SetEncoderProperties for all Titles
                    // so that they get a encoder properties object
                    foreach (var uititle in MediaSource.MediaTitles(true))
                    {
                        // Titles without a PttEncoder or without a profile on it are left
                        // unconfigured.
                        PttEncoder pttEncoder = Encoder[uititle] as PttEncoder;
                        if (pttEncoder != null && pttEncoder.Profile != null)
                        {
                            // global profile has now been translated to custom profile
                            EncoderFactory.SetEncoderProperties(pttEncoder, baseProfile, uititle as IStreamContainer);
                        }
                    }

                    // Only set FitToTargetBitrate if its not an audio-only profile 
                    // (note: Container.EstimatedCompressedSize is only valid for video profiles)
                    if (baseProfile.VideoFormatID.ID != VideoEncoding.Undefined &&
                        (baseProfile.VideoBitRateModeID.ID != BitrateMode.VBR) &&
                        (baseProfile.OutputSizeTypeID.ID == OutputSizeTypes.SmartFitToTargetSize))
                    {
                        // The fit-to-target bitrate is set before the size estimate below, so the
                        // estimate reflects it.
                        EncoderFactory.SetFitToTargetBitrate(Encoder, baseProfile.OutputFitToTargetSizeID.NumValue, MediaSource);
                    }

                    MediaSource.UpdateEstimatedSize();
                    //setting default quality for cq mode
                    if (baseProfile.VideoFormatID.ID != VideoEncoding.Undefined && (baseProfile.OutputSizeTypeID.ID != OutputSizeTypes.CustomCompressionQuality))
                    {
                        if (baseProfile.VideoBitRateModeID.ID != BitrateMode.VBR)
                        {
                            // Quality is reset to 0.5 on every encoder update unless the profile
                            // uses custom compression quality; the VBR branch applies only when
                            // the default encoder supports a quality value. The property setters
                            // run OnQualityChanged only when the value really changes.
                            this.CurrentVideoQuality = 0.5;
                        }
                        else if (Encoder.Default.Video.Quality.IsSupported)
                        {
                            this.CurrentVBRVideoQuality = 0.5;
                        }
                    }

                    _videoBitRateModes = null;
                    ReportPropertyChanged("VideoBitRateModes");
                    ReportPropertyChanged("Encoder");
                    ReportPropertyChanged("VideoBitRate");
                    ReportPropertyChanged("MediaSource");

                    // keep subtitle capabilities in sync with the selected output container
                    UpdateContainerSubtitleSupport(this, Encoder.ContainerID);
                }
                else
                {
                    Framework.Toolkit.Logger.Error("No valid encoder set!");
                }
            }

            // Runs even when baseProfile is null, so target audio attributes are rebuilt on the UI
            // thread every time.
            Dispatcher.Invoke(new Action(() =>
            {
                RefreshTargetAudioAttributes();
            }));
        }

        public string Name
        {
            get
            {
                // Empty without a media source; the setter only writes when the source allows
                // renaming.
                if (MediaSource == null)
                    return "";
                return MediaSource.Name;
            }
            set
            {
                if (MediaSource.CanSetName)
                    MediaSource.Name = value;
            }
        }

        public string Title
        {
            get
            {
                // Reads and writes the job title, which JobDescription and the target-path
                // fallback also use.
                return Job.Title;
            }
            set
            {
                Job.Title = value;
                ReportPropertyChanged("Title");
            }
        }

        public bool CodecsAcceptedByLicense(bool showUpgradeDialog)
        {
            // Gathers the first audio encoding of every title's encoder; the video license is
            // checked first and a refusal ends the check.
            List<AudioEncoding> audioEncodings = new List<AudioEncoding>();
            if (Encoder != null)
            {
                foreach (PttItem mediaItem in MediaSource.MediaTitles(true))
                {
                    IEncoder encContainer = Encoder[mediaItem];
                    if (encContainer != null && encContainer.FirstAudio != null && encContainer.FirstAudio.Encoding != null)
                    {
                        audioEncodings.Add(encContainer.FirstAudio.Encoding.Value);
                    }
                }
            }

            if (EncoderLicenseHandling.GetVideoEncoderLicenseState(CurrentBaseProfileInfo.VideoFormatID.ID, showUpgradeDialog) != RecodeLimitationState.Allowed)
            {
                return false;
            }

            // Channels come from the profile, except that Dolby Digital dual with undefined
            // channels uses the source's channel count when MediaInfo is known.
            int chn = (int)CurrentBaseProfileInfo.Audio.AudioChannelID.ID;
            if (CurrentBaseProfileInfo.Audio.AudioFormatID.ID == AudioEncoding.DolbyDigitalAc3Dual && CurrentBaseProfileInfo.Audio.AudioChannelID.ID == AudioChannel.Undefined)
            {
                if (this.MediaInfo !=null)
                    chn = this.MediaInfo.AudioChannels;
            }

            // Every gathered encoding must be allowed; with none gathered, the profile's own audio
            // format is checked instead.
            if (audioEncodings != null && audioEncodings.Count > 0)
            {
                foreach (AudioEncoding enc in audioEncodings)
                {
                    if (EncoderLicenseHandling.GetAudioEncoderLicenseState((enc), chn, showUpgradeDialog) != RecodeLimitationState.Allowed)
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return EncoderLicenseHandling.GetAudioEncoderLicenseState(CurrentBaseProfileInfo.Audio.AudioFormatID.ID, chn, showUpgradeDialog) == RecodeLimitationState.Allowed;
            }
        }

        public string JobExtension
        {
            get
            {
                // Extension for the profile container, with the leading dot added here.
                return "." + DeviceHelper.Ext(CurrentBaseProfileInfo.ContainerID.ID);
            }
        }

        public int GetLargestCombineIndex()
        {
            // Starts at the subtitle count, so the result is never below it: combine indices 0, 1,
            // 5 give 5, and 0, 1, 2 with three items give 3.
            int mindex = SubtitleCount;
            foreach (ItemSubtitleViewModel subtitleItem in _subtitleItems)
            {
                mindex = Math.Max(subtitleItem.CombineIndex, mindex);
            }
            return mindex;
        }

        public void UpdateSubtitlesIndexSelection()
        {
            int maxCombineIndex = 0;
            int count = 0;
            // In merged mode the limit is the larger of every active job's largest combine index
            // and the total subtitle count across jobs; jobs with 2 and 3 items whose largest
            // values are 3 and 3 give max(3, 5) = 5.
            if (_isMerged)
            {
                EditableJobs editableJobs = JobStack.ActiveJobs;

                foreach (var item in editableJobs.Items)
                {
                    MediaContentJobVM job = item as MediaContentJobVM;
                    if (job != null)
                    {
                        maxCombineIndex = Math.Max(maxCombineIndex, job.GetLargestCombineIndex());
                        count += job.SubtitleCount;
                    }
                }
                maxCombineIndex = Math.Max(maxCombineIndex, count);

                //do the merged thing
                foreach (var item in editableJobs.Items)
                {
                    MediaContentJobVM job = item as MediaContentJobVM;
                    if (job != null)
                    {
                        // Every item of every active job is refreshed with the shared limit, not
                        // only this job's items.
                        foreach (ItemSubtitleViewModel subtitleItem in job.SubtitlesItems)
                        {
                            subtitleItem.InternalUpdateSubtitlesIndexSelection(maxCombineIndex, _isMerged);
                        }
                    }
                }
            }
            else
            {
                // Unmerged, each item's selection range is bounded by this job's own subtitle
                // count.
                maxCombineIndex = SubtitleCount;
                foreach (ItemSubtitleViewModel subtitleItem in SubtitlesItems)
                {
                    subtitleItem.InternalUpdateSubtitlesIndexSelection(maxCombineIndex, false);
                }
            }

            // Only this job's list is renumbered, and its combine indices are copied into the job
            // entries.
            count = _subtitleItems.Count;
            for (int i = count; i-- > 0; )
            {
                _subtitleItems[i].SubtitleIndex = i;
                Job.JobSubtitles[i].CombineIndex = _subtitleItems[i].CombineIndex;
            }
        }

        public void EnableDisableSubtitles()
        {
            // Subtitle streams can be toggled freely in MKV and MP4; in other containers
            // text-format streams are locked unless their format is DVD subpicture.
            bool bMkv = CurrentBaseProfileInfo.ContainerID.ID == ContainerFormats.MKV;
            bool bMp4 = CurrentBaseProfileInfo.ContainerID.ID == ContainerFormats.MP4;
            foreach (PttFileSubtitleStream sub in MediaSource.Descendants().Where((i) => i is PttFileSubtitleStream))
            {
                sub.CanChangeEnabled = bMkv || bMp4 || !Subtitles.IsTextSubtitleFormat(sub.Format) || sub.Format == Subtitles.SubtitleFormat.Dvd_Subpicture;
            }
        }

        public virtual void RefreshTargetAudioAttributes()
        {
            // Always builds a new object from the current source; the setter notifies only if it
            // differs.
            TargetAudioAttributes = new Encoding.PTT.MediaSource.TargetAudioAttributes(MediaSource);
        }

        public string Error
        {
            // Routed through the indexer with a null property name; an empty string means no
            // error, which is all this class returns unless a derived class overrides the indexer.
            get { return this[null]; }
        }

        public virtual string this[string propertyName]
        {
            get { return string.Empty; }
        }

        protected override void Dispose(bool releaseManagedResources)
        {
            // A repeat call returns at once because of the disposed flag.
            if (IsDisposed)
                return;

            if (releaseManagedResources)
            {
                // The source is disposed before the reference is cleared; clearing it through the
                // property skips subtitle toggling, and clearing Encoder only raises its notice.
                if (MediaSource != null)
                    MediaSource.Dispose();
                MediaSource = null;
                Encoder = null;
            }
            base.Dispose(releaseManagedResources);
        }

        /// <summary>
        /// Nesting depth for grouped updates; negative values are ignored, and any write of 0, even
        /// when it is already 0, runs UpdateState, so going from 2 to 1 does nothing while 1 to 0
        /// refreshes.
        /// </summary>
        private int _updateReferenceCounter = 0;
        public int UpdateReferenceCounter
        {
            get { return _updateReferenceCounter; }
            set
            {
                if (value >= 0)
                {
                    _updateReferenceCounter = value;
                    if (_updateReferenceCounter == 0)
                    {
                        UpdateState();
                    }
                }
            }
        }
    }
}
