/*
 * Keeps a timeline track of subtitle items, each with a linked translation item, plus two property
 * view models: one whose settings are stamped onto subtitles and one onto their translation items,
 * both refreshed from the selection once OnLoad has hooked SelectItems. Edits split an item by
 * text offset or by cut time, trim items against removed frame ranges, and move an item's start or
 * end while pushing its neighbours. Each edit brackets changed items with StartAction/EndAction
 * and groups them in an UndoRedoOperation. Items stays in timeline order with Position as the
 * 1-based index, which the neighbour lookups rely on.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using DorleRex;
using DorleRex.Helper;
using DorleRex.Subtitle.ViewModels;
using ScreenToGif.Util;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BrushConverter = System.Windows.Media.BrushConverter;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using UI = System.Windows.Media;

namespace DorleRex.Timeline.ViewModels
{
    /// <summary>
    /// 录屏软件轨道类
    /// </summary>
    public class SubtitleTrack : Track
    {
        #region 字幕属性编辑
        /// <summary>
        /// 字幕属性编辑类
        /// </summary>
        private SubtitlePropertyViewModel subtitlePropertyViewModel;
        /// <summary>
        /// 字幕翻译属性编辑类
        /// </summary>
        private SubtitlePropertyViewModel translatePropertyViewModel;
        /// <summary>
        /// 当前选中的字幕
        /// </summary>
        private SubtitleItem currentItem;
        /// <summary>
        /// 字幕属性编辑类
        /// </summary>
        public SubtitlePropertyViewModel SubtitlePropertyViewModel
        {
            get { return subtitlePropertyViewModel; }
        }
        /// <summary>
        /// 字幕翻译属性编辑类
        /// </summary>
        public SubtitlePropertyViewModel TranslatePropertyViewModel
        {
            get { return translatePropertyViewModel; }
        }
        /// <summary>
        /// 字幕的翻译项
        /// </summary>
        public List<SubtitleItem> TranslateItems
        {
            // Builds a new list on every read, one entry per SubtitleItem in Items order; items of
            // other types are skipped by OfType.
            get { return Items.OfType<SubtitleItem>().Select(item => item.TranslateItem).ToList(); }
        }
        #endregion

        #region 继承方法
        /// <inheritdoc />
        public SubtitleTrack()
        { }
        /// <summary>
        /// Only this constructor creates the two property view models; the parameterless one leaves
        /// them unset. The second view model differs only by the true flag.
        /// </summary>
        public SubtitleTrack(DorleRex.Helper.FilePlaybackController playbackController, TimelineViewModel timelineViewModel) : base(playbackController, timelineViewModel)
        {
            subtitlePropertyViewModel = new SubtitlePropertyViewModel(this, false);
            translatePropertyViewModel = new SubtitlePropertyViewModel(this, true);

            IsSupportMultiSelect = true;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void OnLoad()
        {
            // Pair each OnLoad with OnUnLoad: a second subscription without an unsubscribe would
            // run the handler twice per selection change.
            SelectItems.CollectionChanged += SelectItems_CollectionChanged;

            UpdateItemCount();
        }
        /// <summary>
        /// 结束
        /// </summary>
        public void OnUnLoad()
        {
            SelectItems.CollectionChanged -= SelectItems_CollectionChanged;
        }
        /// <summary>
        /// The subtitle view model receives every selected subtitle, while the translation view
        /// model receives only the first selected item's TranslateItem. When the selection becomes
        /// empty, the translation view model is not updated and keeps its last state.
        /// </summary>
        private void SelectItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SubtitlePropertyViewModel.UpdateProperty(SelectItems.OfType<SubtitleItem>().ToList());
            if (SelectItems.Count > 0)
            {
                // The cast expects the first selected item to be a SubtitleItem; any other type
                // would throw here.
                TranslatePropertyViewModel.UpdateProperty(new List<SubtitleItem> { ((SubtitleItem)SelectItems.ElementAt(0)).TranslateItem });
            }
        }
        /// <summary>
        /// 重置
        /// </summary>
        public override void Reset()
        {
            // The base reset runs first, then both view models return to default settings.
            base.Reset();

            SubtitlePropertyViewModel.SetDefaultProperty();
            TranslatePropertyViewModel.SetDefaultProperty();
        }
        /// <summary>
        /// 移除字幕
        /// </summary>
        public void RemoveSubtitles()
        {
            // Clears the items and all selection state without notifying the playback controller
            // or recording an undo entry.
            Items.Clear();
            SelectItems.Clear();
            SelectItem = null;
            FirstSelectedItem = null;
        }
        /// <summary>
        /// 添加子项目
        /// </summary>
        /// <param name="newItem"></param>
        public override void AddItem(VisualItem newItem)
        {
            // A null item is ignored.
            if (newItem == null)
                return;

            base.AddItem(newItem);

            if (newItem is SubtitleItem subtitleItem)
            {
                // The current subtitle and translation settings are applied to the newly added
                // item and its translation item after the base class has added it.
                SubtitlePropertyViewModel.ApplyProperty(subtitleItem, false, false, false);
                TranslatePropertyViewModel.ApplyProperty(subtitleItem.TranslateItem, false, false, false);
            }
        }
        /// <summary>
        /// 删除子项目
        /// </summary>
        public override void DeleteItem(VisualItem item, bool isUpdate = true)
        {
            if (item == null)
                return;

            // When the deleted subtitle is being translated, the main window's subtitle view model
            // is asked to stop; if the main window is not a MainWindow or has no view model,
            // nothing else happens.
            base.DeleteItem(item, isUpdate);

            if (item is SubtitleItem subtitleItem && subtitleItem.IsTranslating)
            {
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                if (mainWindow != null && mainWindow.SubtitleViewModel != null)
                {
                    mainWindow.SubtitleViewModel.StopTranslate(subtitleItem);
                }
            }
        }
        /// <summary>
        /// 切割当前时间的子项目
        /// </summary>
        public void SplitItem(SubtitleItem subtitleItem, int textIndex, int textLength)
        {
            // textIndex must lie in 1..textLength, so the first part keeps at least one character;
            // textIndex equal to textLength leaves the new item with empty text. Substring below
            // also needs textIndex to be no greater than the actual Text length.
            if (subtitleItem == null || textIndex <= 0 || textIndex > textLength)
                return;
            int currentItemIndex = Items.IndexOf(subtitleItem);

            //更新当前时间点之后子项的位置，实现后面子项向后推的动画
            int index = 0;
            // Every later item moves up one Position to free the slot currentItemIndex + 2 for the
            // new item; the foreach cast assumes Items holds only SubtitleItem.
            foreach (SubtitleItem item in Items)
            {
                if (index > currentItemIndex)
                {
                    item.Position++;
                }
                index++;
            }

            //原子项终点时间
            long splitTimeFrame = (long)((subtitleItem.EndTime - subtitleItem.StartTime) * textIndex * 1.0 / textLength);
            // A first part shorter than one frame at the timeline frame rate is widened to exactly
            // one frame.
            if (RefTime.DurationToFrameCount(splitTimeFrame, timelineViewModel.FrameRate) < 1)
            {
                splitTimeFrame = RefTime.FrameCountToDuration(1, timelineViewModel.FrameRate);
            }

            string text = subtitleItem.Text.Substring(textIndex);
            //新插入子项开始时间
            long startTime = subtitleItem.StartTime + splitTimeFrame;
            //新插入子项终点时间
            long endTime = Items.ElementAt(currentItemIndex).EndTime;

            // The StartAction/EndAction bracket records the shortened time and text as one
            // property change for undo.
            subtitleItem.StartAction(UndoType.PropertyChanged);
            subtitleItem.EndTime = subtitleItem.StartTime + splitTimeFrame;
            subtitleItem.Text = subtitleItem.Text.Substring(0, textIndex);
            subtitleItem.EndAction();

            SubtitleItem newItem = new SubtitleItem(this);
            // IsInit stays true while the new item's initial values and properties are set and is
            // cleared before its Create action is recorded.
            newItem.IsInit = true;
            newItem.Position = currentItemIndex + 2;
            newItem.StartTime = startTime;
            newItem.EndTime = endTime;
            newItem.Text = text;

            // Inserted right after the original, matching Position currentItemIndex + 2 in 1-based
            // terms.
            Items.Insert(currentItemIndex + 1, newItem);

            playbackController.AddEffectItem(newItem);

            // Selection moves to the new item only; through SetSelector this also pauses playback
            // and seeks to it.
            timelineViewModel.ClearAllSelectors();
            SetSelector(newItem);

            SubtitlePropertyViewModel.ApplyProperty(newItem, false);
            TranslatePropertyViewModel.ApplyProperty(newItem.TranslateItem, false);

            newItem.IsInit = false;

            newItem.StartAction(UndoType.Create);
            newItem.EndAction();

            // Both halves go into one operation so one undo reverses the whole split.
            VideoEditHistory.AddHistory(new UndoRedoOperation() { Items = { subtitleItem, newItem } });

            UpdateItemCount();

            // 自动翻译                
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            // With auto translation on, both halves are queued for translation again, since each
            // now has different text.
            if (mainWindow != null && mainWindow.SubtitleViewModel != null && mainWindow.SubtitleViewModel.IsEnableAutoTranslate)
            {
                mainWindow.SubtitleViewModel.SubtitleTranslation(subtitleItem);
                mainWindow.SubtitleViewModel.SubtitleTranslation(newItem);
            }
        }
        /// <inheritdoc />
        public override void SplitItem(long cutTime)
        {
            // cutTime is a frame number; only an item that strictly contains it is split, so a cut
            // exactly on an item boundary does nothing.
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            SubtitleItem subtitle = Items.OfType<SubtitleItem>().FirstOrDefault(item => item.StartTimeFrame < cutTime && item.EndTimeFrame > cutTime);
            if (subtitle == null)
                return;
            int currentItemIndex = Items.IndexOf(subtitle);

            //更新当前时间点之后子项的位置，实现后面子项向后推的动画
            int index = 0;
            foreach (SubtitleItem item in Items)
            {
                if (index > currentItemIndex)
                {
                    item.Position++;
                }
                index++;
            }
            // The text is cut at the same share as the elapsed time, rounded with Math.Round's
            // default to-even rule: a quarter of the way through an 8-character text gives index
            // 2, and 2.5 rounds to 2. Index 0 leaves the first part empty.
            int textIndex = (int)Math.Round((cutTime - subtitle.StartTimeFrame) * 1.0 / subtitle.Duration * subtitle.Text.Length);
            string text = subtitle.Text.Substring(textIndex);
            // The frame number is converted back to a duration; the original item ends at this
            // same value, so the two halves meet with no gap.
            long startTimeFrame = RefTime.FrameCountToDuration(cutTime, timelineViewModel.FrameRate);
            //新插入子项终点时间
            long endTimeFrame = subtitle.EndTime;

            // A running translation of the original is stopped only when its text actually
            // changes, that is when part of it moves to the new item.
            if (textIndex != subtitle.Text.Length && mainWindow != null && mainWindow.SubtitleViewModel != null && mainWindow.SubtitleViewModel.IsEnableAutoTranslate)
            {
                mainWindow.SubtitleViewModel.StopTranslate(subtitle);
            }

            subtitle.StartAction(UndoType.PropertyChanged);
            subtitle.EndTime = RefTime.FrameCountToDuration(cutTime, timelineViewModel.FrameRate);
            subtitle.Text = subtitle.Text.Substring(0, textIndex);
            subtitle.EndAction();

            SubtitleItem newItem = new SubtitleItem(this);
            newItem.IsInit = true;
            newItem.Position = currentItemIndex + 2;
            newItem.StartTime = startTimeFrame;
            newItem.EndTime = endTimeFrame;
            newItem.Text = text;

            Items.Insert(currentItemIndex + 1, newItem);

            playbackController.AddEffectItem(newItem);

            // Unlike the text-based split, this leaves the selection unchanged.
            SubtitlePropertyViewModel.ApplyProperty(newItem, false);
            TranslatePropertyViewModel.ApplyProperty(newItem.TranslateItem, false);

            newItem.IsInit = false;

            newItem.StartAction(UndoType.Create);
            newItem.EndAction();

            VideoEditHistory.AddHistory(new UndoRedoOperation() { Items = { subtitle, newItem } });

            UpdateItemCount();

            // 自动翻译                
            if (mainWindow != null && mainWindow.SubtitleViewModel != null && mainWindow.SubtitleViewModel.IsEnableAutoTranslate)
            {
                mainWindow.SubtitleViewModel.SubtitleTranslation(subtitle);
                mainWindow.SubtitleViewModel.SubtitleTranslation(newItem);
            }
        }
        /// <inheritdoc />
        public override void UpdateItemCount()
        {
            // After the base count update, both view models recompute whether their settings can
            // be changed.
            base.UpdateItemCount();

            SubtitlePropertyViewModel.UpdateChangable();
            TranslatePropertyViewModel.UpdateChangable();
        }
        /// <summary>
        /// 选中或取消选定子项
        /// </summary>
        /// <param name="item">子项</param>
        /// <param name="isSelected">是否选中</param>
        /// <param name="isSetPos">是否定位到子项</param>
        public override void SetSelector(VisualItem item, bool isSelected = true, bool isSetPos = true)
        {
            // Deselection skips the pause and seek and goes straight to the base class.
            if (isSelected)
            {
                if (playbackController.MediaPlayerState == Playback.MediaPlayerState.Play)
                {
                    playbackController.Pause();
                }
                if (isSetPos)
                {
                    playbackController.Position = TimeSpan.FromTicks(item.StartTime + 1);//为了精准定位，需要多判断一帧
                    // The cast assumes the application's main window is a MainWindow; the subtitle
                    // edit list is scrolled so the selected item is visible.
                    var view = (Application.Current.MainWindow as MainWindow).VideoPlaybackViewModel.PlaybackWindow.subtitleEditControl;
                    if (view != null)
                    {
                        view.ScrollIntoView(item);
                    }
                }
            }
            base.SetSelector(item, isSelected, isSetPos);
        }
        /// <summary>
        /// 取消除参数以外的子项目选中状态
        /// </summary>
        /// <param name="item"></param>
        public void UnSelectOtherSubtitle(SubtitleItem item)
        {
            // Iterates over a copy because removing from SelectItems while enumerating it would
            // throw. SelectItem is cleared even when the kept item remains selected.
            foreach (var selectItem in new List<VisualItem>(SelectItems))
            {
                if (selectItem != item)
                {
                    selectItem.IsSelected = false;
                    SelectItems.Remove(selectItem);
                }
            }
            SelectItem = null;
        }
        /// <summary>
        /// 当前选中的字幕
        /// </summary>
        public SubtitleItem CurrentItem
        {
            get => currentItem;
            set
            {
                // The change notification fires only for a different value.
                if (currentItem != value)
                {
                    currentItem = value;
                    OnPropertyChanged("CurrentItem");
                }
            }
        }
        /// <summary>
        /// 设置用于拖动的子项目集合
        /// </summary>
        public override void SetDragItems()
        {

            // One timing-only copy, flagged IsDragItem, is made per selected item and appended to
            // DragItems; DragItems is not cleared here.
            foreach (VisualItem item in SelectItems)
            {
                SubtitleItem dragItem = new SubtitleItem(this);
                dragItem.IsInit = true;
                dragItem.TranslateItem.IsInit = true;
                dragItem.IsDragItem = true;

                dragItem.StartTime = item.StartTime;
                dragItem.EndTime = item.EndTime;
                dragItem.IsInit = false;
                dragItem.TranslateItem.IsInit = false;
                DragItems.Add(dragItem);
            }
        }
        /// <summary>
        /// Passes through to the playback controller, which fills in datasize and count along with
        /// the returned pointer.
        /// </summary>
        public IntPtr GetCharacterLayout(SubtitleItem subtitleItem, out int datasize, out int count)
        {
            return playbackController.GetCharacterLayout(subtitleItem, out datasize, out count);
        }
        #endregion

        #region 字幕裁剪
        /// <summary>
        /// Removes the frame ranges of trimItems from the timeline: a subtitle lying wholly inside
        /// a range is deleted, and the rest are shortened and shifted left. The operation is
        /// returned rather than added to VideoEditHistory here.
        /// </summary>
        public UndoRedoOperation TrimSubtitles(List<VisualItem> trimItems)
        {
            if (Items == null)
                return null;

            // Playback is put into the trimming state for the whole pass and released before
            // returning; the null check above returns before this point.
            playbackController.IsTriming(true);

            UndoRedoOperation undoOp = new UndoRedoOperation();
            List<SubtitleItem> deleteItems = new List<SubtitleItem>();

            //先复制一份，然后遍历，这样就不会产生两个集合同步的问题
            List<SubtitleItem> subitleItems = Items.OfType<SubtitleItem>().ToList();

            //逐条字幕进行遍历
            foreach (SubtitleItem item in subitleItems)
            {
                long startTime2 = item.StartTimeFrame;
                long endTime2 = item.EndTimeFrame;

                bool firstStep = false;

                // deleteTime counts the frames of the ranges already visited for this subtitle and
                // is reset for each subtitle.
                long deleteTime = 0;

                //一个字幕一般只对应一个裁剪项，但考虑有可能会裁剪很长的部分需要跨多个裁剪项，需要遍历这种情况
                foreach (VisualItem trimItem in trimItems)
                {
                    long start = trimItem.StartTimeFrame;
                    long end = trimItem.EndTimeFrame;
                    long trimDuration = end - start;

                    // Wholly inside the range: subtitle frames 22–28 with trim 20–30 are deleted.
                    // The break also skips the deleteTime increment at the end of the loop, since
                    // it is added here instead.
                    if (item.StartTimeFrame >= start && item.EndTimeFrame <= end)
                    {
                        deleteItems.Add(item);
                        DeleteItem(item, false);

                        item.StartAction(UndoType.Delete);
                        item.EndAction();

                        undoOp.Items.Add(item);

                        deleteTime += trimDuration;
                        break;
                    }
                    else
                    {
                        // Spans the range: frames 10–50 with trim 20–30 become 10–40. On later
                        // ranges only the end is reduced again.
                        if (item.StartTimeFrame < start && item.EndTimeFrame > end)
                        {
                            if (!firstStep)
                            {
                                startTime2 = item.StartTimeFrame - deleteTime;
                                endTime2 = item.EndTimeFrame - trimDuration - deleteTime;
                            }
                            else
                            {
                                endTime2 -= trimDuration;
                            }
                            firstStep = true;
                        }
                        else if (item.StartTimeFrame < start && item.EndTimeFrame > start && item.EndTimeFrame <= end)
                        {
                            if (!firstStep)
                            {
                                startTime2 = item.StartTimeFrame - deleteTime;
                                endTime2 = start - deleteTime;
                            }
                            else
                            {
                                endTime2 -= item.EndTimeFrame - start;
                            }
                            firstStep = true;
                        }
                        else if (item.StartTimeFrame >= start && item.StartTimeFrame < end && item.EndTimeFrame > end)
                        {
                            if (!firstStep)
                            {
                                startTime2 = end - trimDuration - deleteTime;
                                endTime2 = item.EndTimeFrame - trimDuration - deleteTime;
                            }
                            else
                            {
                                endTime2 -= trimDuration;
                            }
                            firstStep = true;
                        }
                        else if (item.StartTimeFrame >= end)
                        {
                            startTime2 = startTime2 - trimDuration;
                            endTime2 = endTime2 - trimDuration;
                        }
                    }

                    deleteTime += trimDuration;
                }

                // Writes back only subtitles that were not deleted and whose range changed; a
                // result of zero length is deleted instead.
                if (!deleteItems.Contains(item) && (item.StartTimeFrame != startTime2 || item.EndTimeFrame != endTime2))
                {
                    if (startTime2 == endTime2)
                    {
                        deleteItems.Add(item);
                        DeleteItem(item, false);

                        item.StartAction(UndoType.Delete);
                        item.EndAction();

                        undoOp.Items.Add(item);
                    }
                    else
                    {
                        item.StartAction(UndoType.PropertyChanged);

                        if (item.StartTimeFrame != startTime2)
                        {
                            item.StartTimeFrame = startTime2;
                        }
                        if (item.EndTimeFrame != endTime2)
                        {
                            item.EndTimeFrame = endTime2;
                        }

                        // EndAction's result decides whether the item joins the returned
                        // operation.
                        if (item.EndAction())
                        {
                            undoOp.Items.Add(item);
                        }
                    }
                }
            }

            // After deletions, Positions are renumbered 1..n in Items order so the neighbour
            // lookups by Position stay valid; the cast assumes every item is a SubtitleItem.
            if (deleteItems.Count() > 0)
            {
                //字幕集合要紧凑
                long position = 0;
                foreach (VisualItem item in Items)
                {
                    (item as SubtitleItem).Position = position + 1;
                    position++;
                }
            }

            //设置播放窗口正在裁剪状态
            playbackController.IsTriming(false);

            return undoOp;
        }
        #endregion
        /// <summary>
        /// 创建子项
        /// </summary>
        public override VisualItem CreateItem(Track track, long position, long startTime, long endTime)
        {
            // position is 1-based and is inserted at index position - 1, so it must lie in
            // 1..Count+1 or Insert throws. The new item starts with empty text, and no undo entry
            // is recorded here.
            SubtitleItem subtitleItem = new SubtitleItem(this, false, true);
            subtitleItem.IsInit = true;

            subtitleItem.Position = position;
            subtitleItem.StartTime = startTime;
            subtitleItem.EndTime = endTime;
            subtitleItem.Text = "";

            Items.Insert((int)position - 1, subtitleItem);

            playbackController.AddEffectItem(subtitleItem);

            SubtitlePropertyViewModel.ApplyProperty(subtitleItem, false);
            TranslatePropertyViewModel.ApplyProperty(subtitleItem.TranslateItem, false);

            subtitleItem.IsInit = false;

            UpdateItemCount();

            return subtitleItem;
        }

        #region 时间轴上业务
        /// <summary>
        /// 判断是否可以改变起始位置
        /// </summary>
        /// <param name="subtitleItem"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public bool CanSetStartTime(SubtitleItem subtitleItem, long time)
        {
            // Position is 1-based, so the previous item is list[index - 2] and the next is
            // list[index].
            int index = (int)subtitleItem.Position;
            long leftTime = -1;
            List<SubtitleItem> list = Items.OfType<SubtitleItem>().ToList();
            if (index > 1 && index < list.Count + 2)
            {
                SubtitleItem ft = list.ElementAt(index - 2);
                leftTime = ft.StartTimeFrame;
            }
            long rightTime = playbackController.TotalFrameCount + 1;
            if (index < list.Count)
            {
                SubtitleItem st = list.ElementAt(index);
                rightTime = st.EndTimeFrame;
            }
            // The range keeps both neighbours at least one frame long after SetStartTime pushes
            // them: with the previous item starting at 100 and the next ending at 200, times
            // 101..198 pass. For the last item the bound is TotalFrameCount.
            if (time > leftTime && time < rightTime - 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置起始位置
        /// </summary>
        /// <param name="subtitleItem"></param>
        /// <param name="time"></param>
        public void SetStartTime(SubtitleItem subtitleItem, long time, bool undoStarted = false)
        {
            // Every item changed here, neighbours included, goes into one operation, so a single
            // undo restores them together.
            UndoRedoOperation undoOp = new UndoRedoOperation();
            int index = (int)subtitleItem.Position;
            long total = playbackController.TotalFrameCount;
            long startTime = subtitleItem.StartTimeFrame;
            long endTime = subtitleItem.EndTimeFrame;
            List<SubtitleItem> list = Items.OfType<SubtitleItem>().ToList();
            if (index > 1)
            {
                SubtitleItem ft = list.ElementAt(index - 2);
                long left = ft.StartTimeFrame;
                // An overlapped previous item is shortened to end at the new start.
                if (time < ft.EndTimeFrame)
                {
                    ft.StartAction(UndoType.PropertyChanged);
                    ft.EndTimeFrame = time;
                    if (ft.EndAction())
                    {
                        undoOp.Items.Add(ft);
                    }
                }
            }
            {
                startTime = time;
            }
            if (index < list.Count)
            {
                SubtitleItem st = list.ElementAt(index);
                long right = st.EndTimeFrame;
                // The next item's start is pushed to time + 1 when the new start would reach it.
                if (time + 1 > st.StartTimeFrame)
                {
                    st.StartAction(UndoType.PropertyChanged);
                    st.StartTimeFrame = time + 1;
                    if (st.EndAction())
                    {
                        undoOp.Items.Add(st);
                    }
                }
            }
            // Moving the start past the item's own end leaves a one-frame item.
            if (endTime <= startTime)
            {
                endTime = startTime + 1;
            }
            // With undoStarted the caller has already called StartAction for this item, so only
            // EndAction runs here.
            if (!undoStarted)
            {
                subtitleItem.StartAction(UndoType.PropertyChanged);
            }
            subtitleItem.StartTimeFrame = startTime;
            subtitleItem.EndTimeFrame = endTime;
            if (subtitleItem.EndAction())
            {
                undoOp.Items.Add(subtitleItem);
            }

            if (undoOp.Items.Count > 0)
            {
                VideoEditHistory.AddHistory(undoOp);
            }

            // An unselected item becomes the only selection, without seeking playback.
            if (!subtitleItem.IsSelected)
            {
                timelineViewModel.ClearAllSelectors();
                SetSelector(subtitleItem, true, false);
            }
        }
        /// <summary>
        /// A new command is created on each read; both callbacks use the current timeline time and
        /// ignore parameters that are not a SubtitleItem.
        /// </summary>
        public ICommand SetStartTimeCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        SubtitleItem item = parameter as SubtitleItem;
                        return item != null && CanSetStartTime(item, TimelineViewModel.CurrentTime);
                    },
                    ExecuteCallback = parameter =>
                    {
                        SubtitleItem item = parameter as SubtitleItem;
                        if (item != null)
                        {
                            SetStartTime(item, TimelineViewModel.CurrentTime);
                        }
                    }
                };
            }
        }
        /// <summary>
        /// 判断是否可以改变中止位置
        /// </summary>
        /// <param name="subtitleItem"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public bool CanSetEndTime(SubtitleItem subtitleItem, long time)
        {
            int index = (int)subtitleItem.Position;
            long leftTime = -1;
            List<SubtitleItem> list = Items.OfType<SubtitleItem>().ToList();
            if (index > 1 && index < list.Count + 2)
            {
                SubtitleItem ft = list.ElementAt(index - 2);
                leftTime = ft.StartTimeFrame;
            }
            long rightTime = playbackController.TotalFrameCount + 1;
            if (index < list.Count)
            {
                SubtitleItem st = list.ElementAt(index);
                rightTime = st.EndTimeFrame;
            }
            // Mirror of CanSetStartTime: with the previous item starting at 100 and the next
            // ending at 200, times 102..199 pass, so the previous item can end at time - 1 and the
            // next keep at least one frame.
            if (time > leftTime + 1 && time < rightTime)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置终止位置
        /// </summary>
        /// <param name="subtitleItem"></param>
        /// <param name="time"></param>
        public void SetEndTime(SubtitleItem subtitleItem, long time, bool undoStarted = false)
        {
            UndoRedoOperation undoOp = new UndoRedoOperation();
            int index = (int)subtitleItem.Position;
            long total = playbackController.TotalFrameCount;
            long startTime = subtitleItem.StartTimeFrame;
            long endTime = subtitleItem.EndTimeFrame;
            List<SubtitleItem> list = Items.OfType<SubtitleItem>().ToList();
            if (index > 1)
            {
                SubtitleItem ft = list.ElementAt(index - 2);
                long left = ft.StartTimeFrame;
                // An overlapped previous item is cut back to end one frame before the new end.
                if (time - 1 < ft.EndTimeFrame)
                {
                    ft.StartAction(UndoType.PropertyChanged);
                    ft.EndTimeFrame = time - 1;
                    if (ft.EndAction())
                    {
                        undoOp.Items.Add(ft);
                    }
                }
            }
            {
                endTime = time;
            }
            if (index < list.Count)
            {
                SubtitleItem st = list.ElementAt(index);
                long right = st.EndTimeFrame;
                // The next item's start is moved up to the new end when the new end passes it.
                if (time > st.StartTimeFrame)
                {
                    st.StartAction(UndoType.PropertyChanged);
                    st.StartTimeFrame = time;
                    if (st.EndAction())
                    {
                        undoOp.Items.Add(st);
                    }
                }
            }

            // Moving the end before the item's own start leaves a one-frame item ending at time.
            if (startTime >= endTime)
            {
                startTime = endTime - 1;
            }
            if (!undoStarted)
            {
                subtitleItem.StartAction(UndoType.PropertyChanged);
            }
            subtitleItem.StartTimeFrame = startTime;
            subtitleItem.EndTimeFrame = endTime;
            if (subtitleItem.EndAction())
            {
                undoOp.Items.Add(subtitleItem);
            }

            if (undoOp.Items.Count > 0)
            {
                VideoEditHistory.AddHistory(undoOp);
            }

            if (!subtitleItem.IsSelected)
            {
                timelineViewModel.ClearAllSelectors();
                SetSelector(subtitleItem, true, false);
            }
        }
        /// <summary>
        /// Like SetStartTimeCommand, but it moves the item's end to the current timeline time.
        /// </summary>
        public ICommand SetEndTimeCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        SubtitleItem item = parameter as SubtitleItem;
                        return item != null && CanSetEndTime(item, TimelineViewModel.CurrentTime);
                    },
                    ExecuteCallback = parameter =>
                    {
                        SubtitleItem item = parameter as SubtitleItem;
                        if (item != null)
                        {
                            SetEndTime(item, TimelineViewModel.CurrentTime);
                        }
                    }
                };
            }
        }
        #endregion
    }
}
