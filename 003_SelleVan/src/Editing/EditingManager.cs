/*
 * Keeps the edit titles of the editing session. It holds a list of EditTitle objects plus a
 * current title. Setting the current title also adds it to the list once, and lookups check the
 * current title first before scanning the list by title id, by edit item or by edit id. It owns
 * one loader and one saver and tracks the editing status, publishing EditingStatusChangedEvent on
 * each real change. It builds the timeline and library of a title's advanced or easy item on
 * demand and hands out increasing ids from a locked counter. Construction deletes the debug log
 * folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SelleVan.Editing.Interface;
using SelleVan.Movie.Interface;
using SelleVan.Assets;
using SelleVan.Assets.Interface;
using SelleVan.Editing.Extensions;
using SelleVan.MovieOption.Interface;
using SelleVan.MovieOption;
using SelleVan.Common;
using SelleVan.AssetsManager;

namespace SelleVan.Editing
{
	public class EditingManager
	{
		/// <summary>
		/// Holds the next id to hand out, starting at 1. MakeNewId also locks on this instance.
		/// </summary>
		public class IdHelper
		{
			public int Id
			{
				get
				{
					return this.id;
				}
				set
				{
					this.id = value;
				}
			}

			private int id = 1;
		}

        public EditingLoader Loader
        {
            get
            {
                return loader;
            }
        }

        public EditingSaver Saver
        {
            get
            {
                return saver;
            }
        }

        public bool EditingExtendMode
        {
            get
            {
                return extendMode;
            }
            set
            {
                extendMode = value;
            }
        }

        public EditingStatus EditingStatus
        {
            get
            {
                return this.editingStatus;
            }
            // Publishing happens only on a real change and carries both the old and the new
            // status. Assigning the current status again does nothing.
            private set
            {
                if (this.editingStatus != value)
                {
                    EditingStatus editingStatus = this.editingStatus;
                    this.editingStatus = value;
                    EditingSolution.GetEvent<EditingStatusChangedEvent>().Publish(new SelleVan.Editing.Interface.EditingStatusChangedEventArgs(editingStatus, this.editingStatus));
                }
            }
        }

        /// <summary>
        /// Always returns the advanced item of the current title, whatever its ActiveMode is. It
        /// returns null while there is no current title.
        /// </summary>
        public EditItem CurrentItem
        {
            get
            {
                if (this.currentTitle == null)
                {
                    return null;
                }
                return this.currentTitle.AdvMovie;
            }
        }

        /// <summary>
        /// Each title appears at most once. Titles are added through the CurrentTitle setter and
        /// removed by RemoveEditTitle.
        /// </summary>
        private readonly List<EditTitle> movieTitles = new List<EditTitle>();
        private EditTitle currentTitle;

        /// <summary>
        /// The path of the template the project was opened from; empty when it wasn't.
        /// </summary>
        public string IsTemplateProject
        {
            get { return isTemplateProject; }
            // Null is stored as an empty string, so the property never returns null.
            set { isTemplateProject = value ?? string.Empty; }
        }

        private string isTemplateProject = string.Empty;
        private EditingStatus editingStatus = EditingStatus.IsOutEditing;
        public EditTitle CurrentTitle
        {
            get
            {
                return this.currentTitle;
            }
            // Assigning null clears the current title but keeps the list. A title already in the
            // list is not added a second time.
            private set
            {
                this.currentTitle = value;
                if (this.currentTitle != null && !this.movieTitles.Contains(currentTitle))
                {
                   this.movieTitles.Add(this.currentTitle);
                }
            }
        }
        public bool LeaveEditingPage
        {
            get
            {
                return leaveEditingPage;
            }
            set
            {
                leaveEditingPage = value;
            }
        }
        /// <summary>
        /// Needs a current title: with none, reading TitleId on null throws NullReferenceException.
        /// </summary>
        public int CurrentTitleId
        {
            get
            {
                return this.currentTitle.TitleId;
            }
        }
        public int TitleCount
        {
            get
            {
                return this.movieTitles.Count;
            }
        }

        public EditingManager()
        {
            ClearLogs();
        }
        /// <summary>
        /// The current title is checked before the id range. A current title with id -1 is
        /// therefore still returned, while any other negative id skips the scan and yields null.
        /// </summary>
        public EditTitle GetEditTitle(int titleId)
        {
            if (this.currentTitle != null && this.currentTitle.TitleId == titleId)
            {
                return this.currentTitle;
            }
            if (titleId > -1)
            {
               foreach (EditTitle current in this.movieTitles)
                {
                    if (current.TitleId == titleId)
                    {
                        return current;
                    }
                }
            }
           return null;
        }

        /// <summary>
        /// Titles are matched by the Id of the item's Movie, against both the advanced and the easy
        /// item. Every listed title is expected to have a non-null AdvMovie.Movie.
        /// </summary>
        public EditTitle GetEditTitle(IEditItem item)
        {
            if (item == this.CurrentItem)
            {
                return this.CurrentTitle;
            }
            foreach (EditTitle current in this.movieTitles)
            {
                // EasyMovie is checked for null here, as in GetEditItem.
                if (current.AdvMovie.Movie.Id == item.Movie.Id || (current.EasyMovie != null && current.EasyMovie.Movie.Id == item.Movie.Id))
                {
                    return current;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches both items of every title, checking the advanced item before the easy one. The
        /// first title with a matching EditId wins.
        /// </summary>
        public IEditItem GetEditItem(int editId)
        {
            if (CurrentItem != null && CurrentItem.EditId == editId)
            {
                return CurrentItem;
            }
            foreach (EditTitle current in this.movieTitles)
            {
                if (current.AdvMovie != null && current.AdvMovie.EditId == editId)
                {
                    return current.AdvMovie;
                }
                if (current.EasyMovie != null && current.EasyMovie.EditId == editId)
                {
                    return current.EasyMovie;
                }
            }
            return null;
        }

        ///<summary>
        ///获取正在编辑的item
        ///</summary>
        public IEditItem GetEditingItemByTitleId(int titleId)
        {
            EditTitle editTitle = this.GetEditTitle(titleId);
            if (editTitle != null)
            {
                // The active mode decides the result. In easy mode it can be null if the title has
                // no EasyMovie.
                if (editTitle.ActiveMode == MovieMode.AdvancedMode)
                {
                    return editTitle.AdvMovie;
                }
                return editTitle.EasyMovie;
            }
            return null;
        }

        /// <summary>
        /// An unknown id is a no-op. Removing the current title clears it, which makes CurrentItem
        /// null.
        /// </summary>
        public void RemoveEditTitle(int titleId)
        {
            EditTitle editTitle = this.GetEditTitle(titleId);
            if (editTitle != null)
            {
                this.movieTitles.Remove(editTitle);
                if (this.currentTitle == editTitle)
                {
                    this.currentTitle = null;
                }
            }
        }

        public bool IsValidTitleId(int titleId)
        {
            return this.GetEditTitle(titleId) != null;
        }

        /// <summary>
        /// Needs a current item. Both paths return the setting that was in effect before the call.
        /// An identical setting is kept without an event; otherwise a new MovieSetting copy is
        /// stored and MovieOptionChangedEvent is published.
        /// </summary>
        public IMovieSetting SetMovieSetting(IMovieSetting setting)
        {
            NVTrace.TraceOutput("Movie Setting: {0}", new object[]
            {
                setting.ToString()
            });
            if (setting.IsSame(this.CurrentItem.Setting))
            {
                return this.CurrentItem.Setting;
            }
            IMovieSetting oldSetting = this.CurrentItem.Setting;
            this.CurrentItem.Setting = new MovieSetting(setting);
            EditingSolution.GetEvent<MovieOptionChangedEvent>().Publish(new MovieOptionChangedEventArgs(oldSetting, this.CurrentItem.Setting));
            return oldSetting;
        }

        /// <summary>
        /// Unlike SetMovieSetting, this publishes no event. It rescales the frame-based items of
        /// the timeline from the old frame rate to the new one, for example from 25 to 29.97. The
        /// item is expected to be an EditItem.
        /// </summary>
        public void SetEditItemSetting(IEditItem item, IMovieSetting setting)
        {
            EditItem editItem = item as EditItem;
            IMovieSetting oldSetting = editItem.Setting;
            editItem.Setting = new MovieSetting(setting);
            editItem.Movie.UpdateItemsFrameRate(oldSetting.FrameRate.DoubleValue, setting.FrameRate.DoubleValue);
        }

        public void SetCurrentTitle(EditTitle title)
        {
            CurrentTitle = title;
        }

        public void SetEditingStatus(EditingStatus status)
        {
            this.EditingStatus = status;
        }
        /// <summary>
        /// Builds the timeline and library only when Movie is null, so repeated calls keep the
        /// existing ones. Both share the item's EditId.
        /// </summary>
        public void CreateAdvMovie(EditTitle title)
        {
            if (title.AdvMovie.Movie == null)
            {
                title.AdvMovie.Movie = new Timeline(MovieMode.AdvancedMode, title.AdvMovie.EditId);
                title.AdvMovie.Movie.Initialize();
                title.AdvMovie.Library = new Library(title.AdvMovie.EditId);
                title.AdvMovie.Library.Initialize();
            }
        }
        public void CreateEasyMovie(EditTitle title)
        {
            // Same as CreateAdvMovie for the easy item, which must already be non-null.
            if (title.EasyMovie.Movie == null)
            {
                title.EasyMovie.Movie = new Timeline(MovieMode.ExpressMode, title.EasyMovie.EditId);
                title.EasyMovie.Movie.Initialize();
                title.EasyMovie.Library = new Library(title.EasyMovie.EditId);
                title.EasyMovie.Library.Initialize();
            }
        }

        /// <summary>
        /// For each item that has a history, calls History.IsChanged(true) and resets
        /// Timeline.IsModified. An item without a history is skipped entirely, including its
        /// timeline flag.
        /// </summary>
        public void ClearAllChange()
        {
            foreach (EditTitle current in this.movieTitles)
            {
                if (current.AdvMovie != null && current.AdvMovie.History != null)
                {
                    current.AdvMovie.History.IsChanged(true);
                    if (current.AdvMovie.Movie != null)
                    {
                        Timeline timeline = current.AdvMovie.Movie as Timeline;
                        if (timeline != null)
                        {
                            timeline.IsModified = false;
                        }
                    }
                }
                if (current.EasyMovie != null && current.EasyMovie.History != null)
                {
                    current.EasyMovie.History.IsChanged(true);
                    if (current.EasyMovie.Movie != null)
                    {
                        Timeline easyTimeline = current.EasyMovie.Movie as Timeline;
                        if (easyTimeline != null)
                        {
                            easyTimeline.IsModified = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the current counter value and then increments it, all under the lock. The first
        /// call returns 1 and the next one returns 2.
        /// </summary>
        public int MakeNewId()
        {
            int result;
            lock (this.idHelper)
            {
                int id = this.idHelper.Id;
                EditingManager.IdHelper helper = this.idHelper;
                int currentId = helper.Id;
                helper.Id = currentId + 1;
                result = id;
            }
            return result;
        }

        public void InitEffect()
        {
        }

        ///<summary>
        ///清空log文件夹
        ///</summary>
        private void ClearLogs()
        {
            try
            {
                string logsFolder = AppData.AppDataDebugFolder;
                if (Directory.Exists(logsFolder))
                {
                    Directory.Delete(logsFolder, true);
                }
            }
            catch (IOException ex)
            {
            }
        }

        public void InitializeEditingEngine()
        {
        }
        private EditingManager.IdHelper idHelper = new EditingManager.IdHelper();
        private EditingLoader loader = new EditingLoader();
        private EditingSaver saver = new EditingSaver();
        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool leaveEditingPage = true;
        private bool extendMode;
    }
}
