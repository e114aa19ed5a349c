/*
 * Loads a saved project into the current title by deserializing each movie's media library
 * asynchronously and then filling that movie's timeline once its library reports completion. Two
 * flags track which libraries are still pending: LoadNVProjectAsync clears the flag for each
 * library it starts, and OnLibraryDeserialized sets it again on the UI thread. When both flags are
 * set, the library event is unsubscribed and completion is reported to the manager's loader.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing.Interface;
using SelleVan.Movie.Interface;

namespace SelleVan.Editing;

public class MovieLoader
{
	private Serialization.EditingProject _editingProject;

	/// <summary>
	/// Both flags start true so a mode that is not loaded never holds back completion.
	/// </summary>
	private bool isEasyModeAssetsLoaded = true;

	private bool isAdvModeAssetsLoaded = true;

	private AddMediaSenders _addMediaSenders = new AddMediaSenders();

	public void LoadNVProjectAsync(Serialization.EditingProject editingProject)
	{
		NVTrace.TraceOutput("Load movie from NV project file");
		_editingProject = editingProject;
		EditTitle currentTitle = EditingSolution.Manager.CurrentTitle;
		// Subscribed before any library load starts, so completion events from those loads are
		// observed.
		EditingSolution.GetEvent<LibraryDeserializeEvent>().Subscribe(OnLibraryDeserialized, true);
		// Version 2 and later files store separate express and advanced timelines, each with its
		// own media data; older files carry one media list, which goes to whichever mode the title
		// is currently in.
		if (editingProject != null && editingProject.Version >= 2)
		{
			if (editingProject.ExpressTimeline != null)
			{
				EditingSolution.Manager.CreateEasyMovie(currentTitle);
				isEasyModeAssetsLoaded = false;
				currentTitle.EasyMovie.Library.DeserializeAsync(editingProject.ExpressTimeline.MediaData);
			}
			if (editingProject.Timeline != null)
			{
				EditingSolution.Manager.CreateAdvMovie(currentTitle);
				isAdvModeAssetsLoaded = false;
				currentTitle.AdvMovie.Library.DeserializeAsync(editingProject.Timeline.MediaData);
			}
		}
		else if (editingProject != null)
		{
			if (currentTitle.ActiveMode == MovieMode.AdvancedMode)
			{
				EditingSolution.Manager.CreateAdvMovie(currentTitle);
				isAdvModeAssetsLoaded = false;
				currentTitle.AdvMovie.Library.DeserializeAsync(editingProject.MediaData);
			}
			else
			{
				EditingSolution.Manager.CreateEasyMovie(currentTitle);
				isEasyModeAssetsLoaded = false;
				currentTitle.EasyMovie.Library.DeserializeAsync(editingProject.MediaData);
			}
		}
		// With a null project or no timelines nothing is pending, so completion is reported
		// straight away.
		if (isAdvModeAssetsLoaded && isEasyModeAssetsLoaded)
		{
			LoadCompleted(LoadError.NoError, null);
		}
	}

	public void LoadNEEProjectAsync(string neeStream)
	{
	}

	private void LoadNEETimeline(LoadError error, IList<string> files)
	{
	}

	private void OnLibraryDeserialized(LibraryDeserializeArgs args)
	{
		// The work is queued to the application dispatcher, so flag updates and timeline
		// deserialization run on the UI thread in queue order.
		Application.Current.Dispatcher.BeginInvoke((Action)(() =>
		{
			try
			{
				EditTitle currentTitle = EditingSolution.Manager.CurrentTitle;
				// Events are matched to a session by library id; the easy timeline is deserialized
				// only for version 2 files that contain it, while gaps and overlaps are fixed in
				// every case.
				if (currentTitle.EasyMovie != null && args.LibraryId == currentTitle.EasyMovie.Library.ID)
				{
					if (_editingProject != null && _editingProject.Version >= 2 && _editingProject.ExpressTimeline != null)
					{
						currentTitle.EasyMovie.Movie.DeserializeFrom(_editingProject.ExpressTimeline);
					}
					TimelineHelper.FixGapAndOverlap(currentTitle.EasyMovie.Movie as Timeline);
					isEasyModeAssetsLoaded = true;
				}
				if (args.LibraryId == currentTitle.AdvMovie.Library.ID)
				{
					if (_editingProject != null && _editingProject.Version >= 2 && _editingProject.Timeline != null)
					{
						currentTitle.AdvMovie.Movie.DeserializeFrom(_editingProject.Timeline);
					}
					else
					{
						currentTitle.AdvMovie.Movie.DeserializeFrom(_editingProject.Timeline);
						if (currentTitle.AdvMovie.Movie is Timeline timeline)
						{
							timeline.MovieMode = MovieMode.AdvancedMode;
						}
					}
					isAdvModeAssetsLoaded = true;
				}
				if (isEasyModeAssetsLoaded && isAdvModeAssetsLoaded)
				{
					EditingSolution.GetEvent<LibraryDeserializeEvent>().Unsubscribe(OnLibraryDeserialized);
					LoadCompleted(LoadError.NoError, null);
				}
			}
			catch (Exception exception)
			{
				// Any failure reports an unknown error and is traced, and in editing debug mode
				// the exception is rethrown as well.
				LoadCompleted(LoadError.Unknown, null);
				NVTrace.ExceptionOutput(exception);
				if (EditingSolution.Configuration.Debug.IsEditingDebugEnable)
				{
					throw exception;
				}
			}
		}));
	}

	private void OnAddMediafiles(AddMediaAssetEventArgs args)
	{
		// Events from senders not registered in _addMediaSenders are ignored, and only the
		// Completed status ends the wait, unsubscribes and passes the result to LoadNEETimeline on
		// the dispatcher.
		if (!_addMediaSenders.Contains(args.EventSourceId))
		{
			return;
		}
		if (args.Status == AddMediaAssetStatus.Completed)
		{
			_addMediaSenders.Remove(args.EventSourceId);
			EditingSolution.GetEvent<AddMediaAssetEvent>().Unsubscribe(OnAddMediafiles);
			LoadError error = LoadError.NoError;
			List<string> files = null;
			// Any path with an error code marks the load as FilesLoadFailed and collects those
			// paths; otherwise files stays null.
			if (args.PathToErrorCode != null && args.PathToErrorCode.Count > 0)
			{
				files = new List<string>();
				error = LoadError.FilesLoadFailed;
				foreach (KeyValuePair<string, AssetAddErrCode> item in args.PathToErrorCode)
				{
					files.Add(item.Key);
				}
			}
			Application.Current.Dispatcher.BeginInvoke((Action)delegate
			{
				LoadNEETimeline(error, files);
			});
		}
	}

	private void LoadCompleted(LoadError error, IList<string> files)
	{
		EditingSolution.Manager.Loader.LoadCompleted(error, files);
	}
}
