/*
 * Holds cursor-display settings for playback (show flag, style, size, animation) and pushes each
 * change to the FilePlaybackController taken from the main window's timeline at construction.
 * Setters for show, style and animation record old and new values in a private undo list and
 * register a PropertyUndoRedoOperation with VideoEditHistory. Undo and Redo walk that list with an
 * index and reapply values by setting the named property through reflection. A guard flag stops
 * those replays from adding history. Initialize and Reset put the settings back to a starting
 * state and empty the list.
 */
using DorleRex.Helper;
using DorleRex.Playback;
using DorleRex.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;

namespace DorleRex.Timeline.ViewModels
{
    public class AppearanceViewModel : ViewModeBase, IUndoRedo
    {
        private FilePlaybackController playbackController;
        /// <summary>
        /// 초기화 작업 중인지 확인
        /// </summary>
        public bool IsInit { get; set; }
        /// <summary>
        /// Size before the current run of CursorSize changes; 0 once AddHistory, Undo or Redo has
        /// run.
        /// </summary>
        public int OlderCursor => oldCursorSize;
        public AppearanceViewModel()
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            playbackController= mainWindow.TimelineViewModel.PlaybackController;
        }

        /// <summary>
        /// index points at the last applied entry; -1 means nothing can be undone.
        /// </summary>
        List<UndoProperty> undoPropertys = new List<UndoProperty>(); 
        int index = -1;
        /// <summary>
        /// Set during Undo and Redo so the setters they trigger do not record new history.
        /// </summary>
        bool isUndoRedo = false;
        bool isCursorSelected = true;
        public bool IsCursorSelected
        {
            get => isCursorSelected;
            set
            {
                if (isCursorSelected != value)
                {
                    isCursorSelected = value;
                    OnPropertyChanged(nameof(IsCursorSelected));
                }
            }
        }

        int oldCursorSize = 0;
        bool isShowCursorEnabled;
        public bool IsShowCursorEnabled
        {
            get => isShowCursorEnabled;
            set
            {
                if (isShowCursorEnabled != value)
                {
                    // Disabling also switches the cursor off through its setter, which notifies
                    // the controller and may record history. Enabling does not switch it back on.
                    if(value == false)
                    {
                        IsShowCursor = false;
                    }
                    isShowCursorEnabled = value;
         
                    OnPropertyChanged(nameof(IsShowCursorEnabled));
                }
            }
        }
        bool isShowCursor;
        public bool IsShowCursor
        {
            get => isShowCursor;
            set
            {
                if (isShowCursor != value)
                {
                    bool oldValue = isShowCursor;
                    isShowCursor = value;
                    OnPropertyChanged(nameof(IsShowCursor));
                    if (playbackController != null)
                    {
                        playbackController.ShowMouseEffectTrack(isShowCursor);
                    }
                    AddHistory(nameof(IsShowCursor), oldValue, value);
                }
            }
        }
        CursorStyle cursorStyle = CursorStyle.Normal;
        public CursorStyle CursorStyle
        {
            get => cursorStyle;
            set
            {
                if (cursorStyle != value)
                {
                    CursorStyle oldValue = cursorStyle;
                    cursorStyle = value;
                    OnPropertyChanged(nameof(CursorStyle));
                    if (playbackController != null)
                    {
                        // The controller receives style, size and animation together, so each
                        // setter resends all three.
                        playbackController.AddMouseEffect((uint)cursorStyle, cursorSize, animationStyleValue);
                    }
                    AddHistory(nameof(CursorStyle), oldValue, value);
                }
            }
        }

        int cursorSize = 100;
        public int CursorSize
        {
            get => cursorSize;
            set
            {
                if (cursorSize != value)
                {
                    // Keeps the size from before the first change. Going 100 to 120 to 140 leaves
                    // 100 here until something resets it to 0. Size changes add no history
                    // themselves.
                    if(oldCursorSize == 0)
                    {
                        oldCursorSize= cursorSize;
                    }
                    cursorSize = value;
                    OnPropertyChanged(nameof(CursorSize));

                    if (playbackController != null)
                    {
                        playbackController.AddMouseEffect((uint)cursorStyle, cursorSize, animationStyleValue);
                    }
                }
            }
        }

        uint animationStyleValue = 0;
        AnimationStyle animationStyle;
        public AnimationStyle AnimationStyle
        {
            get => animationStyle;
            set
            {
                if (animationStyle != value)
                {
                    AnimationStyle oldValue = animationStyle;
                    animationStyle = value;
                    OnPropertyChanged(nameof(AnimationStyle));
                    if (playbackController != null)
                    {
                        // The numeric value comes from the enum member's GenericAttribute. Without
                        // one, the previous value is sent again. It is only refreshed when a
                        // controller is present.
                        if (EnumAttributeHelper.TryGetAttribute(animationStyle, out GenericAttribute attr))
                        {
                            animationStyleValue = Convert.ToUInt32(attr.Value);
                        }

                        playbackController.AddMouseEffect((uint)cursorStyle, cursorSize, animationStyleValue);
                    }
                    AddHistory(nameof(AnimationStyle), oldValue, value);
                }
            }
        }

