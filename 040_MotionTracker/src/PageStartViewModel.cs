/*
 * View model for the start page that holds the selected tracking method and the drop-zone
 * drag-and-drop handler. The method is read from saved configuration at construction and on
 * Loaded. Every set pushes it into EditingSolution and saves it to configuration. Loaded also
 * clears the main window's page-switching flag and, on a later dispatcher pass, opens any project
 * queued in ProjectManager.LoadingProjectName.
 */
using System;
using System.Windows.Controls;
using MotionTracker.EditingUI;
using System.Windows.Input;
using System.Windows;
using SelleVan.Editing;
using SelleVan.Common;

namespace MotionTracker
{
	public class PageStartViewModel : TreeViewItemViewModel
	{
		private IDragDropHandler _dropZoneDragDropHandler;
		private TrackingMethod _trackingMethod = TrackingMethod.SegmentTracking;

		public PageStartViewModel() : base(null)
		{
			DropZoneDragDrop = new DropZoneDragDrop();
			_trackingMethod = AppSolution.Configuration.Editing.TrackingMethod;
			// Writes the field and EditingSolution directly, skipping the setter's save and change
			// notification.
			EditingSolution.TrackingMethod = _trackingMethod;
		}
		public ICommand LoadedCommand
		{
			get
			{
				// Each read creates a new command object.
				return new DelegateCommand<object>(OnLoaded);
			}
		}
		public ICommand UnLoadedCommand
		{
			get
			{
				return new DelegateCommand<object>(OnUnLoaded);
			}
		}
		private void OnLoaded(object sender)
		{
			// Going through the setter writes the value back and saves the configuration on every
			// load.
			TrackingMethod = AppSolution.Configuration.Editing.TrackingMethod;
			var mainWindow = Application.Current.MainWindow as MainWindow;
			if (mainWindow != null)
			{
				mainWindow._isSwitchingPage = false;
			}

			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{

				if (!string.IsNullOrEmpty(ProjectManager.Instance.LoadingProjectName))
				{
					string circumstance = ProjectManager.Instance.LoadingProjectName;
					// The name is cleared before loading, so a later Loaded does not load the same
					// project again.
					ProjectManager.Instance.LoadingProjectName = string.Empty;
					ProjectManager.Instance.LoadProject(circumstance);
				}
			}));
		}
		private void OnUnLoaded(object sender)
		{
		}

		public IDragDropHandler DropZoneDragDrop
		{
			get
			{
				return _dropZoneDragDropHandler;
			}
			set
			{
				_dropZoneDragDropHandler = value;
				OnPropertyChanged("DropZoneDragDrop");
			}
		}

		public TrackingMethod TrackingMethod
		{
			get
			{
				return _trackingMethod;
			}
			set
			{
				_trackingMethod = value;
				EditingSolution.TrackingMethod = _trackingMethod;
				AppSolution.Configuration.Editing.TrackingMethod = _trackingMethod;
				AppSolution.Configuration.Save();
				OnPropertyChanged("TrackingMethod");
			}
		}
	}
}
