/*
 * Holds one subtitle cue on the timeline: its text, start and end times, styling and on-screen
 * offsets, and reports each change through INotifyPropertyChanged for binding. Setters can push a
 * change to the TimelineViewModel through UpdateSubtitle and record an UndoProperty in a pending
 * list. StartAction opens a batch, and EndAction folds the pending list into one UndoAction on a
 * per-item stack that Undo and Redo walk, telling SubtitleEditHistory which item took the step.
 * The IsInit, IsUpdate and IsUpdateTimeSpan flags decide whether setters record undo or notify the
 * timeline, so Undo, Redo and the layout code switch them around their assignments. Layout size
 * arrives through EffectScope and is republished on the dispatcher as bounding-box and item-size
 * properties.
 */
using System;
using DorleRex.Subtitle.ViewModels;
using DorleRex.Subtitle.Helper;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Linq;
using DorleRex.Subtitle.View;
using System.Reflection;
using DorleRex.Subtitle.View.Control;
using System.Windows.Controls;
using DorleRex.Helper;
using NEEPro;
using DorleRex.Playback;

namespace DorleRex.Subtitle
{
	/// <summary>
	/// SubtitleItem
	/// </summary>
	public class SubtitleItem : INotifyPropertyChanged
	{
		/// <summary>
		/// Vertical lift used when the first measured bounding box places every subtitle; see
		/// BoundingBoxHeight.
		/// </summary>
		public static long DEFAULT_OFFSETY = 30;
		public static int DEFAULT_FONT_SIZE = 48;
		/// <summary>
		/// Added to sizes and subtracted from positions in the bounding-box and item-size getters;
		/// at 0 those values equal EffectScope as it is.
		/// </summary>
		private const long BOUNDING_BOX_OFFSET = 0;

		/// <summary>
		/// Resolved once per item from the application's main window; the constructor reads the
		/// shared timeline commands through it.
		/// </summary>
		MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
		EditStatus _currentStatus = EditStatus.Close;

		
		private FrameworkElement _view;

		private bool isUpdateZoom;
		private bool bStartAction = false;

		/// <summary>
		/// Per-item undo stack. index points at the last applied action and is -1 when nothing can
		/// be undone; entries after index are redo steps until EndAction records a new action and
		/// drops them.
		/// </summary>
		private List<UndoAction> undoActions = new List<UndoAction>();
		private int index = -1;

		/// <summary>
		/// Pending changes of the action being built, holding at most one entry per type and
		/// property name; see AddUndoProperty.
		/// </summary>
		private List<UndoProperty> undoPropertys = new List<UndoProperty>();

		#region
		private ItemEventHelper _itemEventHelper;

