using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Ellemex.License;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.CommonContracts.ImportStrategy;
using Ellemex.Recode.Dialogs;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Encoding.Specific;
using Ellemex.Recode.GeneralSettings;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.Helper.MediaSource;
using Ellemex.Recode.Resources;
using System.Windows.Threading;
using Ellemex.Recode.JobManager;


namespace Ellemex.Recode.ViewModels
{
	/// <summary>
	/// View model for the DVD ripping job list; it drives the disc import task, reacts to its state
	/// changes and keeps the output target list in step with the selected profile.
	/// </summary>
	public sealed class RipDvdJobListVM : RipDiscJobListVM
	{
		#region Members
		private DVDImportTask _importer;
		private List<Target> _allTargets = new List<Target>();
		private Target _currentTarget;
		private object _importerLockObject = new object();
		#endregion //Members


		#region Construction

		public RipDvdJobListVM()
			: base( MediaSourceType.DvdDisc, RecodeJobType.DiscRippingJob, MainViewMode.DiscRippingJobs )
		{
			Title = StringLoader.Load( "idsCreateDiscJobTitle" );
		}

		#endregion //Construction

		

		public override OutputSizeTypes CurrentQuality
		{
			get
			{
				return base.CurrentQuality;
			}
			set
			{
				base.CurrentQuality = value;
				if ( JobViewModel != null && CurrentBaseProfileInfo.OutputSizeTypeID.ID == OutputSizeTypes.Customization )
				{
					(JobViewModel as RipDvdJobVM).FireExpandAdvancedQualitySettingsEvent();
				}
			}
		}


		#region Implementation JobStackEntryViewModel

		protected override void Initialize( MediaContentJobVM jobViewModel, bool isNewJob )
		{
			RipDvdJobVM jobVM = jobViewModel as RipDvdJobVM;
			if ( jobVM != null )
			{
				if ( isNewJob )
				{
					jobViewModel.Job.Copies = 1;
					jobViewModel.Job.RecorderSpeed = (int)Locator.Options.DiscRipping.LastSelectedBurnSpeed;
					jobViewModel.Job.RecoderID = Locator.Options.DiscRipping.LastSelectedRecorder;
					jobViewModel.Job.BaseProfile.TargetTypeID.ID = Locator.Options.DiscRipping.LastSelectedTargetType;
				}
				else
				{
					// Set the "current target ID" that was saved in the job (so the user sees what he selected when saving the job)
					CurrentTargetID = jobVM.CurrentTargetID;
				}
			}
			base.Initialize( jobViewModel, isNewJob );
		}

		public override void StartImport( string[] paths, int insertIndex )
		{
			ImportMedia( paths, LicenseLimitationId.DvdRipping, MediaSourceType.DvdDisc, insertIndex );
		}

		public override void ImportViewModel( MediaContentJobVM jobViewModel )
		{
			ImportProgress = 0;
			ImportFilesText = StringLoader.Load( "idsImportingTask" );
			base.ImportViewModel( jobViewModel );
			JobViewModel = jobViewModel as RipDvdJobVM;
			ShowView();

			if ( (jobViewModel != null) && (jobViewModel.MediaSource == null) )
			{
				// The import task is only started when the job has no media source yet; a job that
				// already carries one skips the disc analysis.
				_importer = new DVDImportTask( 1.0, (JobViewModel as RipDvdJobVM) );
				// This handler is detached again once the task reaches a final state, so each task
				// reports to this list only until it finishes.
				_importer.PropertyChanged += OnImporterPropertyChange;
				_importer.Start();
			}
		}

