/*
 * Code-behind for a WPF user control that lists the audio and subtitle streams of the media item
 * held in StreamContainer and lets the user enable, reorder, expand and configure them against the
 * MediaContentJobVM found in DataContext. Setting StreamContainer, loading the control and a
 * profile reset on the job view model all lead to UpdateStreams, which rebuilds the AudioStreams
 * and SubtitleStreams collections. Before a container switch or on unload, FinalizeStreams writes
 * the previous container's settings back through EncoderFactory. Per-track subtitle output modes
 * are copied into JobMediaSourceItem entries on the job, and the header check boxes, the
 * apply-to-all combo, the expand-all toggle and the HasExpandable/HasSelected flags are recomputed
 * after each change. The remaining handlers validate delay input, add subtitle files through a
 * file dialog and pass subtitle and forced-subtitle edits on to the job view model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Win32;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.DragDrop;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.JobManager.Interfaces;
using Ellemex.Recode.MediaInfo;
using Ellemex.Recode.MediaInfo.Interfaces;
using Ellemex.Recode.Resources;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Controls
{
    /// <summary>
    /// Interaction logic for StreamSelectionControl.xaml
    /// </summary>
    public partial class StreamSelectionControl : UserControl
    {
        /// <summary>
        /// Re-entrancy guards. Setting ApplyToAllSubtitleOutputModeCombo.SelectedIndex or
        /// AllSubtitleSettingsExpanded from code can raise the matching change handler. While the
        /// flag is true, that handler returns at once, so a recomputed display value is not treated
        /// as a user choice and pushed back onto every subtitle.
        /// </summary>
        private bool _updatingApplyToAllSubtitleOutputMode;
        private bool _updatingAllSubtitleSettingsExpanded;

        public static readonly DependencyProperty AnySelectableSubtitlesProperty = DependencyProperty.Register("AnySelectableSubtitles", typeof(bool), typeof(StreamSelectionControl));
        /// <summary>
        /// The callback only acts when the value becomes true, switching the tab control to the
        /// compact style resource; setting it back to false leaves whatever style is current.
        /// </summary>
        public static readonly DependencyProperty IsCompactModeProperty = DependencyProperty.Register("IsCompactMode", typeof(bool), typeof(StreamSelectionControl), new PropertyMetadata((o, e) => { if (o is StreamSelectionControl && (o as StreamSelectionControl).IsCompactMode) (o as StreamSelectionControl).TabControl.Style = (o as StreamSelectionControl).FindResource("StyleTabControlCompact") as Style; }));
        public static readonly DependencyProperty SelectedTabIndexProperty = DependencyProperty.Register("SelectedTabIndex", typeof(int), typeof(StreamSelectionControl), new PropertyMetadata(0));
        public static readonly DependencyProperty OutputIsDVDProperty = DependencyProperty.Register("OutputIsDVD", typeof(bool), typeof(StreamSelectionControl));
        public static readonly DependencyProperty ShowVideoFileSubtitleOptionsProperty = DependencyProperty.Register("ShowVideoFileSubtitleOptions", typeof(bool), typeof(StreamSelectionControl), new PropertyMetadata(false));
        /// <summary>
        /// On every container change the old container (e.OldValue) is finalized first, so its
        /// edited encoder settings are written back before UpdateStreams rebuilds the lists from
        /// the new one.
        /// </summary>
        public static readonly DependencyProperty StreamContainerProperty = DependencyProperty.Register("StreamContainer", typeof(IItem), typeof(StreamSelectionControl),
                                                                                                        new UIPropertyMetadata { PropertyChangedCallback = (d, e) => 
                                                                                                                                         {
                                                                                                                                             var owner = d as StreamSelectionControl;
                                                                                                                                             if (owner != null)
                                                                                                                                             {
                                                                                                                                                 owner.FinalizeStreams(e.OldValue as IStreamContainer);
                                                                                                                                                 owner.UpdateStreams();
                                                                                                                                             }
                                                                                                                                         }
                                                                                                        });
        /// <summary>
        /// Holds a handler delegate rather than a routed event; the check box handlers invoke it
        /// directly with null event args.
        /// </summary>
        public static readonly DependencyProperty SelectionChangedProperty = DependencyProperty.Register("SelectionChanged", typeof(RoutedEventHandler), typeof(StreamSelectionControl));
        public static readonly DependencyProperty AudioStreamsProperty = DependencyProperty.Register("AudioStreams", typeof(ObservableCollection<AudioProfileEditVM>), typeof(StreamSelectionControl));
        public static readonly DependencyProperty SubtitleStreamsProperty = DependencyProperty.Register("SubtitleStreams", typeof(ObservableCollection<ISubtitleStream>), typeof(StreamSelectionControl));
        public static readonly DependencyProperty SelectSubtitleProperty = DependencyProperty.Register("SelectSubtitle", typeof(bool), typeof(StreamSelectionControl), new UIPropertyMetadata(false));
        /// <summary>
        /// Mirrors whether every enabled subtitle that supports output modes has its settings
        /// expanded; see UpdateAllSubtitleSettingsExpandedState for the rule and the guard used
        /// when it is written.
        /// </summary>
        public static readonly DependencyProperty AllSubtitleSettingsExpandedProperty = DependencyProperty.Register("AllSubtitleSettingsExpanded", typeof(bool), typeof(StreamSelectionControl), new UIPropertyMetadata(false));
        public static readonly DependencyProperty HasExpandableSubtitleSettingsProperty = DependencyProperty.Register("HasExpandableSubtitleSettings", typeof(bool), typeof(StreamSelectionControl), new UIPropertyMetadata(false));
        public static readonly DependencyProperty HasSelectedSubtitleOutputSettingsProperty = DependencyProperty.Register("HasSelectedSubtitleOutputSettings", typeof(bool), typeof(StreamSelectionControl), new UIPropertyMetadata(false));
        public static readonly DependencyProperty ShowFileSizeProperty = DependencyProperty.Register("ShowFileSize", typeof(bool), typeof(StreamSelectionControl), new UIPropertyMetadata(true));
        public static readonly DependencyProperty IsAudioFilesOnlyProperty = DependencyProperty.Register("IsAudioFilesOnly", typeof(bool), typeof(StreamSelectionControl), new PropertyMetadata(false));

        static StreamSelectionControl()
        {
            DesignerSupport.Initialize();
        }

        public StreamSelectionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tells the job view model which container is targeted so it can update its subtitle
        /// support. The encoder's ContainerID is preferred; the base profile's ContainerID.ID is
        /// used only when there is no encoder. With a null view model, or neither source set,
        /// nothing happens.
        /// </summary>
        private void RefreshSubtitleContainerSupport(MediaContentJobVM currentJobVM)
        {
            if (currentJobVM == null)
            {
                return;
            }

            if (currentJobVM.Encoder != null)
            {
                MediaContentJobVM.UpdateContainerSubtitleSupport(currentJobVM, currentJobVM.Encoder.ContainerID);
                return;
            }

            if (currentJobVM.CurrentBaseProfileInfo != null)
            {
                MediaContentJobVM.UpdateContainerSubtitleSupport(currentJobVM, currentJobVM.CurrentBaseProfileInfo.ContainerID.ID);
            }
        }

        /// <summary>
        /// Subscribes to the static EndDragDrop event and to ProfileResetComplete; root_Unloaded
        /// removes both, because the static event would otherwise keep calling a control that is no
        /// longer shown.
        /// </summary>
        private void root_Loaded(object sender, RoutedEventArgs e)
        {
            // The header check box state is computed before UpdateStreams runs, from whatever
            // AudioStreams holds at this point; UpdateStreams sets it again after rebuilding the
            // list.
            AudioHeaderCheckBox.IsChecked = UpdateParentState(AudioStreams);
            DragDropHelper.EndDragDrop += OnEndDragDrop;

            JobVMBase jobVM = DataContext as JobVMBase;
            if (jobVM != null)
            {
                jobVM.ProfileResetComplete += HandleProfileResetComplete;
            }

            UpdateStreams();
        }

        private void root_Unloaded(object sender, RoutedEventArgs e)
        {
            DragDropHelper.EndDragDrop -= OnEndDragDrop;

            // Finalizing has to happen while StreamContainer and DataContext are still set,
            // because FinalizeStreams reads both to find the encoder that takes the edits.
            FinalizeStreams(StreamContainer as IStreamContainer);

            AudioStreams = null;
            SubtitleStreams = null;
            LocalEncoder = null;

            JobVMBase jobVM = DataContext as JobVMBase;
            if (jobVM != null)
            {
                jobVM.ProfileResetComplete -= HandleProfileResetComplete;
            }
        }

        /// <summary>
        /// After a drag-and-drop reorder, renumbers each audio stream's Index to its new list
        /// position. For example, dragging the third of three streams to the top gives it Index 0
        /// and the former first and second streams Index 1 and 2. The dragged audio item is then
        /// selected.
        /// </summary>
        private void OnEndDragDrop(object sender, DragDropHelper.DropFinishedEventArgs e)
        {
            int index = 0;
            foreach (AudioProfileEditVM item in AudioStreams)
            {
                item.AudioStream.Stream.Index = index++;
            }

            if((e != null) && ( e.DraggedItem is AudioProfileEditVM))
            {
                audioStreams.SelectedItem =  e.DraggedItem;
            }
        }

        public IEncoder LocalEncoder
        {
            get; private set;
        }

        /// <summary>
        /// Computes a tri-state value for a header check box. It returns true when every child is
        /// enabled, false when none is enabled or the list is null or empty, and null as soon as
        /// both states have been seen. For example, [enabled, disabled] returns null after the
        /// second child. Audio rows are judged by their underlying stream. A child that is neither
        /// IItem nor MediaItemGroup counts as disabled.
        /// </summary>
        private bool? UpdateParentState(IEnumerable<object> children)
        {
            bool foundEnabled = false;
            bool foundDisabled = false;

            if (children != null)
            {
                foreach (object current in children)
                {
                    bool selected = false;

                    object item = current is AudioProfileEditVM ? (current as AudioProfileEditVM).AudioStream.Stream : current;
                    if (item is IItem)
                    {
                        selected = (item as IItem).Enabled;
                    }
                    else if(item is MediaItemGroup)
                    {
                        selected = (item as MediaItemGroup).Enabled;
                    }

                    if (selected)
                    {
                        foundEnabled = true;
                    }
                    else
                    {
                        foundDisabled = true;
                    }

                    // If both have been found, we don't need to keep going
                    if (foundDisabled && foundEnabled)
                        return null;
                    
                }
            }

            return foundEnabled;
        }

        /// <summary>
        /// A merged job always shows the subtitle header unchecked and clears SelectSubtitle.
        /// Otherwise SelectSubtitle is true only when the tri-state is exactly true, so the mixed
        /// (null) state also counts as not selected.
        /// </summary>
        private void UpdateSubtitlesHeaderCheckBox()
        {
            var currentJobVM = DataContext as MediaContentJobVM;
            if (currentJobVM != null && currentJobVM.IsMerged)
            {
                SubtitlesHeaderCheckBox.IsChecked = false;
                SelectSubtitle = false;
                return;
            }

            var state = UpdateParentState(SubtitleStreams);
            SubtitlesHeaderCheckBox.IsChecked = state;
            SelectSubtitle = state.HasValue && state.Value;
        }

        /// <summary>
        /// Notifies the SelectionChanged delegate, if any, then recomputes the audio header check
        /// box from the individual rows.
        /// </summary>
        public void OnAudioCheckboxCheckedHandler(object sender, RoutedEventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, null);
            }

            AudioHeaderCheckBox.IsChecked = UpdateParentState(AudioStreams);
        }

        /// <summary>
        /// When a subtitle row is checked for a non-DVD job and that subtitle supports output
        /// modes, its settings panel is expanded so the mode choice is shown right away. The
        /// derived subtitle states are then refreshed after the header update.
        /// </summary>
        public void OnSubtitleCheckboxCheckedHandler(object sender, RoutedEventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, null);
            }

            var currentJobVM = DataContext as MediaContentJobVM;
            UpdateSubtitlesHeaderCheckBox();

            var checkBox = sender as CheckBox;
            if ((checkBox != null) && (checkBox.IsChecked == true))
            {
                var subtitle = checkBox.DataContext as ISubtitleStream;
                if ((subtitle != null) && (currentJobVM != null) && !currentJobVM.OutputIsDVD && subtitle.IsSubtitleOutputModeSupported && !subtitle.IsSubtitleEditingExpanded)
                {
                    subtitle.IsSubtitleEditingExpanded = true;
                }
            }

            RefreshSubtitleContainerSupport(DataContext as MediaContentJobVM);
            UpdateApplyToAllSubtitleOutputModeState();
            UpdateAllSubtitleSettingsExpandedState();
            UpdateHasSelectedSubtitleOutputSettings(currentJobVM);
        }

        /// <summary>
        /// Applies a single subtitle's output-mode combo choice. If the container does not allow
        /// embedded subtitles, the combo and the subtitle are forced to mode 1 whatever was picked.
        /// Resetting SelectedIndex re-enters this handler, which sets 1 again and, with no further
        /// change, raises no more events.
        /// </summary>
        private void SubtitleOutputMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            var subtitle = comboBox != null ? comboBox.DataContext as ISubtitleStream : null;
            if ((subtitle == null) || (comboBox.SelectedIndex < 0))
            {
                return;
            }

            var currentJobVM = DataContext as MediaContentJobVM;
            if ((currentJobVM != null) && !currentJobVM.IsEmbededSubtitleSuported)
            {
                comboBox.SelectedIndex = 1;
                subtitle.SubtitleOutputMode = 1;
                return;
            }

            subtitle.SubtitleOutputMode = comboBox.SelectedIndex;
            // Choosing mode 1 also turns the subtitle on, so a track given that mode is never left
            // disabled.
            if ((comboBox.SelectedIndex == 1) && !subtitle.Enabled)
            {
                subtitle.Enabled = true;
            }

            // The mode is written to the job's per-source item first, then the header and
            // aggregate controls are brought in line with the new per-track state.
            SyncSubtitleOutputModeToJob(currentJobVM, subtitle, comboBox.SelectedIndex);
            UpdateSubtitlesHeaderCheckBox();
            UpdateApplyToAllSubtitleOutputModeState();
            UpdateAllSubtitleSettingsExpandedState();
        }

        public void OnParentCheckboxCheckedHandler(object sender, EventArgs e)
        {
            //SelectionChanged is not used since this works automatically, without the jobvm, because jobvm does not know about these selections at all
            bool selected = (sender as CheckBox).IsChecked == true;
            // The children are chosen by the sender's Name: only a check box named
            // AudioHeaderCheckBox (compared case-insensitively) targets the audio rows, and any
            // other sender targets the subtitles.
            IEnumerable<object> children;

            if (string.Compare((sender as CheckBox).Name, "AudioHeaderCheckBox", StringComparison.OrdinalIgnoreCase) == 0)
            {
                children = AudioStreams;
            }
            else
            {
                children = SubtitleStreams;
            }

            if (children == null)
                return;

            foreach (object current in children)
            {
                object item = current is AudioProfileEditVM ? (current as AudioProfileEditVM).AudioStream.Stream : current;
                if (item is IItem)
                {
                    (item as IItem).Enabled = selected;
                }
                else if(item is MediaItemGroup)
                {
                    (item as MediaItemGroup).Enabled = selected;
                }
            }

            // Only the subtitle branch needs follow-up work. Checking the header expands the
            // settings of the now-enabled subtitles, and unchecking collapses every supported
            // subtitle. The aggregate states are then recomputed.
            if (ReferenceEquals(children, SubtitleStreams))
            {
                RefreshSubtitleContainerSupport(DataContext as MediaContentJobVM);
                if (selected)
                {
                    SetSubtitleEditingExpanded(expanded: true, enabledOnly: true);
                }
                else
                {
                    SetSubtitleEditingExpanded(expanded: false, enabledOnly: false);
                }

                UpdateSubtitlesHeaderCheckBox();
                UpdateApplyToAllSubtitleOutputModeState();
                UpdateAllSubtitleSettingsExpandedState();
                UpdateHasSelectedSubtitleOutputSettings(DataContext as MediaContentJobVM);
            }
        }

        /// <summary>
        /// Expands or collapses every supported subtitle, enabled or not, then recomputes the
        /// property from the result. With no enabled supported subtitle, the property therefore
        /// becomes false again even after the user asked to expand.
        /// </summary>
        private void AllSubtitleSettingsExpanded_Changed(object sender, RoutedEventArgs e)
        {
            if (_updatingAllSubtitleSettingsExpanded)
            {
                return;
            }

            var button = sender as ToggleButton;
            if (button == null)
            {
                return;
            }

            SetSubtitleEditingExpanded(button.IsChecked == true, enabledOnly: false);
            UpdateAllSubtitleSettingsExpandedState();
        }

        /// <summary>
        /// A user pick of mode 0 is refused when embedded subtitles are unsupported; recomputing
        /// the combo state puts the displayed index back to the allowed value.
        /// </summary>
        private void ApplyToAllSubtitleOutputMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_updatingApplyToAllSubtitleOutputMode)
            {
                return;
            }

            var comboBox = sender as ComboBox;
            if ((comboBox == null) || (comboBox.SelectedIndex < 0))
            {
                return;
            }

            var currentJobVM = DataContext as MediaContentJobVM;
            if ((comboBox.SelectedIndex == 0) && (currentJobVM != null) && !currentJobVM.IsEmbededSubtitleSuported)
            {
                UpdateApplyToAllSubtitleOutputModeState();
                return;
            }

            SetAllSubtitleOutputMode(comboBox.SelectedIndex);
        }

        /// <summary>
        /// Sets the same mode on every enabled subtitle that supports output modes and copies it
        /// into the job. Disabled or unsupported tracks keep their mode. Nothing happens for DVD
        /// output, a missing view model or a missing list, or for mode 0 when embedded subtitles
        /// are unsupported.
        /// </summary>
        private void SetAllSubtitleOutputMode(int mode)
        {
            var currentJobVM = DataContext as MediaContentJobVM;
            if ((currentJobVM == null) || currentJobVM.OutputIsDVD || SubtitleStreams == null)
            {
                return;
            }

            if ((mode == 0) && !currentJobVM.IsEmbededSubtitleSuported)
            {
                return;
            }

            foreach (ISubtitleStream subtitle in SubtitleStreams)
            {
                if (!subtitle.IsSubtitleOutputModeSupported || !subtitle.Enabled)
                {
                    continue;
                }

                subtitle.SubtitleOutputMode = mode;
                SyncSubtitleOutputModeToJob(currentJobVM, subtitle, mode);
            }

            UpdateSubtitlesHeaderCheckBox();
            UpdateApplyToAllSubtitleOutputModeState();
            UpdateAllSubtitleSettingsExpandedState();
        }

        /// <summary>
        /// Stores a subtitle's output mode on the job's JobMediaSourceItem matching the subtitle's
        /// UniqueId. If the job has no such item yet, one is created from the subtitle and added,
        /// so later lookups by UniqueId find the stored mode.
        /// </summary>
        private static void SyncSubtitleOutputModeToJob(MediaContentJobVM jobVM, ISubtitleStream subtitle, int mode)
        {
            if (jobVM == null || jobVM.Job == null || subtitle == null)
            {
                return;
            }

            IItem item = subtitle;
            if (item == null)
            {
                return;
            }

            JobMediaSourceItem jobMediaSourceItem = jobVM.Job.GetJobMediaSourceItem(subtitle.UniqueId);
            if (jobMediaSourceItem == null)
            {
                jobMediaSourceItem = JobMediaSourceItemFactory.Create(item);
                jobVM.Job.AddJobMediaSourceItem(jobMediaSourceItem);
            }

            jobMediaSourceItem.SubtitleOutputMode = mode;
        }

        /// <summary>
        /// Mode 1 when a view model is present and embedded subtitles are unsupported; mode 0
        /// otherwise, including when the view model is null.
        /// </summary>
        private static int GetDefaultApplyToAllOutputMode(MediaContentJobVM jobVM)
        {
            return ((jobVM != null) && !jobVM.IsEmbededSubtitleSuported) ? 1 : 0;
        }

        /// <summary>
        /// Gives each enabled, supported subtitle its starting mode after the list is rebuilt.
        /// Without embedded support, every such track is forced to mode 1 and the job is updated.
        /// With embedded support, a mode already stored on the job wins and is copied onto the
        /// stream without writing back. A track with no stored item gets mode 0 and a new job item.
        /// For example, tracks A (stored mode 1) and B (no item) end as A=1 and B=0, and B now has
        /// a job item.
        /// </summary>
        private void ApplyDefaultSubtitleOutputModesToSelectedTracks(MediaContentJobVM currentJobVM)
        {
            if ((currentJobVM == null) || currentJobVM.OutputIsDVD || SubtitleStreams == null)
            {
                return;
            }

            int defaultMode = GetDefaultApplyToAllOutputMode(currentJobVM);
            foreach (ISubtitleStream subtitle in SubtitleStreams)
            {
                if (!subtitle.IsSubtitleOutputModeSupported || !subtitle.Enabled)
                {
                    continue;
                }

                if (!currentJobVM.IsEmbededSubtitleSuported)
                {
                    subtitle.SubtitleOutputMode = defaultMode;
                    SyncSubtitleOutputModeToJob(currentJobVM, subtitle, defaultMode);
                    continue;
                }

                JobMediaSourceItem jobMediaSourceItem = currentJobVM.Job != null ? currentJobVM.Job.GetJobMediaSourceItem(subtitle.UniqueId) : null;
                if (jobMediaSourceItem != null)
                {
                    subtitle.SubtitleOutputMode = jobMediaSourceItem.SubtitleOutputMode;
                    continue;
                }

                subtitle.SubtitleOutputMode = defaultMode;
                SyncSubtitleOutputModeToJob(currentJobVM, subtitle, defaultMode);
            }
        }

        /// <summary>
        /// Chooses the index shown by the apply-to-all combo. When embedded subtitles are
        /// unsupported or no enabled supported track exists, it shows the default. When all such
        /// tracks share mode 1 or all share mode 0, it shows that mode. Mixed modes fall back to
        /// the default; for example, modes [0, 1] with embedded support show 0.
        /// </summary>
        private void UpdateApplyToAllSubtitleOutputModeState()
        {
            // The combo is a named XAML element and can still be null if this runs before the
            // template has been built.
            if (ApplyToAllSubtitleOutputModeCombo == null)
            {
                return;
            }

            var currentJobVM = DataContext as MediaContentJobVM;
            int defaultMode = GetDefaultApplyToAllOutputMode(currentJobVM);

            if (SubtitleStreams == null)
            {
                _updatingApplyToAllSubtitleOutputMode = true;
                ApplyToAllSubtitleOutputModeCombo.SelectedIndex = defaultMode;
                _updatingApplyToAllSubtitleOutputMode = false;
                return;
            }

            ISubtitleStream[] enabledSubtitles = SubtitleStreams.Where(s => s.IsSubtitleOutputModeSupported && s.Enabled).ToArray();
            int nextIndex;
            if ((currentJobVM != null) && !currentJobVM.IsEmbededSubtitleSuported)
            {
                nextIndex = defaultMode;
            }
            else if (enabledSubtitles.Length == 0)
            {
                nextIndex = defaultMode;
            }
            else if (enabledSubtitles.All(s => s.SubtitleOutputMode == 1))
            {
                nextIndex = 1;
            }
            else if (enabledSubtitles.All(s => s.SubtitleOutputMode == 0))
            {
                nextIndex = 0;
            }
            else
            {
                nextIndex = defaultMode;
            }

            _updatingApplyToAllSubtitleOutputMode = true;
            ApplyToAllSubtitleOutputModeCombo.SelectedIndex = nextIndex;
            _updatingApplyToAllSubtitleOutputMode = false;
        }

        private void UpdateAllSubtitleSettingsExpandedState()
        {
            if (SubtitleStreams == null)
            {
                AllSubtitleSettingsExpanded = false;
                return;
            }

            ISubtitleStream[] supportedEnabledSubtitles = SubtitleStreams.Where(s => s.IsSubtitleOutputModeSupported && s.Enabled).ToArray();

            _updatingAllSubtitleSettingsExpanded = true;
            // True only when at least one enabled, supported subtitle exists and all of them are
            // expanded; an empty set yields false rather than the vacuous true that All would
            // give.
            AllSubtitleSettingsExpanded = (supportedEnabledSubtitles.Length > 0) && supportedEnabledSubtitles.All(s => s.IsSubtitleEditingExpanded);
            _updatingAllSubtitleSettingsExpanded = false;
        }

        private void UpdateHasSelectedSubtitleOutputSettings(MediaContentJobVM currentJobVM)
        {
            // True when a non-DVD job has at least one enabled subtitle that supports output
            // modes.
            HasSelectedSubtitleOutputSettings = (currentJobVM != null) &&
                                                !currentJobVM.OutputIsDVD &&
                                                (SubtitleStreams != null) &&
                                                SubtitleStreams.Any(s => s.IsSubtitleOutputModeSupported && s.Enabled);
        }

        /// <summary>
        /// Sets IsSubtitleEditingExpanded on supported subtitles, or only on enabled ones when
        /// enabledOnly is true. A DVD job leaves every subtitle unchanged; a DataContext that is
        /// not a MediaContentJobVM does not block the change.
        /// </summary>
        private void SetSubtitleEditingExpanded(bool expanded, bool enabledOnly = false)
        {
            if (SubtitleStreams == null)
            {
                return;
            }

            var currentJobVM = DataContext as MediaContentJobVM;
            if ((currentJobVM != null) && currentJobVM.OutputIsDVD)
            {
                return;
            }

            foreach (var subtitle in SubtitleStreams)
            {
                if (!subtitle.IsSubtitleOutputModeSupported)
                {
                    continue;
                }

                if (enabledOnly && !subtitle.Enabled)
                {
                    continue;
                }

                subtitle.IsSubtitleEditingExpanded = expanded;
            }
        }

        private void UpdateHasExpandableSubtitleSettings(MediaContentJobVM currentJobVM)
        {
            // Unlike HasSelectedSubtitleOutputSettings, this counts supported subtitles whether or
            // not they are enabled, and it refreshes that flag too.
            HasExpandableSubtitleSettings = (currentJobVM != null) &&
                                            !currentJobVM.OutputIsDVD &&
                                            (SubtitleStreams != null) &&
                                            SubtitleStreams.Any(s => s.IsSubtitleOutputModeSupported);
            UpdateHasSelectedSubtitleOutputSettings(currentJobVM);
        }

        private void HandleProfileResetComplete()
        {
            UpdateStreams();
        }

        /// <summary>
        /// Writes the edited settings of a container back into the job encoder's entry for that
        /// container, indexed by the container itself. The final true argument differs from the
        /// false passed when UpdateStreams fills a local encoder. It does nothing when the
        /// container, view model, encoder or per-container entry is missing.
        /// </summary>
        private void FinalizeStreams(IStreamContainer streamContainer)
        {
            var currentJobVM = DataContext as MediaContentJobVM;
            if ((streamContainer == null) || (currentJobVM == null))
            {
                return;
            }
            if (currentJobVM.Encoder == null)
            {
                return;
            }

            var encoder = currentJobVM.Encoder[streamContainer];
            if (encoder != null)
            {
                EncoderFactory.SetEncoderProperties(encoder, currentJobVM.CurrentBaseProfileInfo, streamContainer, true);
            }
        }

        /// <summary>
        /// Rebuilds both stream lists from StreamContainer for the current job. Without a stream
        /// container or a MediaContentJobVM, both lists are set to empty collections.
        /// </summary>
        private void UpdateStreams()
        {
            var currentJobVM = DataContext as MediaContentJobVM;
            if ((StreamContainer != null) && (StreamContainer is IStreamContainer) && (currentJobVM != null))
            {
                AudioStreams = new ObservableCollection<AudioProfileEditVM>();

                IStreamContainer currentStreamContainer = StreamContainer as IStreamContainer;
                IsAudioFilesOnly = currentJobVM is TranscodeAudioJobVM;

                if (!currentJobVM.OutputIsDVD)
                {
                    // A DVD menu container shows no streams for non-DVD output; AudioStreams is
                    // replaced by Clear and no subtitle state is computed.
                    if (currentStreamContainer is IDvdMenu)
                    {
                        Clear();
                        return;
                    }
                
                    IAudioStream[] audioStreams = currentStreamContainer.AudioStreams.OrderBy(o => o.Index).ToArray();
                    // With more than one audio stream, a separate encoder is built from the base
                    // profile (with argument 1) and filled from this container, so the per-stream
                    // edits work on it. With one or no stream, the job's default encoder is
                    // reused. If that is null, no audio rows are added.
                    if (audioStreams.Length > 1)
                    {
                        LocalEncoder = EncoderFactory.CreateEncoder(currentJobVM.CurrentBaseProfileInfo, 1);
                        EncoderFactory.SetEncoderProperties(LocalEncoder, currentJobVM.CurrentBaseProfileInfo, currentStreamContainer, false);
                    }
                    else
                    {
                        LocalEncoder = currentJobVM.Encoder != null ? currentJobVM.Encoder.Default : null;
                    }
                    if (LocalEncoder != null)
                    {
                        // Sync controls are disabled only for an audio-only job with exactly one
                        // audio stream.
                        bool disableSyncControls = ((audioStreams.Count() == 1) && (currentJobVM is TranscodeAudioJobVM));
                        bool first = true;
                        foreach (IAudioStream current in audioStreams)
                        {
                            // Each row edits the encoder's first audio settings for its own
                            // stream. Only the first row can start expanded, and only when the
                            // saved view preference says so.
                            AudioStreams.Add(new AudioProfileEditVM(currentJobVM, LocalEncoder.FirstAudio, current, disableSyncControls) { IsAudioEditingExpanded = (Locator.Options.ViewPrefs.AudioTabMoreOptionsExpanded && first) });
                            first = false;
                        }
                    }
                }
                else
                {
                    // dvds don't support editing individual audio streams
                    foreach (IAudioStream current in currentStreamContainer.AudioStreams.OrderBy(o => o.Index))
                    {
                        // DVD rows get no encoder settings, so they can be enabled and reordered
                        // but not edited individually.
                        AudioStreams.Add(new AudioProfileEditVM(currentJobVM, null, current, false));
                    }
                }

                // Subtitles are listed by Index. The following calls run in this order so the
                // defaults are applied after the container support refresh, and the combo, toggle
                // and flags are computed from the modes just set.
                SubtitleStreams = new ObservableCollection<ISubtitleStream>(currentStreamContainer.SubtitleStreams.OrderBy(o => o.Index));
                RefreshSubtitleContainerSupport(currentJobVM);
                ApplyDefaultSubtitleOutputModesToSelectedTracks(currentJobVM);
                UpdateHasExpandableSubtitleSettings(currentJobVM);
                UpdateApplyToAllSubtitleOutputModeState();
                UpdateAllSubtitleSettingsExpandedState();
                // If no subtitle is expanded yet, the enabled ones are expanded by default; a
                // subtitle already expanded means an earlier state is kept.
                if ((currentJobVM.OutputIsDVD == false) &&
                    (SubtitleStreams.Any(i => i.IsSubtitleEditingExpanded) == false))
                {
                    SetSubtitleEditingExpanded(expanded: true, enabledOnly: true);
                }

                AudioHeaderCheckBox.IsChecked = UpdateParentState(AudioStreams);
                AnySelectableSubtitles = currentStreamContainer.SubtitleStreams.Where(i => i.CanChangeEnabled).Any();
                UpdateSubtitlesHeaderCheckBox();
                // Here audioStreams and subtitleStreams are the list box elements, not the local
                // array declared in the non-DVD branch above.
                audioStreams.SelectedIndex = 0;
                subtitleStreams.SelectedIndex = 0;
                // The more/less buttons appear only when more than one audio row exists.
                MoreLessButtons.Visibility = AudioStreams.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
                EnsureValidTabSelection();
            }
            else
            {
                Clear();
            }
        }

        /// <summary>
        /// Only tabs 0 and 2 are moved between, and only when the selected one is empty and the
        /// other has content; any other tab index is left as is.
        /// </summary>
        private void EnsureValidTabSelection()
        {
            bool hasAudio = AudioStreams != null && AudioStreams.Any();
            bool hasSubtitles = SubtitleStreams != null && SubtitleStreams.Any();

            // If the Audio tab is selected (0) but there are no audios, but there are subtitles, move to Subtitle tab (2)
            if (SelectedTabIndex == 0 && !hasAudio && hasSubtitles)
            {
                SelectedTabIndex = 2;
            }
            // If the Subtitle tab is selected (2) but there are no subtitles, but there are audios, move to Audio tab (0)
            else if (SelectedTabIndex == 2 && !hasSubtitles && hasAudio)
            {
                SelectedTabIndex = 0;
            }
        }

        /// <summary>
        /// Uses empty collections rather than null, so bound lists show nothing and the Any/Where
        /// checks elsewhere still have a list to read.
        /// </summary>
        private void Clear()
        {
            AudioStreams = new ObservableCollection<AudioProfileEditVM>();
            SubtitleStreams = new ObservableCollection<ISubtitleStream>();
        }


        private delegate void SwapAction<T>(T itemA, T itemB);

        //move the stream up or down and update their priorities, but keep audio and subtitles seperate
        public ICommand MoveUp
        {
            // Each read creates a new RelayCommand whose parameter is the row to move; -1 moves it
            // toward the top and +1 toward the bottom.
            get { return new RelayCommand(param => MoveItem(param, -1)); }
        }

        public ICommand MoveDown
        {
            get { return new RelayCommand(param => MoveItem(param, +1)); }
        }

        /// <summary>
        /// Audio rows and subtitles are moved within their own lists only. Audio swaps the Index of
        /// the underlying streams, and subtitles swap their own Index.
        /// </summary>
        private void MoveItem(object item, int offset)
        {
            if (item is AudioProfileEditVM)
            {
                MoveItem((AudioProfileEditVM)item, offset, AudioStreams, audioStreams, (a, b) => SwapIndexes(a.AudioStream.Stream, b.AudioStream.Stream));
            }
            else if (item is ISubtitleStream)
            {
                MoveItem((ISubtitleStream)item, offset, SubtitleStreams, subtitleStreams, SwapIndexes);
            }
        }

        /// <summary>
        /// Swaps the item with its neighbour at index + offset, reselects it at its new place, then
        /// lets the action swap the stream Index values. For example, [A, B, C] with B moved up
        /// becomes [B, A, C], and SwapIndexes(B, A) is called. Moving A up gives newIndex -1 and
        /// changes nothing, as does an item not in the list.
        /// </summary>
        private static void MoveItem<T>(T item, int offset, ObservableCollection<T> items, ListBox listBox, SwapAction<T> action)
        {
            if (item == null || items == null)
                return;

            int index = items.IndexOf(item);
            int newIndex = index + offset;
            if (index != -1 && newIndex >= 0 && newIndex < items.Count)
            {
                // Selection is cleared before the two slots are overwritten, then set on the moved
                // item at its new position.
                listBox.SelectedItem = null;

                items[index] = items[newIndex];
                items[newIndex] = item;

                listBox.SelectedItem = items[newIndex];

                action(item, items[index]);
            }
        }

        /// <summary>
        /// Exchanges the two Index values; for example, A.Index 3 and B.Index 5 become 5 and 3. If
        /// either item is null, both keep their values.
        /// </summary>
        private static void SwapIndexes(IItem itemA, IItem itemB)
        {
            if (itemA != null && itemB != null)
            {
                // swap the Index properties of the two items
                int newIndex = itemB.Index;
                itemB.Index = itemA.Index;
                itemA.Index = newIndex;
            }
        }

        public ICommand EditAudioCommand 
        {
            get { return new RelayCommand(param => EditAudio(param as AudioProfileEditVM)); }            
        }

        /// <summary>
        /// Keeps at most one audio row expanded: when the given row is expanded, all others are
        /// collapsed and it is selected. A collapsed or null row changes nothing.
        /// </summary>
        private void EditAudio(AudioProfileEditVM item)
        {
            if (item != null)
            {
                if (item.IsAudioEditingExpanded)
                {
                    //First unexpand all the others
                    foreach (AudioProfileEditVM apevm in AudioStreams)
                    {
                        if (apevm != item)
                        {
                            apevm.IsAudioEditingExpanded = false;
                        }
                    }

                    // Then select this one
                    audioStreams.SelectedItem = item;
                }
            }
        }

        public bool AnySelectableSubtitles
        {
            get { return (bool)GetValue(AnySelectableSubtitlesProperty); }
            set { SetValue(AnySelectableSubtitlesProperty, value); }
        }

        public bool IsCompactMode
        {
            get { return (bool)GetValue(IsCompactModeProperty); }
            set { SetValue(IsCompactModeProperty, value); }
        }

        public int SelectedTabIndex
        {
            get { return (int)GetValue(SelectedTabIndexProperty); }
            set { SetValue(SelectedTabIndexProperty, value); }
        }

        public bool OutputIsDVD
        {
            get { return (bool)GetValue(OutputIsDVDProperty); }
            set { SetValue(OutputIsDVDProperty, value); }
        }

        public bool ShowVideoFileSubtitleOptions
        {
            get { return (bool)GetValue(ShowVideoFileSubtitleOptionsProperty); }
            set { SetValue(ShowVideoFileSubtitleOptionsProperty, value); }
        }

        public IItem StreamContainer
        {
            get { return (IItem)GetValue(StreamContainerProperty); }
            set { SetValue(StreamContainerProperty, value); }
        }

        public RoutedEventHandler SelectionChanged
        {
            get { return (RoutedEventHandler)GetValue(SelectionChangedProperty); }
            set { SetValue(SelectionChangedProperty, value); }
        }

        // This property is here because it's a convenient way to automatically refresh the UI, the VM will never read this value
        public ObservableCollection<AudioProfileEditVM> AudioStreams
        {
            get { return (ObservableCollection<AudioProfileEditVM>)GetValue(AudioStreamsProperty); }
            set { SetValue(AudioStreamsProperty, value); }
        }

        public ObservableCollection<ISubtitleStream> SubtitleStreams
        {
            get { return (ObservableCollection<ISubtitleStream>)GetValue(SubtitleStreamsProperty); }
            set { SetValue(SubtitleStreamsProperty, value); }
        }

        public bool SelectSubtitle
        {
            get { return (bool)GetValue(SelectSubtitleProperty); }
            set { SetValue(SelectSubtitleProperty, value); }
        }

        public bool AllSubtitleSettingsExpanded
        {
            get { return (bool)GetValue(AllSubtitleSettingsExpandedProperty); }
            set { SetValue(AllSubtitleSettingsExpandedProperty, value); }
        }

        public bool HasExpandableSubtitleSettings
        {
            get { return (bool)GetValue(HasExpandableSubtitleSettingsProperty); }
            set { SetValue(HasExpandableSubtitleSettingsProperty, value); }
        }

        public bool HasSelectedSubtitleOutputSettings
        {
            get { return (bool)GetValue(HasSelectedSubtitleOutputSettingsProperty); }
            set { SetValue(HasSelectedSubtitleOutputSettingsProperty, value); }
        }

        public bool ShowFileSize
        {
            get { return (bool)GetValue(ShowFileSizeProperty); }
            set { SetValue(ShowFileSizeProperty, value); }
        }

        public bool IsAudioFilesOnly
        {
            get { return (bool)GetValue(IsAudioFilesOnlyProperty); }
            set { SetValue(IsAudioFilesOnlyProperty, value); }
        }

        private void DisclosureButton_Click(object sender, RoutedEventArgs e)
        {
            // Saves whether any audio row is expanded; UpdateStreams reads this preference to
            // decide if the first row starts expanded.
            Locator.Options.ViewPrefs.AudioTabMoreOptionsExpanded = AudioStreams.Any(i => i.IsAudioEditingExpanded);
        }

        /// <summary>
        /// Last delay text accepted by either delay box; it is restored when a value over the limit
        /// is entered.
        /// </summary>
        private string lastDelay = "0";
        /// <summary>
        /// Strips invalid characters first, then enforces the upper limit, but only when
        /// DataContext is an EditProfileVM. Text that cannot be parsed, such as "" or "-", parses
        /// as 0 and is accepted. For example, "36000001" is over the limit and the box goes back to
        /// lastDelay.
        /// </summary>
        private void SubtitleDelay_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetCorrectValue(sender);

            TextBox textBox = sender as TextBox;
            EditProfileVM editProfile = this.DataContext as EditProfileVM;
            if (textBox != null && editProfile != null)
            {
                int inputvalue = 0;
                int.TryParse(textBox.Text, out inputvalue);
                int maxValue = 10 * 3600000;//10h, limit to 10h. 36000000 = 10x60x60x1000;
                if (inputvalue > maxValue)
                {
                    textBox.Text = lastDelay;
                    return;
                }
                lastDelay = textBox.Text;
            }
        }

        /// <summary>
        /// Replaces the text with its cleaned form only when it holds a character that is not
        /// allowed. Setting Text raises TextChanged again, but the cleaned text passes on the
        /// second pass.
        /// </summary>
        private void SetCorrectValue(object sender)
        {
            TextBox tbx = sender as TextBox;
            string corrVal;
            if (tbx != null && !AreAllValidNumericChars(tbx.Text, out corrVal))
            {
                tbx.Text = corrVal;
            }
        }

        /// <summary>
        /// Keeps digits, plus a '-' only if no character has been kept before it. It returns false
        /// if anything was dropped, with the kept characters in corrVal. For example, "-12a3" gives
        /// "-123" and false, "1-2" gives "12" and false, and an empty string gives "" and true.
        /// </summary>
        private bool AreAllValidNumericChars(string str, out string corrVal)
        {
            corrVal = "";
            bool ret = true;
            bool found = false;
            foreach (char c in str)
            {
                if (!found && c == '-')
                {
                    corrVal += c.ToString();
                    found = true;
                }
                else if (Char.IsNumber(c))
                {
                    corrVal += c.ToString();
                    found = true;
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }

        // Validation for preview keyboard input
        private void SubtitleDelay_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            PreviewTextInput4All(sender, e);
        }

        /// <summary>
        /// Blocks typed text that is not numeric, and blocks any input that would make the box 10
        /// or more characters long. Selected text counts as replaced: 9 characters with nothing
        /// selected plus one more gives 10, so the input is refused. A lone '-' always passes here,
        /// even mid-text; TextChanged removes it afterwards if misplaced.
        /// </summary>
        private void PreviewTextInput4All(object sender, TextCompositionEventArgs e)
        {
            string corrVal;
            // Check that only numeric characters have been input
            e.Handled = !AreAllValidNumericChars(e.Text, out corrVal);

            TextBox txtDest = (TextBox)e.OriginalSource;
            if (txtDest != null)
            {
                e.Handled |= txtDest.Text.Length - txtDest.SelectionLength + e.Text.Length >= 10;
            }

            base.OnPreviewTextInput(e);
        }

        #region Subtitles

        /// <summary>
        /// Lets the user pick subtitle files and adds each one to the job. The dialog starts in the
        /// saved subtitle folder if it exists, or else in the folder of the job's source file.
        /// Multiple selection is turned off on the forced-subtitle page.
        /// </summary>
        private void btnVideoEdit_AddSubtitle_Click(object sender, RoutedEventArgs e)
        {
            var currentJobVM = DataContext as MediaContentJobVM;

            // Configure open file dialog box
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.DefaultExt = ".*";

            string strFilter = string.Empty;

            // strFilter starts empty, so no '|' separator is added before the subtitle filter.
            strFilter = strFilter + ((!string.IsNullOrEmpty(strFilter)) ? "|" : "") +
                        MakeFilterString("idsSubtitleFilesFilter", ImportPathScanner.SupportedSubtitleExtensions);

            string path;
            path = Locator.Options.Pathes.SubtitlePath;
            if ((path.Length <= 0) || !Directory.Exists(path))
            {

                string outputPath = ((PttFileMediaSource)currentJobVM.MediaSource).SourcePath;
                // The folder is taken as everything before the last backslash, for example
                // C:\media\clip.mkv gives C:\media.
                int pos = outputPath.LastIndexOf("\\");
                path = outputPath.Substring(0, pos);
            }

            if(!String.IsNullOrEmpty(path) && Directory.Exists(path))
            {
                dlg.InitialDirectory = path;
            }

            dlg.Filter = strFilter;
            dlg.CheckPathExists = true;
            dlg.CheckFileExists = true;
            dlg.FileName = "";
            dlg.Multiselect = !(currentJobVM.IsForcedSubtitlePage);

            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            // Update project info
            if (result == true)
            {
                // Open document
                var paths = dlg.FileNames;

                foreach (var file in paths) {
                    currentJobVM.AddSubtitle(file);
                }

                // The folder of the first chosen file becomes the saved subtitle path for the next
                // dialog, and the job then updates its subtitle index selection.
                if (paths[0].Length > 0)
                {
                    int pos = paths[0].LastIndexOf("\\");
                    path = paths[0].Substring(0, pos);

                    Locator.Options.Pathes.SubtitlePath = path;
                }
                currentJobVM.UpdateSubtitlesIndexSelection();
            }
        }

        /// <summary>
        /// Fills the localized filter resource with two lists of the same extensions: {0}
        /// space-separated and {1} semicolon-separated. For example, ".srt" and ".ass" give "*.srt
        /// *.ass" and "*.srt;*.ass".
        /// </summary>
        private string MakeFilterString(string filterString, IEnumerable<string> extensions)
        {
            string loadedFilterString = StringLoader.Load(filterString);
            string exts = string.Empty;
            string exts2 = string.Empty;
            foreach (var ext in extensions)
            {
                if (!string.IsNullOrEmpty(exts))
                {
                    exts += " ";
                }
                exts += "*" + ext;
                if (!string.IsNullOrEmpty(exts2))
                {
                    exts2 += ";";
                }
                exts2 += "*" + ext;
            }
            return string.Format(loadedFilterString, exts, exts2);
        }

        /// <summary>
        /// Each click adds 500 to the row's delay and the decrease button subtracts 500, so two
        /// increase clicks from 0 give 1000. Rows whose DataContext is not an ItemSubtitleViewModel
        /// are ignored.
        /// </summary>
        private void IncreaseDelay_BtnClick(object sender, RoutedEventArgs e)
        {
            ItemSubtitleViewModel subtitle = (sender as Button).DataContext as ItemSubtitleViewModel;
            if (subtitle != null)
                subtitle.SubtitleDelay += 500;
        }

        private void DecreaseDelay_ButtonClick(object sender, RoutedEventArgs e)
        {
            ItemSubtitleViewModel subtitle = (sender as Button).DataContext as ItemSubtitleViewModel;
            if (subtitle != null)
                subtitle.SubtitleDelay -= 500;
        }

        /// <summary>
        /// Removes the subtitle by its SubtitleIndex, then has the job update its subtitle index
        /// selection. The overload below does the same for routed events without mouse arguments.
        /// </summary>
        private void DeleteSubtitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ItemSubtitleViewModel subtitle = (sender as FrameworkElement).DataContext as ItemSubtitleViewModel;
            if (subtitle != null)
            {
                var jobVM = DataContext as MediaContentJobVM;
                jobVM.RemoveSubtitle(subtitle.SubtitleIndex);
                jobVM.UpdateSubtitlesIndexSelection();
            }
        }

        private void DeleteSubtitle_MouseDown(object sender, RoutedEventArgs e)
        {
            ItemSubtitleViewModel subtitle = (sender as FrameworkElement).DataContext as ItemSubtitleViewModel;
            if (subtitle != null)
            {
                var jobVM = DataContext as MediaContentJobVM;
                jobVM.RemoveSubtitle(subtitle.SubtitleIndex);
                jobVM.UpdateSubtitlesIndexSelection();
            }
        }

        /// <summary>
        /// Reordering of added subtitles is done by the job view model, which is given the row's
        /// SubtitleIndex.
        /// </summary>
        private void MoveSubtitleDown_ButtonClick(object sender, MouseButtonEventArgs e)
        {
            ItemSubtitleViewModel subtitle = (sender as FrameworkElement).DataContext as ItemSubtitleViewModel;
            if (subtitle != null)
            {
                (DataContext as MediaContentJobVM).MoveSubtitleDown(subtitle.SubtitleIndex);
            }
        }

        private void MoveSubtitleUp_ButtonClick(object sender, MouseButtonEventArgs e)
        {
            ItemSubtitleViewModel subtitle = (sender as FrameworkElement).DataContext as ItemSubtitleViewModel;
            if (subtitle != null)
            {
                (DataContext as MediaContentJobVM).MoveSubtitleUp(subtitle.SubtitleIndex);
            }
        }

        #endregion

        #region Forced Subtitles

        /// <summary>
        /// Same validation and limit as SubtitleDelay_TextChanged, and it shares the same lastDelay
        /// value.
        /// </summary>
        private void ForcedSubtitleDelay_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetCorrectValue(sender);

            TextBox textBox = sender as TextBox;
            EditProfileVM editProfile = this.DataContext as EditProfileVM;
            if (textBox != null && editProfile != null)
            {
                int inputvalue = 0;
                int.TryParse(textBox.Text, out inputvalue);
                int maxValue = 10 * 3600000; //10h, limit to 10h. 36000000 = 10x60x60x1000;
                if (inputvalue > maxValue)
                {
                    textBox.Text = lastDelay;
                    return;
                }
                lastDelay = textBox.Text;
            }
        }

        /// <summary>
        /// The forced subtitle delay is changed through the job view model in steps of 500, and the
        /// decrease handler passes -500.
        /// </summary>
        private void ForcedIncreaseDelay_BtnClick(object sender, RoutedEventArgs e)
        {
            var jobVM = DataContext as MediaContentJobVM;
            if (jobVM != null)
            {
                jobVM.UpdateForcedSubtitle(500);
            }
        }

        private void ForcedDecreaseDelay_ButtonClick(object sender, RoutedEventArgs e)
        {
            var jobVM = DataContext as MediaContentJobVM;
            if (jobVM != null)
            {
                jobVM.UpdateForcedSubtitle(-500);
            }
        }

        private void DeleteForcedSubtitle_MouseDown(object sender, RoutedEventArgs e)
        {
            var jobVM = DataContext as MediaContentJobVM;
            if (jobVM != null)
            {
                jobVM.RemoveForcedSubtitle();
            }
        }

        /// <summary>
        /// Overrides whatever was picked: the forced-subtitle page always shows AddSubtitleType[1],
        /// and other pages show [0]. Setting SelectedItem raises this handler once more, but the
        /// second pass assigns the same item and so ends there.
        /// </summary>
        private void comboSubtitleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentjob = DataContext as MediaContentJobVM;
            if (currentjob != null)
            {
                if (currentjob.IsForcedSubtitlePage)
                {
                    comboSubtitleType.SelectedItem = currentjob.AddSubtitleType[1];
                }
                else
                {
                    comboSubtitleType.SelectedItem = currentjob.AddSubtitleType[0];
                }
            }
        }
        #endregion
    }
}
