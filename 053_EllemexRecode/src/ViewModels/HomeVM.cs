/*
 * A home-screen view model that decides which quick-access task groups the license allows, chooses
 * a language-specific drop-area image and routes dropped or opened media to the matching job list.
 * An import starts in ImportMedia, which hands the paths to a ThreadedPathScanner. The scanner's
 * finish event lands in OnImportScanFinished, which marshals work onto the dispatcher. There it
 * records analytics, consumes the license limitation for the detected media type and passes the
 * scan result to the job list view model for that type, reached through Locator.Instance.
 * Returning to this view clears the active jobs and, after the first activation, saves the job
 * stack.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Ellemex.License;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using System.Windows;
using System.Windows.Input;
using Ellemex.Framework.Toolkit;
using Ellemex.MediaContent;
using Ellemex.Recode.Contracts;
using Ellemex.Recode.Dialogs;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.MediaSource;
using Ellemex.Recode.Helper.TaskGroupsForQuickAccess;
using Ellemex.Recode.Resources;
using Ellemex.Recode.Tools;
using Ellemex.Recode.Encoding.Specific;
using Ellemex.Recode.GeneralSettings;
using System.Globalization;
using Ellemex.Recode.Helper.GoogleAnalytics.Pacemaker;
using Ellemex.Recode.Helper.GoogleAnalytics;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.ViewModels
{
	/// <summary>
	/// The default home view.
	/// </summary>
	public sealed class HomeVM : MainVMBase
	{
		#region Members

		/// <summary>
		/// Backing store for the quick-access groups; it is filled once by the constructor.
		/// </summary>
		private IEnumerable<IHomeViewGroup> _taskGroupsForQuickAccess;
		#endregion //Members

		#region TaskGoups
		/// <summary>
		/// The quick access groups for this menu group.
		/// </summary>
		internal IEnumerable<IHomeViewGroup> TaskGroupsForQuickAccess
		{
			get
			{
				return _taskGroupsForQuickAccess;
			}
			set
			{
				_taskGroupsForQuickAccess = value;
				// Bindings read Groups rather than this property, so the change is reported under
				// that name.
				ReportPropertyChanged( "Groups" );
			}
		}

		public IList<IHomeViewGroup> Groups
		{
			get
			{
				// Each read returns a new list copy, so callers cannot change the stored sequence.
				return _taskGroupsForQuickAccess.ToList();
			}
		}
		#endregion


		#region Properties

		public BitmapImage DropLabelImage
		{
			get;
			private set;
		}

		public bool UseDropLabelImage
		{
			get;
			private set;
		}

		private bool _isAIGuideAvailable;
		public bool IsAIGuideAvailable
		{
			get { return _isAIGuideAvailable; }
			set
			{
				_isAIGuideAvailable = value;
				ReportPropertyChanged( "IsAIGuideAvailable" );
			}
		}

		private RelayCommand _aiUpscalingHelpCommand;
		public ICommand AIUpscalingHelpCommand
		{
			get
			{
				// Created lazily on first read and cached, so every binding shares one command
				// instance; the command parameter is the base help URL.
				return _aiUpscalingHelpCommand ?? (_aiUpscalingHelpCommand = new RelayCommand(obj =>
				{
                    var baseUrl = obj.ToString();
                    var currentCulture = CultureInfo.CurrentUICulture.Name;

                    // The culture name is compared case-insensitively, so only a German (Germany)
                    // UI gets the German page query with lang=de appended; every other culture
                    // gets the default page query.
                    if (String.Compare(currentCulture, "de-DE", true) == 0)
                    {
                        
                        baseUrl = String.Format("{0}?p=28328&lang=de", obj);
                    }
                    else
                    {
                        baseUrl = String.Format("{0}?p=28326", obj);
                    }

					System.Diagnostics.Process.Start(String.Format(CultureInfo.InvariantCulture, baseUrl));

				}));
			}
		}
		#endregion

		#region Members
		/// <summary>
		/// Lets OnActivated skip saving the job stack on the very first activation and save on
		/// every later one.
		/// </summary>
		private bool _firstTimeActivation = true;
		/// <summary>
		/// Maps a lowercase two-letter language code to an image resource name; only English has an
		/// entry, so other languages keep the default drop area.
		/// </summary>
		private readonly Dictionary<string, string> dropLabels = new Dictionary<string, string>() { { "en", "Recode Art Typo - english.png" } };
		#endregion //Members

		#region Construction

		public HomeVM() :
			base()
		{
			Title = StringLoader.Load( "idsHomeTitle" );

			// Get the info for the quick access buttons
			InitializeTaskGroupsForQuickAccess();


			// Determine the drop label to be used
			DetermineDropLabel();
		}

		#endregion //Construction

		#region Implementation JobStackEntryViewModel

		#region Methods
		private void InitializeTaskGroupsForQuickAccess()
		{
		    IList<IHomeViewGroup> taskGroups = new List<IHomeViewGroup>();

            // A group is hidden only when its license state is exactly Limited, so any other state
            // shows it; when both groups are limited the list is empty.
            if (LicenseHelper.CheckLimitationState(LicenseLimitationId.RecodeVideoDiscsTaskGroupAllowed, true) != RecodeLimitationState.Limited)
		    {
		        taskGroups.Add(new RecodeVideoDiscsTaskGroup());
		    }

		    if (LicenseHelper.CheckLimitationState(LicenseLimitationId.ConvertMediaFilesTaskGroupAllowed, true) !=
		        RecodeLimitationState.Limited)
		    {
		        taskGroups.Add(new ConvertMediaFilesTaskGroup());
		    }

		    // Assigned through the property so that a "Groups" change is raised.
		    TaskGroupsForQuickAccess = taskGroups;
		}

		/// <summary>
		/// handle import of all supported files sourceTypes specified in the mask.
		/// </summary>
		/// <param name="sourceTypes"></param>
		/// <param name="sourcePaths"></param>
		/// <param name="addingStrategy"></param>
		/// <param name="deleteSourceWhenNotNeeded">Only files are deleted, even if this parameter is set to true.</param>
		public void ImportMedia( MediaSourceType sourceTypes, string[] sourcePaths, AddingStrategy addingStrategy = AddingStrategy.Replace, bool deleteSourceWhenNotNeeded = false )
		{
			// A new scanner is made per call. It is unsubscribed at the end of
			// OnImportScanFinished, so handlers do not pile up across imports.
			var scanner = new ThreadedPathScanner();
			scanner.OnFinish += OnImportScanFinished;
			// The dispatcher is passed along with the strategy and the delete flag, which come
			// back on the finish event args.
			scanner.Scan( sourceTypes, sourcePaths, this.Dispatcher, addingStrategy, deleteSourceWhenNotNeeded );
		}

		private void OnImportScanFinished( object sender, PathScanFinishedArgs e )
		{
			// Only a successful scan imports anything. The UI work is queued with BeginInvoke, so
			// it runs later on the dispatcher thread, after this handler has already unsubscribed.
			if ( e.ScanResult == PathScannerResult.Ok )
			{
				this.Dispatcher.BeginInvoke( new NoArgDelegate( delegate
					{
						// With the default Replace strategy the current active jobs are dropped
						// before the new items arrive; only Add keeps them.
						if (e.AddingStrategy != AddingStrategy.Add)
						JobStack.ActiveJobs.Clear();

						//Added code for HIP-Guide Tracking
						int fileCount = 0;
						string ext = "";
						// The BD and AVCHD analytics events are sent only when data collection is
						// allowed and at least one path was found.
						if (GAnalyticsHelper.Instance.CanCollectData)
						{
						if (e.FoundPaths != null && e.FoundPaths.Length >0 )
						{
							if ((e.MediaType == MediaSourceType.BDDisc) || (e.MediaType == MediaSourceType.AVCHD))
							{
								GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip from video disc", "General", "Global Output Settings screen", "", "");
								MediaSourceType detectedType = e.MediaType;
								// If the first path holds a BDMV index, the type is checked again,
								// because that structure can belong to either a BD or an AVCHD
								// source; the result picks which level-2 and level-3 events are
								// sent.
								if (File.Exists(Path.Combine(e.FoundPaths[0], "BDMV\\index.bdmv")))
								{
									// this could be a BD-SFF AVCHD
									detectedType = MediaSourceTypeHelper.CheckIsAVCHDOrBD(e.FoundPaths[0]); 
								}
								if ( detectedType == MediaSourceType.BDDisc)
								{
									GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip from BD", "Rip from video disc", "Global Output Settings screen", "", "");
									GAnalyticsHelper.Instance.TrackEvent("Level 3", GAnalyticsStateManager.Instance.IsFromDiscStruct? "Rip from BD stucture" : "Rip from BD disc", "Rip from BD", "Global Output Settings screen", "", "");
								}
								if (detectedType == MediaSourceType.AVCHD)
								{
									GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip from AVCHD", "Rip from video disc", "Global Output Settings screen", "", "");
									GAnalyticsHelper.Instance.TrackEvent("Level 3", GAnalyticsStateManager.Instance.IsFromDiscStruct ? "Rip from AVCHD structure" : "Rip from AVCHD disc", "Rip from AVCHD", "Global Output Settings screen", "", "");
								}
							}
						}
						}


						// Each supported type consumes its license limitation before import. When
						// consumption is refused, the delegate returns and nothing is imported,
						// though the active jobs may already have been cleared above.
						switch ( e.MediaType )
						{
							case MediaSourceType.DvdDisc:
								//Added code for HIP-Guide Tracking
								GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip from video disc", "General", "Global Output Settings screen", "", "");
								GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip from DVD-Video", "Rip from video disc", "Global Output Settings screen", "", "");
								GAnalyticsHelper.Instance.TrackEvent( "Level 3", GAnalyticsStateManager.Instance.IsFromDiscStruct ? "Rip from DVD-Video stucture" : "Rip from DVD-Video disc", "Rip from DVD-Video", "Global Output Settings screen", "", "" );
								Locator.Instance.MasterVM.liveGuide.Select(2,1,1,fileCount, 1,0,GAnalyticsStateManager.Instance.IsFromDiscStruct ? "from disc" : "from structure", ext);

								if (!LicenseHelper.ConsumeLicenseLimitation( LicenseLimitationId.DvdRipping ))
								{
									Logger.Debug("Importing DVD is NOT allowed --> Cancel DVD Import");
									return;
								}

								Locator.Instance.RipDvdJobListVM.ImportItems( e );
								break;

							case MediaSourceType.BDDisc:
								//Added code for HIP-Guide Tracking
								Locator.Instance.MasterVM.liveGuide.Select(2,1,3,fileCount, 1,0,GAnalyticsStateManager.Instance.IsFromDiscStruct ? "from disc" : "from structure", ext);

								if (!LicenseHelper.ConsumeLicenseLimitation( LicenseLimitationId.BDVideoRipping ))
								{
									Logger.Debug("Importing BD is NOT allowed --> Cancel BD Import");
									return;
								}

								Locator.Instance.RipBDJobListVM.ImportItems( e );
								break;

							case MediaSourceType.AVCHD:
								//Added code for HIP-Guide Tracking
								Locator.Instance.MasterVM.liveGuide.Select(2,1,2,fileCount, 1,0,GAnalyticsStateManager.Instance.IsFromDiscStruct ? "from disc" : "from structure", ext);

								if (!LicenseHelper.ConsumeLicenseLimitation( LicenseLimitationId.AVCHDRipping ))
								{
									Logger.Debug("Importing AVCHD is NOT allowed --> Cancel BD Import");
									return;
								}

								// AVCHD sources go to the same BD job list, but they consume their
								// own AVCHD limitation.
								Locator.Instance.RipBDJobListVM.ImportItems( e );
								break;

							case MediaSourceType.MediaFile:

								if (!LicenseHelper.ConsumeLicenseLimitation(LicenseLimitationId.MediaFileRipping))
								{
									Logger.Debug("Importing local media files is NOT allowed --> Cancel Import");
									return;
								}                           

                                // Paths that were registered as drag-and-drop files are copied
                                // into the audio file list. The drag-and-drop list is then
                                // cleared, so each drop is counted once.
                                if (e.FoundPaths != null && e.FoundPaths.Length > 0)
                                {
                                    foreach (var item in e.FoundPaths)
                                    {
                                        if (GAnalyticsStateManager.Instance.ListManagerForDragDropFile.ContainsFilePath(item))
                                        {
                                            GAnalyticsStateManager.Instance.ListManagerForAudioFile.AddFilePath(item);
                                        }
                                    }
                                    GAnalyticsStateManager.Instance.ListManagerForDragDropFile.ClearAll();
                                }

                                Locator.Instance.TranscodeAudioJobListVM.ImportItems( e );

                                

								// A target device or profile given at startup is applied to the
								// first media import only. It is reset to an empty string
								// afterwards, so later imports do not select it again.
								if (Locator.Instance.StartUpTargetDevice != null && Locator.Instance.StartUpTargetDevice.Length > 0)
								{
									Locator.Instance.TranscodeAudioJobListVM.SelectTargetDevice(Locator.Instance.StartUpTargetDevice);
									Locator.Instance.StartUpTargetDevice = "";
								}
								if (Locator.Instance.StartUpTargetProfile != null && Locator.Instance.StartUpTargetProfile.Length > 0)
								{
									Locator.Instance.TranscodeAudioJobListVM.SelectTargetProfile(Locator.Instance.StartUpTargetProfile);
									Locator.Instance.StartUpTargetProfile = "";
								}
								break;

							case MediaSourceType.AVMMediaFile:

								if (!LicenseHelper.ConsumeLicenseLimitation(LicenseLimitationId.MediaFileRipping))
								{
									Logger.Debug("Importing local media files is NOT allowed --> Cancel Import");
									return;
								}

                                // Same bookkeeping as for audio files, but the paths go into the
                                // local file list.
                                if (e.FoundPaths != null && e.FoundPaths.Length > 0)
                                {
                                    foreach (var item in e.FoundPaths)
                                    {
                                        if (GAnalyticsStateManager.Instance.ListManagerForDragDropFile.ContainsFilePath(item))
                                        {
                                            GAnalyticsStateManager.Instance.ListManagerForLocalFile.AddFilePath(item);
                                        }
                                    }
                                    GAnalyticsStateManager.Instance.ListManagerForDragDropFile.ClearAll();
                                }

                                // AVMMediaFile sources are routed to the video transcoding list,
                                // while MediaFile sources go to the audio list.
                                Locator.Instance.TranscodeVideoJobListVM.ImportItems( e );

								if (Locator.Instance.StartUpTargetDevice != null && Locator.Instance.StartUpTargetDevice.Length > 0)
								{
									Locator.Instance.TranscodeVideoJobListVM.SelectTargetDevice(Locator.Instance.StartUpTargetDevice);
									Locator.Instance.StartUpTargetDevice = "";
								}
								if (Locator.Instance.StartUpTargetProfile != null && Locator.Instance.StartUpTargetProfile.Length > 0)
								{
									Locator.Instance.TranscodeVideoJobListVM.SelectTargetProfile(Locator.Instance.StartUpTargetProfile);
									Locator.Instance.StartUpTargetProfile = "";
								}
								break;

							// A DVD folder structure falls through to the same error message as
							// any unrecognised type.
							case MediaSourceType.DvdFileStructure:
							default:
								RecodeMessageBox.ShowLocalized( "idsDlgMessageNoMediaFilesOrDVDFound", "idsDlgCaptionError" );
								break;
						}
					} ), null );
			}
			else
			{
				// After a failed scan the found files are deleted if requested. The first
				// exception ends the loop, so any later files are left in place.
				if ( e.DeleteSourceWhenNotNeeded )
				{
					try
					{
						foreach ( string filePath in e.FoundPaths )
						{
							File.Delete( filePath );
						}
					}
					catch ( Exception )
					{
						// Nothing to do here.
					}
				}
			}

			// The sender is cast back so this handler can detach itself on both the success path
			// and the failure path.
			var jobManager = sender as ThreadedPathScanner;
			if ( jobManager != null )
			{
				jobManager.OnFinish -= OnImportScanFinished;
			}
		}

		protected override void OnActivated()
		{
			base.OnActivated();
			
			// Make sure the currently active jobs are reset when navigating to the Home view
			JobStack.ActiveJobs.Clear();
			// The active jobs are cleared on every activation, but the stack is saved only from
			// the second activation onward.
			if ( (JobStack != null) && (!_firstTimeActivation) )
			{
				JobStack.Save( false );
			}

			_firstTimeActivation = false;

		}

		/// <summary>
		/// This method will either use the default RecodeArtTypo or will use the name for the language, which you will find in the dropLabels dictionary.
		/// </summary>
		private void DetermineDropLabel()
		{
			UseDropLabelImage = false;
			try
			{
				// The application's UI culture, not the thread culture, chooses the label.
				CultureInfo culture = App.Current.UICulture;
				string resName = String.Empty;

				// For example, en-US gives "en", which is found; de-DE gives "de", which is not,
				// so UseDropLabelImage stays false.
				if ( dropLabels.TryGetValue( culture.TwoLetterISOLanguageName.ToLower(), out resName ) )
				{
					// If loading the pack URI throws, the exception is swallowed before the flag
					// is set, so the view falls back to the non-image label.
					DropLabelImage = new BitmapImage( new Uri( "pack://application:,,,/RecodeCore;Component/Resources/Backgrounds/" + resName ) );
					UseDropLabelImage = true;
				}
			}
			catch
			{
				// Nothing to do here
			}
		}


		#endregion

		#endregion
	}
}