		private TimelineViewModel timeline = null;
		private double resolutionWidth = 0;
		private double resolutionHeight = 0;
		private long position = 0;
		private string text = "";
		private string translatetext = "";
		private long startTime = 0;
		private long endTime = 0;
		private string font = "Arial";  //font
		private int fontSize = DEFAULT_FONT_SIZE;
		private int fontStyle = 0;
		private int alignment = 1;
		/// <summary>
		/// Colors are stored as Win32 color values converted from WPF colors: white text, black
		/// outline and a half-transparent black shadow.
		/// </summary>
		private uint textColor = (uint)DorleRex.Subtitle.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromRgb(255, 255, 255));
		private uint outlineColor = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromRgb(0, 0, 0));
		private uint shadowColor = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(0X80, 0, 0, 0));

		private double _outlineThickness = 1;
		private double shadowPosition = 1;
		private long offsetX = 0;
		private long offsetY = 0;
		private double scale = 100;
		private int letterSpacing = 0;
		private int lineSpacing = 0;
		public bool isSelected = false;

		#endregion

		#region
		/// <summary>
		/// Timeline must be set before ItemEventHelper is built and before the resolution is read
		/// from its PlaybackController. The commands come from the main window's timeline view
		/// model, not from timelineViewModel. With isAddHistory the item starts with a Create
		/// action at index 0, so the first Undo removes it from the timeline.
		/// </summary>
		public SubtitleItem(TimelineViewModel timelineViewModel, bool isUpdateZoom = false,bool isAddHistory=true)
		{
			this.Timeline = timelineViewModel;
			this.isUpdateZoom = isUpdateZoom;
			DeleteItemCommand = mainWindow.SubtitleViewModel.TimelineViewModel.DeleteItemCommand;
			AddItemCommand = mainWindow.SubtitleViewModel.TimelineViewModel.AddItemCommand;
			UpCommand = mainWindow.SubtitleViewModel.TimelineViewModel.UpCommand;
			DownCommand = mainWindow.SubtitleViewModel.TimelineViewModel.DownCommand;
			SetStartTimeCommand = mainWindow.SubtitleViewModel.TimelineViewModel.SetStartTimeCommand;
			SetEndTimeCommand = mainWindow.SubtitleViewModel.TimelineViewModel.SetEndTimeCommand;

			this.ItemEventHelper = new ItemEventHelper(this.Timeline, this);

			this.ResolutionWidth = Timeline.PlaybackController.Width;
			this.ResolutionHeight = Timeline.PlaybackController.Height;

			// Time setters notify the timeline by default; Undo and Redo switch this off around
			// their assignments.
			IsUpdateTimeSpan = true;
			if (isAddHistory)
			{
				UndoAction undoAction = new UndoAction();
				undoAction.Add(UndoType.Create, "", "", "");
				undoActions.Add(undoAction);
				index++;
				SubtitleEditHistory.AddHistory(new UndoRedoOperation() { Items = { this } });
			}
		}

		/// <summary>
		/// While IsInit is set, Position, Text, StartTime and EndTime record no undo, and Text and
		/// the times also skip the timeline update.
		/// </summary>
		public bool IsInit { get; set; }
		/// <summary>
		/// Style setters call UpdateSubtitle only while IsUpdate is true; Undo, Redo and
		/// BoundingBoxHeight set it just around their own assignments.
		/// </summary>
		public bool IsUpdate { get; set; }
		public bool IsUpdateTimeSpan { get; set; }

		/// <summary>
		/// Checked by the queued bounding-box refresh so that a deleted item publishes nothing.
		/// </summary>
		public bool IsDeleted { get; set; }


		public TimelineViewModel Timeline
		{
			get { return timeline; }
			set {
				if (timeline != value) {
					timeline = value;
					ReportPropertyChanged("Timeline");
				}
			}
		}

		public ItemEventHelper ItemEventHelper {
			get { return _itemEventHelper; }
			set
			{
				_itemEventHelper = value;
				ReportPropertyChanged("ItemEventHelper");
			}
		}

		public ITimelineEffect TimelineEffect { get; set; }

		public double ResolutionWidth
		{
			get
			{
				return this.resolutionWidth;
			}
			set
			{
				this.resolutionWidth = value;
				ReportPropertyChanged("ResolutionWidth");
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
				ReportPropertyChanged("ResolutionHeight");
			}
		}

		/// <summary>
		/// Records undo unless IsInit but does not notify the timeline; Undo and Redo call
		/// UpdatePosition themselves after restoring it.
		/// </summary>
		public long Position
		{
			get { return position; }
			set {
				if (position != value)
				{
					if (!IsInit)
					{
						AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "Position", this.position, value));
					}
					position = value;
					ReportPropertyChanged("Position");
				}
			}
		}

		/// <summary>
		/// The new text is stored before UpdateSubtitle is called, so the item already holds it
		/// then; the property view model then refreshes its UpdateChangable state.
		/// </summary>
		public string Text {
			get { return text; }
			set {
				if (text != value)
				{
					string old = this.text;
					this.text = value;
					if (!IsInit)
					{
						AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "Text", old, value));
						Timeline.UpdateSubtitle(this, SubtitleProperty.Text);
						Timeline.SubtitlePropertyViewModel.UpdateChangable();
					}
					ReportPropertyChanged("Text");
				}
			}
		}
		/// <summary>
		/// Not recorded for undo and not sent to the timeline; only bound views see the change.
		/// </summary>
		public string TranslateText {
			get { return translatetext; }
			set {
				if (translatetext != value)
				{
					this.translatetext = value;
					ReportPropertyChanged("TranslateText");
				}
			}
		}

		/// <summary>
		/// Also raises StartTimeFrame and Duration, since both derive from startTime. With
		/// IsUpdateTimeSpan false the change is still recorded but the timeline is not told, so
		/// Undo and Redo can update it once after all fields are restored.
		/// </summary>
		public long StartTime
		{
			get { return startTime; }
			set
			{
				if (startTime != value)
				{
					long old = startTime;
					startTime = value;
					if (!IsInit)
					{
						AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "StartTime", old, value));
						if (IsUpdateTimeSpan)
						{
							Timeline.UpdateSubtitle(this, SubtitleProperty.TimeSpan);
						}
					}
					ReportPropertyChanged("StartTime");

					ReportPropertyChanged("StartTimeFrame");
					ReportPropertyChanged("Duration");
				}
			}
		}

		public long OldStartTimeFrame { get; set; }

		/// <summary>
		/// Converts between the stored time and a frame count at the timeline's frame rate through
		/// RefTime. The setter converts the frame back to a time and assigns only if that time
		/// differs, saving the previous frame in OldStartTimeFrame first; StartTime then records
		/// undo and notifies.
		/// </summary>
		public long StartTimeFrame
		{
			get
			{
				return RefTime.DurationToFrameCount(startTime, Timeline.FrameRate);
			}
			set
			{
				long duration = RefTime.FrameCountToDuration(value, Timeline.FrameRate);
				if (duration != startTime)
				{
					OldStartTimeFrame = RefTime.DurationToFrameCount(startTime, Timeline.FrameRate);
					StartTime = duration;
				}
			}
		}

		/// <summary>
		/// Same rules as StartTime, except that change notifications are raised before undo
		/// recording and the timeline update.
		/// </summary>
		public long EndTime
		{
			get { return endTime; }
			set {
				if (endTime != value)
				{
					long old = endTime;
					endTime = value;
					ReportPropertyChanged("EndTime");
					ReportPropertyChanged("EndTimeFrame");
					ReportPropertyChanged("Duration");
					if (!IsInit)
					{
						AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "EndTime", old, value));

						if (IsUpdateTimeSpan)
						{
							Timeline.UpdateSubtitle(this, SubtitleProperty.TimeSpan);
						}
					}
				}
			}
		}

		public long OldEndTimeFrame { get; set; }
		/// <summary>
		/// Mirror of StartTimeFrame for endTime; OldEndTimeFrame keeps the frame from before the
		/// change.
		/// </summary>
		public long EndTimeFrame
		{
			get
			{
				return RefTime.DurationToFrameCount(endTime, Timeline.FrameRate);
			}
			set
			{
				long duration = RefTime.FrameCountToDuration(value, Timeline.FrameRate);
				if (duration != endTime)
				{
					OldEndTimeFrame = RefTime.DurationToFrameCount(endTime, Timeline.FrameRate);
					EndTime = duration;
				}
			}
		}

		/// <summary>
		/// Counted in frames, not time: with StartTimeFrame 10 and EndTimeFrame 55 it is 45.
		/// </summary>
		public long Duration
		{
			get { return this.EndTimeFrame - this.StartTimeFrame; }
		}

		/// <summary>
		/// Style setters record undo even while IsInit, unlike Text and the times, and reach the
		/// timeline only while IsUpdate is true. The same pattern repeats in the size, color,
		/// spacing, offset and scale setters below.
		/// </summary>
		public string Font
		{
			get { return font; }
			set {
				if (font != value)
				{
				AddUndoProperty(new UndoProperty(UndoType.PropertyChanged,"Font", font, value));
					font = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.Font);
					}
					ReportPropertyChanged("Font");
				}
			}
		}

		public int FontSize
		{
			get { return fontSize; }
			set
			{
				if (fontSize != value)
				{
					AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "FontSize", fontSize, value));
					fontSize = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.FontSize);
					}
					ReportPropertyChanged("FontSize");
				}
			}
		}

		public int FontStyle
		{
			get { return fontStyle; }
			set {
				if (fontStyle != value)
				{
				AddUndoProperty(new UndoProperty(UndoType.PropertyChanged,"FontStyle", fontStyle, value));
					fontStyle = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.FontStyle);
					}
					ReportPropertyChanged("FontStyle");
				}
			}
		}

		public int Alignment
		{
			get { return alignment; }
			set {
				if (alignment != value)
				{
				AddUndoProperty(new UndoProperty(UndoType.PropertyChanged,"Alignment", alignment, value));
					alignment = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.Alignment);
					}
					ReportPropertyChanged("Alignment");
				}
			}
		}

		public uint TextColor
		{
			get { return textColor; }
			set {
				if (textColor != value)
				{
				AddUndoProperty(new UndoProperty(UndoType.PropertyChanged,"TextColor", textColor, value));
					textColor = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.TextColor);
					}
					ReportPropertyChanged("TextColor");
				}
			}
		}

		public uint OutlineColor
		{
			get { return outlineColor; }
			set {
				if (outlineColor != value)
				{
				AddUndoProperty(new UndoProperty(UndoType.PropertyChanged,"OutlineColor", outlineColor, value));
					outlineColor = value;
					if (this.IsUpdate)
					{
                        Timeline.UpdateSubtitle(this, SubtitleProperty.OutlineColor);
					}
					ReportPropertyChanged("OutlineColor");
				}
			}
		}

		public uint ShadowColor
		{
			get { return shadowColor; }
			set {
				if (shadowColor != value)
				{
				AddUndoProperty(new UndoProperty(UndoType.PropertyChanged,"ShadowColor", shadowColor, value));
					shadowColor = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.ShadowColor);
					}
					ReportPropertyChanged("ShadowColor");
				}
			}
		}

		public double OutlineThickness
		{
			get { return _outlineThickness; }
			set {
				if (_outlineThickness != value)
				{
					AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "OutlineThickness", _outlineThickness, value));
				    _outlineThickness = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.OutlineThickness);
					}
					ReportPropertyChanged("OutlineThickness");
				}
			}
		}

		public double ShadowPosition
		{
			get { return shadowPosition; }
			set {
				if (shadowPosition != value)
				{
					AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "ShadowPosition", shadowPosition, value));
					shadowPosition = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.ShadowPosition);
					}
					ReportPropertyChanged("ShadowPosition");
				}
			}
		}

		public long OffsetX
		{
			get
			{
				return offsetX;
			}
			set
			{
				if (offsetX != value)
				{
					AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "OffsetX", offsetX, value));
					offsetX = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.OffsetX);
					}
					ReportPropertyChanged("OffsetX");
				}
			}
		}

		public long OffsetY
		{
			get
			{
				return offsetY;
			}
			set
			{
				if (offsetY != value)
				{
					// Undo is recorded only once the property view model's IsOffsetYChanged is
					// set, so the automatic placement that BoundingBoxHeight makes before raising
					// that flag leaves no undo entry for this item.
					if (timeline.SubtitlePropertyViewModel.IsOffsetYChanged)
					{
						AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "OffsetY", offsetY, value));
					}
					offsetY = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.OffsetY);
					}
					ReportPropertyChanged("OffsetY");
				}
			}
		}

		public double Scale {
			get { return scale; }
			set {
				if (scale != value)
				{
					AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "Scale", scale, value));
					scale = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.Scale);
					}
					ReportPropertyChanged("Scale");
				}
			}
		}
		public int LetterSpacing {
			get { return letterSpacing; }
			set {
				if (letterSpacing != value)
				{
					AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "LetterSpacing", letterSpacing, value));
					letterSpacing = value;
					if (this.IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.LetterSpacing);
					}
					ReportPropertyChanged("LetterSpacing");
				}
			}
		}
		public int LineSpacing {
			get { return lineSpacing; }
			set {
				if (lineSpacing != value)
				{
					AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "LineSpacing", lineSpacing, value));
					lineSpacing = value;
					if (IsUpdate)
					{
						Timeline.UpdateSubtitle(this, SubtitleProperty.LineSpacing);
					}
					ReportPropertyChanged("LineSpacing");
				}
			}
		}
		/// <summary>
		/// Selection only raises a notification; it is neither recorded for undo nor sent to the
		/// timeline.
		/// </summary>
		public bool IsSelected {
		   get{ return isSelected;}
			set {
				if (isSelected != value)
				{
					isSelected = value;
					ReportPropertyChanged("IsSelected");
				}
			} }

		private TLRect effectScope;
		/// <summary>
		/// Only width and height are compared, so a rectangle that differs only in x or y is not
		/// stored and starts no refresh.
		/// </summary>
		public TLRect EffectScope
		{
			get
			{
				return this.effectScope;
			}
			set
			{
				if (effectScope.width != value.width || effectScope.height != value.height )
				{
					effectScope = value;
					OnBoundingBoxChanged();
				}
			}
		}
		/// <summary>
		/// Reports 0 while the scope has zero width, else its x minus BOUNDING_BOX_OFFSET. The
		/// setter ignores its value and only raises the notification, as do the setters of
		/// BoundingBoxY, BoundingBoxWidth, ItemWidth and ItemHeight.
		/// </summary>
		public double BoundingBoxX
		{
			get
			{
				if (this.EffectScope.width != 0)
				{
					return this.EffectScope.x - SubtitleItem.BOUNDING_BOX_OFFSET;
				}
				return 0;
			}
			set
			{
				ReportPropertyChanged("BoundingBoxX");
			}
		}

		public double BoundingBoxY
		{
			get
			{
				if (this.EffectScope.height != 0)
				{
					return this.EffectScope.y - SubtitleItem.BOUNDING_BOX_OFFSET;
				}
				return 0;
			}
			set
			{
				ReportPropertyChanged("BoundingBoxY");
			}
		}

		public double BoundingBoxWidth
		{
			get
			{
				return this.EffectScope.width;
			}
			set
			{
				ReportPropertyChanged("BoundingBoxWidth");
			}
		}
		private double boundingBoxHeight;
		/// <summary>
		/// Set from OnBoundingBoxChanged. When a new height arrives while IsOffsetYChanged is
		/// false, it centers this subtitle vertically and lifts it by DEFAULT_OFFSETY: with
		/// ResolutionHeight 1080 and height 100, OffsetY is 540 - 50 - 30 = 460, truncated to a
		/// long.
		/// </summary>
		public double BoundingBoxHeight
		{
			get
			{
				return this.boundingBoxHeight;
			}
			set
			{
				if (boundingBoxHeight != value)
				{
				    boundingBoxHeight = value;
					ReportPropertyChanged("BoundingBoxHeight");
					if (!timeline.SubtitlePropertyViewModel.IsOffsetYChanged)
						{
						// IsUpdate is raised only around this assignment, so OffsetY reaches the
						// timeline for this item through its setter.
						this.IsUpdate = true;
						OffsetY = (long)(ResolutionHeight / 2 - BoundingBoxHeight / 2 - DEFAULT_OFFSETY);

						this.IsUpdate = false;
						timeline.SubtitlePropertyViewModel.UpdateOffsetY(OffsetY);
						// Raising the flag before the loop makes this placement happen once, and
						// it makes the OffsetY changes of the other items count for undo.
						timeline.SubtitlePropertyViewModel.IsOffsetYChanged = true;

						// Every item on the timeline takes the same OffsetY. Items whose IsUpdate
						// is false do not notify the timeline themselves, so
						// UpdateAllSubtitleStyle pushes the style for all of them afterward.
						foreach (var item in timeline.SubtitleItems)
						{
							item.OffsetY = OffsetY;
						}
						timeline.UpdateAllSubtitleStyle(SubtitleProperty.OffsetY);
					}
				
				}

			}
		}

		/// <summary>
		/// Delegates to the timeline, which supplies the returned pointer along with its size and
		/// count.
		/// </summary>
		public IntPtr GetCharacterLayout(out int datasize, out int count)
		{
			return timeline.GetCharacterLayout(this, out datasize, out count);
		}
		#endregion

		#region

		private double _itemWidth = 0;
		/// <summary>
		/// Returns 0 while the scope width is 0 or negative. Otherwise it caches width plus the
		/// offset, and any exception during the read leaves the last cached value to be returned.
		/// </summary>
		public double ItemWidth
		{
			get
			{
				try
				{
					if (this.EffectScope.width <= 0)
					{
						return 0;
					}
					this._itemWidth = this.EffectScope.width + SubtitleItem.BOUNDING_BOX_OFFSET;
				}
				catch
				{
				}

				return this._itemWidth;
			}
			set
			{
				ReportPropertyChanged("ItemWidth");
			}
		}

		private double _itemHeight = 0;
		/// <summary>
		/// Same as ItemWidth, but on the scope height.
		/// </summary>
		public double ItemHeight
		{
			get
			{
				try
				{
					if (this.EffectScope.height <= 0)
					{
						return 0;
					}
					this._itemHeight = this.EffectScope.height + SubtitleItem.BOUNDING_BOX_OFFSET;
				}
				catch
				{
				}
				return this._itemHeight;
			}
			set
			{
				ReportPropertyChanged("ItemHeight");
			}
		}

		#endregion

		#region

		/// <summary>
		/// Undo
		/// </summary>
		public virtual void Undo()
		{
			// Takes the action at index and steps the cursor back, then reverses each entry.
			// Create deletes the item from the timeline and Delete adds it back. A property change
			// writes the old value back through reflection by property name and mirrors it in the
			// property view model.
			if (index < 0)
			{
				return;
			}
			UndoAction undoAction = undoActions[index--];
			bool bIsTimeSpan = false;
			bool bIsPropertyChanged = false;
			for (int i = 0; i < undoAction.PropertyCount(); i++)
			{
				UndoProperty property = undoAction.GetProperty(i);
				UndoType undoType = property.Type;
				string undoStr = property.PropertyName;
				object oldValue = property.OldValue;
				object newValue = property.NewValue;

				switch (undoType)
				{
					case UndoType.Create:
						{
							timeline.DeleteItem(this, true);
						}
						break;
					case UndoType.Delete:
						{
							timeline.AddItem(this);
						}
						break;
					case UndoType.PropertyChanged:
						{
							PropertyInfo propertyInfo = this.GetType().GetProperty(undoStr);
							if (undoStr == "StartTime" || undoStr == "EndTime")
							{
								bIsTimeSpan = true;

								// Times are restored with IsUpdateTimeSpan off so the setter does
								// not update the timeline per field; the single TimeSpan update
								// after the loop covers start and end together.
								IsUpdateTimeSpan = false;
								propertyInfo.SetValue(this, oldValue);
								IsUpdateTimeSpan = true;
								timeline.SubtitlePropertyViewModel.UpdateProperty(undoStr, oldValue);

							}
							else
							{
								bIsPropertyChanged = true;

								// Other properties are restored with IsUpdate on, so their setter
								// pushes the value to the timeline.
								IsUpdate = true;
								propertyInfo.SetValue(this, oldValue);
								IsUpdate = false;
								timeline.SubtitlePropertyViewModel.UpdateProperty(undoStr, oldValue);
								// The Position setter has no timeline update, so the position is
								// pushed here.
								if (undoStr == "Position")
								{
									timeline.UpdatePosition(this);
								}
							}
						}
						break;
					default:
						break;
				}
			}
			// The playback controller's position change runs only when the action held both a time
			// change and another property change.
			if (bIsTimeSpan)
			{
				Timeline.UpdateSubtitle(this, SubtitleProperty.TimeSpan);
				if (bIsPropertyChanged)
				{

					Timeline.PlaybackController.ChangeSubtilePosition(this);
				}
			}
		}
		/// <summary>
		/// Redo
		/// </summary>
		public virtual void Redo()
		{
			// Nothing to redo when index already points at the newest action. Otherwise it
			// advances and applies each entry forward: Create adds the item, Delete removes it,
			// and property changes write NewValue with the same flag handling as Undo.
			if (index >= undoActions.Count - 1)
			{
				return;
			}
			UndoAction undoAction = undoActions[++index];
			bool bIsTimeSpan = false;
			bool bIsPropertyChanged = false;
			for (int i = 0; i < undoAction.PropertyCount(); i++)
			{
				UndoProperty property = undoAction.GetProperty(i);
				UndoType undoType = property.Type;
				string undoStr = property.PropertyName;
				object oldValue = property.OldValue;
				object newValue = property.NewValue;
				switch (undoType)
				{
					case UndoType.Create:
						{
							timeline.AddItem(this);
						}
						break;
					case UndoType.Delete:
						{
							timeline.DeleteItem(this, true);
						}
						break;
					case UndoType.PropertyChanged:
						{
							PropertyInfo propertyInfo = this.GetType().GetProperty(undoStr);
							if (undoStr == "StartTime" || undoStr == "EndTime")
							{
								bIsTimeSpan = true;

								IsUpdateTimeSpan = false;
								propertyInfo.SetValue(this, newValue);
								IsUpdateTimeSpan = true;
								timeline.SubtitlePropertyViewModel.UpdateProperty(undoStr, newValue);
							}
							else
							{
								bIsPropertyChanged = true;

								IsUpdate = true;
								propertyInfo.SetValue(this, newValue);
								IsUpdate = false;
								timeline.SubtitlePropertyViewModel.UpdateProperty(undoStr, newValue);
								if (undoStr == "Position")
								{
									timeline.UpdatePosition(this);
								}
							}
						}
						break;
					default:
						break;
				}
			}
			if (bIsTimeSpan)
			{
				Timeline.UpdateSubtitle(this, SubtitleProperty.TimeSpan);
				if (bIsPropertyChanged)
				{

					Timeline.PlaybackController.ChangeSubtilePosition(this);
				}
			}
		}

		/// <summary>
		/// AddUndoProperty
		/// </summary>
		/// <param name="undoProperty"></param>
		public void AddUndoProperty(UndoProperty undoProperty)
		{
			// Merges repeated changes to one property within an action, keeping the first old
			// value and moving the entry to the end: FontSize 48 to 50, then 50 to 52, leaves a
			// single entry from 48 to 52.
			UndoProperty lastProperty = undoPropertys.FirstOrDefault(item => { return item.Type == undoProperty.Type && item.PropertyName == undoProperty.PropertyName; });
			if (lastProperty != null)
			{
				undoProperty.OldValue = lastProperty.OldValue;
				undoPropertys.Remove(lastProperty);
				undoPropertys.Add(undoProperty);
			}
			else
			{
				undoPropertys.Add(undoProperty);
			}
		}

		/// <summary>
		/// StartAction
		/// </summary>
		public void StartAction(UndoType type)
		{
			// If a batch is still open and its first pending entry is a Text change, that batch is
			// closed as its own undo step before the list is cleared, so typed text is not lost
			// when a new action begins.
			if (bStartAction && undoPropertys.Count > 0 && undoPropertys.ElementAt(0).PropertyName == "Text")
			{
				EndAction(true);
			}
			bStartAction = true;
			undoPropertys.Clear();
			switch (type)
			{
				// Create and Delete actions start with a marker entry, which Undo and Redo turn
				// into removing or re-adding the item.
				case UndoType.Create:
					undoPropertys.Add(new UndoProperty(UndoType.Create, "", "", ""));
					break;
				case UndoType.Delete:
					undoPropertys.Add(new UndoProperty(UndoType.Delete, "", "", ""));
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// EndAction
		/// </summary>
		/// <returns></returns>
		public bool EndAction(bool isSingle = true)
		{
			// A property entry counts only when its old and new values differ as strings, so
			// FontSize merged back to 48 to 48 records nothing. Create and Delete markers always
			// count.
			bStartAction = false;
			bool result = false;
			UndoAction undoAction = new UndoAction();
			foreach (var item in undoPropertys)
			{
				UndoType undoType = item.Type;
				switch (undoType)
				{
					case UndoType.PropertyChanged:
						{
							undoAction.Add(undoType, item.PropertyName, item.OldValue, item.NewValue);
							if (item.OldValue.ToString() != item.NewValue.ToString())
							{
								result = true;
							}
							break;
						}
					default:
						{
							undoAction.Add(undoType, item.PropertyName, item.OldValue, item.NewValue);
							result = true;
						}
						break;
				}
			}
			if (result)
			{
				// Recording a new action discards any redo steps after index.
				if (index < undoActions.Count - 1)
				{
					undoActions.RemoveRange(index + 1, undoActions.Count - index - 1);
				}
				undoActions.Add(undoAction);
				index = undoActions.Count - 1;
				// With isSingle false, no SubtitleEditHistory entry is added here.
				if (isSingle)
				{
					SubtitleEditHistory.AddHistory(new UndoRedoOperation() { Items = { this } });
				}
			}
			// The pending list is cleared whether or not an action was recorded.
			undoPropertys.Clear();
			return result;
		}
		#endregion

		#region Command

		/// <summary>
		/// Set in the constructor from the main window's timeline view model, so every item holds
		/// the same command objects.
		/// </summary>
		public ICommand DeleteItemCommand { get; set; }
		public ICommand AddItemCommand { get; set; }
		public ICommand UpCommand { get; set; }
		public ICommand DownCommand { get; set; }
		public ICommand SetStartTimeCommand { get; set; }
		public ICommand SetEndTimeCommand { get; set; }

		/// <summary>
		/// Each read creates a new command bound to OnLoaded; the two commands below work the same
		/// way.
		/// </summary>
		public ICommand LoadedCommand {
			get
			{
				return new DelegateCommand<object>(OnLoaded);
			}
		}

		public ICommand UnLoadedCommand {
			get
			{
				return new DelegateCommand<object>(OnUnLoaded);
			}
		}

		public ICommand IDoubleClickCommand {
			get {
				return new DelegateCommand<object>(OnDoubleClick);
			}
		}

		/// <summary>
		/// Remembers the loaded element so that OnUnLoaded can detach the same one. UI events are
		/// wired through ItemEventHelper, and auto zoom is applied only to items built with
		/// isUpdateZoom.
		/// </summary>
		protected virtual void OnLoaded(object sender)
		{
			FrameworkElement frameworkElement = sender as FrameworkElement;
			if (null != frameworkElement)
			{
				_view = frameworkElement;

				AdornerLayer layer = AdornerLayer.GetAdornerLayer(_view);
		
				ItemEventHelper.AttachUIEvent(frameworkElement);
				if (this.isUpdateZoom)
				{
					ItemEventHelper.SetAutoZoom();
				}
			}
		}

		/// <summary>
		/// Detaches only if OnLoaded stored a view, then drops the reference.
		/// </summary>
		protected virtual void OnUnLoaded(object sender)
		{
			if (null != _view)
			{
				ItemEventHelper.DetachUIEvent(_view);
				_view = null;
			}
		}

		public bool IsTextEdit
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Because IsTextEdit always returns true, the guards never apply and this acts as a plain
		/// notifying property.
		/// </summary>
		public EditStatus CurrentStatus
		{
			get
			{
				if (!IsTextEdit)
				{
					return EditStatus.Close;
				}
				return _currentStatus;
			}
			set
			{
				if (_currentStatus != value)
				{
					if (!IsTextEdit)
					{
						return;
					}
					_currentStatus = value;
					ReportPropertyChanged("CurrentStatus");
				}
			}
		}

		/// <summary>
		/// Selects the item if it is not selected yet, then asks the timeline to open editing.
		/// </summary>
		private void OnDoubleClick(object sender)
		{
			if (!IsSelected)
			{
				IsSelected = true;
			}
			if (IsTextEdit)
			{
				this.timeline.SetEditStatus(EditStatus.Open);
			}
		}

		internal virtual void UnSetSelected()
		{
			IsSelected = false;
		}


		/// <summary>
		/// OnBoundingBoxChanged 
		/// </summary>
		private void OnBoundingBoxChanged()
		{
			/// Must be in background thread, otherwise will cause delay
			Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
			{
				// The callback runs later at Background priority, so the item may have been
				// deleted in the meantime.
				if (this.IsDeleted)
				{
					return;
				}
				ReportPropertyChanged("ItemWidth");
				ReportPropertyChanged("ItemHeight");

				ReportPropertyChanged("BoundingBoxX");
				ReportPropertyChanged("BoundingBoxY");
				ReportPropertyChanged("BoundingBoxWidth");
				// Assigned rather than only reported, so the setter can run its OffsetY placement.
				this.BoundingBoxHeight = EffectScope.height;
			}));
		}
		#endregion

		#region INotifyPropertyChanged Implementation

		/// <summary>
		/// Notify on property changed
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged for the given name when a handler is attached; names are plain
		/// strings and must match the property names exactly for bindings to refresh.
		/// </summary>
		public void ReportPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new
					PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