		/// <summary>
		/// Called when the importer changed.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="e"></param>
		private void OnImporterPropertyChange( object o, PropertyChangedEventArgs e )
		{
			DVDImportTask task = o as DVDImportTask;
			if ( task != null )
			{
				if ( e.PropertyName == "TaskState" )
				{
					switch ( task.TaskState )
					{
						case TaskState.Done:
						case TaskState.DoneWithUnsupportAudioFormat:
						case TaskState.DoneWithUnkwownAudioFormat:
						case TaskState.Aborted:
						case TaskState.Failed:
							// Task state changes may be raised off the UI thread, so overlay,
							// dialog and job stack work is marshalled to the dispatcher.
							this.Dispatcher.BeginInvoke( new NoArgDelegate( delegate
								{
									OverlayIsActive = false;
									OverlayType = string.Empty;

									// A null importer here means a later final state for the same
									// task already ran this block, so the dialogs and deletion
									// happen at most once.
									if ( _importer != null )
									{
										_importer.PropertyChanged -= OnImporterPropertyChange;
										// The field is cleared under the lock before any dialog is
										// shown, so code holding the lock never sees a finished
										// importer.
										lock ( _importerLockObject )
										{
											_importer = null;
										}
										// Both audio format states still count as a finished
										// import; the job is dropped only if the import option
										// says not to import or the user declines in the dialog.
										if ( ( task.TaskState == TaskState.DoneWithUnsupportAudioFormat ) || ( task.TaskState == TaskState.DoneWithUnkwownAudioFormat ) )
										{
											bool cancelImport = false;
											if ( Locator.Options.ImportOptions.ImportSettingsOption == ImportSettingsOptionType.AskBeforeImport )
											{
												AskImportVideoFileDialog importDialog = new AskImportVideoFileDialog( task.SourcePath );
												importDialog.ShowDialog();
												cancelImport = !importDialog.CanImport;
											}
											else if ( Locator.Options.ImportOptions.ImportSettingsOption == ImportSettingsOptionType.NotImport )
											{
												cancelImport = true;
											}
											
											if ( cancelImport )
											{
												RecodeMessageBox.Show( StringLoader.Load( "idsUnknownAudioFormat" )+ "      \n" + task.SourcePath, StringLoader.Load( "idsDlgCaptionError" ) );
												JobStack.DeleteStackItem( task.JobViewModel, false, true );
												OverlayIsActive = false;
												Locator.Instance.MasterVM.TrySelectView( MainViewMode.Home );
												// The return skips nothing else in this block, but
												// it makes clear the job is gone and the home view
												// is already selected.
												return;
											}
										}								
										else if ( task.TaskState != TaskState.Done )
										{
											// An aborted import was requested by the user, so the
											// job is removed without an error message.
											if ( task.TaskState == TaskState.Aborted )
											{
                                                JobStack.DeleteStackItem( task.JobViewModel, false, true );
											}
											else
											{
												// Display the error message that has been set in the toolthread
												if ( !string.IsNullOrEmpty( task.ErrorMessage ) )
												{
													RecodeMessageBox.ShowLocalized( task.ErrorMessage, "idsDlgCaptionError" );
												}
												else
												{
													RecodeMessageBox.ShowLocalized( "idsDlgMessageDVDImportFailed", "idsDlgCaptionError" );
												}
												JobStack.DeleteStackItem( task.JobViewModel, false, true );
											}
											OverlayIsActive = false;
											Locator.Instance.MasterVM.TrySelectView( MainViewMode.Home );
										}
									}


								} ), null );

							// Set at once on the raising thread, while the cleanup above runs
							// later on the dispatcher.
							IsImporting = false;
							break;

						default:
							break;
					}
				}
				else if ( e.PropertyName == "IsAnalysisRunning" )
				{
					this.Dispatcher.BeginInvoke( new NoArgDelegate( delegate
						{
							if ( task.IsAnalysisRunning )
							{
								OverlayIsActive = true;

								string path = task.JobViewModel.Job.MediaSourcePath;

								// Strips the trailing separator and "VIDEO_TS" folder, e.g.
								// "D:\VIDEO_TS" becomes "D:"; the result is not used further here.
								if ( path.EndsWith( "VIDEO_TS" ) )
								{
									path = path.Remove( path.Length - "VIDEO_TS".Length - 1 );
								}

								ReportPropertyChanged( "IsImporting" );
							}
							else
							{
								OverlayIsActive = false;
							}
						} ), null );
				}
				else if ( e.PropertyName == "TaskProgress" && task != null )
				{
					// Progress is copied straight through, without marshalling to the dispatcher.
					ImportProgress = task.TaskProgress;
				}
			}
		}

