/*
 * Runs one transcoding job on its own worker thread by driving a COM transcoder and turning its
 * progress into the task's state. Start launches the thread and blocks until StartTranscoding has
 * prepared the per-item options, such as output names and subtitles, and has pulsed the shared
 * lock, or until it has failed. The worker then creates the target folder and registers this
 * object for target-file error callbacks. It applies license limitations and calls
 * StartAndWaitTranscoder again for as long as an advertising session asks for a retry.
 * StartAndWaitTranscoder sends analytics events, sets the AI upscaling parameters, starts the
 * transcoder and polls it every 500 ms until it finishes, fails or is aborted. _addedFiles holds
 * the unique output paths chosen during preparation and is shared by the file-error callback, the
 * cleanup path and the produced-files list.
 */
using Ellemex.License;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Core;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.GoogleAnalytics;
using Ellemex.Recode.Helper.Logs;
using Ellemex.Recode.Helper.SubOptions;
using Ellemex.Recode.MediaInfo;
using Ellemex.Recode.Resources;
using Ellemex.Recode.Utilities;
using Ellemex.Recode.Utilities.Mvc;
using Ellemex.Recode.ViewModels;
using NMTTranscoderLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Ellemex.Recode.Helper.JobProcessing
{
	/// <summary>
	/// Base for tasks that feed items to the transcoder. It is also the callback target that the
	/// transcoder calls when a target file cannot be written, because StartTranscoding registers
	/// this instance on the options it obtains.
	/// </summary>
	public abstract class PttTranscodingBase : RecodeTask, NMTTranscoderLib.INMTCallbackTargetFileError
	{
		/// <summary>
		/// Its entry point is set to StartTranscoding in the constructor, and only Start starts it.
		/// A .NET Thread can be started once only, so a second Start on the same task throws.
		/// </summary>
		readonly Thread _workerThread;
		/// <summary>
		/// Nothing in this class assigns it. StartTranscoding marks the task failed when it is
		/// still null after preparation, and Stop, Pause and Resume check for null because they can
		/// run before it is set.
		/// </summary>
		protected INMTranscoder _transcoder;
		/// <summary>
		/// Cached result of CanPauseTranscoder, refreshed on every poll in StartAndWaitTranscoder.
		/// A change raises a "CanPause" property change so that bound views see the new value.
		/// </summary>
		private bool _canPause;
		/// <summary>
		/// When true, StartTranscoding opens an extra advertising session before the real run to
		/// load the job's codec limitations into the transcoding license instance.
		/// </summary>
		protected bool _oop;
		/// <summary>
		/// Set by Stop and cleared by StartTranscoding just before encoding. The poll loop reads it
		/// to report a failed or finished run as Aborted instead of Failed or Done.
		/// </summary>
		protected bool _isStopped = false;
		protected MediaContentJobVM _jobViewModel;
		/// <summary>
		/// Unique output paths reserved by PrepareItemsForTranscoding, in item order.
		/// OnTargetFileError may replace an entry with a new name. The poll loop records the first
		/// entry as the cleanup path on abort or failure, and uses all entries for ProducedFiles.
		/// </summary>
		protected List<string> _addedFiles = new List<string>();

		#region Asynchronous transcoder creation
		/// <summary>
		/// One-shot handshake between Start and the worker. The flag is set under the lock before
		/// Pulse, so a Start that begins waiting after the pulse still sees true and does not
		/// block.
		/// </summary>
		Object _transcoderCreatedSyncObject = new Object();
		bool _transcoderCreated;
		#endregion

		/// <summary>
		/// Only the "file exists" code is handled: a unique path is chosen, the matching
		/// _addedFiles entry is replaced, and the transcoder is told to change path. Any other
		/// code, or a failed search for a unique path, returns the retry action with an empty new
		/// path.
		/// </summary>
		public void OnTargetFileError(NMTTranscoderLib.NMT_ErrorCode eErrorCode, string bstrSourceFile, string bstrCurrTargetFile, out NMTTranscoderLib.NMT_TranscoderAction peAction, out string pbstrNewTargetFile)
		{
			// C# requires both out parameters to be assigned on every path, so defaults are set
			// before any branch.
			pbstrNewTargetFile = string.Empty;
			peAction = NMTTranscoderLib.NMT_TranscoderAction.NMT_TRANSCODER_ACTION_RETRY; //as default the error is not handled

			if (eErrorCode == NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_ENCODE_FILE_EXISTS)
			{
				//try to get unique name
				if (DefaultPaths.GetUniqueFilePath(bstrCurrTargetFile, out pbstrNewTargetFile))
				{
					// List.IndexOf uses default string equality, so only an entry exactly equal to
					// the transcoder's current path is replaced. The change-path answer is
					// returned either way.
					int index = _addedFiles.IndexOf(bstrCurrTargetFile);
					if (index >= 0)
					{
						//replace file in the list so the new name will be used on encoding start
						_addedFiles[index] = pbstrNewTargetFile;
					}
					//encoding could be continued
					peAction = NMTTranscoderLib.NMT_TranscoderAction.NMT_TRANSCODER_ACTION_CHANGE_PATH;
				}
			}
		}

		/// <summary>
		/// Creates the worker thread without starting it and passes progressRange to the base task.
		/// Description comes from the string resources.
		/// </summary>
		public PttTranscodingBase(double progressRange, MediaContentJobVM jobViewModel) : base(progressRange)
		{
			_workerThread = new Thread(StartTranscoding);
			Description = StringLoader.Load("idsEncodingTask");
			_jobViewModel = jobViewModel;
		}

		/// <summary>
		/// Returns true only when the job and its profile exist, the profile enables AI upscaling,
		/// the profile is not audio-only, the media info is a MediaInfoFile, and the source is
		/// smaller than the target in both dimensions but not at least 2048x1080. Example: a
		/// 1280x720 source with a 1920x1080 profile gives true, while a 1920x720 source gives false
		/// because its width is not smaller.
		/// </summary>
		public static bool IsAIUpscalingApplied(MediaContentJobVM jobViewModel)
		{
			if (jobViewModel == null || jobViewModel.Job == null || jobViewModel.Job.BaseProfile == null) { return false; }
			// Upscaling counts as requested only when the profile's ID compares equal to true, and
			// audio-only profiles never upscale.
			if (true != jobViewModel.Job.BaseProfile.IsAIUpscalingEnabled.ID || jobViewModel.IsAudioOnlyProfile)
			{
				return false;
			}

			var file = jobViewModel.MediaInfo as MediaInfoFile;
			if (file == null)
			{
				return false;
			}
			var fileResolution = file.Resolution;
			// Both source dimensions must be strictly smaller than the profile's. Equal width or
			// equal height already rules upscaling out.
			if (fileResolution.Horizontal >= jobViewModel.Job.BaseProfile.ResolutionX ||
				fileResolution.Vertical >= jobViewModel.Job.BaseProfile.ResolutionY)
			{
				return false;
			}

			//should not upscale over 2K
			if (fileResolution.Horizontal >= 2048 &&
				fileResolution.Vertical >= 1080)
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// Builds the output path from the job's target path. A path with no file-name part, such
		/// as one ending in a separator, gets the job title appended. The container's extension is
		/// then enforced, compared without case. Example with container extension "mp4": "C:\Out\"
		/// becomes "C:\Out\Movie.mp4" for title "Movie", "clip.MP4" is kept, and "clip.avi" becomes
		/// "clip.avi.mp4" because the extension is appended, not replaced.
		/// </summary>
		protected virtual string GetTargetPath()
		{
			string targetpath = _jobViewModel.Job.TargetPath;
			if (string.IsNullOrEmpty(Path.GetFileName(targetpath)))
			{
				targetpath = Path.Combine(targetpath, _jobViewModel.Title);
			}
			string ext = DeviceHelper.Ext(_jobViewModel.CurrentBaseProfileInfo.ContainerID.ID);
			if (string.Compare(Path.GetExtension(targetpath).TrimStart('.'), ext, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return targetpath;
			}
			else
			{
				// TrimEnd('.') stops a double dot when the path already ends in a dot, so "Movie."
				// becomes "Movie.mp4".
				return targetpath.TrimEnd('.') + "." + ext;
			}
		}

		/// <summary>
		/// Extra files added to ProducedFiles after a successful finish. The default adds none.
		/// Blank entries and duplicates that differ only in case are filtered out there.
		/// </summary>
		protected virtual IEnumerable<string> GetAdditionalProducedFiles()
		{
			return Enumerable.Empty<string>();
		}

		/// <summary>
		/// For each item this reserves a unique output path, records it in _addedFiles, and writes
		/// it into the item's options. It then attaches the main job's subtitles and those of every
		/// embedded job to the same options.
		/// </summary>
		protected virtual void PrepareItemsForTranscoding(IEnumerable<Ellemex.Recode.Encoding.IPttConfigurableItem> items, string path)
		{
			// With more than one item, each item gets a numbered suffix starting at 1 before it is
			// made unique. Example: "C:\Out\Movie.mp4" with three items gives Movie_1.mp4,
			// Movie_2.mp4 and Movie_3.mp4.
			bool itemCollision = items.Count() > 1;
			int index = 1;
			foreach (var itemConfiguratior in items)
			{
				string itemPath = path;
				if (itemCollision)
				{
					itemPath = DefaultPaths.AddTrailingSlash(Path.GetDirectoryName(path)) + Path.GetFileNameWithoutExtension(path) + "_" + ((index++).ToString()) + Path.GetExtension(path);
				}

				string addedFileName = string.Empty;
				// If no unique path can be found, the item is skipped completely: nothing is added
				// to _addedFiles and its options are not touched.
				if (DefaultPaths.GetUniqueFilePath(itemPath, out addedFileName))
				{
					_addedFiles.Add(addedFileName);

					INMTranscoderOptions options = itemConfiguratior.PttConfigurator.GetItemOptions();
					if (options != null)
					{
						OptionsHelper.SetOutputFileName(options, addedFileName);

						if (IsAIUpscalingApplied(_jobViewModel))
						{
							// When upscaling applies, the output's file name without its extension
							// is written into this XMP IPTC metadata field of the item.
							OptionsHelper.SetXMPMetaData(options, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_METADATA_CreatorContactInfo_CiEmailWork, Path.GetFileNameWithoutExtension(addedFileName));
						}

						// All subtitle work, including the embedded jobs nested below, runs only
						// when the main job has a subtitle list, even an empty one.
						if (_jobViewModel.SubtitlesItems != null)
						{
							var subtitleCount = _jobViewModel.SubtitlesItems.Count;
							for (int j = 0; j < subtitleCount; j++)
							{
								ItemSubtitleViewModel subtitle = _jobViewModel.SubtitlesItems[j];
								int delay = 0;
								double fromframerate = 0.0;
								double toframerate = 0.0;
								if (subtitle.IsSubtitleDelayEnabled)
								{
									delay = subtitle.SubtitleDelay;
								}
								// With a frame-rate change enabled, timing is converted from
								// OldFramerateValue to SourceFramerateValue. Otherwise the source
								// file's own frame rate is passed with a target of 0.0, and the
								// from rate stays 0.0 when the media info is not a MediaInfoFile.
								if (subtitle.IsChangeFramerateEnabled)
								{
									fromframerate = subtitle.OldFramerateValue;
									toframerate = subtitle.SourceFramerateValue;
								}
								else
								{
									if (_jobViewModel.MediaInfo != null)
									{
										var file = _jobViewModel.MediaInfo as MediaInfoFile;
										if (file != null)
										{
											fromframerate = file.FrameRate;
										}
									}
									toframerate = 0.0;
								}

								long mediaduration = 0;
								// The direct cast needs SelectedItem to be a PttItem or null, or
								// it throws and StartTranscoding fails the task. A valid trim
								// gives End minus Start in ticks, so a trim from 1:00 to 11:00
								// gives 10 minutes, which is 6,000,000,000 ticks. Otherwise the
								// full media duration is used, which then needs MediaInfo.
								Ellemex.Recode.Encoding.PttItem realtitle = (Ellemex.Recode.Encoding.PttItem)_jobViewModel.SelectedItem;
								if (realtitle != null && realtitle.Trim.End.TotalMilliseconds >= realtitle.Trim.Start.TotalMilliseconds)
								{
									mediaduration = TimeSpan.FromMilliseconds(realtitle.Trim.End.TotalMilliseconds - realtitle.Trim.Start.TotalMilliseconds).Ticks;
								}
								else
								{
									mediaduration = _jobViewModel.MediaInfo.Duration.Ticks;
								}
								// A forced subtitle is burned in for the whole span from 0 to
								// mediaduration. Only the first item of the list is added, and the
								// loop stops after it.
								if (_jobViewModel.IsForcedSubtitlePage)
								{
									OptionsHelper.AddJobForcedSubtitle(options, subtitle.SelectSubtitlePath, 0, mediaduration, delay, fromframerate, toframerate);
									//there should only be one forced subtitle
									break;
								}
								else
								{
									// Merged jobs use each subtitle's CombineIndex as its stream
									// index. Otherwise the subtitle's position in the list is
									// used.
									uint streamIndex = (uint)(_jobViewModel.IsMerged ? subtitle.CombineIndex : j);
									OptionsHelper.AddJobEmbededSubtitle(options, streamIndex, subtitle.SelectSubtitlePath, 0, mediaduration, delay, subtitle.SubtitleTag, fromframerate, toframerate);
								}
							}

							// Embedded jobs follow the main title on one timeline. Each embedded
							// job's subtitles span from the running offset to that offset plus the
							// job's own duration. Example: a 10-minute main title with embedded
							// jobs of 5 and 3 minutes puts the first job's subtitles at 10 to 15
							// minutes and the second's at 15 to 18 minutes, in ticks.
							if (_jobViewModel.EmbeddedJobs != null)
							{
								long mergedOffset = 0;
								long mediaduration = 0;
								Ellemex.Recode.Encoding.PttItem realtitle = (Ellemex.Recode.Encoding.PttItem)_jobViewModel.SelectedItem;
								if (realtitle != null && realtitle.Trim.End.TotalMilliseconds >= realtitle.Trim.Start.TotalMilliseconds)
								{
									mediaduration = TimeSpan.FromMilliseconds(realtitle.Trim.End.TotalMilliseconds - realtitle.Trim.Start.TotalMilliseconds).Ticks;
								}
								else
								{
									mediaduration = _jobViewModel.MediaInfo.Duration.Ticks;
								}
								// The running offset starts at the end of the main title, trimmed
								// or full.
								mergedOffset = mediaduration;

								var embeddedTasksCount = _jobViewModel.EmbeddedJobs.Count;

								if (embeddedTasksCount > 0)
								{
									for (int i = 0; i < embeddedTasksCount; i++)
									{
										var embeddedTask = _jobViewModel.EmbeddedJobs[i] as MediaContentJobVM;
										if (embeddedTask != null)
										{
											var embeddedSubtitleCount = embeddedTask.SubtitlesItems.Count;
											// Captures this job's start before its duration is
											// added, so mediaOffset and mergedOffset bound exactly
											// this job's span.
											var mediaOffset = mergedOffset;
											Ellemex.Recode.Encoding.PttItem embeddedTitle = (Ellemex.Recode.Encoding.PttItem)embeddedTask.SelectedItem;
											if (embeddedTitle != null && embeddedTitle.Trim.End.TotalMilliseconds >= embeddedTitle.Trim.Start.TotalMilliseconds)
											{
												mediaduration = TimeSpan.FromMilliseconds(embeddedTitle.Trim.End.TotalMilliseconds - embeddedTitle.Trim.Start.TotalMilliseconds).Ticks;
												mergedOffset += mediaduration;
											}
											else
											{
												var duration = embeddedTask.MediaInfo.Duration.Ticks;
												mergedOffset += duration;
											}

											for (int j = 0; j < embeddedSubtitleCount; j++)
											{
												var subtitle = embeddedTask.SubtitlesItems[j];
												// Unlike the main job, no source-file frame rate is
												// looked up here. With the change disabled, the from
												// rate is SourceFramerateValue and the target is
												// 0.0.
												double fromframerate = subtitle.IsChangeFramerateEnabled ? subtitle.OldFramerateValue : subtitle.SourceFramerateValue;
												double toframerate = subtitle.IsChangeFramerateEnabled ? subtitle.SourceFramerateValue : 0.0;
												int delay = subtitle.IsSubtitleDelayEnabled ? subtitle.SubtitleDelay : 0;
												// Embedded forced subtitles do not stop the loop:
												// every subtitle of a forced embedded job is added
												// as forced within that job's span.
												if (embeddedTask.IsForcedSubtitlePage)
												{
													OptionsHelper.AddJobForcedSubtitle(options, subtitle.SelectSubtitlePath, mediaOffset, mergedOffset, delay, fromframerate, toframerate);
												}
												else
												{
													uint streamIndex = (uint)(embeddedTask.IsMerged ? subtitle.CombineIndex : j);
													OptionsHelper.AddJobEmbededSubtitle(options, streamIndex, subtitle.SelectSubtitlePath, mediaOffset, mergedOffset, delay, subtitle.SubtitleTag, fromframerate, toframerate);
												}
											}
										}
									}
								}
							}
						}

						// Releases this wrapper's reference to the item options once they are
						// configured, on every path through the block.
						if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
					}
				}
			}
		}

		/// <summary>
		/// Worker-thread entry point. It validates the license, prepares the items, signals Start,
		/// then runs and retries the transcoder. The finally block always signals Start again,
		/// writes the automated-run log entry if that mode is on, and unregisters and releases the
		/// options.
		/// </summary>
		protected virtual void StartTranscoding()
		{
			// Millisecond start time, used only for the automated-run log in the finally block.
			var ticks = Environment.TickCount;

			if (Locator.Options.GeneralOptions.PreventSleepMode)
			{
				// Asks Windows to keep the system awake while this thread runs the job.
				NativeMethods.SetThreadExecutionState(NativeMethods.EXECUTION_STATE.EXEC_CONTINUOUS | NativeMethods.EXECUTION_STATE.EXEC_SYSTEM);
			}

			base.TaskState = TaskState.Running;
			// A cookie of -1 means no callback registration. The finally block unregisters only
			// when registration returned a different value.
			int cookie = -1;
			INMTranscoderOptions options = null;
			try
			{
				// Cleared at the start of a run. Only an abort or a failure in the poll loop sets
				// it again, to the first reserved output.
				_jobViewModel.Job.CleanUpTargetPath = string.Empty;
				// On a license rejection the method returns early. The finally block still pulses,
				// so Start does not wait forever.
				if (!_jobViewModel.CodecsAcceptedByLicense(false))
				{
					Locator.Instance.SimpleLogger.WriteLine("== Target video or audio is not allowed by license!", true);
					this.ErrorMessage = StringLoader.Load("idsUnsupportedCodec");
					this.TaskState = TaskState.Failed;
					return;
				}

				string path = GetTargetPath();

				INMTranscoderItemConfigurator pttRootConfigurator = null;
				IEnumerable<IPttConfigurableItem> items = GetItemsForTranscoding(out pttRootConfigurator);

				// Must run before the signal below, so that _addedFiles and the item options are
				// complete when Start returns to its caller.
				PrepareItemsForTranscoding(items, path);

				#region Signal that transcoder has been created
				// From this point Start returns, while the worker goes on to create the folder and
				// run the encode. Start therefore does not wait for the job to finish.
				lock (_transcoderCreatedSyncObject)
				{
					_transcoderCreated = true;
					Monitor.Pulse(_transcoderCreatedSyncObject);
				}
				#endregion

				// The folder is taken from the unnumbered target path from GetTargetPath, not from
				// the per-item paths.
				string folder = Path.GetDirectoryName(path);
				TranscodeHelper.SetTargetFolder(_transcoder, folder);

				#region CreateDirectory
				// Directory.CreateDirectory also creates missing parent folders and does nothing
				// when the folder already exists.
				System.IO.Directory.CreateDirectory(folder);
				#endregion

				_isStopped = false;

				if (_transcoder != null && pttRootConfigurator != null)
				{
					try
					{
						// DVDRipTask and BdRipTask register the callback on the transcoder's own
						// options, and other tasks register it on the root item's options.
						// Exceptions here are swallowed, so the run continues without the
						// file-exists callback.
						options = this is DVDRipTask || this is BdRipTask ? _transcoder.GetTranscoderOptions() : pttRootConfigurator.GetItemOptions();
						if (options != null)
						{
							//register
							cookie = OptionsHelper.RegisterForCallbackRegistry(options, this);
						}
					}
					catch (Exception ex) { }

					// For each codec limitation of the job, the matching limitation is requested
					// for the transcoding license instance. IFO_248_H and IFO_248_I also pull in
					// IFO_248_L. The session's messages are shown before it is disposed.
					if (_oop)
					{
						using (AdvertisingSessionWrapper session = new AdvertisingSessionWrapper(EllemexAdverSessionMode.ELLEMEX_ADVER_SESSIONMODE_TRANSCODE))
						{
							var limitations = _jobViewModel.GetCodecLimitations();
							foreach (var limitation in limitations)
							{
								LicenseHelper.GetLimitation(limitation, LicenseInstanceType.LicenseInstanceSessionTranscoding);

								// if it's ac3 added windows media limitation also global watermark need to be set back to the license
								if (limitation == LicenseLimitationId.IFO_248_H || limitation == LicenseLimitationId.IFO_248_I)
								{
									LicenseHelper.GetLimitation(LicenseLimitationId.IFO_248_L, LicenseInstanceType.LicenseInstanceSessionTranscoding);
								}
							}

							session.DisplayMessages();
						}
					}

					// This session spans every retry of the actual run. StartAndWaitTranscoder
					// uses it to show messages on failure or finish and to decide whether to
					// retry.
					using (AdvertisingSessionWrapper session = new AdvertisingSessionWrapper(EllemexAdverSessionMode.ELLEMEX_ADVER_SESSIONMODE_TRANSCODE))
					{
						// lock current disc source drive to prevent ejecting/closing when source is set as disc.
						using (var lockDrive = new LockOpticalDrive(_jobViewModel.Job.MediaSourcePath))
						{
							bool shouldRetry;
							// Each call polls until the job reaches a final state. It is called
							// again only when a failure's session messages asked for a retry.
							do
							{
								shouldRetry = StartAndWaitTranscoder(session);
							} while (shouldRetry);
						}
					}
				}
				else
				{
					// A missing transcoder or root configurator fails the task without setting an
					// error message.
					this.TaskState = TaskState.Failed;
				}
			}
			catch (Exception ex)
			{
				// Any exception from preparation or the run, such as a failed cast of the selected
				// item, fails the task with that exception's message.
				this.ErrorMessage = ex.Message;
				this.TaskState = TaskState.Failed;
			}
			finally
			{
				// The second pulse covers an early return or an exception before the first one.
				// When the first pulse already happened, it changes nothing because the flag stays
				// true.
				lock (_transcoderCreatedSyncObject)
				{
					_transcoderCreated = true;
					Monitor.Pulse(_transcoderCreatedSyncObject);
				}

				if (Locator.Instance.IsAutomatedRun)
				{
					// Elapsed milliseconds. In the default unchecked context, int subtraction
					// stays correct even if TickCount wraps during the job.
					var duration = Environment.TickCount - ticks;
					string file = string.Empty;
					string profileName = string.Empty;
					string hwsetting = string.Empty;
					if (_jobViewModel != null && _jobViewModel.Job != null)
					{
						file = _jobViewModel.Job.MediaSourcePath;
						if (_jobViewModel.Job.BaseProfile != null)
						{
							profileName = _jobViewModel.Job.BaseProfile.ProfileName;
							hwsetting = _jobViewModel.Job.BaseProfile.HardwareAcceleration.ToString();
						}
					}

					AutomaticTestingToolLog.Instanse.AppendLog(file, profileName, hwsetting, duration);
				}

				// Unregistration errors are ignored so that the options below are still released.
				if (cookie != -1 && options != null)
				{
					try
					{
						OptionsHelper.UnregisterFromCallbackRegistry(options, cookie);
					}
					catch { }
				}

				if (options != null)
				{
					if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
					options = null;
				}
			}
		}

		/// <summary>
		/// Reads the error code from the first child progress when children exist, or else from the
		/// progress itself. It maps the code to a localized message, some of which add a supplement
		/// after a newline. NONE and any exception give an empty string.
		/// </summary>
		public static string GetTranscoderError(INMTranscoderProgress progress)
		{
			try
			{
				NMTTranscoderLib.NMT_ErrorCode code = NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_NONE;

				// Only child 0 is read, so for multi-item jobs the message reflects the first
				// item's error code.
				if (progress.GetChildProgressCount() > 0)
				{
					INMTranscoderProgress childProgress = progress.GetChildProgress(0);
					if (childProgress != null)
					{
						INMTranscoderOptions options = childProgress.GetProgressOptions();
						if (options != null)
						{
							code = OptionsHelper.GetErrorCode(options);
							if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
						}
						if (Marshal.IsComObject(childProgress)) Marshal.ReleaseComObject(childProgress);
					}
				}
				else
				{
					INMTranscoderOptions options = progress.GetProgressOptions();
					if (options != null)
					{
						code = OptionsHelper.GetErrorCode(options);
						if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
					}
				}

				// Example: NOT_ENOUGH_SPACE returns the main text, '\n', then the supplement text.
				// BUILD_ENCODER_GRAPH and AUDIOGRAPH share one text, and ENCODE_BUILD adds a
				// supplement to that same text.
				switch (code)
				{
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_ENCODE_BUILD:
						return StringLoader.Load("idsNMT_Error_BuildEncoderGraph") + '\n' + StringLoader.Load("idsNMT_Error_BuildEncoderGraph_Supplement");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_BUILD_ENCODER_GRAPH:
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_AUDIOGRAPH:
						return StringLoader.Load("idsNMT_Error_BuildEncoderGraph");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_UNSPECIFIED:
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_SAMPLE_DELIVER:
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_FORMAT_CHANGE:
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_INCOMPATIBLE_TEMPLATE:
						return StringLoader.Load("idsNMT_Error_General");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_LICENSE_ERROR:
						return StringLoader.Load("idsNMT_Error_LicenseLimitation");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_ENCODE_MP3HD:
						return StringLoader.Load("idsNMT_Error_Mp3HDFormatLimit") + '\n' + StringLoader.Load("idsNMT_Error_Mp3HDFormatLimit_Supplement");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_NOT_ENOUGH_SPACE:
						return StringLoader.Load("idsNMT_Error_NotEnoughSpace") + '\n' + StringLoader.Load("idsNMT_Error_NotEnoughSpace_Supplement");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_NOT_VALID_CD:
						return StringLoader.Load("idsNMT_Error_NotValidCD") + '\n' + StringLoader.Load("idsNMT_Error_NotValidCD_Supplement");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_NOT_VALID_DRIVER:
						return StringLoader.Load("idsNMT_Error_NotValidDriver") + '\n' + StringLoader.Load("idsNMT_Error_NotValidDriver_Supplement");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_NOT_VALID_PROFILE:
						return StringLoader.Load("idsNMT_Error_NotValidProfile") + '\n' + StringLoader.Load("idsNMT_Error_NotValidProfile_Supplement");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_NOT_VALID_FILE:
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_NOT_VALID_SOURCE:
						return StringLoader.Load("idsNMT_Error_NotValidSource");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_NOT_VALID_TARGET:
						return StringLoader.Load("idsNMT_Error_NotValidTarget") + '\n' + StringLoader.Load("idsNMT_Error_NotValidTarget_Supplement");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_USER_ABORT:
						return StringLoader.Load("idsNMT_Error_UserAbort") + '\n' + StringLoader.Load("idsNMT_Error_UserAbort_Supplement");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_INSUFFICIENT_MEMORY:
						return StringLoader.Load("idsNMT_Error_InsufficientMemory") + '\n' + StringLoader.Load("idsNMT_Error_InsufficientMemory_Supplement");
					case NMTTranscoderLib.NMT_ErrorCode.NMT_ERROR_NONE:
						break;
					default:
						// Codes without a case are returned as their enum member name, so new
						// codes still produce a non-empty message.
						return code.ToString();
				}
			}
			catch (Exception ex)
			{
			}
			return string.Empty;
		}

		/// <summary>
		/// Runs the transcoder once and polls it to a final state. It returns true only when a
		/// failure ended with the session answering adver_retry, and false for finish, abort, any
		/// other failure or a failed start.
		/// </summary>
		private bool StartAndWaitTranscoder(AdvertisingSessionWrapper session = null)
		{
			// Obtained before starting so that GetTranscoderError can read it if StartTranscoder
			// throws. It is released at the end of the method.
			var progress = _transcoder.GetTranscoderProgress();
			if (_jobViewModel.Job != null)
			{
				// Analytics and AI settings share this try. An exception, such as a null profile
				// or device or a media info that is not a MediaInfoFile, is swallowed and skips
				// the rest of the block, but encoding still starts.
				try
				{
					var profileName = this._jobViewModel.Job.BaseProfile.ProfileName;
					var deviceName = this._jobViewModel.Job.Device.Name;
					// Disc sources send events based on device and profile names compared without
					// case. Device-specific events skip the "Audio only" profile.
					if (this._jobViewModel.Job.MediaType == MediaSourceType.MediaSourceDVDVideo || this._jobViewModel.Job.MediaType == MediaSourceType.MediaSourceVCD || this._jobViewModel.Job.MediaType == MediaSourceType.MediaSourceVideoCD || this._jobViewModel.Job.MediaType == MediaSourceType.MediaSourceBDBDVideo)
					{
						bool exportChapters = false;
						// Chapter export is read only from DVD titles. It adds one extra level-3
						// event per matching device.
						if (this._jobViewModel.Job.MediaType == MediaSourceType.MediaSourceDVDVideo && this._jobViewModel.SelectedItem is PttDvdTitle)
						{
							exportChapters = ((PttDvdTitle)this._jobViewModel.SelectedItem).IsSpliteByChapter;
						}
						if (string.Compare(profileName, "MPEG-4", StringComparison.CurrentCultureIgnoreCase) == 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip video disc to video file", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip video disc to MPEG-4", "Rip video disc to video file", "Global Output Settings screen");
						}
						if (string.Compare(deviceName, "Tablet", StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) != 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip video disc to video file", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip video disc to tablet", "Rip video disc to video file", "Global Output Settings screen");
							string eventAction = string.Format("Rip video disc to tablet {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Rip video disc to tablet", "Global Output Settings screen");
							if (exportChapters)
							{
								GAnalyticsHelper.Instance.TrackEvent("Level 3", "Export chapters as single files", "Rip video disc to tablet", "Global Output Settings screen");
							}
						}
						if (string.Compare(deviceName, "SmartPhone", StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) != 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip video disc to video file", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip video disc to smartphone", "Rip video disc to video file", "Global Output Settings screen");
							string eventAction = string.Format("Rip video disc to smartphone {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Rip video disc to smartphone", "Global Output Settings screen");
							if (exportChapters)
							{
								GAnalyticsHelper.Instance.TrackEvent("Level 3", "Export chapters as single files", "Rip video disc to smartphone", "Global Output Settings screen");
							}
						}
						if (string.Compare(deviceName, "Game console", StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) != 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip video disc to video file", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip video disc to home entertainment", "Rip video disc to video file", "Global Output Settings screen");
							string eventAction = string.Format("Rip video disc to home entertainment {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Rip video disc to home entertainment", "Global Output Settings screen");
							if (exportChapters)
							{
								GAnalyticsHelper.Instance.TrackEvent("Level 3", "Export chapters as single files", "Rip video disc to home entertainment", "Global Output Settings screen");
							}
						}
						if (string.Compare(deviceName, "Audio player", StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) != 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip video disc to video file", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip video disc to iPod", "Rip video disc to video file", "Global Output Settings screen");
							string eventAction = string.Format("Rip video disc to iPod {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Rip video disc to iPod", "Global Output Settings screen");
							if (exportChapters)
							{
								GAnalyticsHelper.Instance.TrackEvent("Level 3", "Export chapters as single files", "Rip video disc to iPod", "Global Output Settings screen");
							}
						}
					}

					// Hardware AI acceleration is on only when it is enabled and not cancelled in
					// the performance options.
					bool hwaiSetting = !Locator.Options.PerformanceOptions.CancelHardwareAISR && Locator.Options.PerformanceOptions.EnableHardwareAISR;
					var isAIploaded = IsAIUpscalingApplied(_jobViewModel);
					// This direct cast needs a MediaInfoFile. Any other type throws into the catch
					// below, so the AI parameters are not set.
					var currentResolution = ((MediaInfoFile)this._jobViewModel.MediaInfo).Resolution;
					//if source resolution >= 2K => don't use hw ai, don't use ai upscaling
					if (currentResolution.Horizontal >= 2048 && currentResolution.Vertical >= 1080)
					{
						this._jobViewModel.Encoder.Default.Video.AIHardwareEngine.SetValueIfSupported((int)NEAI.AIHardwareEngine.nvdsr_null);
						this._jobViewModel.Encoder.Default.Video.AIUpscalingModel.SetValueIfSupported(AIUpscalingModel.Disabled);
					}
					else
					{
						#region Set Global Parameters for AISR Option
						this._jobViewModel.Encoder.Default.Video.AIHardwareAcceleratedLevel.SetValueIfSupported(hwaiSetting ? (int)NEAI.AIHardwareAcceleratedLevel.nvdsr_on : (int)NEAI.AIHardwareAcceleratedLevel.nvdsr_off);
						this._jobViewModel.Encoder.Default.Video.AIHardwareEngine.SetValueIfSupported(Locator.Options.PerformanceOptions.AISREngineDirectML ? (int)NEAI.AIHardwareEngine.nvdsr_DMLiM : (int)NEAI.AIHardwareEngine.nvdsr_CUDA);
						#endregion
					}
					// The home view's AI guide flag follows IsAIUpscalingApplied for this job.
					var mainVM = Locator.Instance.GetViewModel("MainViewMode.Home") as HomeVM;
					if (mainVM != null) { mainVM.IsAIGuideAvailable = isAIploaded; }

					//testing guide for upscaling
					var eventlabels = "##";
					if (this._jobViewModel.Job.MediaType == MediaSourceType.MediaSourceFile)
					{
						if (!this._jobViewModel.IsAudioOnlyProfile)
						{
							if (true == _jobViewModel.Job.BaseProfile.IsAIUpscalingEnabled.ID)
							{
								GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert video file with AI upscale applied", "Applied AI upscaling", "Global Output Settings screen");
								string eventAction = string.Format("Convert video file to {0} with AI upscale applied", profileName);
								GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Applied AI upscaling", "Global Output Settings screen");
							}
							else
							{
								GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert video file without AI upscale applied", "Applied AI upscaling", "Global Output Settings screen");
								string eventAction = string.Format("Convert video file to {0} without AI upscale applied", profileName);
								GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Applied AI upscaling", "Global Output Settings screen");
							}

							var formattype = ((MediaInfoFile)this._jobViewModel.MediaInfo).FileFormat;
							var subtitlelaber = "";
							if (this._jobViewModel.SubtitlesItems != null)
							{
								// Counters for the subtitle label, covering the main job and all
								// embedded jobs.
								var subtitleCount = 0;
								var burninCount = 0;
								var softCount = 0;
								var changeFramerateCount = 0;
								var addDelayCount = 0;

								subtitleCount += this._jobViewModel.SubtitlesItems.Count;
								for (int j = 0; j < subtitleCount; j++)
								{
									ItemSubtitleViewModel subtitle = _jobViewModel.SubtitlesItems[j];
									if (subtitle.IsSubtitleDelayEnabled)
									{
										addDelayCount++;
									}
									if (subtitle.IsChangeFramerateEnabled)
									{
										changeFramerateCount++;
									}
									// This mirrors PrepareItemsForTranscoding: a forced main page
									// counts one burned-in subtitle and stops. Delay and
									// frame-rate flags of that first item are counted before the
									// stop.
									if (_jobViewModel.IsForcedSubtitlePage)
									{
										burninCount++;
										break;
									}
									else
									{
										softCount++;
									}
								}

								if (this._jobViewModel.EmbeddedJobs != null)
								{
									PttItem realtitle = (PttItem)this._jobViewModel.SelectedItem;
									int embeddedTasksCount = this._jobViewModel.EmbeddedJobs.Count;

									if (embeddedTasksCount > 0)
									{
										for (int i = 0; i < embeddedTasksCount; i++)
										{
											MediaContentJobVM embeddedTask = this._jobViewModel.EmbeddedJobs[i] as MediaContentJobVM;
											if (embeddedTask != null)
											{
												int embeddedSubtitleCount = embeddedTask.SubtitlesItems.Count;
												// Every subtitle of an embedded job is counted, and
												// each one on a forced page counts as burned in.
												subtitleCount += embeddedSubtitleCount;

												PttItem embeddedTitle = (PttItem)embeddedTask.SelectedItem;
												for (int j = 0; j < embeddedSubtitleCount; j++)
												{
													var subtitle = embeddedTask.SubtitlesItems[j];
													if (subtitle.IsSubtitleDelayEnabled)
													{
														addDelayCount++;
													}
													if (subtitle.IsChangeFramerateEnabled)
													{
														changeFramerateCount++;
													}
													if (embeddedTask.IsForcedSubtitlePage)
													{
														burninCount++;
													}
													else
													{
														softCount++;
													}
												}
											}
										}
									}
								}

								// Example: one forced main subtitle with a delay plus two soft
								// embedded subtitles gives
								// "subtitle_add=3##burned_in=1##soft=2##set_delay=1". Zero counts
								// are omitted, and the last pair has no trailing separator.
								if (subtitleCount > 0)
								{
									subtitlelaber += "subtitle_add=" + subtitleCount.ToString() + eventlabels;
									subtitlelaber += (burninCount > 0 ? "burned_in=" + burninCount.ToString() + eventlabels : "");
									subtitlelaber += (softCount > 0 ? "soft=" + softCount.ToString() + eventlabels : "");
									subtitlelaber += (changeFramerateCount > 0 ? "change_frame_rate=" + changeFramerateCount.ToString() + eventlabels : "");
									subtitlelaber += (addDelayCount > 0 ? "set_delay=" + addDelayCount.ToString() : "");
								}
							}
							string containerAction = string.Format("Convert from video file Container {0}", formattype);
							GAnalyticsHelper.Instance.TrackEvent("Level 2", containerAction, "Convert from video file container", "Global Output Settings screen", subtitlelaber, eventlabels);
						}
						else
						{
							// Audio-only profile for a file source: generic file-format events
							// instead of the AI and container events.
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert video file to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert video file to file format", "Convert video file to", "Global Output Settings screen");
							string eventAction = string.Format("Convert video file to {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Convert video file to file format", "Global Output Settings screen");
						}
						// Device-specific events below are sent in addition to the events above,
						// so one job can send the same level-1 event more than once.
						if (string.Compare(deviceName, "Video for PC", StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) != 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert video file to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert video file to file format", "Convert video file to", "Global Output Settings screen");
							string eventAction = string.Format("Convert video file to {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Convert video file to file format", "Global Output Settings screen");
						}
						if (string.Compare(deviceName, "Tablet", StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) != 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert video file to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert video file to tablet", "Convert video file to", "Global Output Settings screen");
							string eventAction = string.Format("Convert video file to tablet {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Convert video file to tablet", "Global Output Settings screen");
						}
						if (string.Compare(deviceName, "SmartPhone", StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) != 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert video file to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert video file to smartphone", "Convert video file to", "Global Output Settings screen");
							string eventAction = string.Format("Convert video file to smartphone {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Convert video file to smartphone", "Global Output Settings screen");
						}
						if (string.Compare(deviceName, "Game console", StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) != 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert video file to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert video file to home entertainment", "Convert video file to", "Global Output Settings screen");
							string eventAction = string.Format("Convert video file to home entertainment {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Convert video file to home entertainment", "Global Output Settings screen");
						}
						if (string.Compare(deviceName, "Audio player", StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) != 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert video file to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert video file to iPod", "Convert video file to", "Global Output Settings screen");
							string eventAction = string.Format("Convert video file to iPod {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Convert video file to iPod", "Global Output Settings screen");
						}
						if (string.Compare(deviceName, "Disc compatible (DVD/AVCHD/BD)", StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(profileName, "Audio only", StringComparison.CurrentCultureIgnoreCase) != 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert video file to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert video file to disc compatible", "Convert video file to", "Global Output Settings screen");
							string eventAction = string.Format("Convert video file to {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Convert video file to disc compatible", "Global Output Settings screen");
						}
					}
					// Audio sources send events by device name, with no exclusion for the
					// audio-only profile.
					if (this._jobViewModel.Job.MediaType == MediaSourceType.MediaSourceAudio)
					{
						if (string.Compare(deviceName, "Audio for PC", StringComparison.CurrentCultureIgnoreCase) == 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert audio to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert audio to file format", "Convert audio to", "Global Output Settings screen");
							string eventAction = string.Format("Convert audio to file format {0}", profileName);
							GAnalyticsHelper.Instance.TrackEvent("Level 3", eventAction, "Convert audio to file format", "Global Output Settings screen");
						}
						if (string.Compare(deviceName, "Tablet", StringComparison.CurrentCultureIgnoreCase) == 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert audio to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert audio to tablet", "Convert audio to", "Global Output Settings screen");
						}
						if (string.Compare(deviceName, "SmartPhone", StringComparison.CurrentCultureIgnoreCase) == 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert audio to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert audio to smartphone", "Convert audio to", "Global Output Settings screen");
						}
						if (string.Compare(deviceName, "Game console", StringComparison.CurrentCultureIgnoreCase) == 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert audio to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert audio to home entertainment", "Convert audio to", "Global Output Settings screen");
						}
						if (string.Compare(deviceName, "Audio player", StringComparison.CurrentCultureIgnoreCase) == 0)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Convert audio to", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Convert audio to audio player", "Convert audio to", "Global Output Settings screen");
						}
					}
					// DVD-to-DVD jobs report by target type. For disc targets, the level-3 event
					// depends on whether the fit-to-size ID equals 8089.
					if (this._jobViewModel.Job.MediaType == MediaSourceType.MediaSourceDVDVideo && string.Compare(profileName, "DVD", StringComparison.CurrentCultureIgnoreCase) == 0)
					{
						TargetType targetType = this._jobViewModel.Job.BaseProfile.TargetTypeID.ID;
						if (targetType == TargetType.TargetTypeDVDDisc)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip DVD to DVD", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip DVD to DVD disc", "Rip DVD to DVD", "Global Output Settings screen");
							if ((int)this._jobViewModel.Job.BaseProfile.OutputFitToTargetSizeID.ID == 8089)
							{
								GAnalyticsHelper.Instance.TrackEvent("Level 3", "Rip DVD to DVD 9", "Rip DVD to DVD disc", "Global Output Settings screen");
							}
							else
							{
								GAnalyticsHelper.Instance.TrackEvent("Level 3", "Rip DVD to DVD 5", "Rip DVD to DVD disc", "Global Output Settings screen");
							}
						}
						else if (targetType == TargetType.TargetTypeFolder)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip DVD to DVD", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip DVD to hard drive structure", "Rip DVD to DVD", "Global Output Settings screen");
						}
						else if (targetType == TargetType.TargetTypeISO)
						{
							GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip DVD to DVD", "General", "Global Output Settings screen");
							GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip DVD to disc image", "Rip DVD to DVD", "Global Output Settings screen");
						}
					}
				}
				catch { }
			}

			// If StartTranscoder throws, running is false, so the loop is skipped with the task
			// already Failed and the error text read from progress.
			bool running = true;
			bool shouldRetry = false;
			// CPU performance values are applied once, at the first poll that reports Running with
			// progress above zero.
			bool profileChanged = false;
			try
			{
				_transcoder.StartTranscoder();
			}
			catch (Exception ex)
			{
				ErrorMessage = GetTranscoderError(progress);
				TaskState = TaskState.Failed;
				running = false;
			}


			var oldCanPause = _canPause;

			// Logged on every call, also when StartTranscoder threw above.
			Locator.Instance.SimpleLogger.WriteLine("  Transcoding started for job: " + EncodingJobsLog.GetJobBriefInfo(_jobViewModel.Job), true);
			DateTime time = DateTime.Now;
			while (running)
			{
				// Polls every 500 ms. Job states other than the four handled below keep the loop
				// running.
				Thread.Sleep(500);
				_canPause = _transcoder.CanPauseTranscoder();
				if (_canPause != oldCanPause)
				{
					oldCanPause = _canPause;
					ReportPropertyChanged("CanPause");
				}
				#region Check progress
				// Progress is read before the state, so the logged percentage belongs to the same
				// poll.
				double transcoderProgress = progress.GetProgress();
				switch (progress.GetJobState())
				{
					case NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_RUNNING:
						if (!profileChanged)
						{
							if (transcoderProgress > 0)
							{
								RecodeOptionsPerformance.ApplyCPUPerformanceValues();
								profileChanged = true;
							}
						}
						TaskProgress = transcoderProgress;
						break;
					// Logs per-item progress and records only the first reserved output as the
					// cleanup path before reporting Aborted.
					case NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_ABORTED:
						Locator.Instance.SimpleLogger.WriteLine(string.Format("    Transcoding aborted at {0}%", transcoderProgress), true);
						ReportChildItemsProgress(progress);
						_jobViewModel.Job.CleanUpTargetPath = _addedFiles[0];
						this.TaskState = TaskState.Aborted;

						running = false;
						break;
					// The transcoder is cancelled first. The outcome is Aborted when Stop was
					// called and Failed otherwise. Session messages are shown only for a genuine
					// failure.
					case NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FAILED:
						_transcoder.CancelTranscoder();
						Locator.Instance.SimpleLogger.WriteLine(string.Format("    Transcoding failed in {0} at {1}%", DateTime.Now.Subtract(time).ToString(), transcoderProgress), true);
						ReportChildItemsProgress(progress);

						string errorMsg = GetTranscoderError(progress);
						TaskState taskState = (_isStopped ? TaskState.Aborted : TaskState.Failed);

						if (session != null && taskState == TaskState.Failed)
						{
							var displayMessagesResult = session.DisplayMessages();
							if (displayMessagesResult == DisplayMessagesResult.adver_retry)
							{
								// Returning true makes StartTranscoding run the job again. Error
								// message, state and cleanup path are left unset for this attempt.
								shouldRetry = true;
								running = false;
								break;
							}
							//adver_nolimit --> if the codec is supported in free edition, don't show message, just failed anyway.
							//note that we can not retry to encode immediately even if no ad limit, because the output file is locked by another recode instance.
							else if (displayMessagesResult == DisplayMessagesResult.adver_nolimit)
							{
								// A failure with no ad limit is reported as an unsupported codec
								// instead of the transcoder's own error text.
								errorMsg = StringLoader.Load("idsUnsupportedCodec");
							}
						}

						_jobViewModel.Job.CleanUpTargetPath = _addedFiles[0];

						this.ErrorMessage = errorMsg;

						this.TaskState = taskState;

						running = false;
						break;
					case NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FINISHED:
						Locator.Instance.SimpleLogger.WriteLine("    Transcoding finished in " + DateTime.Now.Subtract(time).ToString(), true);
						// Reserved outputs plus subclass extras, with blank entries removed and
						// duplicates that differ only in case dropped.
						List<string> producedFiles = new List<string>(_addedFiles);
						producedFiles.AddRange(GetAdditionalProducedFiles());
						_jobViewModel.Job.ProducedFiles = producedFiles.Where(file => !string.IsNullOrWhiteSpace(file)).Distinct(System.StringComparer.InvariantCultureIgnoreCase).ToArray();

						//store metadata
						if (_jobViewModel.IsAudioOnlyProfile && _jobViewModel.MediaSource is PttFileMediaSource)
						{
							MetadataHelper.StoreFileMetaData(_addedFiles[0], ((PttFileMediaSource)_jobViewModel.MediaSource).RetrievedMetaData);
						}

						// A run stopped by the user neither shows session messages nor counts as
						// Done, even if the transcoder reports finished.
						if (session != null && !_isStopped)
						{
							session.DisplayMessages();
						}
						this.TaskState = _isStopped ? TaskState.Aborted : TaskState.Done;
						running = false;
						break;
				}
				#endregion
			}

			if (progress != null)
			{
				// Releases the progress object obtained at the start, on every path, including a
				// failed start.
				if (Marshal.IsComObject(progress)) Marshal.ReleaseComObject(progress);
			}

			return shouldRetry;
		}

		/// <summary>
		/// Logs each child's progress percentage. Exactly one child is treated as the parent alone
		/// and is skipped, and zero children log nothing. Errors are ignored so that abort and
		/// failure handling go on.
		/// </summary>
		private static void ReportChildItemsProgress(INMTranscoderProgress progress)
		{
			try
			{
				int childCount = progress.GetChildProgressCount();
				if (childCount == 1) // it's just a parent, no need to report
				{
					return;
				}

				for (int i = 0; i < childCount; ++i)
				{
					NMTTranscoderLib.INMTranscoderProgress childProgress = progress.GetChildProgress(i);
					if (childProgress != null)
					{
						Locator.Instance.SimpleLogger.WriteLine(string.Format("      Item{0} = {1}%", i, childProgress.GetProgress()), true);
						if (Marshal.IsComObject(childProgress)) Marshal.ReleaseComObject(childProgress);
					}
				}
			}
			catch { }
		}

		#region Operations

		/// <summary>
		/// Starts the worker, then blocks the caller until preparation ends or fails. The while
		/// loop re-checks the flag, so a pulse sent before Wait, or a spurious wake-up, is handled.
		/// </summary>
		public override void Start()
		{
			_workerThread.Start();
			#region Wait until transcoder is created
			lock (_transcoderCreatedSyncObject)
			{
				while (!_transcoderCreated)
				{
					Monitor.Wait(_transcoderCreatedSyncObject);
				}
			}
			#endregion
		}

		/// <summary>
		/// The flag is set before cancelling, so the poll loop reports the resulting failure or
		/// finish as Aborted. Before a transcoder exists, only the flag is set.
		/// </summary>
		public override void Stop()
		{
			_isStopped = true;
			if (_transcoder != null)
			{
				_transcoder.CancelTranscoder();
			}
		}

		/// <summary>
		/// Pauses only when the transcoder reports that pausing is possible. Otherwise the state
		/// stays unchanged.
		/// </summary>
		public override void Pause()
		{
			if (_transcoder != null && _transcoder.CanPauseTranscoder())
			{
				_transcoder.PauseTranscoder();
				this.TaskState = TaskState.Paused;
			}
		}

		/// <summary>
		/// Returns the value cached by the poll loop, which is false until the first poll finds
		/// that pausing is possible.
		/// </summary>
		public override bool CanPause
		{
			get
			{
				return _canPause;
			}
		}

		/// <summary>
		/// Resumes without checking the current state and always reports Running when a transcoder
		/// exists.
		/// </summary>
		public override void Resume()
		{
			if (_transcoder != null)
			{
				_transcoder.ResumeTranscoder();
				this.TaskState = TaskState.Running;
			}
		}

		#endregion

		/// <summary>
		/// Supplies the items passed to PrepareItemsForTranscoding and, through the out parameter,
		/// the root configurator. A null configurator makes StartTranscoding fail the task.
		/// </summary>
		protected abstract IEnumerable<IPttConfigurableItem> GetItemsForTranscoding(out INMTranscoderItemConfigurator pttRootConfigurator);
	}
}
