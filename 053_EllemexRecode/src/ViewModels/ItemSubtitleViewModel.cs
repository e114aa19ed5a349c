/*
 * Presents one subtitle stream of a media job for editing, writing most edits straight into the
 * ProfileSubtitleAttributes object passed to the constructor, which it keeps and changes in place.
 * The constructor fills the frame-rate and language choices, copies path, index and source frame
 * rate into the attributes, and builds the combine-order choices either from a given size or from
 * the parent job's state. CombineIndex is the 1-based output position of this subtitle; changing
 * it asks the parent MediaContentJobVM to swap or insert subtitles, with separate rules when any
 * active job is merged. Other properties read and write attribute fields and notify only on real
 * changes.
 */
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.Resources;
using Ellemex.Recode.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Interop;

namespace Ellemex.Recode.ViewModels
{
    public class ItemSubtitleViewModel : ViewModelBase
    {
        #region constructor and destructor

        public ItemSubtitleViewModel( ProfileSubtitleAttributes attributes,
                                      string subtitlePath,
                                      Double sourceFramerate, 
                                      int index = 0, 
                                      MediaContentJobVM parentVM = null,
                                      int initCombineSize = 0 )
        {
            //save the framerate and index for frame rate list and index selection drop down list
            _parentVM = parentVM;
            _oriFramerate = new ObservableCollection<FramerateType>();
            _dstFramerate = new ObservableCollection<string>();
            _subtitlesIndexSelection = new ObservableCollection<int>();
            if (_oriFramerate.Count == 0)
            {
                int count = _frameRateList.Count;
                for (int i = 0; i < count; i++)
                {
                    // Each entry shows a list rate with three decimals, so 25 becomes "25.000" and
                    // 23.976 stays "23.976"; every id is 0, so the position, which matches
                    // _frameRateList, is what identifies a rate.
                    _oriFramerate.Add(new FramerateType(0, ConvertFramteRateToString(_frameRateList[i])));
                }

                ReportPropertyChanged("OriSubtitleFramerate");
            }

            if (_dstFramerate.Count == 0)
            {
                // The target list holds only the source rate, for example 29.97 shown as "29.970".
                _dstFramerate.Add( sourceFramerate.ToString("f3"));
                ReportPropertyChanged("DstSubtitleFramerate");
            }

            // The caller's attributes instance is changed here and by later edits, so it carries
            // every change made through this view model.
            _subtitleAttribute = attributes;
            _subtitleAttribute.Path = subtitlePath;
            _subtitleAttribute.Index = index;
            _subtitleAttribute.SourceFramerate = sourceFramerate;
            // A negative tag index means "not chosen": it is replaced by the default tag when that
            // tag is in the list, else by the first entry, "ENU". A chosen tag is kept.
            if (_subtitleAttribute.SubtitleTagIndex < 0)
            {
                var defaultTag = Utils.GetDefaultTagForSubtitles().ToUpper();
                _subtitleAttribute.SubtitleTagIndex = 0;
                if (_subTags.Contains(defaultTag))
                {
                     _subtitleAttribute.SubtitleTagIndex = _subTags.IndexOf(defaultTag);
                }
            }


            _subtitleHeader = StringLoader.Load("idsTextStream") + " ";

            // With a known size n the choices are 1 through n and the combine index comes from the
            // saved attributes; otherwise both are worked out from the parent job.
            if (initCombineSize > 0)
            {
                for (int i = 1; i <= initCombineSize; i++)
                {
                    _subtitlesIndexSelection.Add(i);
                }
                _combineIndex = _subtitleAttribute.CombineIndex;
            }
            else
            {
                UpdateSubtitlesIndexSelection();
            }

            ReportPropertyChanged("SubtitleIndex");
            ReportPropertyChanged("SubtitleHeader");
            ReportPropertyChanged("IsChangeFramerateEnabled");

        }

