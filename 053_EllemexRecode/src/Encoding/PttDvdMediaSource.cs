/*
 * PttDvdMediaSource is the root of a DVD's item tree. Its constructor walks the transcoder's item
 * configurators recursively and creates a typed node for each known child type. It links siblings
 * through previous, picks the first media title as the main title, and sums title and angle
 * durations. After that it runs whole-disc operations: setting encoder profiles on titles,
 * refreshing the estimated size and the trimmed target duration, and switching to audio-only mode.
 * Dispose releases the DVD and transcoder COM objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding.PTT;
using Ellemex.Recode.Encoding.PTT.Helpers;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Logging;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
	public class PttDvdMediaSource : PttDvdItem, IDvdMediaSource
	{
		private bool _isAudioOnly;

		/// <summary>
		/// VideoDvd may be null, as when a source is rebuilt from a job. MainTitle and Duration
		/// depend on the tree that AddChildren builds, so they must come after it.
		/// </summary>
		public PttDvdMediaSource(NMTVideoDvd videoDvd, INMTranscoder transcoder, INMTranscoderItemConfigurator config, string sourcePath) 
			: base(config, null, null)
		{
			VideoDvd = videoDvd;
			this.Transcoder = transcoder;
			AddChildren(this, PttConfigurator);
			Uri = new Uri(sourcePath);

			MainTitle = MediaSourceExtensions.MediaTitles(this, false).FirstOrDefault() as IStreamContainer;
			Duration = GetDurationItems().Sum(o => o.Duration);
			PostConstruct();
		}

		/// <summary>
		/// These are titles and angles, excluding anything that is a menu. Their durations are
		/// summed for Duration and for TargetDuration.
		/// </summary>
		private IEnumerable<PttItem> GetDurationItems()
		{
			return this.Descendants().Where(o => !(o is IDvdMenu) && (o is PttDvdAngle || o is PttDvdTitle)).Select(o => o as PttItem);
		}
		
		public NMTVideoDvd VideoDvd { get; private set; }

		/// <summary>
		/// The titles of the disc as transcoder items (see <see cref="MediaSourceExtensions.MediaTitles"/>).
		/// </summary>
		public IEnumerable<PttItem> MediaTitles(bool includeDisabled = false)
		{
			return MediaSourceExtensions.MediaTitles(this, includeDisabled).OfType<PttItem>();
		}


		/// <summary>
		/// The loop includes disabled titles. It looks up each title's encoder in the container and
		/// skips entries that are not PttEncoder or have no profile.
		/// </summary>
		public virtual void SetEncoderProfile(IEncoderContainer encoderContainer)
		{
			if (encoderContainer != null)
			{
				foreach (PttItem title in MediaSourceExtensions.MediaTitles(this, true))
				{
					var encoder = encoderContainer[title] as PttEncoder;
					if (encoder != null && encoder.Profile != null)
					{
						title.SetProfile(encoder.Profile);
					}
				}
			}
		}

		/// <summary>
		/// The estimated size falls to 0 on an exception and stays unchanged if there are no
		/// options. The trimmed duration is always recomputed afterwards.
		/// </summary>
		public virtual void UpdateEstimatedSize()
		{
			try
			{
				var options = PttConfigurator.GetItemOptions();
				if (options != null)
				{
					CompressedSize = OptionsHelper.GetEstimatedSize(options);
					if (System.Runtime.InteropServices.Marshal.IsComObject(options)) System.Runtime.InteropServices.Marshal.ReleaseComObject(options);
				}
			}
			catch (Exception)
			{
				CompressedSize = 0;
			}

			ReportPropertyChanged(Constants.Member.COMPRESSED_SIZE);

			UpdateTargetDuration();
		}

		/// <summary>
		/// For example, two enabled titles trimmed to 10 and 20 minutes give 30 minutes, and
		/// disabled titles add nothing.
		/// </summary>
		public void UpdateTargetDuration()
		{
			TargetDuration = TimeSpan.Zero;
			foreach (var title in GetDurationItems())
			{
				if (title.Enabled)
				{
					TargetDuration += title.Trim.GetTrimmedDuration(title.Duration);
				}
			}
			ReportPropertyChanged(Constants.Member.TARGET_DURATION);
		}

		public TimeSpan TargetDuration { get; protected set; }

		/// <summary>
		/// This reads the parent's chapter list. If index is inside that list and the child
		/// supports a range, the child's range is set to that chapter's start and end. Otherwise
		/// nothing changes, and exceptions are swallowed.
		/// </summary>
		private void AddTrimRangeToChapter(INMTranscoderItemConfigurator parent, INMTranscoderItemConfigurator child, int index)
		{
			try
			{
				List<ChaptersHelper.Chapter> chapters = null;
				var options = parent.GetItemOptions();
				if (options != null)
				{
					var chapterOption = OptionsHelper.GetSafeOption<INMTranscoderOptionChapters>(options, Constants.Options.Chapters);
					if (chapterOption != null)
					{
						chapters = ChaptersHelper.GetChapters(chapterOption).ToList();


						if (System.Runtime.InteropServices.Marshal.IsComObject(chapterOption)) System.Runtime.InteropServices.Marshal.ReleaseComObject(chapterOption);
					}
					if (System.Runtime.InteropServices.Marshal.IsComObject(options)) System.Runtime.InteropServices.Marshal.ReleaseComObject(options);

					if (chapters != null && chapters.Count() > index)
					{
						var childOptions = child.GetItemOptions();
						if (childOptions != null)
						{
							if (OptionsHelper.IsOptionSupported(childOptions, Constants.Options.Range))
							{
								OptionsHelper.SetRange(childOptions, chapters[index].Start, chapters[index].End);
							}

							if (System.Runtime.InteropServices.Marshal.IsComObject(childOptions)) System.Runtime.InteropServices.Marshal.ReleaseComObject(childOptions);
						}
					}
				}
			}
			catch
			{
				
			}
		}


		public void AddSubtitle(string path, string tag)
		{
		}



		/// <summary>
		/// The tree is built depth-first. Each accepted child is post-constructed and gets its own
		/// children before the next sibling is read. As a result, previous always points to the
		/// last accepted sibling at the same level. Streams among the item's direct children are
		/// reindexed once the loop ends.
		/// </summary>
		private void AddChildren(PttDvdItem item, INMTranscoderItemConfigurator configurator)
		{
			if (item == null)
			{
				return;
			}

			PttItem previous = null;

			int children = configurator.GetChildItemCount();
			for (int i = 0; i < children; i++)
			{
				bool add = true;

				PttDvdItem newChild = null;
				string childId = configurator.GetChildItemId(i);
				var childConfigurator = configurator.GetChildItemConfigurator(childId);

				// Unknown item types, and the DVD type itself, create no node.
				switch (MetadataHelper.GetMetaInfoStringValue(childConfigurator, Constants.MetaInfoMemberStrings.ITEM_TYPE))
				{
					case Constants.MetaInfoValues.CLASS_OBJECT_MOVIE_CATEGORY:
						newChild = new PttDvdCategory(childConfigurator, item, previous, DvdCategoryType.MainMovies);
						this.MainMovies = newChild as IDvdCategory;
						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_MENU_CATEGORY:
						newChild = new PttDvdCategory(childConfigurator, item, previous, DvdCategoryType.Menus);
						this.Menus = newChild as IDvdCategory;
						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_EXTRA_CATEGORY:
						// Extras is assigned before the size check, so it refers to this category
						// even when a zero size leaves it out of the tree.
						newChild = new PttDvdCategory(childConfigurator, item, previous, DvdCategoryType.Extras);
						this.Extras = newChild as IDvdCategory;
						// A zero-size extras category, like a zero-size title below, gets no
						// PostConstruct and no children, and is not used as previous.
						newChild.UpdateSize(true);

						add = (newChild.Size > 0);
						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_STREAM_AUDIO:
						newChild = new PttDvdAudioStream(childConfigurator, item, previous);
						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_STREAM_VIDEO:
						newChild = new PttDvdVideoStream(childConfigurator, item, previous);
						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_STREAM_SUBPICTURES:
						newChild = new PttDvdSubtitleStream(childConfigurator, item, previous);
						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_TITLE:
						newChild = new PttDvdTitle(childConfigurator, item, previous);
						newChild.UpdateSize(true);

						add = (newChild.Size > 0);
						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_CHAPTER:
						// Chapters do not become nodes. When the current parent is a title, that
						// title's streams are updated for the chapter instead.
						var title = item as PttDvdTitle;
						if (title != null)
						{
							title.UpdateToChapterAllStream(childConfigurator);
						}
						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_MULTIANGLE_TITLE:
						newChild = new PttDvdMultiAngleTitle(childConfigurator, item, previous);
						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_ANGLE:
						newChild = new PttDvdAngle(childConfigurator, item, previous);

						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_MENU:
						newChild = new PttDvdMenu(childConfigurator, item, previous);
						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_MENU_LANGUAGE:
						newChild = new PttDvdMenuLanguage(childConfigurator, item, previous);
						break;
					case Constants.MetaInfoValues.CLASS_OBJECT_DVD:
						break;
				}

				if (newChild != null && add)
				{
					newChild.PostConstruct();

					this.AddChildren(newChild, newChild.PttConfigurator);
					previous = newChild;
				}
			}

			MediaSourceExtensions.ReindexStreams(item.ImmediateChildren());
		}

		public INMTranscoder Transcoder { get; private set; }

		/// <summary>
		/// The profile is set on this item and then on every enabled title and multi-angle title
		/// below it.
		/// </summary>
		public override void SetProfile(INMTranscoderProfileGeneric profile)
		{
			base.SetProfile(profile);

			foreach (PttItem t in this.Descendants().Where(a => a.Enabled && (a is PttDvdTitle || a is PttDvdMultiAngleTitle)).Select(a => (PttItem)a))
			{
				t.SetProfile(profile);
			}
		}

		public IDvdCategory Menus { get; protected set; }

		public IDvdCategory MainMovies { get; protected set; }

		public IDvdCategory Extras { get; protected set; }

		public MediaSourceType SourceType { get { return MediaSourceType.Dvd; } }

		public Uri Uri { get; private set; }

		public Bitmap Thumbnail { get; set; }

		public IStreamContainer MainTitle { get; private set; }

		/// <summary>
		/// This is guarded against a second call. FinalReleaseComObject drops all
		/// runtime-callable-wrapper references to the DVD and transcoder, but only when managed
		/// resources are being released.
		/// </summary>
		protected override void Dispose(bool releaseManagedResources)
		{
			if (_isDisposed)
			{
				return;
			}

			base.Dispose(releaseManagedResources);

			if (releaseManagedResources)
			{
				if (VideoDvd != null)
				{
					if (Marshal.IsComObject(VideoDvd)) Marshal.FinalReleaseComObject(VideoDvd);
					VideoDvd = null;
				}
				if (Transcoder != null)
				{
					if (Marshal.IsComObject(Transcoder)) Marshal.FinalReleaseComObject(Transcoder);
					Transcoder = null;
				}
			}

			_isDisposed = true;
		}

		/// <summary>
		/// This runs only on a real change. Video and subtitle streams follow the flag. A category
		/// or title with no enabled audio stream is disabled, and switching back does not re-enable
		/// it.
		/// </summary>
		public bool IsAudioOnly
		{
			get { return _isAudioOnly; }
			set
			{
				if (value != _isAudioOnly)
				{
					_isAudioOnly = value;

					foreach (IItem item in this.Descendants())
					{
						if (item is IVideoStream || item is ISubtitleStream)
						{
							item.Enabled = !_isAudioOnly;
						}
						else if (item is IDvdCategory || item is IDvdTitle)
						{
							if (!item.Descendants().Where(i => i is IAudioStream && i.Enabled).Any())
							{
								item.Enabled = false;
							}
						}
					}
				}
			}
		}
	}
}