        /// <summary>
        /// A recorded file enables and shows the cursor if mouse data loads, and disables it
        /// otherwise. A plain file, not opened from a project, is disabled. An opened project keeps
        /// its flags.
        /// </summary>
        public void Initialize(bool isRecordFile, bool isOpenProject)
        {
            if (playbackController != null)
            {
                if (isRecordFile)
                {
                    if(LoadMouseRecordInfo())
                    {
                        IsShowCursorEnabled = true;
                        IsShowCursor = true;
                    }
                    else
                    {
                        IsShowCursorEnabled = false;
                    }
                }
                else if(!isOpenProject)
                {
                    IsShowCursorEnabled = false;

                }
            }
            // Cleared afterwards so changes made by the steps above do not remain in the local
            // undo list.
            undoPropertys.Clear();
            index = -1;
        }
        /// <summary>
        /// Returns true only when the main window holds a non-empty mouse record. Initialize calls
        /// it only after checking that the controller is non-null.
        /// </summary>
        public bool LoadMouseRecordInfo()
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                byte[] mouseRecordInfo = mainWindow.ScreenRecorderViewModel.MouseRecordInfo;
                if (mouseRecordInfo != null)
                {
                    if (mouseRecordInfo.Length > 0)
                    {
                        playbackController.SetMouseRecordData(mouseRecordInfo);
                        // The loaded data is shown with the current effect settings or has its
                        // track hidden, matching isShowCursor.
                        if (isShowCursor)
                        {
                            playbackController.AddMouseEffect((uint)cursorStyle, cursorSize, animationStyleValue);
                        }
                        else
                        {
                            playbackController.ShowMouseEffectTrack(false);
                        }

                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// The reverse of the attribute lookup: returns the first enum member, in enum order, whose
        /// attribute value equals value, or None when none match.
        /// </summary>
        public bool TryGetAnimationStyle(uint value, out AnimationStyle style)
        {
            var animationStyles = Enum.GetValues(typeof(AnimationStyle));
            foreach (AnimationStyle animationStyle in animationStyles)
            {
                if (EnumAttributeHelper.TryGetAttribute(animationStyle, out GenericAttribute attr))
                {
                    if (Convert.ToUInt32(attr.Value) == value)
                    {
                        style = animationStyle;
                        return true;
                    }
                }
            }
            style = AnimationStyle.None;
            return false;
        }
        public void Reset()
        {
            // Both show flags go through their setters. Style, size and animation are written to
            // fields directly, so no controller call or history entry is made for them.
            IsShowCursorEnabled = false;
            IsShowCursor = false;
            cursorStyle = CursorStyle.Normal;
            cursorSize = 100;
            animationStyle = AnimationStyle.None;
            animationStyleValue = 0;
            undoPropertys.Clear();
            index = -1;
        }
        public void AddHistory(string propertyName, object oldValue, object newValue)
        {
            if (isUndoRedo)
                return;
            if(IsInit)
                return;
            if (undoPropertys.Count > 0)
            {
                // A new change after undos discards the redo tail. With 3 entries and index 0,
                // entries 1 and 2 are removed, the new one is appended, and index becomes 1.
                if (index < undoPropertys.Count - 1)
                {
                    undoPropertys.RemoveRange(index + 1, undoPropertys.Count - index - 1);
                }
            }
            AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, propertyName, oldValue, newValue));
            index = undoPropertys.Count - 1;
            VideoEditHistory.AddHistory(new PropertyUndoRedoOperation(this));

            oldCursorSize = 0;
        }
        public void Undo()
        {
            if (index < 0)
                return;
            isUndoRedo = true;

            // Post-decrement applies the entry at index and then steps back. The reflected setter
            // still updates the controller.
            var undoProperty = undoPropertys[index--];
            var type = undoProperty.Type;
            var name = undoProperty.PropertyName;
            object value = undoProperty.OldValue;

            var propertyInfo = this.GetType().GetProperty(name);
            propertyInfo.SetValue(this, value);
            oldCursorSize = 0;
            
            isUndoRedo = false;
        }

        public void Redo()
        {
            if (index >= undoPropertys.Count - 1)
                return;

            isUndoRedo = true;
            // Pre-increment moves to the next entry before applying its new value.
            var undoProperty = undoPropertys[++index];
   
            var type = undoProperty.Type;
            var name = undoProperty.PropertyName;
            object value = undoProperty.NewValue;

            var propertyInfo = this.GetType().GetProperty(name);
            propertyInfo.SetValue(this, value);
            oldCursorSize = 0;

            isUndoRedo = false;
        }
        public void AddUndoProperty(UndoProperty undoProperty)
        {
            undoPropertys.Add(undoProperty);
        }
        public void ClearUndoProperty()
        {
            undoPropertys.Clear();
            index = -1;
        }
        /// <summary>
        /// Changes are recorded one at a time by AddHistory, so this does nothing and EndAction
        /// returns false.
        /// </summary>
        public void StartAction(UndoType type)
        {
        }

        public bool EndAction(bool isSingle = true)
        {
            return false;
        }
    }
}
