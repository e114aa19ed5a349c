/*
 * Models one subtitle clip on the timeline: its text, style, position and start and end times,
 * plus a paired translate item that mirrors its timing, selection, deletion and time-span update
 * flag. Property setters push each change to the owning track as an effect update and record it in
 * a pending undo list. StartAction and EndAction bracket an edit: StartAction clears that list,
 * and EndAction folds it into one UndoAction in the item's own history and registers it with
 * VideoEditHistory. Undo and Redo replay those entries through reflection. The class also wires an
 * in-place DTTextBox for editing and turns times into pixel positions for the timeline view.
 */
using CommonWindow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DorleRex.DTTextEdit;
using DorleRex.Helper;
using DorleRex.Playback;
using DorleRex.Timeline.Helper;
using DorleRex.Timeline.ViewModels;
using NEEPro;
using UndoAction = DorleRex.Timeline.ViewModels.UndoAction;
using System.Xml.Linq;

namespace DorleRex.Timeline
{
    /// <summary>
    /// Every setter that feeds the renderer calls Track.UpdateEffect, but only under a guard:
    /// IsInit for text and time, IsUpdateTimeSpan for time, and IsUpdate for style and position.
    /// Callers that change many values flip these flags so the effect is pushed once or only when
    /// wanted.
    /// </summary>
    public class SubtitleItem : VisualItem
    {
        /// <summary>
        /// Base gap, in the same units as OffsetY, between the subtitle box and the vertical centre
        /// line, used by BoundingBoxHeight for the first automatic placement; a translate item uses
        /// a fifth of it (30 / 5 = 6).
        /// </summary>
        public static long DEFAULT_OFFSETY = 30L;
        /// <summary>
        /// Starting value of fontSize for every new item.
        /// </summary>
        public static int DEFAULT_FONT_SIZE = 48;
        private MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
        /// <summary>
        /// Subtracted from the effect rectangle's x and y in BoundingBoxX and BoundingBoxY; at zero
        /// the box sits exactly on the rectangle.
        /// </summary>
        private const long BOUNDING_BOX_OFFSET = 0L;

        /// <summary>
        /// 元素修改按钮状态
        /// </summary>
        private EditStatus _currentStatus = EditStatus.Close;

        private ItemEventHelper _itemEventHelper;
        /// <summary>
        /// Committed history of this item only: each UndoAction groups the property changes from
        /// one StartAction/EndAction pair, and index marks the last action that is currently
        /// applied.
        /// </summary>
        private List<UndoAction> undoActions = new List<UndoAction>();
        /// <summary>
        /// Pending changes of the edit now in progress; AddUndoProperty merges into it and
        /// EndAction turns it into one UndoAction and then empties it.
        /// </summary>
        private List<UndoProperty> undoPropertys = new List<UndoProperty>();
        FrameworkElement _view;
        /// <summary>
        /// Position in undoActions of the last applied action; -1 means nothing to undo, and Count
        /// - 1 means nothing to redo.
        /// </summary>
        private int index = -1;

        //更新自动缩放
        bool isUpdateZoom = false;

        //是否开始按键操作
        bool bStartAction = false;

        //翻译定时器
        DispatcherTimer translateTimer;

        #region Private Properties
        private bool isDeleted;
        private bool isTranslating;
        private bool isTranslateFinished;
        /// <summary>
        /// Starts true so that a finished translation starts the 3-second timer unless a failure
        /// has been reported first.
        /// </summary>
        private bool isTranslateSucceeded = true;

        /// <summary>
        /// Shared view model for all items on the track; a translate item built by the copy
        /// constructor gets the track's TranslatePropertyViewModel instead.
        /// </summary>
        private SubtitlePropertyViewModel propertyViewModel;

        private double resolutionWidth;
        private double resolutionHeight;

        private string text = "";
        /// <summary>
        /// The main item's companion that carries the translated text; the companion's own
        /// translateItem stays null, and several setters use that null to tell the two apart.
        /// </summary>
        private SubtitleItem translateItem;

        private long startTime;
        private long endTime;

        private string font = "Arial";
        private int fontSize = DEFAULT_FONT_SIZE;
        private int fontStyle = 0; //default