        /// <summary>
        /// Raises notifications for the properties shown on the embedded page so bound controls
        /// reread their values from the attributes object without any property being set here.
        /// </summary>
        public void UpateEmbededPage()
        {
            ReportPropertyChanged("SubtitleIndex");
            ReportPropertyChanged("SubtitleHeader");
            ReportPropertyChanged("IsChangeFramerateEnabled");
            ReportPropertyChanged("IsSubtitleDelayEnabled");
            ReportPropertyChanged("SubtitleDelay");
            ReportPropertyChanged("SelectSubtitlePath");
            ReportPropertyChanged("OriSubtitleFrameRateIndex");
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Does nothing without a parent job. A merged flag on any active media job sets the
        /// parent's flag to true; this method never sets it back to false. When merged, the choices
        /// run up to the largest combine index over all active media jobs, and an unassigned index
        /// (-1) takes the parent's largest plus one, so a parent whose largest is 2 gives 3. When
        /// not merged, the choices run up to the parent's subtitle count.
        /// </summary>
        public void UpdateSubtitlesIndexSelection()
        {
            if( _parentVM != null )
            {
                int count = 0;
                int maxCount = 0;
                var jobs = _parentVM.JobStack.ActiveJobs;
                foreach (var job in jobs.Items)
                {
                    var vmMediaContent = job as MediaContentJobVM;
                    if( vmMediaContent != null )
                    {
                        if (vmMediaContent.IsMerged)
                        {
                            _parentVM.IsMerged = true;
                            break;
                        }
                    }
                }

                if (_parentVM.IsMerged)
                {
                    foreach (var job in jobs.Items)
                    {
                        var vmMediaContent = job as MediaContentJobVM;
                        if( vmMediaContent != null )
                        {
                            maxCount = Math.Max(maxCount, vmMediaContent.GetLargestCombineIndex());
                        }
                    }
                    
                    if (_combineIndex == -1)
                    {
                        count = _parentVM.GetLargestCombineIndex();
                        count++;
                        _combineIndex = count;
                    }
                }
                else
                {
                    maxCount = _parentVM.SubtitleCount;
                }

                InternalUpdateSubtitlesIndexSelection(maxCount);

                if (!_parentVM.IsMerged)
                {
                    // Unmerged, the combine index is the 1-based form of the stream index, so
                    // index 0 maps to 1.
                    _combineIndex = _subtitleAttribute.Index + 1;
                }
                else if( _combineIndex == -1)
                {
                    // NOT assigned yet
                    _combineIndex = count;
                }

                ReportPropertyChanged("CombineIndex");
            }
        }

        /// <summary>
        /// Rebuilds the choices as 1 through Count, leaving the list empty for 0 or less. Unless
        /// parentMerge is true, _parentVM must be set because the merge check reads it; with
        /// parentMerge true that read is skipped and the combine index is left unchanged.
        /// </summary>
        public void InternalUpdateSubtitlesIndexSelection(int Count, bool parentMerge = false)
        {
            SubtitlesIndexSelection.Clear();
            for(int index = 1; index <= Count; index++)
            {
                SubtitlesIndexSelection.Add(index);
            }

            ReportPropertyChanged("SubtitlesIndexSelection");
            if( parentMerge == false && !_parentVM.IsMerged)
            {
                _combineIndex = _subtitleAttribute.Index + 1;
            }
            ReportPropertyChanged("CombineIndex");
        }

        /// <summary>
        /// Sets the index and notifies without the swap or insert calls the CombineIndex setter
        /// makes, so the parent's subtitle order is left as it is.
        /// </summary>
        public void SetCombineIndexWithoutCheck(int idx)
        {
            _combineIndex = idx;
            ReportPropertyChanged("CombineIndex");
        }

        #endregion

        #region public properties

        public int CombineIndex
        {
            get
            {
                return _combineIndex;
            }
            // Negative or unchanged values are ignored, and a parent job must be set. Unmerged,
            // the value is a 1-based target slot: with SubtitleIndex 0 and value 3 the parent
            // swaps streams 0 and 2, and nothing is swapped when the slot already matches. Merged,
            // a subtitle already holding that combine index is swapped with this one, with the old
            // position passed along; if none holds it, the parent inserts this subtitle at that
            // position.
            set
            {
                if (value >= 0 && value != _combineIndex)
                {
                    int oriPos = _combineIndex;
                    _combineIndex = value;
                    if (!_parentVM.IsMerged)
                    {
                        if (SubtitleIndex != (_combineIndex - 1))
                        {
                            _parentVM.SwapSubtitle(SubtitleIndex, _combineIndex - 1,0);
                        }
                    }
                    else
                    {
                        int index = _parentVM.HasSameCombineIndex(_combineIndex, SubtitleIndex);
                        if (index >= 0)
                        {
                            _parentVM.SwapSubtitle(SubtitleIndex,index, oriPos);

                        }
                        else
                        {
                            _parentVM.InsertCombinePos(_combineIndex, SubtitleIndex);
                        }
                        
                    }
                    ReportPropertyChanged("CombineIndex");
                }
            }
        }

        public ProfileSubtitleAttributes SubtitleAttributes
        {
            get { return _subtitleAttribute; }
        }


        public double ItemHeight => 120;

        public int SubtitleIndex
        {
            get
            {
                return _subtitleAttribute.Index;
            }
            // Unmerged, the combine index follows the new stream index through the CombineIndex
            // setter; since SubtitleIndex already holds the new value, that setter finds the slot
            // matching and swaps nothing. Moving from index 1 to 2 changes CombineIndex from 2 to
            // 3 with no swap.
            set
            {
                if (value >= 0 && value != _subtitleAttribute.Index)
                {
                    _subtitleAttribute.Index = value;
                    _subtitleHeader = StringLoader.Load("idsTextStream") + " ";
                    ReportPropertyChanged("SubtitleIndex");
                    ReportPropertyChanged("SubtitleHeader");
                    if (!_parentVM.IsMerged)
                    {
                        CombineIndex = _subtitleAttribute.Index + 1;
                    }
                    ReportPropertyChanged("CombineIndex");

                }
            }
        }
        public string HostProfileFramerate
        {
           // The field starts empty, so until a value is set the source frame rate is shown with
           // three decimals instead.
           get {
                if (_hostProfileFramerate.Length == 0) {
                    return SourceFramerateValue.ToString("f3");
            }
                    return _hostProfileFramerate;
             }
            set
            {
                _hostProfileFramerate = value;
                ReportPropertyChanged("HostProfileFramerate");
            }
       }

        public bool IsChangeFramerateEnabled
        {
            get
            {
                return _subtitleAttribute.FramerateEnable; ;
            }
            set
            {
                if (value != _subtitleAttribute.FramerateEnable)
                {
                    _subtitleAttribute.FramerateEnable = value;
                    ReportPropertyChanged("IsChangeFramerateEnabled");
                }
            }
        }

        public bool IsSubtitleDelayEnabled
        {
            get
            {
                return _subtitleAttribute.DelayEnable;
            }
            set
            {
                if (value != _subtitleAttribute.DelayEnable)
                {
                    _subtitleAttribute.DelayEnable = value;
                    ReportPropertyChanged("IsSubtitleDelayEnabled");
                }
            }
        }

        public int SubtitleDelay
        {
            get
            {
                return _subtitleAttribute.Delay;
            }
            set
            {
                if (value != _subtitleAttribute.Delay)
                {
                    _subtitleAttribute.Delay = value;
                    ReportPropertyChanged("SubtitleDelay");
                }
            }
        }
        
        public string SelectSubtitlePath
        {
            get
            {
                return _subtitleAttribute.Path;
            }
            set
            {
                if (value != _subtitleAttribute.Path)
                {
                    _subtitleAttribute.Path = value;
                    ReportPropertyChanged("SelectSubtitlePath");
                }
            }
        }

        public string SubtitleTag
        {
            get
            {
                // Reads the tag at the stored position in _subTags, the same position
                // SubtitleTagsIndex exposes.
                return _subTags[_subtitleAttribute.SubtitleTagIndex];
            }
        }
        public string SubtitleHeader
        {
            get
            {
                return _subtitleHeader;
            }
        }

        private string ConvertFramteRateToString(Double framerate)
        {
            return framerate.ToString("f3");
        }


        /// <summary>
        /// A negative index yields 0; otherwise the rate is read from _frameRateList by position,
        /// so index 1 gives 23.976.
        /// </summary>
        public Double OldFramerateValue
        {
            get 
            {
                Double FramterateValue = 0;
                if (_subtitleAttribute.OldFramerateIndex >= 0)
                {
                    FramterateValue = _frameRateList[_subtitleAttribute.OldFramerateIndex];
                }

                return FramterateValue;
            }
        }

        public Double SourceFramerateValue {
            get {
                Double FramterateValue = 0;
                // A negative source rate reads as 0.
                if (_subtitleAttribute.SourceFramerate >= 0) {
                    return _subtitleAttribute.SourceFramerate;
            }

                return FramterateValue;
            }
        }

        public ObservableCollection<FramerateType> OriSubtitleFramerate
        {
            get { return _oriFramerate; }
            set
            {
                ReportPropertyChanged("OriSubtitleFramerate");
            }
        }

        public ObservableCollection<int> SubtitlesIndexSelection
        {
            get { return _subtitlesIndexSelection; }
        }
        
        public int OriSubtitleFrameRateIndex
        {
            get {
                return _subtitleAttribute.OldFramerateIndex;

            }

            set
            {
                if (value >= 0)
                {
                    if (value != _subtitleAttribute.OldFramerateIndex)
                    {
                        _subtitleAttribute.OldFramerateIndex = value;
                        ReportPropertyChanged("OriSubtitleFrameRateIndex");
                    }

                }
                else
                {
                    // A negative selection falls back to position 5 of _frameRateList, which is
                    // 30, and notifies even when that position was already stored.
                    _subtitleAttribute.OldFramerateIndex = 5;
                    ReportPropertyChanged("OriSubtitleFrameRateIndex");
                }
            }
        }
        public ObservableCollection<string> SubtitleTags
        {
            get { return _subTags; }
            set
            {
                ReportPropertyChanged("SubtitleTags");
            }
        }
        public int SubtitleTagsIndex
        {
            get
            {
                return _subtitleAttribute.SubtitleTagIndex;
            }

            set
            {
                if (value >= 0)
                {
                    if (value != _subtitleAttribute.SubtitleTagIndex)
                    {
                        _subtitleAttribute.SubtitleTagIndex = value;
                        ReportPropertyChanged("SubtitleTagsIndex");
                    }

                }
                else
                {
                    // A negative selection falls back to position 0, the first tag in _subTags.
                    _subtitleAttribute.SubtitleTagIndex = 0;
                    ReportPropertyChanged("SubtitleTagsIndex");
                }
            }
        }

        public ObservableCollection<string> DstSubtitleFramerate
        {
            get { return _dstFramerate; }
            set
            {
                ReportPropertyChanged("DstSubtitleFramerate");
            }
        }

        #endregion

        #region private fields
             
        /// <summary>
        /// An id-and-text pair for the frame-rate list; each setter raises PropertyChanged even
        /// when the value is unchanged.
        /// </summary>
        public class FramerateType : INotifyPropertyChanged
        {
            public FramerateType( int id, string title ) { _id = id; _title = title; }

            private int _id;
            public int id {
                get { return _id; }
                set { _id = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("id")); }
            }

            private string _title;
            public string title {
                get { return _title; }
                set { _title = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("title")); }
            }
            public event PropertyChangedEventHandler PropertyChanged;

        }
       
