/*
 * Manages a list of file transcoding jobs while they import, and turns the edited list into a
 * runnable container. ImportItems creates one stack job per found path on the dispatcher.
 * ImportViewModels then hands the jobs to a pool thread, which runs one FileImportTask per job in
 * turn. OnImporterPropertyChange marshals each task's state and progress changes back to the
 * dispatcher. There it updates the counters and the progress text, removes failed jobs and shows a
 * summary when every task has finished. Cancel aborts the running tasks and resets the shared
 * counters, and StartJob places the jobs in a single container, or merges them under the first
 * job.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Ellemex.Framework.UXLibrary;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.License;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Services;
using Ellemex.Recode.Converters;
using Ellemex.Recode.Dialogs;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.Helper.Logs;
using Ellemex.Recode.Resources;
using Task = System.Threading.Tasks.Task;
using MessageBox = Ellemex.Framework.UXLibrary.MessageBox;

namespace Ellemex.Recode.ViewModels
{
	/// <summary>
	/// This view model is the base class for like the transcode video and video quality job, which can be a file transcoding job.
	/// </summary>
	public abstract class TranscodeFileJobListVM : JobListVMBase
	{
		#region instance fields

		/// <summary>
		/// Work thread semaphore for reading the media input files.
		/// </summary>
		private readonly Semaphore _importSemaphore = new Semaphore(10, 10);

		/// <summary>
		/// Static, so this lock is shared by every instance of every derived list; it guards
		/// _currentlyRunningImportTasks.
		/// </summary>
		private static readonly object _runningImportTasksSyncObject = new object();
		/// <summary>
		/// Static lock taken while the background task in ImportItems sets the importing flag, the
		/// progress and the initial progress text.
		/// </summary>
		private static readonly object _importProgressVisibleSyncObject = new object();

		/// <summary>
		/// Tasks that reached a final state in the current run; when its count equals
		/// _countOfTasks, the run is treated as finished.
		/// </summary>
		private List<FileImportTask> _listOfTasks;
		/// <summary>
		/// Source paths of failed imports, each one preceded by a newline, shown together in one
		/// message box at the end of a run.
		/// </summary>
		private string _failedTasks;
		private string _unsupportAudioFormatTasks;
		private string _unknownAudioFormatTasks;
		/// <summary>
		/// Number of tasks that reached a final state; the progress text shows this value plus one,
		/// capped at _countOfTasks.
		/// </summary>
		private int _finishedTasksCounter;
		/// <summary>
		/// Expected number of imports in the current run; ImportItems adds to it while an import is
		/// still running.
		/// </summary>
		private int _countOfTasks;
		/// <summary>
		/// Tasks of non-audio jobs that finished with an unsupported or unknown audio format; the
		/// import-settings option decides about them once the run is finished.
		/// </summary>
		private List<FileImportTask> listTask = new List<FileImportTask>();

		/// <summary>
		/// Dictionary with importing progress values for individual file tasks.
		/// The key is task id and the value is its importing progress in range &lt;0 ~ 1&gt;.
		/// </summary>
		private Dictionary<string, double> _individualTaskProgressDictionary;

		/// <summary>
		/// Tasks started and not yet finished; events from tasks missing from this list are
		/// ignored, which is how Cancel cuts off tasks it aborted.
		/// </summary>
		private List<FileImportTask> _currentlyRunningImportTasks;
		/// <summary>
		/// Set by ImportItems so that the worker thread keeps the counters ImportItems already set
		/// instead of resetting them for its own batch.
		/// </summary>
		private bool _newMediaImported;
		private bool _disposed;

		private bool _isMergingFiles;

		/// <summary>
		/// Volatile because Cancel and ImportViewModels write it, while pool threads read it before
		/// starting their tasks.
		/// </summary>
		private volatile bool _cancelImport;

		#endregion

		#region instance properties

		public abstract ICommand AddFilesCommand { get; }

		/// <summary>
		/// Changing the value pushes IsMerged to every active job and to its embedded jobs; the
		/// change notifications are raised even when the value is unchanged.
		/// </summary>
		public bool IsMergingFiles
		{
			get { return _isMergingFiles; }
			set
			{
				if(_isMergingFiles != value)
				{
					_isMergingFiles = value;

					// assign the correct merging state to all the jobs (including audio child jobs)
					// it's required for the media type switching (e.g. audio)
					if(ActiveJobsList != null)
					{
						foreach(var job in this.ActiveJobsList)
						{
							var jobVM = job as MediaContentJobVM;
							if(jobVM != null)
							{
								jobVM.IsMerged = _isMergingFiles;
								if(jobVM.EmbeddedJobs != null)
								{
									foreach(var embeddedJobVM in jobVM.EmbeddedJobs.OfType<MediaContentJobVM>())
									{
										embeddedJobVM.IsMerged = _isMergingFiles;
									}
								}
							}
						}
					}
				}
				// Merging and fitting to target exclude each other, so turning merging on switches
				// fit-to-target off.
				if(value && this.IsFitToTarget)
					this.IsFitToTarget = false;

				this.ReportPropertyChanged("IsMergingFiles");
				this.ReportPropertyChanged("IsTargetGroupVisible");
				this.ReportPropertyChanged("TotalEstimatedOutputSize");
			}
		}

		public override bool IsTargetGroupVisible
		{
			// The target group is hidden while merging, whatever the base class reports.
			get { return !IsMergingFiles && base.IsTargetGroupVisible; }
		}

		public ICommand NVLaunchCommand
		{
			get
			{
				// A new command is created on each get; a TargetMediaType parameter selects the
				// target, and any other parameter falls back to VideoAndAudio.
				return new RelayCommand((o) =>
				{
					var targetType = (o is TargetMediaType) ? (TargetMediaType) o : TargetMediaType.VideoAndAudio;
					EllemexVideoProjectBuilder.Launch(this.ActiveJobsList, targetType);
				});
			}
		}

		public static readonly DependencyProperty JobTemplateProperty = DependencyProperty.Register("JobTemplate", typeof(DataTemplate), typeof(TranscodeFileJobListVM));

		public DataTemplate JobTemplate
		{
			get { return (DataTemplate) GetValue(JobTemplateProperty); }
			set { SetValue(JobTemplateProperty, value); }
		}

		public ObservableCollection<JobVMBase> ActiveJobsList
		{
			// Returns the job stack's active-jobs collection itself, so changes to it show up
			// directly in the stack.
			get { return JobStack.ActiveJobs.Items; }
		}

		public Int64 TotalSize
		{
			get
			{
				// Sums the sizes of only those jobs whose media source is a PttFileMediaSource;
				// other sources add nothing.
				return this.ActiveJobsList.Where(a => (a is MediaContentJobVM) && (a as MediaContentJobVM).MediaSource is PttFileMediaSource).Select(a => (a as MediaContentJobVM).MediaSource as PttFileMediaSource).Sum(a => a.Size);
			}
		}

		public override Int64 TotalEstimatedOutputSize
		{
			get
			{
				// When not merging, the total is the sum of each source's CompressedSize.
				var mediaSources = this.ActiveJobsList.Where(a => (a is MediaContentJobVM) && (a as MediaContentJobVM).MediaSource != null).Select(a => (a as MediaContentJobVM).MediaSource);

				if(!this.IsMergingFiles)
				{
					return mediaSources.Sum(a => a.CompressedSize);
				}

				// when merging, only the compressed size of the first element matters!
				var firstMediaSource = mediaSources.FirstOrDefault();
				// When merging, the first source's rate is applied to the combined duration. For
				// example, a first source with CompressedSize 1000 and Duration 100 gives 10 per
				// unit, and durations of 100, 50 and 150 give 300 × 10 = 3000. A zero first
				// duration falls back to the plain sum.
				if(firstMediaSource != null && firstMediaSource.Duration != 0)
				{
					var compressedSizePerSecond = firstMediaSource.CompressedSize/firstMediaSource.Duration;
					return mediaSources.Sum(a => a.Duration)*compressedSizePerSecond;
				}
				return mediaSources.Sum(a => a.CompressedSize);
			}
		}

		public string TotalDescription
		{
			get
			{
				var totalDurationStr = new DurationToStringConverter().Convert(this.TotalDuration, typeof (string), null, CultureInfo.CurrentCulture);
				var totalSizeStr = new FileSizeToStringConverter().Convert(this.TotalSize, typeof (string), null, CultureInfo.CurrentCulture);

				return string.Format(StringLoader.Load("idsTotalDescription"), ActiveJobsList.Count, totalDurationStr, totalSizeStr);
			}
		}

		public TimeSpan TotalDuration
		{
			get
			{
				// Every non-null media source is cast to PttFileItem before its Duration is
				// summed.
				IEnumerable<PttFileItem> mediaSources = this.ActiveJobsList.Where(a => (a is MediaContentJobVM) && (a as MediaContentJobVM).MediaSource != null).Select(a => (a as MediaContentJobVM).MediaSource as PttFileItem);
				var ticks = mediaSources.Sum(a => a.Duration);
				// A TimeSpan tick is 100 ns, so multiplying by 10000 treats Duration as
				// milliseconds; 2500 gives 25,000,000 ticks, which is 2.5 s.
				return new TimeSpan(ticks * 10000);
			}
		}

		public RecodeJobType JobType { get; private set; }

		/// <summary>
		/// Raises the notifications for the total properties and IsAddingJobsAdvertised, so bound
		/// views recompute them.
		/// </summary>
		public void UpdateTotalSizes()
		{
			this.ReportPropertyChanged("TotalSize");
			this.ReportPropertyChanged("TotalEstimatedOutputSize");
			this.ReportPropertyChanged("TotalDescription");
			this.ReportPropertyChanged("IsAddingJobsAdvertised");
		}

		protected override void Initialize(MediaContentJobVM jobViewModel, bool isNewJob)
		{
			base.Initialize(jobViewModel, isNewJob);

			var firstJob = ActiveJobsList.Select(a => a).FirstOrDefault();
            // Merging is inferred from the first job only: StartJob gives EmbeddedJobs only to the
            // first job of a merge and sets every other job's list to null.
            this.IsMergingFiles = (firstJob != null && firstJob.EmbeddedJobs != null);

			UpdateTotalSizes();
		}

		#endregion

		#region methods

		#region Constructors

		/// <summary>
		/// Creates a new <see cref="TranscodeFileJobListVM"/> instance.
		/// </summary>
		/// <param name="jobType">Category of editing done on the media file.</param>
		/// <param name="mediaType">Type of media type to be used as a source of editing.</param>
		/// <param name="viewModeName">Name of the view to be set.</param>
		public TranscodeFileJobListVM(RecodeJobType jobType, MediaSourceType mediaType, String viewModeName): base(mediaType, viewModeName)
		{
			JobType = jobType;
		}

		#endregion

		/// <summary>
		/// Add jobs to import media files.
		/// </summary>
		/// <param name="e">The arguments received via. the import file event.</param>
		public override void ImportItems(PathScanFinishedArgs e, int insertIndex)
		{
			// Blocked limitations are cleared at the start of each import and again when a run
			// finishes.
			FileImportTask.ClearBlockedLimitations();

			ShowView(); //=>Re-Show the derive view.
			_newMediaImported = true;
			_cancelImport = false;
			if(this._listOfTasks == null)
			{
				this._listOfTasks = new List<FileImportTask>();
			}
			// A second import while one is running extends the expected count. Otherwise the count
			// and every per-run list start over.
			if(IsImporting)
			{
				_countOfTasks += e.FoundPaths.Length;
			}
			else
			{
				_countOfTasks = e.FoundPaths.Length;
				_listOfTasks.Clear();
				_failedTasks = null;
				_unsupportAudioFormatTasks = null;
				_unknownAudioFormatTasks = null;
			}

            // Runs in the background. The importing state and the "1 of N" text are set only when
            // no import is active, followed by a one-second wait before StartImport.
            Task.Factory.StartNew(() =>
            {
                if (!IsImporting)
                {
                    lock (_importProgressVisibleSyncObject)
                    {
                        IsImporting = true;
                        ImportProgress = 0;
                        _finishedTasksCounter = 0;

                        // The denominator is at least 1, so an empty run shows as 0 of 1 rather
                        // than 0 of 0.
                        var tmpCounter = _countOfTasks > 0 ? _countOfTasks : 1;
                        var convertedFilesNumber = _finishedTasksCounter < _countOfTasks ? _finishedTasksCounter + 1 : _countOfTasks;

                        ImportFilesText = string.Format(StringLoader.Load("idsImportingProgress"),
                            convertedFilesNumber, tmpCounter);

                        if (_individualTaskProgressDictionary == null)
                        {
                            _individualTaskProgressDictionary = new Dictionary<string, double>();
                        }

                    }
                    Thread.Sleep(1000);
                }

                this.StartImport(e, insertIndex);
            });
		}

		private void StartImport(PathScanFinishedArgs e, int insertIndex)
		{
			// The whole import runs on the dispatcher, because it creates stack items and may show
			// a message box.
			Helper.DispatcherHelper.BeginInvokeAccessAction(Dispatcher, () =>
			{
				int countOfImportedFiles = e.FoundPaths.Length; //=> default value is the count of total found paths

				//=>Limit the size of import files.
				if(Locator.Options.ImportOptions.LimitAmountOfImportingMediaFiles && e.FoundPaths.Length > Locator.Options.ImportOptions.AmountOfImportingFiles)
				{
					// bCancel is true when the user answers No. Only the first
					// AmountOfImportingFiles paths are then imported, and the expected count drops
					// to that limit.
					bool bCancel = false;
					Dispatcher.Invoke(new Action(() =>
					{
						var sMessage = string.Format(StringLoader.Load("idsLimitImportingFiles"), e.FoundPaths.Length, Locator.Options.ImportOptions.AmountOfImportingFiles);

						bCancel = !RecodeMessageBox.ShowYesNo(sMessage, StringLoader.Load("idsImportingMediaFiles"), PredefinedButtonId.No_2, null);
					}), null);

					if(bCancel)
					{
						_countOfTasks = countOfImportedFiles = Locator.Options.ImportOptions.AmountOfImportingFiles;

						var tmpCounter = this._countOfTasks > 0 ? this._countOfTasks : 1;
						var convertedFilesNumber = this._finishedTasksCounter < this._countOfTasks
							? this._finishedTasksCounter + 1
							: this._countOfTasks;

						ImportFilesText = string.Format(StringLoader.Load("idsImportingProgress"), convertedFilesNumber, tmpCounter);
					}
				}

				var countOfJob = 0;
				var importedJobs = new List<MediaContentJobVM>();
				foreach(var sPath in e.FoundPaths)
				{
					// countOfJob counts paths, not created jobs, so a path whose stack item could
					// not be created still uses up the limit.
					if(countOfJob >= countOfImportedFiles)
					{
						break;
					}
					
                    countOfJob++;

					Locator.Instance.SimpleLogger.WriteLine("Importing a file: " + sPath, true);

					var tempViewModel = JobStack.AddStackItem(JobType, e.MediaType, e.DeleteSourceWhenNotNeeded);
					if(tempViewModel != null)
					{
						
						tempViewModel.State = RecodeJobState.Importing;
						tempViewModel.Job.MediaSourcePath = sPath;

						// The job is placed at insertIndex, and the index is advanced so that the
						// paths keep their order. An index of -1 stays -1 for every path.
						JobStack.EditStackItem(tempViewModel, insertIndex);
						importedJobs.Add(tempViewModel);
						if(insertIndex != -1)
						{
							insertIndex++;
						}
					}
				}
				// The added jobs' files are read in by the list's import, one after another.
				ImportViewModels(importedJobs);
			});
		}

		public override void ImportContainer(IRunnableJobContainer jobContainer)
		{
			// Takes the container's global video quality before importing its jobs.
			_overallVideoQuality = jobContainer.GlobalVideoQuality;
			// Entries that are not MediaContentJobVM become null through the cast.
			ImportViewModels(jobContainer.Jobs.Select(o => o as MediaContentJobVM));
		}

		/// <summary>
		/// Each job is registered through the base implementation on the calling thread. Reading
		/// the media files is then queued to a pool thread, which enumerates the same sequence
		/// again.
		/// </summary>
		private void ImportViewModels(IEnumerable<MediaContentJobVM> jobViewModels)
		{
		    _cancelImport = false;
            foreach (var jobViewModel in jobViewModels)
			{
				// Calls the base implementation directly, so the override below, which itself
				// calls ImportViewModels, is not entered again.
				base.ImportViewModel(jobViewModel);
			}
			this.ReportPropertyChanged("IsAddingJobsAdvertised");
			
			ShowView(); //=>Re-Show the derive view.

			// Move actual file import to a separate thread
			ThreadPool.QueueUserWorkItem(ThreadedImportOfMediaFiles, jobViewModels);
		}

		/// <summary>
		/// Expands the job into its linked jobs, which include the audio child jobs, and imports
		/// them all.
		/// </summary>
		public override void ImportViewModel(MediaContentJobVM jobViewModel)
		{
			// Import the given job and all (audio) child jobs.
			ImportViewModels(jobViewModel.GetLinkedJobs(true).Select(i => i as MediaContentJobVM));
		}

		private void ThreadedImportOfMediaFiles(object threadContext)
		{
			var jobViewModels = threadContext as IEnumerable<MediaContentJobVM>;
			if(jobViewModels == null || !jobViewModels.Any())
			{
				return;
			}

			// Filter out all job view models, which already exist and have source media
			var jobViewModelsToImport = jobViewModels.Where(a => a.MediaSource == null).ToArray();
			if (jobViewModelsToImport.Any())
			{
                try
                {
                    // Each batch holds one of the ten semaphore slots while its tasks run, so at
                    // most ten batches read files at a time. The finally block releases the slot
                    // even after the cancel check returns early.
                    _importSemaphore.WaitOne();
                    if (_cancelImport)
                        return;
                    // Batches that did not come from ImportItems start a new run whose expected
                    // count is the size of this batch.
                    if (!_newMediaImported)
                    {
                        if (this._listOfTasks == null)
                        {
                            this._listOfTasks = new List<FileImportTask>();
                        }
                        this._listOfTasks.Clear();
                        _countOfTasks = jobViewModelsToImport.Count();
                        _failedTasks = null;
                        _unsupportAudioFormatTasks = null;
                        _unknownAudioFormatTasks = null;
                    }
                    var tmpCounter = _countOfTasks > 0 ? _countOfTasks : jobViewModelsToImport.Count();
                    var convertFilesNumber = _finishedTasksCounter < _countOfTasks
                        ? _finishedTasksCounter + 1
                        : _countOfTasks;

                    ImportFilesText = string.Format(StringLoader.Load("idsImportingProgress"),
                       convertFilesNumber, tmpCounter);

                    // Tasks of one batch run one after another because StartBlocking waits for
                    // each of them. Each task is added to the running list before it is
                    // subscribed, because the handler ignores tasks missing from that list.
                    foreach (var vm in jobViewModelsToImport)
                    {
                        var fileImportTask = new FileImportTask(1.0, vm as TranscodeFileJobVM);
                        lock (_runningImportTasksSyncObject)
                        {
                            if (_currentlyRunningImportTasks == null)
                                _currentlyRunningImportTasks = new List<FileImportTask>();
                            _currentlyRunningImportTasks.Add(fileImportTask);
                        }
                        fileImportTask.PropertyChanged += OnImporterPropertyChange;
                        fileImportTask.StartBlocking();
                    }
                }
                finally
                {
                    _importSemaphore.Release();
                }
			}
		}

		private void OnImporterPropertyChange(object sender, PropertyChangedEventArgs e)
		{
			var task = sender as FileImportTask;
			lock(_runningImportTasksSyncObject)
			{
				// A task removed by Cancel, or one that has already finished, loses its handler
				// here, and its event is dropped.
				if(!_currentlyRunningImportTasks.Contains(task))
				{
					task.PropertyChanged -= OnImporterPropertyChange;
					return;
				}
			}
			if(task != null)
			{
				if(e.PropertyName == "TaskState")
				{
				    switch (task.TaskState)
				    {
				        // All six final states are handled on the dispatcher, because the code
				        // there changes the job stack and may show dialogs.
				        case TaskState.Done:
				        case TaskState.DoneWithUnsupportAudioFormat:
				        case TaskState.DoneWithUnkwownAudioFormat:
				        case TaskState.Aborted:
				        case TaskState.AbortedWithUnkwownAudioFormat:
				        case TaskState.AbortedWithUnsupportAudioFormat:
				            Dispatcher.BeginInvoke(new Action(() =>
				            {
				                _finishedTasksCounter++;

				                var tmpCounter = this._countOfTasks > 0 ? this._countOfTasks : 1;
				                var convertedFilesNumber = this._finishedTasksCounter < this._countOfTasks
				                    ? this._finishedTasksCounter + 1
				                    : this._countOfTasks;
				                ImportFilesText = string.Format(StringLoader.Load("idsImportingProgress"),
				                    convertedFilesNumber, tmpCounter);

				                // _listOfTasks is not filled past the expected count. The run's
				                // completion check below depends on the two counts becoming equal.
				                if (_listOfTasks != null && _listOfTasks.Count < _countOfTasks)
				                {
				                    _listOfTasks.Add(task);
				                }

				                task.PropertyChanged -= OnImporterPropertyChange;

				                lock (_runningImportTasksSyncObject)
				                {
				                    if (_currentlyRunningImportTasks.Contains(task))
				                    {
				                        _currentlyRunningImportTasks.Remove(task);
				                    }
				                }

				                // An audio file job with an audio-format problem cannot be used,
				                // so it is removed and its path listed. Video jobs with the same
				                // problem wait in listTask until the end of the run.
				                if ((task.TaskState == TaskState.DoneWithUnsupportAudioFormat) ||
				                    (task.TaskState == TaskState.DoneWithUnkwownAudioFormat))
				                {
				                    if (task.JobViewModel.JobType == RecodeJobType.AudioFileTranscodingJob)
				                    {
				                        JobStack.DeleteStackItem(task.JobViewModel, false, true);
				                        _unknownAudioFormatTasks = _unknownAudioFormatTasks + "\n" +
				                                                   task.JobViewModel.Job.MediaSourcePath;
				                    }
				                    else
				                    {
				                        listTask.Add(task);
				                    }
				                }
				                else if (task.TaskState != TaskState.Done)
				                {
				                    JobStack.DeleteStackItem(task.JobViewModel, false, true);
				                    _failedTasks = _failedTasks + "\n" + task.JobViewModel.Job.MediaSourcePath;
				                    if ((task.JobViewModel != null) &&
				                        (string.IsNullOrEmpty(task.JobViewModel.Job.UniqueMediaID)))
				                    {
				                        JobStack.DeleteStackItem(task.JobViewModel, false, true);
				                    }
				                }

				                // Runs once per import run, after the last expected task; with
				                // three expected files it runs on the third final event.
				                if (_listOfTasks != null && _listOfTasks.Count == _countOfTasks)
				                {
				                    if (listTask.Count > 0)
				                    {
				                        foreach (var item in listTask)
				                        {
				                            var cancelVideo = false;
				                            // AskEveryTime asks about each deferred file.
				                            // NotImport drops them all. Any other setting keeps
				                            // them in the list.
				                            if (Locator.Options.ImportOptions.ImportSettingsOption ==
				                                ImportSettingsOptionType.AskEveryTime)
				                            {
				                                var win = new AskImportVideoFileDialog(item.JobViewModel.Job.MediaSourcePath);
				                                win.ShowDialog();
				                                cancelVideo = !win.CanImport;
				                            }
				                            else if (Locator.Options.ImportOptions.ImportSettingsOption ==
				                                     ImportSettingsOptionType.NotImport)
				                            {
				                                cancelVideo = true;
				                            }

				                            if (cancelVideo)
				                            {
				                                JobStack.DeleteStackItem(item.JobViewModel, false, true);
				                                _unknownAudioFormatTasks = _unknownAudioFormatTasks + "\n" +
				                                                           item.JobViewModel.Job.MediaSourcePath;
				                            }
				                        }
				                        listTask.Clear();
				                    }

				                    // The failure summary is skipped when the task that completed
				                    // the run ended as AbortedWithUnkwownAudioFormat.
				                    if (!string.IsNullOrEmpty(this._failedTasks) &&
				                        task.TaskState != TaskState.AbortedWithUnkwownAudioFormat)
				                    {
				                        MessageBox.Show(string.Format(StringLoader.Load("idsDlgFileImportFailedContent"), _failedTasks),
				                            StringLoader.Load("idsDlgCaptionFilesNotImported"));
				                    }
				                    if (!string.IsNullOrEmpty(_unsupportAudioFormatTasks))
				                    {
				                        MessageBox.Show(StringLoader.Load("idsUnknownAudioFormat") + "      \n" + _unsupportAudioFormatTasks,
				                            StringLoader.Load("idsDlgCaptionFilesNotImported"));
				                    }
				                    if (!string.IsNullOrEmpty(_unknownAudioFormatTasks))
				                    {
				                        MessageBox.Show(StringLoader.Load("idsUnknownAudioFormat") + "      \n" + _unknownAudioFormatTasks,
				                            StringLoader.Load("idsDlgCaptionFilesNotImported"));
				                    }
				                }

				                // Once the run is complete, the per-run state is reset so that the
				                // next ImportItems starts a fresh count.
				                if ((_listOfTasks != null && _listOfTasks.Count == _countOfTasks) ||
				                    (_listOfTasks == null && _countOfTasks == 0))
				                {
				                    IsImporting = false;
				                    _finishedTasksCounter = 0;
				                    _newMediaImported = false;
				                    _individualTaskProgressDictionary = null;
				                    _listOfTasks = null;
				                    FileImportTask.ClearBlockedLimitations();
				                }

				                ReportPropertyChanged("TotalEstimatedOutputSize");
				                ReportPropertyChanged("TotalDuration");
				                ReportPropertyChanged("TotalDescription");
				            }));
				            break;
				    }
				}
				else if (e.PropertyName == "TaskProgress")
				{
					// Progress is also updated on the dispatcher, because the dictionary and
					// ImportProgress are shared with the state handler.
					Dispatcher.BeginInvoke(new Action(() =>
					{
						if(_individualTaskProgressDictionary == null)
						{
							_individualTaskProgressDictionary = new Dictionary<string, double>();
						}

						int tmpCounter = ((this._countOfTasks > 0) ? (this._countOfTasks) : (1));

						// For each task store its individual progress
						if (!_individualTaskProgressDictionary.ContainsKey(task.TaskID))
						{
							// Each task's progress is scaled by the expected count; with 4 tasks,
							// a task at 0.5 stores 0.125. The last stored value stays in the
							// dictionary, so finished tasks still count toward the sum.
							_individualTaskProgressDictionary.Add(task.TaskID, task.TaskProgress/tmpCounter);
						}
						else
						{
							_individualTaskProgressDictionary[task.TaskID] = task.TaskProgress/tmpCounter;
						}

						// Now sum the progress of all the added tasks
						var totalProgress = 0.0;
						foreach (var pair in _individualTaskProgressDictionary)
						{
							totalProgress += pair.Value;
						}
						// The sum is capped, so ImportProgress never goes above 1.0.
						if(totalProgress > 1.0)
						{
							totalProgress = 1.0;
						}
						ImportProgress = totalProgress;

					}),null);
				}
			}
		}

		/// <summary>
		/// Runs the cleanup only when the base class accepts the cancel, and returns false
		/// otherwise.
		/// </summary>
		public override bool Cancel()
		{
			if(base.Cancel())
			{
				Uninitialize();
				OverlayIsActive = false;

				lock(_runningImportTasksSyncObject)
				{
					// Setting the flag stops pool threads that have not yet started their tasks.
					// Clearing the running list makes the handler ignore any later events from the
					// aborted tasks.
					_cancelImport = true;
					if(_currentlyRunningImportTasks != null)
					{
						foreach(var runningTask in _currentlyRunningImportTasks)
						{
							runningTask.Abort();
						}
						_currentlyRunningImportTasks.Clear();
					}
				}

				ImportProgress = 0;
				IsImporting = false;
				_finishedTasksCounter = 0;
				_newMediaImported = false;
				_individualTaskProgressDictionary = null;
				_countOfTasks = 0;
				if(_listOfTasks != null)
				{
					_listOfTasks.Clear();
				}
				_listOfTasks = null;
				_failedTasks = null;
				_unsupportAudioFormatTasks = null;
				_unknownAudioFormatTasks = null;

				Locator.Instance.MasterVM.TrySelectView("MainViewMode.Home");

				return true;
			}
			return false;
		}

		/// <summary>
		/// Validation runs first: the base check, the simultaneous-jobs license limit, and then
		/// codec and CanStart checks for each job of this list's type. Cancel returns quietly, No
		/// shows an error message, and every other answer continues.
		/// </summary>
		public override bool StartJob()
		{
            if (!base.StartJob())
				return false;

			if(!RespectMultipleJobsLimitation(LicenseLimitationId.RAC_max_simultaneous_jobs))
				return false;

			foreach(MediaContentJobVM item in ActiveJobsList)
			{
				if(item.JobType.Equals(JobType))
				{
					if(!item.CodecsAcceptedByLicense(true))
						return false;

					switch(item.CanStart())
					{
						case RecodeCanStart.Cancel:
							return false;

						case RecodeCanStart.No:
							RecodeMessageBox.ShowLocalized("idsDlgMessageNotAllFieldsSet", "idsDlgCaptionError");
							return false;
					}
				}
			}

			// A merge needs at least two jobs. Otherwise merging is turned off, which also ensures
			// that the first job exists whenever it serves as the container.
			if(this.IsMergingFiles && this.ActiveJobsList.Count < 2)
			{
				this.IsMergingFiles = false;
			}

			// There can be only one file model per container - when merging multiple media files.
			// This file will be used to take the new jobs' state at the end of execution.
			var fileModelContainer = this.ActiveJobsList.FirstOrDefault();

			// In case we are editing an already exported job, we have to make sure that the previous job's
			// container is replaced by the new one. Otherwise we will get two jobs with the same name in the
			// cola item list.
			IRunnableJobContainer originalJobContainer = ActiveJobsList.Where(i => i.JobContainer != null).Select(i => i.JobContainer).FirstOrDefault();
			var originalJobContainerIndex = -1;
			// The old container's position is remembered so that the new container takes its place
			// in the stack.
			if(originalJobContainer != null)
			{
				originalJobContainerIndex = JobStack.Items.IndexOf(originalJobContainer);
				JobStack.RemoveContainer(originalJobContainer, true);
			}

			// create container
			var tempJobContainer = this.IsMergingFiles ? fileModelContainer : JobStack.CreateRunnableJobContainer();
			tempJobContainer.GlobalVideoQuality = OverallVideoQuality;
			
			foreach(var item in ActiveJobsList)
			{
				Locator.Instance.SimpleLogger.WriteLine("Finish editing a job: " + EncodingJobsLog.GetJobInfo(item.Job), true);

			    // Jobs become Running when the stack is already running, and Pending otherwise.
			    item.State = JobStack.CurrentMode == JobStackMode.Running
			        ? RecodeJobState.Running 
			        : RecodeJobState.Pending;

				// Embedded jobs are cleared for every job before the children are rebuilt, which
				// is why Initialize can tell a merge by the first job's list.
				item.EmbeddedJobs = null;		// clear children jobs - will be populated below again
				item.JobContainer = tempJobContainer;

				(item as MediaContentJobVM).SaveMediaSourceSelectionToJob();

				if(this.IsMergingFiles)
				{
					// The first job gets a new child list, and every later job becomes its child
					// with ParentJob set. Only the non-merging branch adds jobs to the container's
					// Jobs.
					if(item == fileModelContainer)			// file model as root container node
					{
						// Initialize list of children jobs which are to be merged into the top level job
						item.EmbeddedJobs = new List<JobVMBase>();
					}
					else						// other jobs each as a single file
					{
						item.ParentJob = fileModelContainer;
						fileModelContainer.EmbeddedJobs.Add(item);
					}
				}
				else
				{
					tempJobContainer.Jobs.Add(item);
				}
			}

			// add the container into the stack
			if(originalJobContainerIndex != -1)
			{
				JobStack.Items.Insert(originalJobContainerIndex, tempJobContainer);
			}
			else
			{
				JobStack.Items.Add(tempJobContainer);
			}

			// change the state of jobs in the stack
			if(!this.IsMergingFiles && ActiveJobsList.Count > 1)
			{
				var enumJobs = ActiveJobsList.GetEnumerator();
				if(enumJobs != null)
				{
					for(int i = 0; i < JobStack.Items.Count; i++)
					{
						if(ActiveJobsList.Contains(JobStack.Items[i]))
						{
							if(enumJobs.MoveNext())
							{
								JobStack.Items[i] = enumJobs.Current;
							}
						}
					}
				}
			}

			// After the jobs have been handed to the container, the editing view is closed and the
			// home view selected.
			Uninitialize();

			Locator.Instance.MasterVM.TrySelectView("MainViewMode.Home");

			return true;
		}

		#endregion

		#region IDisposable Implementation

		protected override void Dispose(bool releaseManagedResources)
		{
			// The semaphore is disposed only once, but _disposed is set and the base Dispose is
			// called on every call.
			if(!_disposed)
			{
				if(releaseManagedResources)
				{
					_importSemaphore.Dispose();
				}
			}

			_disposed = true;

			base.Dispose(releaseManagedResources);
		}

		#endregion

		protected override EditProfileDlg CreateEditProfileDialog()
		{
			// Returns null when no encoder can be created for the current base profile; otherwise
			// the encoder gets the profile's properties before the dialog is built.
			var encoder = EncoderFactory.CreateEncoder(this.CurrentBaseProfileInfo, 1);
			if(encoder != null)
			{
				EncoderFactory.SetEncoderProperties(encoder, this.CurrentBaseProfileInfo, null, false);
				return new EditProfileDlg(this.CurrentBaseProfileInfo,
											this.CurrentDevice.RecodeDevice,
											encoder,
											this.MediaType,
											null,
											true);
			}
			return null;
		}
	}
}