        private int alignment = 1;
        /// <summary>
        /// Colors are kept as uint values produced by ColorTranslator from WPF colors; the shadow
        /// default carries alpha 0x80 and the background starts transparent and switched off.
        /// </summary>
        private uint textColor = Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.White);
        public bool isSelected = false;
        private bool isTextColorEnabled = true;
        private uint outlineColor = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.Black);
        private bool isOutlineColorEnabled = true;
        private uint shadowColor = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(0x80, 0x00, 0x00, 0x00));
        private bool isShadowColorEnabled = true;
        private uint backgroundColor = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.Transparent);
        private bool isBackgroundColorEnabled = false;

        private double _outlineThickness = 1;
        private double shadowPosition = 1;
        private long offsetX = 0;
        private long offsetY = 0;
        private double scale = 100;
        private int letterSpacing = 0;
        private int lineSpacing = 0;

        private TLRect effectScope;
        private double boundingBoxHeight;

        private double _itemWidth = 0;
        private double _itemHeight = 0;

        /// <summary>
        /// Raw flag behind IsSplitEnabled; the getter combines it with selection, duration and
        /// translation state.
        /// </summary>
        private bool isSplitEnable;
        #endregion // Private Properties

        #region Public Properties
        /// <summary>
        /// Builds the translate companion of a main item: it shares the main item's timeline and
        /// track and copies its resolution and time-span flag. SetStartTimeCommand and
        /// SetEndTimeCommand are not set here, and no history entry is made.
        /// </summary>
        public SubtitleItem(SubtitleItem subtitle, bool isTranslate)
            : base(subtitle.Timeline, subtitle.Track)
        {
            // IsInit stays true while the fields are filled so that the Text setter below records
            // no undo entry and pushes no effect to the track.
            this.IsInit = true;

            this.EffectType = EffectType.Subtitle;

            this.ResolutionWidth = subtitle.ResolutionWidth;
            this.ResolutionHeight = subtitle.ResolutionHeight;
            this.IsUpdateTimeSpan = subtitle.IsUpdateTimeSpan;
            if (isTranslate)
            {
                // The view model is assigned only when isTranslate is true; with false,
                // propertyViewModel stays null, and the Text and OffsetY setters read it.
                this.propertyViewModel = (this.Track as SubtitleTrack).TranslatePropertyViewModel;
                this.Text = "";
            }

            this.IsInit = false;
        }


        /// <summary>
        /// Creates a main subtitle item on a subtitle track, takes the playback size as its
        /// resolution, builds its translate companion, and, when isAddHistory is true, seeds its
        /// history with a Create entry so that a global undo removes the item again.
        /// </summary>
        public SubtitleItem(Track subtitleTrack, bool isUpdateZoom = false, bool isAddHistory = true) : base(subtitleTrack.TimelineViewModel,
            subtitleTrack)
        {
            this.EffectType = EffectType.Subtitle;

            this.propertyViewModel = (subtitleTrack as SubtitleTrack).SubtitlePropertyViewModel;

            this.isUpdateZoom = isUpdateZoom;

            this.SetStartTimeCommand = (subtitleTrack as SubtitleTrack).SetStartTimeCommand;
            this.SetEndTimeCommand = (subtitleTrack as SubtitleTrack).SetEndTimeCommand;

            this.ResolutionWidth = this.Timeline.PlaybackController.Width;
            this.ResolutionHeight = this.Timeline.PlaybackController.Height;

            // This is set before TranslateItem exists, so the setter's propagation finds no
            // companion; the copy constructor then reads the flag straight from this item.
            this.IsUpdateTimeSpan = true;

            this.TranslateItem = new SubtitleItem(this, true);
            this.ReportPropertyChanged("TranslateItem");

            if (isAddHistory)
            {
                // Seeds the history as if a Create action had been committed: undoActions holds
                // one entry and index is 0, so the first Undo runs the Create case and deletes the
                // item from the track.
                UndoAction undoAction = new UndoAction();
                undoAction.Add(UndoType.Create, "", "", "");
                this.undoActions.Add(undoAction);
                this.index = 0;
                VideoEditHistory.AddHistory(new  UndoRedoOperation() { Items = { this } });
            }
        }

        /// <summary>
        /// Gates the track update in the StartTime and EndTime setters; Undo and Redo clear it
        /// while they restore times so that the effect is updated once at the end instead of on
        /// every set. The value is copied onto the translate item.
        /// </summary>
        public override bool IsUpdateTimeSpan
        {
            get
            {
                return this.isUpdateTimeSpan;
            }
            set
            {
                if (this.isUpdateTimeSpan != value)
                {
                    this.isUpdateTimeSpan = value;
                    if (this.TranslateItem != null)
                    {
                        this.TranslateItem.IsUpdateTimeSpan = this.isUpdateTimeSpan;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other flags, this setter has no change check, so every assignment is also
        /// passed to the translate item; OnBoundingBoxChanged reads it to drop deferred updates for
        /// removed items.
        /// </summary>
        public override bool IsDeleted
        {
            get
            {
                return this.isDeleted;
            }
            set
            {
                this.isDeleted = value;
                if (this.TranslateItem != null)
                {
                    this.TranslateItem.IsDeleted = this.IsDeleted;
                }
            }
        }

        public bool IsTranslating
        {
            get
            {
                return this.isTranslating;
            }
            set
            {
                if (this.isTranslating != value)
                {
                    this.isTranslating = value;
                    this.ReportPropertyChanged("IsTranslating");
                }
            }
        }

        /// <summary>
        /// Setting it true while IsTranslateSucceeded holds starts a one-shot 3000 ms timer whose
        /// tick sets it back to false. Setting it false, or true after a failure, stops and drops
        /// any running timer.
        /// </summary>
        public bool IsTranslateFinished
        {
            get
            {
                return this.isTranslateFinished;
            }
            set
            {
                if (this.isTranslateFinished != value)
                {
                    this.isTranslateFinished = value;
                    this.ReportPropertyChanged("IsTranslateFinished");
                    // The null check keeps a second true from stacking a new timer on top of one
                    // that is still counting.
                    if (this.isTranslateFinished && this.IsTranslateSucceeded)
                    {
                        if (this.translateTimer == null)
                        {
                            this.translateTimer = new DispatcherTimer();
                            this.translateTimer.Interval = TimeSpan.FromMilliseconds(3000);
                            this.translateTimer.Tick += this.translateTimer_Tick;
                            this.translateTimer.Start();
                        }

                    }
                    else
                    {
                        // This branch also runs from translateTimer_Tick, which has already nulled
                        // the timer, so the check finds nothing to stop there.
                        if (this.translateTimer != null)
                        {
                            this.translateTimer.Stop();
                            this.translateTimer = null;
                        }
                    }
                }
            }
        }

        public bool IsTranslateSucceeded
        {
            get
            {
                return this.isTranslateSucceeded;
            }
            set
            {
                if (this.isTranslateSucceeded != value)
                {
                    this.isTranslateSucceeded = value;
                    this.ReportPropertyChanged("IsTranslateSucceeded");
                }
            }
        }


        public SubtitlePropertyViewModel PropertyViewModel
        {
            get
            {
                return this.propertyViewModel;
            }

            set
            {
                if (this.propertyViewModel != value)
                {
                    this.propertyViewModel = value;
                    this.ReportPropertyChanged("PropertyViewModel");
                }
            }
        }

        public double ResolutionWidth
        {
            get
            {
                return this.resolutionWidth;
            }
            set
            {
                this.resolutionWidth = value;
                this.ReportPropertyChanged("ResolutionWidth");
            }
        }

        public double ResolutionHeight
        {
            get
            {
                return this.resolutionHeight;
            }
            set
            {
                this.resolutionHeight = value;
                this.ReportPropertyChanged("ResolutionHeight");
            }
        }

        /// <summary>
        /// Text changes made outside initialisation are recorded for undo, sent to the track as a
        /// Text effect, and reported to the view model through UpdateChangable.
        /// </summary>
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                if (this.text != value)
                {
                    string oldValue = this.text;
                    this.text = value;
                    // During construction IsInit is true, so the initial empty text of a translate
                    // item creates no undo entry.
                    if (!this.IsInit)
                    {
                        this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "Text", oldValue, value));
                        this.Track.UpdateEffect(this, EffectProperty.Text);
                        this.propertyViewModel.UpdateChangable();
                    }
                    this.ReportPropertyChanged("Text");
                }
            }
        }

        public SubtitleItem TranslateItem
        {
            get
            {
                return this.translateItem;
            }
            set
            {
                if (this.translateItem != value)
                {
                    this.translateItem = value;
                    this.ReportPropertyChanged("TranslateItem");
                }
            }
        }

        /// <summary>
        /// Setting the start time records undo on the main item only, updates the track when
        /// IsUpdateTimeSpan allows, refreshes the frame-based display values, copies the time onto
        /// the translate item, and recomputes the pixel layout.
        /// </summary>
        public override long StartTime
        {
            get
            {
                return this.startTime;
            }
            set
            {
                if (this.startTime != value)
                {
                    long oldValue = this.startTime;
                    this.startTime = value;
                    if (!this.IsInit)
                    {
                        // Only the main item has a TranslateItem, so this records the change once;
                        // the companion, which gets the same value further down, records nothing.
                        if (this.TranslateItem != null)
                        {
                            this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "StartTime", oldValue, value));
                        }
                        // Undo and Redo clear IsUpdateTimeSpan on both items here and push a
                        // single TimeSpan update afterwards.
                        if (this.IsUpdateTimeSpan)
                        {
                            this.Track.UpdateEffect(this, EffectProperty.TimeSpan);
                        }
                    }

                    // DisplayStartTimeFrame must be refreshed before UpdateLayout below, which
                    // reads it to place the clip.
                    this.DisplayStartTimeFrame = this.StartTimeFrame;
                    this.ReportPropertyChanged("StartTime");
                    this.ReportPropertyChanged("StartTimeFrame");
                    this.ReportPropertyChanged("DisplayStartTimeFrame");
                    this.ReportPropertyChanged("DisplayDuration");
                    this.ReportPropertyChanged("Duration");
                    this.ReportPropertyChanged("IsSplitEnabled");
                    if (this.TranslateItem != null)
                    {
                        // The companion's setter runs the same path, but with no TranslateItem of
                        // its own it records no undo and stops there.
                        this.TranslateItem.StartTime = value;
                    }
                    this.UpdateLayout();
                }
            }
        }
        public long OldStartTimeFrame { set; get; }
        /// <summary>
        /// Frame view of StartTime: the getter converts the stored duration to frames at the
        /// timeline frame rate, and the setter converts frames back and assigns StartTime only when
        /// the duration really changes, saving the previous frame number in OldStartTimeFrame
        /// first.
        /// </summary>
        public override long StartTimeFrame
        {
            get
            {
                return RefTime.DurationToFrameCount(this.startTime, this.Timeline.FrameRate);
            }
            set
            {
                long duration = RefTime.FrameCountToDuration(value, this.Timeline.FrameRate);
                // Comparing durations rather than frames means that setting the same frame again
                // does nothing and leaves OldStartTimeFrame untouched.
                if (duration != this.startTime)
                {
                    OldStartTimeFrame = RefTime.DurationToFrameCount(this.startTime, this.Timeline.FrameRate);
                    this.StartTime = duration;
                }
            }
        }


        /// <summary>
        /// Same steps as StartTime, but here the change notifications go out before the undo record
        /// and the track update, and only after that does the value move to the translate item and
        /// the layout.
        /// </summary>
        public override long EndTime
        {
            get
            {
                return this.endTime;
            }
            set
            {
                if (this.endTime != value)
                {
                    long oldValue = this.endTime;
                    this.endTime = value;

                    this.DisplayEndTimeFrame = this.EndTimeFrame;
                    this.ReportPropertyChanged("EndTime");
                    this.ReportPropertyChanged("EndTimeFrame");
                    this.ReportPropertyChanged("DisplayEndTimeFrame");
                    this.ReportPropertyChanged("DisplayDuration");
                    this.ReportPropertyChanged("Duration");
                    this.ReportPropertyChanged("IsSplitEnabled");
                    if (!this.IsInit)
                    {
                        if (this.TranslateItem != null)
                        {
                            this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "EndTime", oldValue, value));
                        }
                        if (this.IsUpdateTimeSpan)
                        {
                            this.Track.UpdateEffect(this, EffectProperty.TimeSpan);
                        }
                    }

                    if (this.TranslateItem != null)
                    {
                        this.TranslateItem.EndTime = value;
                    }
                    this.UpdateLayout();
                }
            }
        }
        public long OldEndTimeFrame { set; get; }
        /// <summary>
        /// Frame view of EndTime, working the same way as StartTimeFrame and keeping the previous
        /// frame number in OldEndTimeFrame.
        /// </summary>
        public override long EndTimeFrame
        {
            get
            {
                return RefTime.DurationToFrameCount(this.endTime, this.Timeline.FrameRate);
            }
            set
            {
                long duration = RefTime.FrameCountToDuration(value, this.Timeline.FrameRate);
                if (duration != this.endTime)
                {
                    OldEndTimeFrame = RefTime.DurationToFrameCount(this.endTime, this.Timeline.FrameRate);
                    this.EndTime = duration;
                }
            }
        }
        /// <summary>
        /// Style and position setters from here on share one pattern: record undo with the current
        /// value as old value, store the new value, push the matching EffectProperty only when
        /// IsUpdate is true, and raise change notification. Unlike Text, they record even while
        /// IsInit is set.
        /// </summary>
        public string Font
        {
            get
            {
                return this.font;
            }
            set
            {
                if (this.font != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "Font", this.font, value));
                    this.font = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.Font);
                    this.ReportPropertyChanged("Font");
                }
            }
        }

        public int FontSize
        {
            get
            {
                return this.fontSize;
            }
            set
            {
                if (this.fontSize != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "FontSize", this.fontSize, value));
                    this.fontSize = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.FontSize);
                    this.ReportPropertyChanged("FontSize");
                }
            }
        }

        public int FontStyle
        {
            get
            {
                return this.fontStyle;
            }
            set
            {
                if (this.fontStyle != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "FontStyle", this.fontStyle, value));
                    this.fontStyle = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.FontStyle);
                    this.ReportPropertyChanged("FontStyle");
                }
            }
        }

        public int Alignment
        {
            get
            {
                return this.alignment;
            }
            set
            {
                if (this.alignment != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "Alignment", this.alignment, value));
                    this.alignment = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.Alignment);
                    this.ReportPropertyChanged("Alignment");
                }
            }
        }

        public uint TextColor
        {
            get
            {
                return this.textColor;
            }
            set
            {
                if (this.textColor != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "TextColor", this.textColor, value));
                    this.textColor = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.TextColor);
                    this.ReportPropertyChanged("TextColor");
                }
            }
        }
        /// <summary>
        /// Records undo and stores the flag only; no track update or change notification is raised
        /// here. The other Is…ColorEnabled flags below work the same way.
        /// </summary>
        public bool IsTextColorEnabled
        {
            get
            {
                return this.isTextColorEnabled;
            }
            set
            {
                if (this.isTextColorEnabled != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "IsTextColorEnabled", this.isTextColorEnabled, value));
                    this.isTextColorEnabled = value;
                }
            }
        }

        public uint OutlineColor
        {
            get
            {
                return this.outlineColor;
            }
            set
            {
                if (this.outlineColor != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "OutlineColor", this.outlineColor, value));
                    this.outlineColor = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.OutlineColor);
                    this.ReportPropertyChanged("OutlineColor");
                }
            }
        }
        /// <summary>
        /// 文本描边开关
        /// </summary>
        public bool IsOutlineColorEnabled
        {
            get
            {
                return this.isOutlineColorEnabled;
            }
            set
            {
                if (this.isOutlineColorEnabled != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "IsOutlineColorEnabled", this.isOutlineColorEnabled, value));
                    this.isOutlineColorEnabled = value;
                }
            }
        }

        public uint ShadowColor
        {
            get
            {
                return this.shadowColor;
            }
            set
            {
                if (this.shadowColor != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "ShadowColor", this.shadowColor, value));
                    this.shadowColor = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.ShadowColor);
                    this.ReportPropertyChanged("ShadowColor");
                }
            }
        }
        /// <summary>
        /// 文本阴影开关
        /// </summary>
        public bool IsShadowColorEnabled
        {
            get
            {
                return this.isShadowColorEnabled;
            }
            set
            {
                if (this.isShadowColorEnabled != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "IsShadowColorEnabled", this.isShadowColorEnabled, value));
                    this.isShadowColorEnabled = value;
                }
            }
        }
        public uint BackgroundColor
        {
            get
            {
                return this.backgroundColor;
            }
            set
            {
                if (this.backgroundColor != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "BackgroundColor", this.backgroundColor, value));
                    this.backgroundColor = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.BackgroundColor);
                    this.ReportPropertyChanged("BackgroundColor");
                }
            }
        }
        /// <summary>
        /// 文本背景框开关
        /// </summary>
        public bool IsBackgroundColorEnabled
        {
            get
            {
                return this.isBackgroundColorEnabled;
            }
            set
            {
                if (this.isBackgroundColorEnabled != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "IsBackgroundColorEnabled", this.isBackgroundColorEnabled, value));
                    this.isBackgroundColorEnabled = value;
                }
            }
        }

        public double OutlineThickness
        {
            get
            {
                return this._outlineThickness;
            }
            set
            {
                if (this._outlineThickness != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "OutlineThickness", this._outlineThickness, value));
                    this._outlineThickness = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.OutlineThickness);
                    this.ReportPropertyChanged("OutlineThickness");
                }
            }
        }

        public double ShadowPosition
        {
            get
            {
                return this.shadowPosition;
            }
            set
            {
                if (this.shadowPosition != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "ShadowPosition", this.shadowPosition, value));
                    this.shadowPosition = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.ShadowPosition);
                    this.ReportPropertyChanged("ShadowPosition");
                }
            }
        }
        public long OffsetX
        {
            get
            {
                return this.offsetX;
            }
            set
            {
                if (this.offsetX != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "OffsetX", this.offsetX, value));
                    this.offsetX = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.OffsetX);
                    this.ReportPropertyChanged("OffsetX");

                }
            }
        }

        /// <summary>
        /// Like the other position setters, except that recording depends on the view model's
        /// IsOffsetYChanged flag.
        /// </summary>
        public long OffsetY
        {
            get
            {
                return this.offsetY;
            }
            set
            {
                if (this.offsetY != value)
                {
                    // The first automatic placement in BoundingBoxHeight runs while
                    // IsOffsetYChanged is still false, so that placement leaves no undo entry;
                    // later changes are recorded.
                    if (this.propertyViewModel.IsOffsetYChanged)
                    {
                        this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "OffsetY", this.offsetY, value));
                    }
                    this.offsetY = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.OffsetY);
                    this.ReportPropertyChanged("OffsetY");
                }
            }
        }

        public double Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                if (this.scale != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "Scale", this.scale, value));
                    this.scale = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.Scale);
                    this.ReportPropertyChanged("Scale");
                }
            }
        }

        public int LetterSpacing
        {
            get
            {
                return this.letterSpacing;
            }
            set
            {
                if (this.letterSpacing != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "LetterSpacing", this.letterSpacing, value));
                    this.letterSpacing = value;
                    if (this.IsUpdate) this.Track.UpdateEffect(this, EffectProperty.LetterSpacing);
                    this.ReportPropertyChanged("LetterSpacing");
                }
            }
        }

        public int LineSpacing
        {
            get
            {
                return this.lineSpacing;
            }
            set
            {
                if (this.lineSpacing != value)
                {
                    this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "LineSpacing", this.lineSpacing, value));
                    this.lineSpacing = value;
                    if (this.IsUpdate)
                    {
                        this.Track.UpdateEffect(this, EffectProperty.LineSpacing);
                    }
                    this.ReportPropertyChanged("LineSpacing");
                }
            }
        }

        /// <summary>
        /// Selection is mirrored onto the translate item so that both rows highlight together;
        /// IsSplitEnabled is re-announced because it depends on selection.
        /// </summary>
        public override bool IsSelected
        {
            get 
            {
                return this.isSelected;
            }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    this.ReportPropertyChanged("IsSelected");
                    this.ReportPropertyChanged("IsSplitEnabled");
                    if (this.TranslateItem != null)
                    {
                        this.TranslateItem.IsSelected = value;
                    }
                }
            }
        }

        /// <summary>
        /// The rendered text rectangle reported for this item; it drives the bounding-box and size
        /// properties through OnBoundingBoxChanged.
        /// </summary>
        public TLRect EffectScope
        {
            get
            {
                return this.effectScope;
            }
            set
            {
                // Only width and height are compared: a rectangle that differs just in x or y is
                // not stored and raises no bounding-box notifications.
                if (effectScope.width != value.width || effectScope.height != value.height)
                {
                    this.effectScope = value;
                    this.OnBoundingBoxChanged();
                }
            }
        }

        /// <summary>
        /// Left edge of the selection box; 0 while the effect rectangle has no width yet.
        /// </summary>
        public Double BoundingBoxX
        {
            get
            {
                if (this.EffectScope.width != 0)
                {
                    return this.EffectScope.x - BOUNDING_BOX_OFFSET;
                }
                return 0;
            }
            // The assigned value is ignored; any assignment only re-announces the computed getter.
            // The same holds for BoundingBoxY, BoundingBoxWidth, ItemWidth and ItemHeight.
            set
            {
                this.ReportPropertyChanged("BoundingBoxX");
            }
        }

        public Double BoundingBoxY
        {
            get
            {
                if (this.EffectScope.height != 0)
                {
                    return this.EffectScope.y - BOUNDING_BOX_OFFSET;
                }
                return 0;
            }
            set
            {
                this.ReportPropertyChanged("BoundingBoxY");
            }
        }

        public Double BoundingBoxWidth
        {
            get
            {
                return this.EffectScope.width;
            }
            set
            {
                this.ReportPropertyChanged("BoundingBoxWidth");
            }
        }

        /// <summary>
        /// Stored height of the text box, fed from effectScope.height by OnBoundingBoxChanged; the
        /// first height a view model sees also sets the default vertical offset for all of its
        /// items.
        /// </summary>
        public Double BoundingBoxHeight
        {
            get
            {
                return this.boundingBoxHeight;
            }
            set
            {
                if (this.boundingBoxHeight != value)
                {
                    this.boundingBoxHeight = value;
                    this.ReportPropertyChanged("BoundingBoxHeight");

                    // IsOffsetYChanged is shared through the view model, so this placement runs
                    // once for the whole track, not once for each item.
                    if (!this.propertyViewModel.IsOffsetYChanged)
                    {
                        this.IsUpdate = true;
                        // A null TranslateItem marks the translate companion, which gets the
                        // smaller gap: 30 / 5 = 6 instead of 30.
                        long defaultOffsetY = this.TranslateItem == null ? DEFAULT_OFFSETY / 5 : DEFAULT_OFFSETY;
                        // Example: ResolutionHeight 1080 and box height 100 give 540 - 50 - 30 =
                        // 460 for a main item and 540 - 50 - 6 = 484 for a translate item; the
                        // long cast truncates any fraction.
                        this.OffsetY = (long)(this.ResolutionHeight / 2 - this.BoundingBoxHeight / 2 - defaultOffsetY);
                        this.IsUpdate = false;
                        this.propertyViewModel.UpdateOffsetY(this.OffsetY);
                        // The flag is raised after this item's own offset is set, so that
                        // assignment is not recorded, while the loop below runs with the flag set
                        // and records undo on items whose offset differs.
                        this.propertyViewModel.IsOffsetYChanged = true;
                        foreach (SubtitleItem item in this.propertyViewModel.Items)
                        {
                            item.OffsetY = this.OffsetY;
                        }
                        // IsUpdate is false inside the loop, so the items do not push effects one
                        // by one; this single list call updates them together.
                        this.Track.UpdateEffect(this.propertyViewModel.Items.OfType<VisualItem>().ToList(), EffectProperty.OffsetY);
                    }
                }
            }
        }

        /// <summary>
        /// Passes straight through to SubtitleTrack, which fills datasize and count for this item
        /// and returns the pointer.
        /// </summary>
        public IntPtr GetCharacterLayout(out int datasize, out int count)
        {
            return (this.Track as SubtitleTrack).GetCharacterLayout(this, out datasize, out count);
        }

        /// <summary>
        /// Returns 0 while the rectangle is empty, without touching the cache; otherwise it caches
        /// and returns the width, and if reading fails it returns the last cached width.
        /// </summary>
        public Double ItemWidth
        {
            get
            {
                try
                {
                    if (this.EffectScope.width <= 0)
                    {
                        return 0;
                    }
                    _itemWidth = this.EffectScope.width + 0;
                }
                catch
                {
                }
                return _itemWidth;
            }
            set
            {
                this.ReportPropertyChanged("ItemWidth");
            }
        }

        public Double ItemHeight
        {
            get
            {
                try
                {
                    if (this.EffectScope.height <= 0)
                    {
                        return 0;
                    }
                    _itemHeight = this.EffectScope.height + 0;
                }
                catch
                {
                }
                return _itemHeight;
            }
            set
            {
                this.ReportPropertyChanged("ItemHeight");
            }
        }

        /// <summary>
        /// Example: a selected, non-translating item whose flag is set but whose Duration is 1
        /// still reports false, since at least 2 is required.
        /// </summary>
        public bool IsSplitEnabled
        {
            get
            {
                return this.IsSelected && this.isSplitEnable && this.Duration >= 2L && !this.IsTranslating;
            }
            set
            {
                if (this.isSplitEnable != value)
                {
                    this.isSplitEnable = value;
                    this.ReportPropertyChanged("IsSplitEnabled");
                }
            }
        }
        #endregion // Public Properties

        #region Private Methods
        /// <summary>
        /// One-shot: the timer is stopped and dropped before the flag is cleared, so the
        /// IsTranslateFinished setter finds no timer to stop.
        /// </summary>
        private void translateTimer_Tick(object sender, EventArgs e)
        {
            this.translateTimer.Stop();
            this.translateTimer = null;
            this.IsTranslateFinished = false;
        }

        /// <summary>
        /// Reverts the action at index and steps index back by one. Create and Delete entries
        /// remove or re-add the item on the track, and property entries restore OldValue through
        /// reflection and mirror it into the view model.
        /// </summary>
        public override void Undo()
        {
            // index -1 means every recorded action, including the initial Create, is already
            // undone.
            if (this.index < 0) return;

            // Post-decrement: the action at the current index is taken, and index then points to
            // the one before it, which becomes the applied state.
            UndoAction undoAction = this.undoActions[this.index--];
            bool isChangePosition = false;
            bool isChangeTime = false;
            for (int i = 0; i < undoAction.PropertyCount(); i++)
            {
                UndoProperty undoProperty = undoAction.GetProperty(i);
                UndoType type = undoProperty.Type;
                string propertyName = undoProperty.PropertyName;
                object oldValue = undoProperty.OldValue;
                object newValue = undoProperty.NewValue;
                switch (type)
                {
                    case UndoType.Create:
                        (this.Track as SubtitleTrack).DeleteItem(this, true);
                        break;

                    case UndoType.Delete:
                        (this.Track as SubtitleTrack).AddItem(this);
                        break;

                    case UndoType.PropertyChanged:
                        // Names are resolved on the runtime type, so an entry recorded under a
                        // name that is not a public property gives null here.
                        PropertyInfo propertyInfo = this.GetType().GetProperty(propertyName);
                        if (propertyName == "StartTime" || propertyName == "EndTime")
                        {
                            isChangeTime = true;
                            // Clearing the flag also clears it on the translate item, so neither
                            // setter touches the track; the single TimeSpan update after the loop
                            // does that.
                            this.IsUpdateTimeSpan = false;
                            propertyInfo.SetValue(this, oldValue);
                            this.IsUpdateTimeSpan = true;
                            this.propertyViewModel.UpdateProperty(propertyName, oldValue, true);
                        }
                        else
                        {
                            isChangePosition = true;
                            // IsUpdate is raised only around the set so the setter pushes its
                            // effect to the track. The setter also records a new pending undo
                            // entry, which the next StartAction clears.
                            this.IsUpdate = true;
                            propertyInfo.SetValue(this, oldValue);
                            this.IsUpdate = false;
                            this.propertyViewModel.UpdateProperty(propertyName, oldValue, true);
                            // The item's own setters have no Position property, so this branch is
                            // reached only if the runtime type defines one.
                            if (propertyName == "Position")
                            {
                                this.Track.UpdatePosition(this);
                            }
                            else if (propertyName == "Text")
                            {
                                // Changing the text back makes a running or finished translation
                                // stale, so translation of this item is stopped through the main
                                // window's SubtitleViewModel, and the finished flag is cleared,
                                // which also cancels its timer.
                                if (this.IsTranslating)
                                {
                                    MainWindow window = Application.Current.MainWindow as MainWindow;
                                    if (window != null && window.SubtitleViewModel != null)
                                    {
                                        window.SubtitleViewModel.StopTranslate(this);
                                    }
                                }
                                this.IsTranslateFinished = false;
                            }
                        }
                        break;
                }

            }
            // Both items get their time span pushed here because IsUpdateTimeSpan was off for both
            // during the loop.
            if (isChangeTime)
            {
                this.Track.UpdateEffect(this, EffectProperty.TimeSpan);
                this.Track.UpdateEffect(this.TranslateItem, EffectProperty.TimeSpan);
                // ChangeEffectItemPosition runs only when the same action restored a time and also
                // some other property.
                if (isChangePosition)
                {
                    this.Timeline.PlaybackController.ChangeEffectItemPosition(this);
                }
            }

        }

        /// <summary>
        /// Mirror of Undo: advances index first and applies NewValue, with Create re-adding and
        /// Delete removing the item. Nothing happens when index already points to the newest
        /// action.
        /// </summary>
        public override void Redo()
        {
            // Example: with 3 actions and index 2 there is nothing to redo; with index 0, action 1
            // is applied and index becomes 1.
            if (this.index >= this.undoActions.Count - 1)
                return;

            UndoAction undoAction = this.undoActions[++this.index];
            bool isChangePosition = false;
            bool isChangeTime = false;
            for (int i = 0; i < undoAction.PropertyCount(); i++)
            {
                UndoProperty undoProperty = undoAction.GetProperty(i);
                UndoType type = undoProperty.Type;
                string propertyName = undoProperty.PropertyName;
                object oldValue = undoProperty.OldValue;
                object newValue = undoProperty.NewValue;
                switch (type)
                {
                    case UndoType.Create:
                        (this.Track as SubtitleTrack).AddItem(this);
                        break;

                    case UndoType.Delete:
                        (this.Track as SubtitleTrack).DeleteItem(this, true);
                        break;

                    case UndoType.PropertyChanged:
                        PropertyInfo propertyInfo = this.GetType().GetProperty(propertyName);
                        if (propertyName == "StartTime" || propertyName == "EndTime")
                        {
                            isChangeTime = true;
                            this.IsUpdateTimeSpan = false;
                            propertyInfo.SetValue(this, newValue);
                            this.IsUpdateTimeSpan = true;
                            // The view model is given newValue here, as is the entry itself.
                            this.propertyViewModel.UpdateProperty(propertyName, newValue, true);
                        }
                        else
                        {
                            isChangePosition = true;
                            this.IsUpdate = true;
                            propertyInfo.SetValue(this, newValue);
                            this.IsUpdate = false;
                            this.propertyViewModel.UpdateProperty(propertyName, newValue, true);
                            if (propertyName == "Position")
                            {
                                this.Track.UpdatePosition(this);
                            }
                            else if (propertyName == "Text")
                            {
                                if (this.IsTranslating)
                                {
                                    MainWindow window = Application.Current.MainWindow as MainWindow;
                                    if (window != null && window.SubtitleViewModel != null)
                                    {
                                        window.SubtitleViewModel.StopTranslate(this);
                                    }
                                }
                                this.IsTranslateFinished = false;
                            }
                        }
                        break;
                }

            }
            if (isChangeTime)
            {
                this.Track.UpdateEffect(this, EffectProperty.TimeSpan);
                this.Track.UpdateEffect(this.TranslateItem, EffectProperty.TimeSpan);
                if (isChangePosition)
                {
                    this.Timeline.PlaybackController.ChangeEffectItemPosition(this);
                }
            }

        }

        /// <summary>
        /// Keeps one pending entry per type and property name: a repeat keeps the first OldValue,
        /// takes the new NewValue, and moves to the end of the list. Example: Font Arial→Verdana,
        /// then Verdana→Tahoma, leaves a single Arial→Tahoma entry.
        /// </summary>
        public override void AddUndoProperty(UndoProperty undoProperty)
        {
            var src = this.undoPropertys.FirstOrDefault(item => item.Type == undoProperty.Type && item.PropertyName == undoProperty.PropertyName);
            if (src != null)
            {
                undoProperty.OldValue = src.OldValue;
                this.undoPropertys.Remove(src);
                this.undoPropertys.Add(undoProperty);
                return;
            }
            this.undoPropertys.Add(undoProperty);
        }

        public override void ClearUndoProperty()
        {
            this.undoPropertys.Clear();
        }

        /// <summary>
        /// Opens a new edit for this item: any open text edit is committed first, the pending list
        /// is emptied, and Create or Delete actions are seeded with a marker entry that EndAction
        /// always commits.
        /// </summary>
        public override void StartAction(UndoType type)
        {
            // A text edit left open, for example by an in-place edit that has not lost focus, is
            // committed as its own action so its typing is not folded into the new one.
            if (this.bStartAction && this.undoPropertys.Count > 0 && this.undoPropertys.ElementAt(0).PropertyName == "Text")
            {
                this.EndAction();
            }
            if (this.translateItem != null)
            {
                // The translate item is checked the same way, because it can hold its own open
                // text edit from its own text box.
                if (this.translateItem.bStartAction && this.translateItem.undoPropertys.Count > 0 && this.translateItem.undoPropertys.ElementAt(0).PropertyName == "Text")
                {
                    this.translateItem.EndAction();
                    this.translateItem.ClearUndoProperty();
                }
            }
            this.bStartAction = true;
            this.ClearUndoProperty();
            // PropertyChanged starts with an empty list; the setters fill it as values change.
            if (type == UndoType.Create)
            {
                this.undoPropertys.Add(new UndoProperty(UndoType.Create, "", "", ""));
            }
            else if (type == UndoType.Delete)
            {
                this.undoPropertys.Add(new UndoProperty(UndoType.Delete, "", "", ""));
            }
        }

        /// <summary>
        /// Closes the edit opened by StartAction and turns the pending list into one UndoAction. It
        /// returns true only if something is committed, and it always empties the pending list.
        /// </summary>
        public override bool EndAction(bool isSingle = true)
        {
            this.bStartAction = false;
            bool isAdd = false;
            UndoAction undoAction = new UndoAction();
            foreach (UndoProperty undoProperty in this.undoPropertys)
            {
                UndoType type = undoProperty.Type;
                switch (type)
                {
                    case UndoType.PropertyChanged:
                        undoAction.Add(type, undoProperty.PropertyName, undoProperty.OldValue, undoProperty.NewValue);
                        // Values are compared as strings, so an edit that ends where it began
                        // counts as no change. Example: Font Arial→Bold→Arial merges into
                        // Arial→Arial, and if that is the only entry the action is dropped.
                        if (undoProperty.OldValue.ToString() != undoProperty.NewValue.ToString())
                        {
                            isAdd = true;
                        }
                        break;

                    default:
                        undoAction.Add(type, undoProperty.PropertyName, undoProperty.OldValue, undoProperty.NewValue);
                        isAdd = true;
                        break;
                }
            }
            if (isAdd)
            {
                // A new action after some undos discards the redo tail. Example: 4 actions with
                // index 1 removes 2 entries from position 2, the new one is appended, and index
                // becomes 2.
                if (this.index < this.undoActions.Count - 1)
                {
                    this.undoActions.RemoveRange(this.index + 1, this.undoActions.Count - this.index - 1);
                }
                this.undoActions.Add(undoAction);
                this.index = this.undoActions.Count - 1;
                // Pass isSingle false to commit only to this item's list and let the caller
                // register a combined operation with VideoEditHistory.
                if (isSingle)
                {
                    VideoEditHistory.AddHistory(new  UndoRedoOperation() { Items = { this } });
                }
            }
            // Cleared even when nothing is committed, so dropped no-op changes cannot leak into
            // the next action.
            this.undoPropertys.Clear();
            return isAdd;
        }
        #endregion // Private Methods
        #region ICommand

        public ICommand SetStartTimeCommand
        {
            get;set;
        }

        public ICommand SetEndTimeCommand
        {
            get;set;
        }

        private WeakReference _textBox;
        private WeakReference _rootWindow;
        private double pixelLeft;
        private double pixelWidth;
        /// <summary>
        /// Held through a WeakReference so this item does not keep a closed editor alive; the
        /// getter returns null once the control has been collected, and callers check for that.
        /// </summary>
        private DorleRex.DTTextEdit.DTTextBox TextBox
        {
            get
            {
                if (this._textBox == null || !this._textBox.IsAlive)
                    return null;

                return this._textBox.Target as DorleRex.DTTextEdit.DTTextBox;
            }
            set
            {
                this._textBox = new WeakReference(value);
            }
        }
        private DependencyObject RootWindow
        {
            get
            {
                if (this._rootWindow == null || !this._rootWindow.IsAlive)
                    return null;
                return this._rootWindow.Target as DependencyObject;
            }
            set
            {
                this._rootWindow = new WeakReference(value);
            }
        }

        /// <summary>
        /// Each read builds a fresh DelegateCommand bound to this item; the same pattern applies to
        /// the load and unload commands below.
        /// </summary>
        public ICommand IDoubleClickCommand
        {
            get
            {
                return new DelegateCommand<object>((sender) => this.OnDoubleClick(sender)); ;
            }
        }
        public ICommand ITextBoxLoadedCommand
        {
            get
            {
                return new DelegateCommand<object>((sender) => this.OnTextBoxLoaded(sender));
            }
        }
        public ICommand ITextBoxUnloadedCommand
        {
            get
            {
                return new DelegateCommand<object>((sender) => this.OnTextBoxUnLoaded(sender));
            }
        }
        public ICommand IPreviewEditLoadedCommand
        {
            get
            {
                return new DelegateCommand<object>((sender) => this.OnPreviewEditLoaded(sender));
            }
        }

        public ICommand IPreviewEditUnloadedCommand
        {
            get
            {
                return new DelegateCommand<object>((sender) => this.OnPreviewEditUnLoaded(sender));
            }
        }

        #endregion ICommand
        /// <summary>
        /// Hooks the in-place editor: focus loss closes editing, document updates flow into Text,
        /// and focus is requested after loading.
        /// </summary>
        private void OnTextBoxLoaded(object sender)
        {
            var txt = sender as FrameworkElement;
            if (txt != null)
            {
                // An earlier text box that is still alive stays cached, and the handlers below
                // then go onto that box rather than onto sender.
                if (null == this.TextBox)
                {
                    this.TextBox = txt as DTTextBox;
                }

                this.TextBox.LostFocus += this.text_LostFocus;
                this.TextBox.LostKeyboardFocus += this.text_LostFocus;
                this.TextBox.RegisterTextUpdate(this.Document_Update);

                // Deferred at Background priority so the focus request runs after the
                // higher-priority loading and layout work queued on the dispatcher.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                {
                    if (this.TextBox != null)
                    {
                        this.TextBox.Focus();
                    }
                }));

                this.TextBox.SubtitleItem = this;
            }
        }
        /// <summary>
        /// Removes the same handlers that OnTextBoxLoaded added; the weak reference itself is kept.
        /// </summary>
        private void OnTextBoxUnLoaded(object sender)
        {
            if (null == this.TextBox) return;

            this.TextBox.LostFocus -= this.text_LostFocus;
            this.TextBox.LostKeyboardFocus -= this.text_LostFocus;
            this.TextBox.UnRegisterTextUpdate(this.Document_Update);
        }
        /// <summary>
        /// Acts on the sender's DataContext rather than on this, so it closes editing for the item
        /// the box is actually bound to.
        /// </summary>
        private void text_LostFocus(object sender, RoutedEventArgs e)
        {
            var txt = sender as FrameworkElement;
            if (txt != null)
            {
                var Subtitle = txt.DataContext as SubtitleItem;
                if (Subtitle != null)
                {
                    this.SetEditStatus(EditStatus.Close, Subtitle);
                }
            }
        }

        /// <summary>
        /// Open starts a PropertyChanged action so the Text updates made while typing collect into
        /// one entry; Close commits it through EndAction. Both calls run even if the status was
        /// already the requested one, and a second Close then commits nothing.
        /// </summary>
        internal void SetEditStatus(EditStatus status, SubtitleItem subtitle)
        {
            if (subtitle == null) return;

            if (!subtitle.IsTextEdit) return;

            subtitle.CurrentStatus = status;

            if (subtitle.CurrentStatus == EditStatus.Open)
            {
                // Runs after pending layout work: it focuses the box in the root found by
                // OnPreviewEditLoaded, loads the item's text into the document and selects it all.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background
                    , new Action(() =>
                    {
                        FocusManager.SetFocusedElement(this.RootWindow, this.TextBox);
                        this.TextBox.Focus();
                        this.TextBox.SetDocumentContent();
                        this.TextBox.SelectAll();
                    }));

                subtitle.StartAction(UndoType.PropertyChanged);
            }
            else if (subtitle.CurrentStatus == EditStatus.Close)
            {
                subtitle.EndAction();
            }

        }
        /// <summary>
        /// Called on each document change; because AddUndoProperty merges by name, a whole typing
        /// session becomes one Text entry holding the text from before the edit.
        /// </summary>
        public void Document_Update(object sender, DocumentUpdateEventArgs e)
        {
            if (null == this.TextBox) return;

            var txt = this.TextBox.DataContext as SubtitleItem;
            if (txt != null)
            {
                txt.Text = this.TextBox.ToString();
            }
        }
        /// <summary>
        /// Walks up the visual tree from the preview editor and keeps the topmost ancestor as
        /// RootWindow, the focus scope used when editing opens.
        /// </summary>
        protected virtual void OnPreviewEditLoaded(object sender)
        {
            DependencyObject rootWindow = sender as FrameworkElement;
            var back = (sender as FrameworkElement).DataContext;

            if (rootWindow != null)
            {
                this.RootWindow = rootWindow;
                while (rootWindow != null)
                {
                    this.RootWindow = rootWindow;
                    rootWindow = VisualTreeHelper.GetParent(rootWindow);
                }
            }

        }
        protected virtual void OnPreviewEditUnLoaded(object sender)
        {

        }

        /// <summary>
        /// Caches the loaded element so OnUnLoaded can detach the same element's events.
        /// </summary>
        protected override void OnLoaded(object sender)
        {
            FrameworkElement itemRef = sender as FrameworkElement;
            if (itemRef != null)
            {
                // 缓存一个当前Visual的引用
                this._view = itemRef;
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_view);

                // 使用默认的事件绑定
                ItemEventHelper.AttachUIEvent(itemRef);

                // isUpdateZoom comes from the constructor argument.
                if (isUpdateZoom)
                    ItemEventHelper.SetAutoZoom();
            }
        }
        /// <summary>
        /// Detaches the events attached in OnLoaded and drops the cached element so a later load
        /// starts fresh.
        /// </summary>
        protected override void OnUnLoaded(object sender)
        {
            if (_view != null)
            {
                ItemEventHelper.DetachUIEvent(_view);
                _view = null;
            }
        }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsTextEdit
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// 可编辑情况下，状态设置
        /// 只读情况下，status返回Close；Set无效
        /// </summary>
        public EditStatus CurrentStatus
        {
            get
            {
                if (!this.IsTextEdit)
                {
                    return EditStatus.Close;
                }

                return this._currentStatus;
            }
            set
            {
                if (this._currentStatus != value)
                {
                    if (!this.IsTextEdit)
                    {
                        return;
                    }

                    this._currentStatus = value;
                    this.ReportPropertyChanged("CurrentStatus");
                }
            }
        }

        /// <summary>
        /// Selects the item first, which also selects its translate item, and then opens in-place
        /// editing.
        /// </summary>
        private void OnDoubleClick(object sender)
        {
            if (!this.IsSelected)
            {
                this.IsSelected = true;
            }

            if (this.IsTextEdit)
            {
                this.SetEditStatus(EditStatus.Open, this);
            }
        }

        /// <summary>
        /// Runs later on the dispatcher so the size properties are read after the rectangle
        /// settles. Items deleted in the meantime are skipped. The height comes from effectScope at
        /// run time, so the latest rectangle wins, and it can trigger the one-time OffsetY
        /// placement.
        /// </summary>
        private void OnBoundingBoxChanged()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                    {
                        if (this.IsDeleted)
                        {
                            return;
                        }
                        this.ReportPropertyChanged("ItemWidth");
                        this.ReportPropertyChanged("ItemHeight");
                        this.ReportPropertyChanged("BoundingBoxX");
                        this.ReportPropertyChanged("BoundingBoxY");
                        this.ReportPropertyChanged("BoundingBoxWidth");
                        //无论当前是否为选中状态，收到矩形大小改变的消息，就主动更新高度变化
                        this.BoundingBoxHeight = effectScope.height;
                    }));
        }

        /// <summary>
        /// Horizontal pixel position of the clip, set only by UpdateLayout.
        /// </summary>
        public double PixelLeft
        {
            get
            {
                return this.pixelLeft;
            }
            private set
            {
                if (this.pixelLeft != value)
                {
                    this.pixelLeft = value;
                    this.ReportPropertyChanged("PixelLeft");
                }
            }
        }
        public double PixelWidth
        {
            get
            {
                return this.pixelWidth;
            }
            private set
            {
                if (this.pixelWidth != value)
                {
                    this.pixelWidth = value;
                    this.ReportPropertyChanged("PixelWidth");
                }
            }
        }

        /// <summary>
        /// Converts the display start frame and display duration into pixels at the current
        /// timeline zoom. The StartTime and EndTime setters call it after their display frames are
        /// refreshed.
        /// </summary>
        public void UpdateLayout()
        {
            this.PixelLeft = TimeLineConstant.ConvertTimeToUIWidth(this.Timeline.Zoom, this.DisplayStartTimeFrame);
            this.PixelWidth = TimeLineConstant.ConvertTimeToUIWidth(this.Timeline.Zoom, this.DisplayDuration);
        }
    }
}