        readonly ProfileSubtitleAttributes _subtitleAttribute;
        string _subtitleHeader = "";
        string _hostProfileFramerate = "";
        MediaContentJobVM _parentVM;
        /// <summary>
        /// -1 marks a combine index not yet assigned; in merged mode UpdateSubtitlesIndexSelection
        /// replaces it with the next free position.
        /// </summary>
        int _combineIndex = -1;

        /// <summary>
        /// Order matters: OldFramerateIndex is a position in this list, and the displayed
        /// frame-rate list is built in the same order.
        /// </summary>
        readonly List<double> _frameRateList = new List<double>() { 15, 23.976, 24, 25, 29.97, 30, 50, 60 };
        ObservableCollection<FramerateType> _oriFramerate;
        /// <summary>
        /// SubtitleTagIndex is a position in this list, so the entries must keep their order;
        /// position 0 is the fallback tag.
        /// </summary>
        readonly ObservableCollection<string> _subTags = new ObservableCollection<string>() { "ENU", "DEU", "CSY", "DAN", "ELL", "ESN", "FIN", "FRA", "HUN", "ITA", "JPN", "KOR", "NOR", "NLD", "PLK", "PTB", "PTG", "RUS", "SVE", "THA", "TRK", "CHS", "CHT" };
        ObservableCollection<int> _subtitlesIndexSelection;
        ObservableCollection<string> _dstFramerate;

        #endregion

    }
}