		public override void OnAppClosing()
		{
			// Base closing logic runs first, then only a running import is stopped.
			base.OnAppClosing(); // if this class would get overridden again, make sure the intented functionalty still works.
			if ( IsImporting ) // this will just stop the media import.
			{
				Cancel();
			}
		}

		public override bool CanClose()
		{
			return true;
		}

		public override bool Cancel()
		{
			// Importer stop, uninitialize and navigation run only when the base cancel succeeded.
			if ( base.Cancel() ) //this will stop the job execution, set the JobStackMode to Canceling and call Uninitialize.
			{
				if ( _importer != null )
				{
					_importer.Stop();
				}

				Uninitialize();

				OverlayIsActive = false;
				// While the job stack is terminating, no view switch is requested.
				if ( JobStack.CurrentMode != JobStackMode.Terminating )
				{
					Locator.Instance.MasterVM.TrySelectView( MainViewMode.Home );
				}

				return true;
			}

			return false;
		}

		#region Overrides of RecodeJobListVM

		public override bool StartJob()
		{
			// The license check for several jobs comes first; the base start is skipped when it
			// fails.
			return RespectMultipleJobsLimitation( LicenseLimitationId.DvdRipping ) && base.StartJob();
		}

		#endregion

		#endregion

		public ICollection<Target> AllTargets
		{
			get
			{
				return _allTargets;
			}
		}

		public Target CurrentTarget
		{
			get
			{
				return _currentTarget;
			}
			set
			{
				// Setting the same target again raises no notifications.
				if ( value != _currentTarget )
				{
					_currentTarget = value;
					if ( value != null && value.ID != CurrentTargetID )
					{
						// The nested updater wraps the ID write, which also updates the profile
						// and the saved last-used target type.
						using ( new NestedUpdater( this ) ) 
						{
							CurrentTargetID = value.ID;
						}
					}
					
					ReportPropertyChanged( "CurrentTarget" );
                                        ReportPropertyChanged( "CurrentTargetID" );
                                }
			}
		}

		public TargetType CurrentTargetID
		{
			get
			{
				return CurrentBaseProfileInfo.TargetTypeID.ID;
			}

			set
			{   
                        var jobVM = JobViewModel as RipDvdJobVM;
				CurrentBaseProfileInfo.TargetTypeID.ID = value;

				Locator.Options.DiscRipping.LastSelectedTargetType = value;

				// Picking the specific media file target while burning is possible but no recorder
				// is available queues the burn rights dialog on the dispatcher.
				if ( value == TargetType.SpecificMediaFile
					&& JobViewModel != null && jobVM.IsBurnToDiscAvailable && !jobVM.IsRecorderAvailable )
				{
					Dispatcher.BeginInvoke( new NoArgDelegate( delegate
					{
						Window burnRightsAccessDlg = new BurnRightsAccessDlg();
						burnRightsAccessDlg.Owner = Application.Current.MainWindow;
						burnRightsAccessDlg.ShowDialog();
					} ), null );
				}

				ReportPropertyChanged( "CurrentTargetID" );
				ReportPropertyChanged( "CurrentTargetPath" );
				ReportPropertyChanged( "CurrentTarget" );

				// The empty nested updater block runs only its enter and exit logic.
				using ( new NestedUpdater( this ) )
				{
					//Nothing to do here
				}
			}
		}

		public bool OutputIsDVD
		{
			get
			{
				return CurrentBaseProfileInfo != null && CurrentBaseProfileInfo.VideoFormatID.ID == VideoEncoding.Mpeg2OnDvd;
			}
		}

		/// <summary>
		/// The list of Targets supported by the current profile has no default implementation, so it must be created here.
		/// </summary>
		private void ResetTargetsAndModes()
		{
			// reset target list according to supported targets from master profile
			List<Target> newTargets = new List<Target>();
			// The target list is rebuilt from the master profile's supported IDs, so targets no
			// longer supported disappear.
			foreach ( TargetType targetID in CurrentMasterProfileInfo.TargetTypeID.SupportedIDs )
			{
				newTargets.Add( new Target( targetID ) );
			}
			_allTargets = newTargets;
			{
				TargetType savedTargetID = Locator.Options.DiscRipping.LastSelectedTargetType;
				// Order of preference: the last saved target type if supported, otherwise the
				// first target, otherwise none.
				if ( CurrentMasterProfileInfo.TargetTypeID.SupportedIDs.Contains( savedTargetID ) )
				{
					foreach ( Target target in _allTargets )
					{
						if ( target.ID == savedTargetID )
						{
							CurrentTarget = target;
							break;
						}
					}
				}
				else if ( _allTargets.Count > 0 )
				{
					CurrentTarget = _allTargets[0];
				}
				else
				{
					CurrentTarget = null;
				}

				// Report that the AllTargets collection changed
				ReportPropertyChanged( "AllTargets" );
			}
		}

		protected override void OnProfileChanged()
		{
			// Targets are reset after the base profile change so they follow the new master
			// profile.
			base.OnProfileChanged();

			// update target parameters (because target may not be supported anymore/some targets may have been added)
			ResetTargetsAndModes();

			if ( JobViewModel != null )
			{
				//Refresh the jobviewmodel to display the thumbnails
				UpdateJobViewModels( true );

				RipDvdJobVM jobVM = (RipDvdJobVM)JobViewModel;
				if ( jobVM.RippingMediaSource != null )
				{
					jobVM.RippingMediaSource.Update( true );
				}
				if ( jobVM.ShrinkingMediaSource != null )
				{
					jobVM.ShrinkingMediaSource.Update( true );
				}

				if ( jobVM.MediaSource != null )
				{
					// SPECIAL CASE
					// We only need to modify the mediasource of the job again, 
					// iff no video streams are present and jobVM is not an audio only profile: 
					// = all streams are disabled (as if someone unchecked all movies in the tree)
					// In this special case we know for sure that the user has chosen a profile that requires a movie. 
					// E.g. in the MainMovie workflow: the user might have unchecked regular movies in the structure view 
					// and then selected a DVD-RECODE profile. Just in that moment we are forceing the selction 
					// of the MainMovie, such that the user doesnt have to choose between 'No media file found" and "video source required"
					if ( !jobVM.IsAudioOnlyProfile && !jobVM.MediaSource
						.Descendants()
						.Where( (i) => (i is IVideoStream) )
                        .Any( (i) => i.Enabled ) )
					{
						// This cast assumes the media source is a PttDvdMediaSource whenever this
						// branch is reached.
						var videoStream = (PttDvdMediaSource) jobVM.MediaSource;
						( (IItem)videoStream.MainMovies ).Enabled = true;
						videoStream.Update( true );
					}
				}
			}
			ReportPropertyChanged( "OutputIsDVD" );
		}

		public bool DisablePreviewChecked
		{
			get
			{
				return Locator.Options.ViewPrefs.DisablePreviewChecked;
			}
			set
			{
				Locator.Options.ViewPrefs.DisablePreviewChecked = value;
			}
		}

		public void OnQualityChanged( RipDvdJobVM jobVM )
		{
			if ( jobVM != null )
			{
				// "max video quality" can never change for DVD output
				if ( !OutputIsDVD )
				{
					_overallVideoQuality = jobVM.CurrentVideoQuality;
					// Make sure GUI gets updated
					ReportPropertyChanged( "OverallVideoQuality" );
				}
			}
		}
	}
}
